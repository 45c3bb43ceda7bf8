/*
 * System-level parameters: Gain is 1 and Mute is 2, each with a Description.
 */
using WelriRia.Extensions;


namespace WelriRia.Clients.Core.DSPModels
    {
    public enum SystemSettingPara
    {
        [Description("系统听筒音量")]
        Gain = 0x01,
        [Description("系统静音")]
        Mute,
        }
    }
