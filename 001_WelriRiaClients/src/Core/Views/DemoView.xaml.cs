/*
 * Code-behind for a content page that only loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
	public partial class DemoView : ContentPage
	{
		public DemoView ()
		{
			InitializeComponent ();
		}
	}
}
