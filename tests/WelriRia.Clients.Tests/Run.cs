using System.Diagnostics;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>
    /// One of the project's programs (the phone, a device stand-in, the layout editor) run as a user runs it:
    /// its README command, lines typed on its standard input, its standard output read back.
    /// </summary>
    public sealed class Run : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _out = new StringBuilder();

        public Run(string program, string args, string home)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, program + ".dll")}\" {args}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["HOME"] = home;
            info.Environment["XDG_DATA_HOME"] = Path.Combine(home, "data");
            _process = Process.Start(info);
            _process.StandardInput.AutoFlush = true;
            DataReceivedEventHandler add = (s, e) => { if (e.Data != null) lock (_out) _out.AppendLine(e.Data); };
            _process.OutputDataReceived += add;
            _process.ErrorDataReceived += add;
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        /// <summary>The phone, started with the layout (JSON) saved as the user's defaultUser.data when one is given.</summary>
        public static Run Phone(string home, string layoutJson = null)
        {
            if (layoutJson != null)
                SaveLayout(home, Pack(layoutJson));
            return new Run("Phone", "", home);
        }

        /// <summary>The NLP device stand-in at its address, once the typed lines (e.g. "in 0 gain -6.5") are applied; its level log hidden.</summary>
        public static Run NlpDevice(string home, string args = "127.0.0.2", params string[] lines)
        {
            var device = new Run("NlpDevice", args, home);
            device.WaitFor("NLP device '");
            foreach (var line in lines.Append("levels hide"))
                device.Send(line);
            device.WaitFor(o => System.Text.RegularExpressions.Regex.Matches(o, " set ").Count == lines.Length);
            return device;
        }

        /// <summary>The first line of a screen that holds the text (an element's line), or "".</summary>
        public static string Line(string screen, string text) => screen.Split('\n').FirstOrDefault(l => l.Contains(text)) ?? "";

        public string Output { get { lock (_out) return _out.ToString(); } }

        public bool Exited => _process.HasExited;

        public void Send(string line) => _process.StandardInput.WriteLine(line);

        public string WaitFor(string text, int seconds = 20) => WaitFor(o => o.Contains(text), seconds);

        public string WaitFor(Func<string, bool> ok, int seconds = 20)
        {
            for (var end = DateTime.UtcNow.AddSeconds(seconds); ; Thread.Sleep(100))
            {
                var output = Output;
                if (ok(output))
                    return output;
                Assert.True(DateTime.UtcNow < end, "Timed out; the output was:\n" + output);
            }
        }

        /// <summary>The phone's screen once it satisfies ok, asked for again ("screen") until then.</summary>
        public string Screen(Func<string, bool> ok, int seconds = 20)
        {
            string screen = null;
            WaitFor(o => ok(screen = Input("screen")), seconds);
            return screen;
        }

        public string Screen(string text, int seconds = 20) => Screen(s => s.Contains(text), seconds);

        /// <summary>Types a line on the phone and returns what it prints for it (the screen after it).</summary>
        public string Input(string line)
        {
            int waits = Count(Output, "> wait 0\n");
            Send(line);
            Send("wait 0");
            var all = WaitFor(x => Count(x, "> wait 0\n") > waits, 30);
            int end = Nth(all, "> wait 0\n", waits + 1);
            int from = all.LastIndexOf("> " + line + "\n", end);
            return all.Substring(from, end - from);
        }

        public void Dispose()
        {
            try
            {
                _process.Kill(true);
                _process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>A user's home (data/ is XDG_DATA_HOME) who accepted the privacy agreement at an earlier start.</summary>
        public static string NewHome()
        {
            var home = Path.Combine(Path.GetTempPath(), "welriria-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "data"));
            File.WriteAllText(Path.Combine(home, "data", "defaultConfig.data"), "{\"IsFirstLoad\":false}");
            return home;
        }

        public static string Layout(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Layouts", name));

        /// <summary>The layout file format: Base64 of GZip of the UTF-8 JSON.</summary>
        public static string Pack(string json)
        {
            var bytes = new MemoryStream();
            using (var zip = new GZipStream(bytes, CompressionMode.Compress))
                zip.Write(Encoding.UTF8.GetBytes(json));
            return Convert.ToBase64String(bytes.ToArray());
        }

        public static string SavedLayoutPath(string home) => Path.Combine(home, "data", "defaultUser.data");

        public static void SaveLayout(string home, string packed) => File.WriteAllText(SavedLayoutPath(home), packed);

        private static int Count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + part.Length))
                n++;
            return n;
        }

        private static int Nth(string text, string part, int n)
        {
            int i = -1;
            while (n-- > 0)
                i = text.IndexOf(part, i + 1);
            return i;
        }
    }
}
