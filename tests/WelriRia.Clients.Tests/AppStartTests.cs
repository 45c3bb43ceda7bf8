using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>The app started on the phone stand-in: splash, main screen, the saved layout's pages, the menu.</summary>
    [Collection("Serial")]
    public class AppStartTests
    {
        [Fact]
        public void Start_ShowsTheSplashThenTheMainScreenWithMenuAndHome()
        {
            using var phone = Run.Phone(Run.NewHome());
            var output = phone.WaitFor("home: NavigationPage > HomeView");
            // IndexOf gives -1 when the splash never showed, which is below the range, so this
            // checks both that the splash showed and that it came before MainView.
            Assert.InRange(output.IndexOf("page: ExtendedSplashView"), 0, output.IndexOf("page: MainView"));
            Assert.Contains("menu: MenuView", output);
        }

        [Fact]
        public void SavedLayout_ShowsItsFirstPageWithItsControlsAndTheMenuListsEachPage()
        {
            using var phone = Run.Phone(Run.NewHome(), Run.Layout("nlp.json"));
            var screen = phone.Screen("HomeView \"Room\"");
            Assert.Contains("[1.1] \"Room\"", screen);
            Assert.Contains("[1.2] \"Hall\"", screen);
            // Design positions, below the 56 dp navigation bar.
            Assert.Contains("us_label @40,76 202x40 \"Mic 1\"", screen);
            Assert.Contains("us_sliderWithMark @60,136 60x300", screen);
            Assert.Contains("us_level_vertical @140,136 24x300", screen);
        }

        [Fact]
        public void SavedFileThatDoesNotParse_ShowsTheAlertAndTheAppRuns()
        {
            var home = Run.NewHome();
            Run.SaveLayout(home, "not a layout");
            using var phone = Run.Phone(home);
            phone.WaitFor("The layout data could not be read.");
            // While an alert is open, a tap goes to the alert's buttons, so OK answers it.
            var screen = phone.Input("tap OK");
            Assert.Contains("home: NavigationPage > HomeView", screen);
            Assert.DoesNotContain("alert", screen);
        }

        [Fact]
        public void MenuTaps_InTheFlyoutAndInThePopupMenuFromTheToolbar_ShowThatPage()
        {
            using var phone = Run.Phone(Run.NewHome(), Run.Layout("nlp.json").Replace("127.0.0.2", "127.0.0.1"));
            phone.Screen("HomeView \"Room\"");
            // "tap 1.2" picks the menu entry listed as [1.2], the Hall page.
            Assert.Contains("HomeView \"Hall\"", phone.Input("tap 1.2"));
            Assert.Contains("toolbar: [⋮]", phone.Input("screen"));
            phone.Input("tap ⋮");
            var row = phone.Screen("popup 1: MoreItemMenu").Split('\n').Last(l => l.Contains("\"Room\""));
            // The row's first word without its brackets is the entry id; for example, "[2.1]
            // \"Room\"" gives "tap 2.1".
            phone.Input("tap " + row.Trim().Split(' ')[0].Trim('[', ']'));
            // Home shows Room again and the popup menu has closed after the pick.
            phone.Screen(s => s.Contains("HomeView \"Room\"") && !s.Contains("MoreItemMenu"));
        }
    }
}
