/*
 * Describes two kinds of command. CustomCmd carries a raw command string with its target address,
 * port, send delay, and protocol, code and action kinds. SystemCmd names an input channel index,
 * an output channel index, a command type and an address.
 */
using WelriRia.Clients.Core.Models.Base;

namespace WelriRia.Clients.Core.Models
{
    //用户自定义指令
    public class  CustomCmd
    {
        public string CMD { set; get; }
        public string IPAddr { set; get; }
        public int Port { set; get; }
        public int DelayTime { set; get; }//延时发送
        public EnumProtocolType CMDType { set; get; }
        public EnumCode CmdCode { set; get; }
        public EnumCommandActionType CmdActionType { set; get; }
        /// <summary>
        /// A plain flag that nothing in this class sets or reads.
        /// </summary>
        public bool IsCustom { set; get; }
    }

	/// <summary>
	/// 发的指令类型
	/// </summary>
    public class SystemCmd
    {


        public EnumSystemCmdType InputType { set; get; }
        public int ChanIndex_In { set; get; }
        public int ChanIndex_Out { set; get; }
        public EnumCMDType CMDType { set; get; }
        public string IPAddr { set; get; }
    }
}
