/*
 * Shapes a project. ProjectJson holds a platform and a list of pages (ListDocsItem), and each page
 * carries its size, scale, background colour or image, and its list of ControlJson controls.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Models
{
    //背景图片类
    public class BgImage
    {
        public string ImageDataStr { set; get; }
        public string BgBrush { set; get; }
    }

	//滑动页面
	public class ListDocsItem
	{
		public int DocType { set; get; }
		public string PageTitle { set; get; }
		public double Width { set; get; }
		public double Height { set; get; }
		public int ScreenScale { set; get; }
		public string Background { set; get; }
        public BgImage BgImage { set; get; }
        /// <summary>
        /// Starts as null; no empty list is created by default.
        /// </summary>
        public List<ControlJson> ListControls { set; get; }
	}

	public class ProjectJson
	{
		public List<ListDocsItem> ListDocs { set; get; }
        public Enum_Platform Platform { set; get; }
    }
}
