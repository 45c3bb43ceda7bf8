using Xamarin.Forms;

namespace WelriRia.Clients.Core.Controls
{
    /// <summary>
    /// An Entry with the colour of its underline as a property (the gain box sets it
    /// transparent), for a platform renderer to draw the underline in.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty LineColorProperty =
            BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(ExtendedEntry), Color.Default);

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }
    }
}
