// Stands in for the phone's touch screen, keyboard and back key, as Xamarin.Forms' Android renderers
// pass input on: each input line goes through the control's own input path.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WelriRia.Phone
{
    internal static partial class Touch
    {
        private static int _gesture;

        // Performs one input line; returns a note for the user, or null.
        public static string Do(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            var rest = words.Length > 1 ? words[1].Trim() : "";
            if (verb == "" || verb == "screen")
                return null;
            if (verb == "wait")
                Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1));
            else if (verb == "sleep" || verb == "resume" || verb == "quit")
                PhoneHost.Run(() => PhoneHost.SetAsleep(verb != "resume"));
            else if (verb == "wifi")
                PhoneHost.Run(() => Xamarin.Essentials.Connectivity.SetWiFi(rest.ToLowerInvariant() != "off"));
            else if (!new[] { "back", "tap", "drag", "type" }.Contains(verb))
                return "? unknown input; use: tap, drag, type, back, sleep, resume, wifi off|on, screen, wait, quit";
            else if (PhoneHost.Asleep)
                return "? the app is in the background: resume first";
            else if (verb == "back")
                return PhoneHost.Run(Back);
            else if (verb == "tap")
                return PhoneHost.Run(() => Tap(rest.Trim('"')));
            else if (PhoneHost.Run(() => PhoneHost.OpenDialogs.Count) > 0)
                return "? an alert is open: tap one of its buttons, or back";
            else
            {
                // drag and type: the target is the first word or a quoted text; the rest is the value or the text.
                var cut = rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0 ? rest.IndexOf('"', 1) + 1 : (rest + " ").IndexOf(' ');
                var target = rest.Substring(0, cut).Trim('"');
                var arg = rest.Substring(cut).Trim();
                if (verb == "type")
                    return PhoneHost.Run(() => Type(target, arg.Length > 1 && arg[0] == '"' && arg[^1] == '"' ? arg[1..^1] : arg));
                if (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    return "? drag <n> <value>";
                return PhoneHost.Run(() => Drag(target, value)).GetAwaiter().GetResult();
            }
            return verb == "quit" ? "bye" : null;
        }

        private static string Tap(string target)
        {
            var dialog = PhoneHost.OpenDialogs.LastOrDefault();
            if (dialog != null)
            {
                var button = Buttons(dialog).FirstOrDefault(b => string.Equals(b, target, StringComparison.OrdinalIgnoreCase));
                if (button == null)
                    return "? an alert is open: tap one of its buttons, or back";
                PhoneHost.Answer(dialog, button);
                return null;
            }
            // A toolbar item of the page on top (not under a popup) is activated as the action bar does.
            var top = Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault();
            var tool = _toolbar.FirstOrDefault(t => string.Equals(t.Text, target, StringComparison.OrdinalIgnoreCase) && (top == null || t.Parent == top));
            if (tool != null)
            {
                ((IMenuItemController)tool).Activate();
                return null;
            }
            var item = Find(target, out string error);
            if (item?.Row >= 0)
                ((ListView)item.View).NotifyRowTapped(item.Row, Cells((ListView)item.View)[item.Row]);
            if (item == null || item.Row >= 0)
                return error;
            var input = Inputs(item.View, true).FirstOrDefault(v => v.IsEnabled && !(v is ListView));
            for (var up = item.View.Parent as View; input == null && up != null; up = up.Parent as View)
                input = up.IsEnabled && up.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? up : null; // the touch reaches a tappable parent
            switch (input)
            {
                case null:
                    return "? nothing to tap in " + item.Id;
                case IButtonController button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return null;
                case Switch toggle:
                    Set(toggle, Switch.IsToggledProperty, !toggle.IsToggled);
                    return null;
                case RadioButton radio:
                    Set(radio, RadioButton.IsCheckedProperty, true);
                    return null;
                case InputView _:
                    return "? to type into it: type " + item.Id + " <text>";
            }
            var tap = input.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            tap?.SendTapped(input);
            return tap == null ? "? drag it: drag " + item.Id + " <value>" : null;
        }

        // Types into the element's entry, then presses Done (Completed) as the keyboard does.
        private static string Type(string target, string text)
        {
            var item = Find(target, out string error);
            var entry = item == null ? null : Inputs(item.View, true).OfType<InputView>().FirstOrDefault(v => v.IsEnabled);
            if (entry == null)
                return error ?? "? nothing to type into in " + item.Id;
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            Set(entry, InputView.TextProperty, text);
            (entry as Entry)?.SendCompleted();
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            return null;
        }

        // A native slider is set to the value; a view with a pan gesture is dragged until the Value of
        // the control it moves reads the value (or comes closest); else a numeric Value is set.
        private static async Task<string> Drag(string target, double value)
        {
            var item = Find(target, out string error);
            if (item == null)
                return error;
            var input = Inputs(item.View, true).FirstOrDefault(v => v.IsEnabled && (v is Slider || v.GestureRecognizers.OfType<PanGestureRecognizer>().Any()));
            if (input is Slider slider)
            {
                ((ISliderController)slider).SendDragStarted();
                Set(slider, Slider.ValueProperty, Math.Clamp(value, slider.Minimum, slider.Maximum));
                ((ISliderController)slider).SendDragCompleted();
                return null;
            }
            var owner = input;
            while (owner != null && owner != item.View && Numeric(owner) == null)
                owner = owner.Parent as View;
            owner ??= item.View;
            var property = Numeric(owner);
            if (property == null)
                return "? nothing to drag in " + item.Id;
            if (input == null)
                Set(owner, property, Convert.ChangeType(value, property.ReturnType, CultureInfo.InvariantCulture));
            else
                await Pan(input, () => Convert.ToDouble(owner.GetValue(property)), value);
            return null;
        }

        /// <summary>
        /// A finger moves a fader in short strokes (Started, one Running move, Completed), each from where
        /// the knob rests, until the control's Value reads the target or moves no more (a limit). The next
        /// stroke's length comes from how far the last one moved the value (secant), so a device echo that
        /// moves the knob between strokes does not lead it astray.
        /// </summary>
        private static async Task Pan(View view, Func<double> read, double target)
        {
            var pan = view.GestureRecognizers.OfType<PanGestureRecognizer>().First();
            var vertical = view.Height >= view.Width;
            var size = Math.Max(vertical ? view.Height : view.Width, 16);
            var eps = 1e-9 * (1 + Math.Abs(target));
            async Task<double> Stroke(double d)
            {
                var id = ++_gesture;
                // 45 ms apart: the control takes one move per 30 ms window.
                await Task.Delay(45);
                pan.SendPanStarted(view, id);
                pan.SendPan(view, vertical ? 0 : d, vertical ? d : 0, id);
                pan.SendPanCompleted(view, id);
                // Let the device's echo land before the value is read.
                double v = read();
                for (int i = 0; i < 20; i++)
                {
                    await Task.Delay(50);
                    var w = read();
                    if (w == v && i > 1)
                        break;
                    v = w;
                }
                return v;
            }
            double v1 = read(), step = size / 16, slope = 0;
            for (int i = 0; i < 40 && Math.Abs(v1 - target) > eps; i++)
            {
                var d = slope == 0 ? step : Math.Clamp((target - v1) / slope, -size, size);
                var v2 = await Stroke(d);
                if (v2 == v1)
                {
                    // A move the control's throttle dropped shows at the next one; none at all: a limit.
                    v2 = await Stroke(0);
                    if (v2 == v1)
                    {
                        if (slope != 0)
                            break;
                        step = -step * 2;
                        continue;
                    }
                }
                slope = (v2 - v1) / d;
                v1 = v2;
            }
        }

        // Back cancels an alert, else the top popup or navigation page pops; at the root the app goes to the background.
        private static string Back()
        {
            var dialog = PhoneHost.OpenDialogs.LastOrDefault();
            var main = Application.Current?.MainPage;
            if (dialog != null)
                PhoneHost.Answer(dialog, null);
            else if (main?.Navigation.ModalStack.Count > 0)
            {
                if (!main.Navigation.ModalStack.Last().SendBackButtonPressed())
                    Await(main.Navigation.PopModalAsync());
            }
            else if (main != null && !main.SendBackButtonPressed())
            {
                PhoneHost.SetAsleep(true);
                return "(the app went to the background; resume brings it back)";
            }
            return null;
        }

        private static async void Await(Task task) => await task;

        private static void Set(BindableObject element, BindableProperty property, object value) =>
            ((IElementController)element).SetValueFromRenderer(property, value);
    }
}
