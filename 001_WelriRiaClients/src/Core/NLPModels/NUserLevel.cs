/*
 * Level meter control description with a channel type, a mark alignment and an AlarmModel that
 * holds low and high thresholds, each with its own enable flag.
 */
using WelriRia.Clients.Core.Models;
namespace WelriRia.Clients.Core.NLPModels
{
    public class AlarmModel
    {
        /// <summary>
        /// The thresholds are stored independently; nothing here checks that the low value is below
        /// the high one.
        /// </summary>
        public double AlarmLowValue { get; set; }
        public double AlarmHighValue { get; set; }
        public bool LowIsEnable { get; set; }
        public bool HighIsEnable { get; set; }
    }
    public class NUserLevel:NControlBase
    {
		/// <summary>
        /// level 监听key 或on line
        /// </summary>
		public EnumSystemCmdType ChanType { set; get; }
        public Enum_MarkAlign MarkAlign { set; get; }
        public AlarmModel Alarm { get; set; }
    }
}
