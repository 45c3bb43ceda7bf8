/*
 * Eight layout alignment choices, from LEFT at 0 through VINTERVAL at 7.
 */
namespace WelriRia.Clients.Core.Models.Base
{
    public enum AlignType
    {
        LEFT,
        TOP,
        RIGHT,
        BOTTOM,
        HAVERAGE,
        VAVERAGE,
        HINTERVAL,
        VINTERVAL,
    }
}
