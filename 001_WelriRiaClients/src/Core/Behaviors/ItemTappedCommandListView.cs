/*
 * Lets a ListView run a view-model command on tap: setting the attached ItemTappedCommand hooks
 * the list's ItemTapped event, and the shared static handler reads the command back from the
 * tapped list itself, so one handler serves every list.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Behaviors
{
    /// <summary>
    /// Attached ItemTappedCommand of a ListView: a tapped row runs the command with the row's
    /// item, and the row does not stay selected.
    /// </summary>
    public static class ItemTappedCommandListView
    {
        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.CreateAttached("ItemTappedCommand", typeof(ICommand), typeof(ItemTappedCommandListView), null, propertyChanged: OnItemTappedCommandChanged);

        public static ICommand GetItemTappedCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(ItemTappedCommandProperty);
        }

        public static void SetItemTappedCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(ItemTappedCommandProperty, value);
        }

        private static void OnItemTappedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Set on anything other than a ListView, the value is stored but never acted on.
            if (bindable is ListView listView)
            {
                // Unhooking first keeps a single subscription when the command is reassigned, so
                // one tap runs the command once rather than once per assignment.
                listView.ItemTapped -= ListView_ItemTapped;
                listView.ItemTapped += ListView_ItemTapped;
            }
        }

        private static void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView listView = (ListView)sender;
            listView.SelectedItem = null;
            // The command is read at tap time, so a later rebinding takes effect; with a null
            // command or CanExecute false the tap only clears the selection.
            ICommand command = GetItemTappedCommand(listView);
            if (command != null && command.CanExecute(e.Item))
            {
                command.Execute(e.Item);
            }
        }
    }
}
