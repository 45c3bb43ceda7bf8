/*
 * Creates the application and makes a new AppShell its root page.
 */
namespace WelriRia.Clients
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new AppShell();
        }
    }
}
