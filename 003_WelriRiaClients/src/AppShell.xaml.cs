/*
 * Shell whose content and navigation come from its XAML, loaded by InitializeComponent.
 */
namespace WelriRia.Clients
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
