/*
 * Defines a control record within a project page and a serial-settings contract whose default
 * method copies port parameters from another source.
 */
namespace WelriRia.Clients.Core.Models
{
    public class ControlJson
    {
        public int ZIndex { set; get; }
        public string TypeName { set; get; }
        /// <summary>
        /// Holds the loopback address until something assigns another one.
        /// </summary>
        public string IpAddr { set; get; } = "127.0.0.1";
        public Enum_ControlType ControlType { set; get; }
    }

    public interface ISerialInfo
    {
        Enum_BaudRate Baudrate { set; get; }
        Enum_DataBit DataBit { set; get; }
        Enum_StopBit StopBit { set; get; }
        Enum_CheckBit CheckBit { set; get; }
        Enum_Serial Serial { set; get; }
        bool IsBindSerialInfo { get; set; }
        /// <summary>
        /// This is a default interface method. It copies the five port fields from serialInfo and
        /// then sets IsBindSerialInfo to true; a null serialInfo throws on the first read.
        /// </summary>
        void SetSerialData(ISerialInfo serialInfo)
        {
            Baudrate = serialInfo.Baudrate;
            DataBit = serialInfo.DataBit;
            StopBit = serialInfo.StopBit;
            CheckBit = serialInfo.CheckBit;
            Serial = serialInfo.Serial;
            IsBindSerialInfo = true;
        }
    }

}
