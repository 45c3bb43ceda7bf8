/*
 * Routing effect that platform renderers resolve under the id WelriRia.UnderlineTextEffect.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Effects
{
    public class UnderlineTextEffect : RoutingEffect
    {
        public UnderlineTextEffect() : base("WelriRia.UnderlineTextEffect")
        {
        }
    }

}
