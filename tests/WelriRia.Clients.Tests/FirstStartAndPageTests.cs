/*
 * Starts the phone app in fresh home directories, drives it with text commands, and reads its
 * screen dumps, its settings file and, for the button group, a UDP listener's output. The first
 * two tests cover the privacy prompt that appears when no settings file exists, and the
 * IsFirstLoad flag that accepting saves. The last two load the nlp-tabs.json layout to check that
 * tabs swap the panel shown in one place and that a button group keeps only one button on. The
 * Serial collection keeps these tests from running alongside the others in it.
 */
using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>The privacy agreement at first start and its settings file; a page's skip-page tabs and button groups.</summary>
    [Collection("Serial")]
    public class FirstStartAndPageTests
    {
        private static string ConfigPath(string home) => Path.Combine(home, "data", "defaultConfig.data");

        // A first start: no settings file.
        private static string NewUserHome()
        {
            var home = Run.NewHome();
            // File.Delete does not throw when the file is absent, so this works whatever
            // Run.NewHome leaves there.
            File.Delete(ConfigPath(home));
            return home;
        }

        [Fact]
        public void FirstStart_ShowsPrivacy_AcceptClosesItAndSaves_NextStartShowsNone()
        {
            var home = NewUserHome();
            using (var phone = Run.Phone(home))
            {
                phone.Screen("popup 1: Privacy");
                Assert.DoesNotContain("popup", phone.Input("tap Accept"));
            }
            // The file is read after the first phone is disposed, so the flag written on Accept is
            // on disk; the second start must then open straight on HomeView.
            Assert.Contains("\"IsFirstLoad\":false", File.ReadAllText(ConfigPath(home)));
            using (var phone = Run.Phone(home))
                Assert.DoesNotContain("popup", phone.Screen("home: NavigationPage > HomeView"));
        }

        [Fact]
        public void FirstStart_Reject_EndsTheAppAndTheNextStartAsksAgain()
        {
            var home = NewUserHome();
            using (var phone = Run.Phone(home))
            {
                phone.Screen("popup 1: Privacy");
                phone.Send("tap Reject");
                phone.WaitFor(o => phone.Exited);
            }
            // Reject records no accepted start, so this second start shows the prompt once more.
            using (var phone = Run.Phone(home))
                phone.Screen("popup 1: Privacy");
        }

        [Fact]
        public void SkipTabs_TappingTheSecondTabShowsItsPanelAndHidesTheFirsts()
        {
            using var phone = Run.Phone(Run.NewHome(), Run.Layout("nlp-tabs.json"));
            var screen = phone.Screen("HomeView \"Tabs\"");
            Assert.Contains("us_skipPage @20,136 400x200", screen);
            Assert.DoesNotContain("us_border", screen);
            screen = phone.Input("tap Tab 2");
            // Both panels occupy the same 400x200 area at 20,136; only the shown tab's panel
            // appears in the dump.
            Assert.Contains("us_border @20,136 400x200", screen);
            Assert.DoesNotContain("us_skipPage", screen);
            Assert.Contains("\"Tab 1\" IsToggled=False", screen);
        }

        [Fact]
        public void ButtonGroup_TurningOneOnTurnsTheOtherOffAndSendsItsUncheckedCommand()
        {
            var home = Run.NewHome();
            // The listener is already listening before the phone starts, so the button's first
            // command has somewhere to go.
            using var listener = new Run("NlpDevice", "--listen udp 127.0.0.2 5000", home);
            listener.WaitFor("listening on");
            using var phone = Run.Phone(home, Run.Layout("nlp-tabs.json"));
            phone.Screen("\"Mode A\"");
            phone.Input("tap Mode A");
            listener.WaitFor("\"A ON\"");
            var screen = phone.Input("tap Mode B");
            Assert.Contains("\"Mode A\" IsToggled=False", screen);
            Assert.Contains("\"Mode B\" IsToggled=True", screen);
            // Turning Mode B on must send Mode A's off command, while Mode B's own off command
            // never goes out.
            listener.WaitFor("\"A OFF\"");
            Assert.DoesNotContain("\"B OFF\"", listener.Output);
        }
    }
}
