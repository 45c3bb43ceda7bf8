/*
 * Holds one static map shared by all code, from an IPAddress to its MsgManager.
 */
using System.Net;

namespace WelriRia.NetHelper
{
    public class HelperCollection
    {
        public HelperCollection()
        {

        }


        public static Dictionary<IPAddress, MsgManager> DicMsgManager = new Dictionary<IPAddress, MsgManager>();


    }
}
