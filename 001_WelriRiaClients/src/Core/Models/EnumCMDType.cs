/*
 * Three command kinds, MUTE, PHANT and PHASE, valued 0, 1 and 2.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumCMDType
    {
        MUTE,
        PHANT,
        PHASE,
    }
}
