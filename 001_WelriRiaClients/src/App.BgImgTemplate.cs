/*
 * Builds a control template that stacks a SkiaSharp canvas and the templated content in one grid.
 * The canvas is registered as PART_BgImgCanvas in the grid's name scope, so it can be found by
 * that name, and its margin follows the templated control's ImageMargin property.
 */
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients {
[XamlFilePathAttribute("App.xaml")]
public partial class App : Application {
    /// <summary>
    /// 背景图片画布加内容的控件模板
    /// </summary>
    public static ControlTemplate CreateBgImgTemplate() {
        return new ControlTemplate(() => {
            var bgImgCanvas = new SKCanvasView();
            var presenter = new ContentPresenter();
            var grid = new Grid();
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("PART_BgImgCanvas", bgImgCanvas);
            if (bgImgCanvas.StyleId == null) bgImgCanvas.StyleId = "PART_BgImgCanvas";
            bgImgCanvas.SetBinding(View.MarginProperty, new TemplateBinding("ImageMargin"));
            grid.Children.Add(bgImgCanvas);
            // Added after the canvas, so the content draws on top of it.
            grid.Children.Add(presenter);
            return grid;
        });
    }
}
}
