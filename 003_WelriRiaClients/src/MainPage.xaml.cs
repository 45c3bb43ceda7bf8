/*
 * Counter page: each button click increments a count, rewrites the button text and announces that
 * text to screen readers.
 */
namespace WelriRia.Clients
{
    public partial class MainPage : ContentPage
    {
        int count = 0;

        public MainPage()
        {
            InitializeComponent();
        }

        private void OnCounterClicked(object? sender, EventArgs e)
        {
            count++;

            // Singular wording is used only for exactly 1; for example, count 2 gives "Clicked 2
            // times".
            if (count == 1)
                CounterBtn.Text = $"Clicked {count} time";
            else
                CounterBtn.Text = $"Clicked {count} times";

            SemanticScreenReader.Announce(CounterBtn.Text);
        }
    }
}
