/*
 * Button placement sides, with BOTTOM as the zero default, then TOP, LEFT and RIGHT.
 */
namespace WelriRia.Clients.Core.NLPModels
{
    /// <summary>
    /// 扬声器按钮方向
    /// </summary>
    public enum Enum_UserMicBtnDirection
    {
        BOTTOM,
        TOP,
        LEFT,
        RIGHT,
    }
}
