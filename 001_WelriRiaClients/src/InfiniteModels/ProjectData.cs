/*
 * Plain holders for device address pairings: MirrorGroup stores the local IP and its partner's,
 * and RedundantGroup stores master and slave IPs along with the active and standby ones.
 */
using WelriRia.Clients.InfiniteModels.CodeCompile;
using WelriRia.Clients.InfiniteModels.DSPModels;

namespace WelriRia.Clients.InfiniteModels
{
    public class MirrorGroup
    {
        /// <summary>
        /// 本地IP
        /// </summary>
        public string CurrentIpAddr { get; set; }
        /// <summary>
        /// 对端IP
        /// </summary>
        public string PartnerIpAddr { get; set; }
    }

    public class RedundantGroup
    {
        public string MasterIp { get; set; }
        public string SlaveIp { get; set; }
        public string ActiveIp { get; set; }

        public string StandbyIp { get; set; }
    }
}
