using System.Net;
using WelriRia.Clients.Core.DSPModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetSound : PopupPage
    {
        public SetSound(IPAddress ip)
        {
            InitializeComponent();
            bindData(ip);
        }

        void bindData(IPAddress ip) {
            if (DSPParamCommon.DicDSPParam.ContainsKey(ip))
            {
                // Only a device already present in the shared parameter map gets bound; an unknown
                // address leaves the slider with no binding context.
                // Only the slider is bound, so the page's own binding context stays untouched.
                slider_gain.BindingContext = DSPParamCommon.DicDSPParam[ip];
            }
        }
    }
}
