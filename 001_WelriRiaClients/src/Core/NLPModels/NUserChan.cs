/*
 * Channel control description: a channel type plus the width, height and image of the thumb
 * background. All members are plain properties with no change notification.
 */
namespace WelriRia.Clients.Core.NLPModels
{
	public class NUserChan : NControlBase
	{
        /// <summary>
        /// 监听key 或on line
        /// </summary>
        public Models.EnumSystemCmdType ChanType { set; get; }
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

        public Models.BgImage ThumbBackGroudImage
        {
            get;
            set;
        }
    }
}
