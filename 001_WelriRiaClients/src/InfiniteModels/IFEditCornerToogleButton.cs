/*
 * Toggle button model for edit pages. Its input and output indexes default to -1 instead of the
 * base default of 0, so by default neither channel refers to a real index.
 */
using Xamarin.Forms;

namespace WelriRia.Clients.InfiniteModels
{
    public class IFEditCornerToogleButton : IFCornerToogleButton
    {
        /// <summary>
        /// 覆盖父类输出的按键状态，导航函数中获取输出通道值时使用
        /// 编辑页面的开门模块其实用不着获取输出值，此处禁止读取输出值
        /// 容错方法由控制模块来负责
        /// </summary>
        public override int OutIndex { get; set; } = -1;
        /// <summary>
        /// 覆盖父类输入的按键状态，导航函数中获取输入通道值时使用
        /// 容错方法由控制模块来负责
        /// </summary>
        public override int InIndex { get; set; } = -1;
    }
}
