// Stands in for the phone's screen, i.e. what Xamarin.Forms' Android renderers draw: the shown pages
// as text, each element numbered with its kind, position, text and values; then popups and alerts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WelriRia.Phone
{
    internal static partial class Touch
    {
        private static readonly string[] TextNames = { "Text", "Title", "DeviceName" };
        private static readonly string[] ValueNames = { "Value", "IsToggled", "IsChecked", "IsOn", "IsActive", "IsMuteOn", "DeviceStatus", "IsRunning" };
        private static List<Item> _items = new List<Item>();
        private static List<ToolbarItem> _toolbar = new List<ToolbarItem>();

        private sealed record Item(string Id, View View, int Row, string Text);

        public static string Snapshot(Application app, IReadOnlyList<object> dialogs, bool asleep)
        {
            var sb = new StringBuilder(asleep ? "(asleep)\n" : "");
            _items = new List<Item>();
            _toolbar = new List<ToolbarItem>();
            var main = app?.MainPage;
            if (main == null)
                sb.AppendLine("(no page)");
            else
            {
                PageOut(sb, "page", main, "");
                // Each modal page is printed beneath the main page, whereas on Android a modal
                // page fills the screen and hides the pages under it; Find turns down elements
                // that are not on the top popup.
                for (int i = 0; i < main.Navigation.ModalStack.Count; i++)
                    PageOut(sb, "popup " + (i + 1), main.Navigation.ModalStack[i], "");
            }
            foreach (var dialog in dialogs)
                sb.AppendLine(DialogLine(dialog));
            return sb.ToString();
        }

        public static string DialogLine(object dialog) =>
            (dialog is AlertArguments a ? "alert" + Title(a.Title) + a.Message + " " : "choose" + Title(((ActionSheetArguments)dialog).Title))
            + string.Join(" ", Buttons(dialog).Select(b => "[" + b + "]"));

        private static string Title(string title) => string.IsNullOrEmpty(title) ? ": " : " \"" + title + "\": ";

        private static string[] Buttons(object dialog) => (dialog is AlertArguments a ? new[] { a.Accept, a.Cancel }
            : ((ActionSheetArguments)dialog).Buttons.Concat(new[] { ((ActionSheetArguments)dialog).Destruction, ((ActionSheetArguments)dialog).Cancel }))
            .Where(b => b != null).ToArray();

        private static void PageOut(StringBuilder sb, string role, Page page, string indent)
        {
            var head = Name(page);
            while (!(page is FlyoutPage) && page is IPageContainer<Page> container && container.CurrentPage != null)
                head += " > " + Name(page = container.CurrentPage);
            sb.Append(indent).Append(role).Append(": ").AppendLine(head);
            // The action bar shows the toolbar items of the page on top.
            if (page.ToolbarItems.Count > 0)
            {
                _toolbar.AddRange(page.ToolbarItems);
                sb.Append(indent).Append("  toolbar: ").AppendLine(string.Join(" ", page.ToolbarItems.Select(t => "[" + t.Text + "]")));
            }
            if (!(page is FlyoutPage flyout))
                Views(sb, page, indent + "  ", null);
            else
            {
                // A closed menu is still printed here, and its elements get numbers that inputs
                // can name, whereas on an Android phone a closed flyout drawer is off the screen
                // and cannot be touched.
                if (flyout.Flyout != null)
                    PageOut(sb, flyout.IsPresented ? "menu (open)" : "menu", flyout.Flyout, indent + "  ");
                if (flyout.Detail != null)
                    PageOut(sb, "home", flyout.Detail, indent + "  ");
            }
        }

        private static string Name(Page page) => page.GetType().Name
            + (page is NavigationPage && page.Navigation.NavigationStack.Count > 1 ? "(" + page.Navigation.NavigationStack.Count + ")" : "")
            + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"");

        // A user control (a ContentView of a *.UserControls namespace) is one element; inside it only
        // nested user controls are listed, and its own plain inputs when it has more than one.
        private static void Views(StringBuilder sb, Element parent, string indent, HashSet<View> inside)
        {
            foreach (var view in ((IElementController)parent).LogicalChildren.OfType<View>().Where(v => v.IsVisible))
            {
                var user = IsUser(view);
                if (!user && !(inside == null ? IsPlain(view) : inside.Contains(view)))
                {
                    Views(sb, view, indent, inside);
                    continue;
                }
                Add(sb, indent, view, -1, Text(view), view.GetType().Name + " " + Where(view));
                foreach (var name in ValueNames)
                    if (Property(view, name) is BindableProperty property)
                        sb.Append(' ').Append(name).Append('=').Append(Format(view.GetValue(property)));
                if (view is Entry entry && string.IsNullOrEmpty(entry.Text) && !string.IsNullOrEmpty(entry.Placeholder))
                    sb.Append(" placeholder=").Append(Format(entry.Placeholder));
                sb.AppendLine(view.IsEnabled ? "" : " disabled");
                var cells = view is ListView list ? Cells(list) : new Cell[0];
                for (int i = 0; i < cells.Count; i++)
                {
                    var cell = cells[i];
                    Add(sb, indent + "  ", view, i, cell is TextCell t ? t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " / " + t.Detail)
                        : cell is ViewCell v ? Inner(v.View, false) : cell.GetType().Name, null);
                    sb.AppendLine((Equals(((ListView)view).SelectedItem, cell.BindingContext) ? " selected" : "") + (cell.IsEnabled ? "" : " disabled"));
                }
                var own = user ? Inputs(view, false).Where(v => v != view && IsPlain(v)).ToList() : null;
                Views(sb, view, indent + "  ", user ? new HashSet<View>(own.Count > 1 ? own : new List<View>()) : inside);
            }
        }

        private static void Add(StringBuilder sb, string indent, View view, int row, string text, string kind)
        {
            var item = new Item(row < 0 ? (_items.Count(i => i.Row < 0) + 1).ToString() : _items.Last(i => i.Row < 0).Id + "." + (row + 1), view, row, text);
            _items.Add(item);
            sb.Append(indent).Append('[').Append(item.Id).Append(']').Append(kind == null ? "" : " " + kind);
            if (!string.IsNullOrEmpty(text))
                sb.Append(' ').Append(Format(text));
        }

        // The element an input names: its number on the last screen, else its text (whole, then part).
        private static Item Find(string target, out string error)
        {
            var item = _items.FirstOrDefault(i => i.Id == target)
                ?? _items.FirstOrDefault(i => string.Equals(i.Text, target, StringComparison.OrdinalIgnoreCase))
                ?? _items.FirstOrDefault(i => i.Text != null && target.Length > 0 && i.Text.Contains(target, StringComparison.OrdinalIgnoreCase));
            Element e = item?.View, root = null;
            while (e != null && !(e is Application))
                (root, e) = (e, e.Parent);
            var top = Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault();
            error = item == null ? "? no element " + target + " on the screen" : e == null ? "? element " + item.Id + " has left the screen"
                : top != null && root != top ? "? element " + item.Id + " is under a popup: back closes it" : null;
            return error == null ? item : null;
        }

        private static IReadOnlyList<Cell> Cells(ListView list) => ((ITemplatedItemsView<Cell>)list).TemplatedItems;

        private static bool IsUser(View view) => view is ContentView && view.GetType().Namespace?.EndsWith(".UserControls") == true;

        private static bool IsInput(View view) =>
            view is Button || view is ImageButton || view is InputView || view is Switch || view is Slider || view is RadioButton || view is ListView
            || view.GestureRecognizers.Any(g => g is TapGestureRecognizer || g is PanGestureRecognizer);

        private static bool IsPlain(View view) => IsInput(view) || view is Label || view is WebView
            || view is ActivityIndicator a && a.IsRunning || view is Image i && i.Source != null;

        private static IEnumerable<View> Inputs(View view, bool nested)
        {
            if (!view.IsVisible || view.InputTransparent)
                return Enumerable.Empty<View>();
            return (IsInput(view) ? new[] { view } : Enumerable.Empty<View>()).Concat(((IElementController)view).LogicalChildren
                .OfType<View>().Where(c => nested || !IsUser(c)).SelectMany(c => Inputs(c, nested)));
        }

        private static string Text(View view)
        {
            foreach (var name in TextNames)
                if (Property(view, name) is BindableProperty p && view.GetValue(p) is string s && s.Length > 0)
                    return s;
            return view switch
            {
                Label l => l.FormattedText?.ToString(),
                RadioButton r => r.Content?.ToString(),
                Image i => (i.Source as FileImageSource)?.File ?? "image",
                ImageButton b => (b.Source as FileImageSource)?.File,
                WebView w => w.Source is UrlWebViewSource u ? u.Url : "html",
                _ when IsUser(view) || view is Layout => Inner(view, true),
                _ => null,
            };
        }

        private static string Inner(View view, bool skipUser)
        {
            // In list rows a shown picture (e.g. the row of the song playing) is named by its file.
            var text = view is Label l ? l.Text ?? l.FormattedText?.ToString() : !skipUser && view is Image i ? (i.Source as FileImageSource)?.File : (view as Button)?.Text;
            return string.Join(" | ", new[] { text }.Concat(((IElementController)view).LogicalChildren.OfType<View>()
                .Where(c => c.IsVisible && !(skipUser && IsUser(c))).Select(c => Inner(c, skipUser))).Where(t => !string.IsNullOrEmpty(t)));
        }

        private static BindableProperty Property(View view, string name) =>
            view.GetType().GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

        private static BindableProperty Numeric(View view) =>
            Property(view, "Value") is BindableProperty p && (p.ReturnType == typeof(double) || p.ReturnType == typeof(float) || p.ReturnType == typeof(int)) ? p : null;

        private static string Where(View view)
        {
            double x = 0, y = 0;
            for (Element e = view; e is VisualElement v; e = e.Parent)
                (x, y) = (x + v.X, y + v.Y);
            return view.Width < 0 ? "@?" : FormattableString.Invariant($"@{Math.Round(x)},{Math.Round(y)} {Math.Round(view.Width)}x{Math.Round(view.Height)}");
        }

        private static string Format(object value) => value switch
        {
            null => "null",
            double d => d.ToString("0.##", CultureInfo.InvariantCulture),
            float f => f.ToString("0.##", CultureInfo.InvariantCulture),
            string s => "\"" + (s.Length > 120 ? s.Substring(0, 117) + "..." : s).Replace("\r", "").Replace("\n", "\\n") + "\"",
            _ => value.ToString(),
        };
    }
}
