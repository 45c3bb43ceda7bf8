/*
 * UI languages English, Simplified and Traditional Chinese, numbered 0 to 2.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumLanguage
    {
        EN,
        CN_HANS,
        CH_HANT,
    }
}
