/*
 * Route page button model: a styled label that carries a page index, a start and an end index, a
 * group name, a checked flag and a route page input type. Its border size defaults to 1.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFRoutePageButton : IFLabel
    {

        public int MBorderSize { get; set; } = 1;
        public string BoderColor { get; set; }
        public string CheckedForeground { get; set; }
        public string CheckBackground { get; set; }
        public float Corner { get; set; }

        public int StartIndex { get; set; }
        public int EndIndex { get; set; }

        /// <summary>
        /// 按键的页面Index值
        /// </summary>
        public int PageIndex { get; set; }

        public string MGroupName { get; set; }

        public Enum_RoutePageInputType InputType { get; set; }        

        public bool MIsChecked { get; set; }
    }
}
