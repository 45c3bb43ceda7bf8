namespace WelriRia.Clients.Core.Models
{
    /// <summary>
    /// 菜单配置
    /// </summary>
    public class MenuConfig
    {
        /// <summary>
        /// 是否隐藏菜单按钮
        /// </summary>
        public bool isHideMenu;

        /// <summary>
        /// 头部 image
        /// </summary>
        public MImage headerImage;

        /// <summary>
        /// 头部背景色
        /// </summary>
        public string headerBackground;

        /// <summary>
        /// 菜单背景色
        /// </summary>
        public string menuBackground;

        /// <summary>
        /// 菜单标签字体大小
        /// </summary>
        public int fontsize;

        /// <summary>
        /// 菜单标签选择颜色
        /// </summary>
        public string menuItemSelectedColor;

        /// <summary>
        /// Holds separate normal and selected text colours for menu items.
        /// </summary>
        public TextColor menuItemTextColor;

        /// <summary>
        /// Menu labels default to font size 14. The header image and item text colour start as
        /// empty objects, so their fields can be assigned directly.
        /// </summary>
        public MenuConfig()
        {
            fontsize = 14;
            headerImage = new MImage();
            menuItemTextColor = new TextColor();
        }
    }
}
