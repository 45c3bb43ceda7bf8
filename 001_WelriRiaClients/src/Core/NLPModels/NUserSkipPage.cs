/*
 * Page-skip control description carrying custom commands, a border colour and serial port
 * settings. The settings are implemented as plain properties so that ISerialInfo.SetSerialData can
 * fill them.
 */
using System.Collections.Generic;
using WelriRia.Clients.Core.Models;

namespace WelriRia.Clients.Core.NLPModels
{
	public class NUserSkipPage: NControlBase,ISerialInfo
	{
		public List<CustomCmd> ListCmd { get; set; }

        public string BorderColor { get; set; } //边框颜色
        public Enum_BaudRate Baudrate { set; get; }
        public Enum_DataBit DataBit { set; get; }
        public Enum_StopBit StopBit { set; get; }
        public Enum_CheckBit CheckBit { set; get; }
        public Enum_Serial Serial { set; get; }

        /// <summary>
        /// Set to true by SetSerialData, which the class does not inherit as its own member and so
        /// can be called only through an ISerialInfo reference.
        /// </summary>
        public bool IsBindSerialInfo { set; get; }

    }
}
