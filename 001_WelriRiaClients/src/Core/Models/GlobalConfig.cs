/*
 * Global page settings: the constructor creates globalImage, while globalBackground stays null and
 * backgroundMode stays 0 until set.
 */
namespace WelriRia.Clients.Core.Models
{
    public class GlobalConfig
    {
        public bool enableGlobalInfo;

        public int backgroundMode;


        public MImage globalImage;

        public string globalBackground;

        public GlobalConfig()
        {
            globalImage = new MImage();
        }
    }
}
