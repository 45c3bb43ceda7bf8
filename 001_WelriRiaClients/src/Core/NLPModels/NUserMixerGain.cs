/*
 * Mixer gain control description carrying only the width, height and image of its thumb
 * background, the same three members NUserChan has, without its channel type.
 */
using WelriRia.Clients.Core.Models;

namespace WelriRia.Clients.Core.NLPModels
{
	public class NUserMixerGain : NControlBase
	{
        public float ThumbBackGroudWidth
        {
            get;
            set;
        }

        public float ThumbBackGroudHeight
        {
            get;
            set;
        }

        public BgImage ThumbBackGroudImage
        {
            get;
            set;
        }
    }
}
