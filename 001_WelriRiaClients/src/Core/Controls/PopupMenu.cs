using System;
using System.Collections;
using System.Linq;
using WelriRia.Clients.Core.Resx;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Controls
{
    /// <summary>
    /// A drop-down list shown as the page's action sheet: the names of ItemsSource's items, and a
    /// cancel button. Choosing one raises OnItemSelected with its name and its index in
    /// ItemsSource; cancelling raises nothing.
    /// </summary>
    public class PopupMenu : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(PopupMenu));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public event Action<string, int> OnItemSelected;

        /// <summary>
        /// Opens the list over the page that holds anchor. Items with the same name give the
        /// index of the first of them.
        /// </summary>
        public async void ShowPopup(View anchor)
        {
            string[] names = (ItemsSource ?? new object[0]).Cast<object>().Select(item => item?.ToString()).ToArray();
            Element page = anchor;
            while (!(page is Page))
            {
                page = page.Parent;
            }
            string chosen = await ((Page)page).DisplayActionSheet(null, AppResources.cancel, null, names);
            int index = chosen == null ? -1 : Array.IndexOf(names, chosen);
            if (index >= 0)
            {
                OnItemSelected?.Invoke(chosen, index);
            }
        }
    }
}
