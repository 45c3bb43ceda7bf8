/*
 * Mixer toggle button model with a group id, whose input and output indexes both default to 1
 * instead of 0.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFUserMixerButton : IFCornerToogleButton
    {
        public string GroupId { get; set; }

        public override int OutIndex { get; set; } = 1;
        public override int InIndex { get; set; } = 1;
    }
}
