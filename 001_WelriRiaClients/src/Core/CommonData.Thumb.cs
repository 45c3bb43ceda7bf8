using System.Linq;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// The default fader knob (Base64 PNG): the ungrouped one, last in ThumbImg.ListGroupImg.
        /// </summary>
        public static string mNormalThumbImgStr = Utils.ThumbImg.ListGroupImg.Last();
    }
}
