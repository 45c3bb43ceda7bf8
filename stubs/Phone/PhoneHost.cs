// Stands in for the Android activity and Xamarin.Forms' Android Platform: it starts the app as the
// Android head does, lays out and shows its pages, alerts and action sheets, and takes input lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Display = Xamarin.Essentials.DeviceDisplay;

namespace WelriRia.Phone
{
    public static partial class PhoneHost
    {
        private static readonly List<object> Dialogs = new List<object>();
        private static List<Page> _shown = new List<Page>();
        private static bool _dirty;

        // Where alerts and notes are printed as they happen.
        public static System.IO.TextWriter Out { get; set; } = Console.Out;

        public static UiThread UI { get; private set; }

        public static bool Asleep { get; private set; }

        internal static IReadOnlyList<object> OpenDialogs => Dialogs;

        /// <summary>The platform alone, as Forms.Init sets it up on Android (safe to call again).</summary>
        public static void Setup()
        {
            if (UI != null)
                return;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            UI = new UiThread();
            Device.PlatformServices = new PhonePlatformServices(UI);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(UI, Page.AlertSignalName, (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(UI, Page.ActionSheetSignalName, (page, args) => Open(args));
        }

        /// <summary>Set-up; then on the UI thread the app is created, shown and sent SendStart. Returns once the UI has settled and its screen is taken.</summary>
        public static Application Start(Func<Application> createApp)
        {
            Setup();
            var app = UI.Invoke(() =>
            {
                Dialogs.Clear();
                _shown.Clear();
                Asleep = false;
                var a = createApp();
                a.DescendantAdded += (s, e) => Changed(e.Element);
                a.DescendantRemoved += (s, e) => Changed(null);
                a.ModalPushed += (s, e) => Changed(e.Modal);
                a.ModalPopped += (s, e) => Changed(null);
                Sync();
                a.SendStart();
                return a;
            });
            Settle();
            Screen();
            return app;
        }

        public static T Run<T>(Func<T> f) => UI.Invoke(f);

        public static void Run(Action a) => UI.Invoke(a);

        /// <summary>The screen as text; the numbers in it are what input lines refer to.</summary>
        public static string Screen() => UI.Invoke(() =>
        {
            Idle();
            return Touch.Snapshot(Application.Current, Dialogs, Asleep);
        });

        /// <summary>Performs one input line, lets the UI settle, and returns the screen (after a note, if any).</summary>
        public static string Input(string line)
        {
            var note = Touch.Do(line ?? "");
            Settle();
            return (note == null ? "" : note + "\n") + Screen();
        }

        /// <summary>The screen once it satisfies until (checked every 50 ms); TimeoutException with the last screen else.</summary>
        public static string WaitForScreen(Func<string, bool> until, TimeSpan timeout)
        {
            for (var end = DateTime.UtcNow + timeout; ; Thread.Sleep(50))
            {
                var screen = Screen();
                if (until(screen))
                    return screen;
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The screen did not come:\n" + screen);
            }
        }

        public static void Say(string line)
        {
            lock (Dialogs)
                Out.WriteLine(line);
        }

        internal static void Idle()
        {
            if (_dirty)
                Sync();
        }

        // Waits until the UI thread has been idle for 60 ms (at most 2 s).
        internal static void Settle()
        {
            var end = DateTime.UtcNow.AddSeconds(2);
            for (int quiet = 0; quiet < 3 && DateTime.UtcNow < end; quiet = UI.IsIdle ? quiet + 1 : 0)
                Thread.Sleep(20);
        }

        // Each new main page is drawn and shown at once, as Android shows the splash before the main screen.
        internal static T Attach<T>(Application app, T resources)
        {
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null && UI.IsCurrent)
                {
                    Sync();
                    Say(Touch.Snapshot(app, Dialogs, Asleep));
                }
            };
            return resources;
        }

        internal static void SetAsleep(bool asleep)
        {
            if (Asleep == asleep)
                return;
            Asleep = asleep;
            if (asleep)
                Application.Current?.SendSleep();
            else
                Application.Current?.SendResume();
        }

        private static void Open(object dialog)
        {
            if (!UI.IsCurrent)
                UI.Post(_ => Open(dialog), null);
            else
            {
                Dialogs.Add(dialog);
                Say(Touch.DialogLine(dialog));
            }
        }

        // button null: cancelled with back.
        internal static void Answer(object dialog, string button)
        {
            Dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
                alert.SetResult(button != null && button == alert.Accept);
            else
                ((ActionSheetArguments)dialog).SetResult(button ?? ((ActionSheetArguments)dialog).Cancel);
        }

        // The page tree changed (on any thread): the UI thread lays it out when next idle.
        private static void Changed(Element added)
        {
            if (added != null)
                Enable(added);
            _dirty = true;
            if (!UI.IsCurrent)
                UI.Post(_ => { }, null);
        }

        // As a renderer does for each element it draws.
        private static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        // The layout pass: the main page and each popup fill the screen, a flyout's menu takes at most
        // 320 dp, a navigation bar 56 dp. Pages that came into view get Appearing, those gone Disappearing.
        private static void Sync()
        {
            _dirty = false;
            var main = Application.Current?.MainPage;
            if (main == null)
                return;
            var info = Display.MainDisplayInfo;
            var screen = new Rectangle(0, 0, info.Width / info.Density, info.Height / info.Density);
            var shown = new List<Page>();
            foreach (var root in new[] { main }.Concat(main.Navigation.ModalStack))
            {
                Enable(root);
                Arrange(root, screen.Size, shown);
                root.Layout(screen);
            }
            foreach (var page in shown.Where(p => p.Width >= 0))
                page.ForceLayout();
            _shown.Except(shown).ToList().ForEach(p => p.SendDisappearing());
            shown.Except(_shown).ToList().ForEach(p => p.SendAppearing());
            _shown = shown;
        }

        private static void Arrange(Page page, Size size, List<Page> shown)
        {
            shown.Add(page);
            if (page is FlyoutPage flyout)
            {
                var control = (IFlyoutPageController)flyout;
                control.FlyoutBounds = new Rectangle(0, 0, Math.Min(320, size.Width - 56), size.Height);
                control.DetailBounds = new Rectangle(Point.Zero, size);
                if (flyout.Flyout != null)
                    Arrange(flyout.Flyout, control.FlyoutBounds.Size, shown);
                if (flyout.Detail != null)
                    Arrange(flyout.Detail, size, shown);
            }
            else if (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                var bar = page is NavigationPage && NavigationPage.GetHasNavigationBar(container.CurrentPage) ? 56 : 0;
                ((IPageController)page).ContainerArea = new Rectangle(0, bar, size.Width, size.Height - bar);
                Arrange(container.CurrentPage, new Size(size.Width, size.Height - bar), shown);
            }
        }
    }
}
