// Stands in for Android and what Xamarin.Forms' Android backend (Forms.Init) sets up: the UI thread,
// the platform services, the device info of the screen (Xamarin.Essentials) and the system styles.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Display = Xamarin.Essentials.DeviceDisplay;

namespace WelriRia.Phone
{
    /// <summary>The UI thread: it runs posted work one item at a time, as its SynchronizationContext, so awaits come back to it.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private volatile bool _running;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public bool IsIdle => _queue.Count == 0 && !_running;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public T Invoke<T>(Func<T> f)
        {
            if (IsCurrent)
                return f();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            _queue.Add(() => { try { done.SetResult(f()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action a) => Invoke(() => { a(); return 0; });

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                _running = true;
                try
                {
                    work();
                    if (_queue.Count == 0)
                        PhoneHost.Idle();
                }
                catch (Exception e) // a phone would close the app; here it is printed
                {
                    PhoneHost.Say("! " + e.GetType().Name + ": " + e.Message);
                    Console.Error.WriteLine(e);
                }
                _running = false;
            }
        }
    }

    public sealed class PhonePlatformServices : IPlatformServices
    {
        private readonly UiThread _ui;

        public PhonePlatformServices(UiThread ui) { _ui = ui; }

        public bool IsInvokeRequired => !_ui.IsCurrent;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);

        /// <summary>As a Handler.PostDelayed loop: the callback runs on the UI thread until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() => { if (callback()) StartTimer(interval, callback); }));

        public Ticker CreateTicker() => new PhoneTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's text sizes (sp) for Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            new double[] { 14, 10, 14, 17, 22, 16, 96, 24, 16, 12 }[(int)size];

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The app uses no isolated store.");

        public void OpenUriAction(Uri uri) => PhoneHost.Say("open " + uri);

        public void QuitApplication() => PhoneHost.Say("(the app asked to quit)");

        /// <summary>What a native control measures, in dp: text at 0.55 em a character and 1.3 em a line, fixed switches and spinners, else the room given.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double Fit(double c) => double.IsInfinity(c) || c <= 0 ? 40 : c;
            var fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) is double f ? f : 14;
            var pad = view is Label ? 0 : 16;
            var text = view is Label l ? l.Text ?? l.FormattedText?.ToString() : view is Button b ? b.Text
                : view is Entry e && string.IsNullOrEmpty(e.Text) ? e.Placeholder : (view as InputView)?.Text;
            return new SizeRequest(view switch
            {
                Switch _ => new Size(52, 32),
                ActivityIndicator _ => new Size(48, 48),
                Slider _ => new Size(Fit(widthConstraint), 40),
                Image _ => new Size(0, 0),
                Label _ or Button _ or InputView _ => new Size(Math.Min((text ?? "").Length * fontSize * 0.55 + pad, Fit(widthConstraint)), fontSize * 1.3 + pad),
                _ => new Size(Fit(widthConstraint), Fit(heightConstraint)),
            });
        }
    }

    // The animation ticker: a 16 ms frame clock on the UI thread.
    internal sealed class PhoneTicker : Ticker
    {
        private readonly UiThread _ui;
        private Timer _timer;

        public PhoneTicker(UiThread ui) { _ui = ui; }

        protected override void EnableTimer() => _timer = new Timer(_ => _ui.Post(__ => SendSignals(), null), null, 0, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    public sealed class PhoneDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public PhoneDeviceInfo() =>
            CurrentOrientation = PixelScreenSize.Width > PixelScreenSize.Height ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;

        public override Size PixelScreenSize => new Size(Display.MainDisplayInfo.Width, Display.MainDisplayInfo.Height);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => Display.MainDisplayInfo.Density;
    }

    // The system styles the app uses (Device.Styles), in Android's text appearance sizes.
    public sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        // Xamarin.Forms asks for these in Application's constructor: the platform meets the app there.
        public IResourceDictionary GetSystemResources() => PhoneHost.Attach(Application.Current, new ResourceDictionary
        {
            [Device.Styles.ListItemTextStyleKey] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 16.0 } } },
        });
    }
}
