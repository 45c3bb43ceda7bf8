/*
 * Element kinds from PANNEL at 0 through ROUTE at 10, with separate plain and toggle buttons.
 */
namespace WelriRia.Clients.Core.Models.Base
{
    public enum Enum_ElementType
    {
        PANNEL = 0,
        DEVICE,
        LABEL,
        BUTTON,//按钮
        CHECKBUTTON,//切换按钮
        LEVEL,
        GAIN,
        CHAN,
        PRESET,
        IMAGE,
        ROUTE,
    }

}
