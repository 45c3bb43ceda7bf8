/*
 * Draws a rounded border around a solid rounded background on its sk_canvas. The ring is the
 * pixel-region XOR of the full surface's rounded rectangle and one inset by the border width, and
 * it is filled with BorderColor. The inset rounded rectangle is then filled with MBackgroundColor.
 * Corner and BorderWidth are layout units, scaled by the display density at paint time.
 */
using WelriRia.Clients.Core.DSPModels;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    public partial class us_border : BindView
    {
        #region 属性

        /// <summary>
        /// Replaces the base Corner storage with a plain field defaulting to 10, so SetData from an
        /// NLP model lands here.
        /// </summary>
        private int _corner = 10;
        public override int Corner
        {
            get => _corner;
            // None of these setters invalidates sk_canvas, so a new value shows only at the next
            // paint.
            set
            {
                _corner = value;
            }
        }

        private int _borderWidth = 2;
        /// <summary>
        /// 边框宽度
        /// </summary>
        public int BorderWidth
        {
            get => _borderWidth;
            set
            {
                _borderWidth = value;
            }
        }

        private Color _borderColor = Color.Black;
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
            }
        }
        private Color _mbackgroundColor = Color.Transparent;
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color MBackgroundColor
        {
            get => _mbackgroundColor;
            set
            {
                _mbackgroundColor = value;
            }
        }

        /// <summary>
        /// 真实Corner
        /// </summary>
        private float _densityCorner
        {
            // Density is read on every access: density 2 with Corner 10 gives a 20-pixel radius.
            get => (float)(DeviceDisplay.MainDisplayInfo.Density * Corner);
        }

        /// <summary>
        /// 真实边框宽度
        /// </summary>
        private float _densityBorderWidth
        {
            get => (float)(DeviceDisplay.MainDisplayInfo.Density * BorderWidth);
        }
        #endregion
        public us_border()
        {
            InitializeComponent();
            // The handler is attached right after InitializeComponent has created sk_canvas.
            registEvent();
        }


        private void registEvent()
        {
            sk_canvas.PaintSurface += Sk_canvas_PaintSurface;
        }

        private void Sk_canvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            //上下层遮挡，实现边框(只能是正方形)
            SKPaint borderPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColor.Parse(BorderColor.ToHex()),
                StrokeWidth = _densityBorderWidth,
            };
            // The ToHex and Parse round trip keeps the alpha channel, so the default Transparent
            // background fills nothing visible.
            SKPaint roundRectPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColor.Parse(MBackgroundColor.ToHex()),
            };
            SKRectI rectI = SKRectI.Create(0, 0, info.Width, info.Height);
            using (var boundRegion = new SKRegion())
            {
                boundRegion.SetRect(rectI);
                using (var outRegion = new SKRegion(boundRegion))
                {
                    using (var inRegion = new SKRegion(boundRegion))
                    {
                        //外部大圆角
                        using (var outPath = new SKPath())
                        {
                            outPath.AddRoundRect(SKRect.Create(0, 0, info.Width, info.Height), _densityCorner, _densityCorner);
                            outRegion.SetPath(outPath);
                        }
                        //中间小正方形
                        using (var inPath = new SKPath())
                        {
                            // With density 2, BorderWidth 2 and a 200 by 100 surface, the inner
                            // shape starts at (4,4) and is 192 by 92, using the same radius as the
                            // outer one.
                            inPath.AddRoundRect(SKRect.Create(_densityBorderWidth, _densityBorderWidth, info.Width - 2 * _densityBorderWidth, info.Height - 2 * _densityBorderWidth), _densityCorner, _densityCorner);
                            inRegion.SetPath(inPath);
                        }

                        // The inner shape lies inside the outer one, so XOR leaves only the ring
                        // between them; regions are whole-pixel sets, so the ring edges are not
                        // anti-aliased.
                        outRegion.Op(inRegion, SKRegionOperation.XOR); // 留下俩圆角正方形
                        // Save and Restore confine the ring clip, so the background fill below is
                        // drawn unclipped.
                        canvas.Save();
                        canvas.ClipRegion(outRegion, (SKClipOperation.Intersect));
                        // DrawPaint covers everything inside the clip, which here is only the
                        // ring.
                        canvas.DrawPaint(borderPaint);
                        canvas.Restore();
                    }
                }
            }
            // The background uses the same inset rectangle and radius as the ring's inner edge, so
            // the two meet without overlapping.
            canvas.DrawRoundRect(SKRect.Create(_densityBorderWidth, _densityBorderWidth, info.Width - 2 * _densityBorderWidth, info.Height - 2 * _densityBorderWidth), _densityCorner, _densityCorner, roundRectPaint);
        }

    }
}
