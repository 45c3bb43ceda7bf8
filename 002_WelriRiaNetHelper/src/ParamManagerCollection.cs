using System.Net;

namespace WelriRia.NetHelper
{
    public class ParamManagerCollection
    {
        /// <summary>
        /// One per device that has reported its status.
        /// </summary>
        public static Dictionary<IPAddress, ParamManager> DicParamManager = new Dictionary<IPAddress, ParamManager>();
    }

    /// <summary>
    /// A device's channel counts and the buffer its level reports are put together in.
    /// </summary>
    public class ParamManager
    {
        /// <summary>
        /// Pack i of a level report lands at i * 1008; room for 20 packs.
        /// </summary>
        public byte[] TotalLevelData { get; set; } = new byte[20 * 1008];

        public int InNum { get; set; }

        public int OutNum { get; set; }
    }
}
