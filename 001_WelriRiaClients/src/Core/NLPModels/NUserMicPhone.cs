/*
 * Microphone control description: mic type, button direction, corner radius, width, height and a
 * microphone number.
 */
namespace WelriRia.Clients.Core.NLPModels
{
	public class NUserMicPhone : NControlBase
	{

        public Enum_UserMicType UserMicType { set; get; }

        public Enum_UserMicBtnDirection UserMicBtnDirection { set; get; }

        public double MicCornerRadiusAdapt { set; get; }
        public double MicWidth { set; get; }
        public double MicHeight { set; get; }
		public int MicNo { set; get; }
    }
}
