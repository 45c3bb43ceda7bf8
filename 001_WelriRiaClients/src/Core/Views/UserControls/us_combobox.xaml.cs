using System;
using System.Net;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using WelriRia.Clients.Core.Models.Base;
using WelriRia.NetHelper;
using WelriRia.Clients.Core.Controls;

namespace WelriRia.Clients.Core.Views.UserControls
{
    public partial class us_combobox : BindView
    {


        /// <summary>
        /// Both gradient stops for the edge painters come from these two colors, so the edges only
        /// show a visible fade when they differ.
        /// </summary>
        SKColor _bgColor=SKColor.Parse("#77FFFFFF");
        SKColor _shadowColor = SKColor.Parse("#77FFFFFF");
        /// <summary>
        /// Corner radius in canvas pixels, used for both the x and y radius of every rounded
        /// rectangle.
        /// </summary>
        float corner = 6;
        /// <summary>
        /// The popup binds to this object's MyList, so filling that list is what fills the menu.
        /// </summary>
        public UCombobox _uCombobox = new UCombobox();
        PopupMenu popupMenu = new PopupMenu();
        private IPAddress _ipaddr;
        /// <summary>
        /// InitializeComponent must run first because registevent attaches to tapGestureReg, which
        /// the XAML creates.
        /// </summary>
        public us_combobox(IPAddress ipaddr)
        {
            InitializeComponent();
            _ipaddr = ipaddr;
            registevent();
            initData();
        }
        private void initData()
        {
            popupMenu.BindingContext = _uCombobox;
            popupMenu.OnItemSelected += PopupMenu_OnItemSelected;
            popupMenu.SetBinding(PopupMenu.ItemsSourceProperty, "MyList");
        }

        /// <summary>
        /// Sets the popup's context and ItemsSource binding again without adding another
        /// OnItemSelected handler, so repeated calls do not make one selection fire several
        /// commands.
        /// </summary>
        public void bindData()
        {
            popupMenu.BindingContext = _uCombobox;
            popupMenu.SetBinding(PopupMenu.ItemsSourceProperty, "MyList");
        }
        private void PopupMenu_OnItemSelected(string item, int index)
        {
            // When the binding context is not a CurrentPresetItem, nothing is written back, but
            // the command below is still sent.
            if (this.BindingContext is DSPModels.CurrentPresetItem bindContext)
            {
                bindContext.Index = index;
                bindContext.CurrentPresetText = item;
            }
            // _ipaddr must be non-null here, since Equals is called on it; for these two addresses
            // no command is sent.
            if (_ipaddr.Equals(IPAddress.Parse("127.0.0.1")) || _ipaddr.Equals(IPAddress.None))
            {

            }
            else
            {
                // The popup's index is used directly into MyList, so the list must not have shrunk
                // since the popup was shown.
                CmdManager.LoadSence(_ipaddr, _uCombobox.MyList[index].Id);
            }


        }
        private void registevent()
        {
            tapGestureReg.Tapped+= TapGestureReg_Tapped;
        }
        private void TapGestureReg_Tapped(object sender, EventArgs e)
        {
            popupMenu.ShowPopup(grid_main);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            // Layout can report a height of zero or less before real sizing. With a height of 40,
            // the box gets 37 and the arrow canvas gets 35.
            if (height > 0)
            {
                boxview_downbutton.WidthRequest = height - 3;
                canvasView_downbutton.WidthRequest = height - 5;
            }
            base.OnSizeAllocated(width, height);
        }

        private void CanvasView_left_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            SKPoint point1 = new SKPoint(0, 0);
            // Horizontal gradient from the left edge to mid-width. With a width of 20 it runs from
            // x=0 to x=10, and Clamp fills the rest with the second color.
            SKPoint point2 = new SKPoint(info.Width / 2, 0);

            canvas.Clear();
            SKColor[] colors = { _shadowColor, _bgColor };
            SKShaderTileMode tileMode = SKShaderTileMode.Clamp;
            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(point1, point2, colors, null, tileMode);                
                canvas.DrawRoundRect(info.Rect, corner, corner, paint);
            }
        }
        private void CanvasView_top_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            SKPoint point1 = new SKPoint(0, 0);
            // Vertical gradient from the top to mid-height.
            SKPoint point2 = new SKPoint(0, info.Height / 2);

            canvas.Clear();
            SKColor[] colors = { _shadowColor, _bgColor };
            SKShaderTileMode tileMode = SKShaderTileMode.Clamp;
            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(point1, point2, colors, null, tileMode);                
                canvas.DrawRoundRect(info.Rect, corner, corner, paint);
            }
        }
        private void CanvasView_right_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            // Mirrors the left painter, running from the right edge toward the middle.
            SKPoint point1 = new SKPoint(info.Width , 0);
            SKPoint point2 = new SKPoint(info.Width / 2, 0);

            canvas.Clear();
            SKColor[] colors = { _shadowColor, _bgColor };
            SKShaderTileMode tileMode = SKShaderTileMode.Clamp;
            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(point1, point2, colors, null, tileMode);                
                canvas.DrawRoundRect(info.Rect, corner, corner, paint);
            }
        }
        private void CanvasView_bottom_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            // Mirrors the top painter, running from the bottom edge up to mid-height.
            SKPoint point1 = new SKPoint(0, info.Height);
            SKPoint point2 = new SKPoint(0, info.Height / 2);

            canvas.Clear();
            SKColor[] colors = { _shadowColor, _bgColor };
            SKShaderTileMode tileMode = SKShaderTileMode.Clamp;
            using (SKPaint paint = new SKPaint())
            {
                paint.Shader = SKShader.CreateLinearGradient(point1, point2, colors, null, tileMode);               
                canvas.DrawRoundRect(info.Rect, corner, corner, paint);
            }
        }

        private void CanvasView_downbutton_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            var canvas = surface.Canvas;
            canvas.Clear();
           using SKPath path = new SKPath();
            float length = 7.5f;
            // The arrow is a downward triangle 7.5 pixels wide and tall, centred in the canvas. On
            // a 30×30 canvas its points are (11.25, 11.25), (18.75, 11.25) and (15, 18.75).
            // info.Height / 2 is integer division, so a height of 31 centres on 15.
            path.MoveTo(0.5f * info.Width - length / 2, info.Height / 2 - length / 2f);
            path.LineTo(0.5f * info.Width + length / 2, info.Height / 2 - length / 2f);
            path.LineTo(0.5f * info.Width, info.Height / 2 + length / 2f);
            path.Close();
            using (SKPaint paint = new SKPaint()
            {
                Style = SKPaintStyle.StrokeAndFill,
                Color = SKColor.Parse("#88ffffff"),
                StrokeMiter = 1,
                IsAntialias = true,
                FilterQuality = SKFilterQuality.High
            })
            {
                canvas.DrawPath(path, paint);
            }
            canvas.Restore();
        }
    }
}
