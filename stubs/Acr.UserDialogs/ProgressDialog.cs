// Stands in for Acr.UserDialogs' progress dialog, which no registry here serves. The dialog is a
// page of its own, shown as a modal page over the current one: its title, the percentage done
// ("NN%") and a cancel button that calls onCancel and closes it. Dispose closes it too. The page
// changes on the main thread, as the app sets PercentComplete from other threads.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    internal class ProgressDialog : IProgressDialog
    {
        private readonly Action _onCancel;
        private readonly ContentPage _page;
        private readonly Label _percent;
        private int _percentComplete;
        private bool _closed;

        public ProgressDialog(string title, Action onCancel, string cancelText)
        {
            _onCancel = onCancel;
            _percent = new Label { Text = "0%", HorizontalOptions = LayoutOptions.Center };
            var cancel = new Button { Text = cancelText };
            cancel.Clicked += Cancel_Clicked;
            _page = new ContentPage
            {
                Title = title,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label { Text = title, HorizontalOptions = LayoutOptions.Center },
                        _percent,
                        cancel,
                    },
                },
            };
        }

        public int PercentComplete
        {
            get { return _percentComplete; }
            set
            {
                _percentComplete = value;
                Device.BeginInvokeOnMainThread(() => _percent.Text = value + "%");
            }
        }

        public void Show()
        {
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushModalAsync(_page, false));
        }

        public void Dispose()
        {
            Device.BeginInvokeOnMainThread(Close);
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            _onCancel?.Invoke();
            Close();
        }

        /// <summary>
        /// Runs on the main thread. Closes the page once; under another modal page, once that one is gone.
        /// </summary>
        private void Close()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            var navigation = Application.Current.MainPage.Navigation;
            var modalStack = navigation.ModalStack;
            if (modalStack.Count > 0 && modalStack[modalStack.Count - 1] == _page)
            {
                navigation.PopModalAsync(false);
            }
            else if (modalStack.Contains(_page))
            {
                Application.Current.ModalPopped += ClosePending;
            }
        }

        private void ClosePending(object sender, ModalPoppedEventArgs e)
        {
            Application.Current.ModalPopped -= ClosePending;
            _closed = false;
            Device.BeginInvokeOnMainThread(Close);
        }
    }
}
