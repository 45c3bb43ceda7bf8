// Stands in for the app's Android head (its MainActivity): it starts the app as Android does and
// hands the user's input lines from standard input to the phone, printing the screen after each.
using System;
using Xamarin.Forms;

namespace WelriRia.Phone
{
    public static partial class PhoneHost
    {
        /// <summary>Set-up, then new App() on the UI thread and SendStart, as the Android head does.</summary>
        public static Application Start() => Start(() => new WelriRia.Clients.App());
    }

    internal static class Program
    {
        private static void Main()
        {
            PhoneHost.Start();
            Console.WriteLine(PhoneHost.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Console.WriteLine(PhoneHost.Input(line));
                if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
            }
            // The app's own threads would keep the process alive, as Android's process outlives the activity.
            Environment.Exit(0);
        }
    }
}
