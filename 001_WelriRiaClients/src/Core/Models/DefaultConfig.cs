/*
 * Startup defaults: a new instance has IsFirstLoad set to true and DefaultLanguage set to
 * EnumLanguage.CN_HANS.
 */
namespace WelriRia.Clients.Core.Models
{
    public class DefaultConfig
    {
        public bool IsFirstLoad;


        public EnumLanguage DefaultLanguage;

        public DefaultConfig()
        {


            IsFirstLoad = true;
            DefaultLanguage = EnumLanguage.CN_HANS;
        }
    }
}
