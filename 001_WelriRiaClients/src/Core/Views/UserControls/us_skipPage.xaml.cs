/*
 * Draws a rounded frame on a SkiaSharp canvas: a border ring in BorderColor around a rounded fill
 * in MBackgroundColor. It also carries serial-port settings as plain properties for ISerialInfo.
 * The constructor hooks the canvas's PaintSurface event, and every repaint rebuilds the shape from
 * the current Corner, BorderWidth and colors, scaled from device-independent units to pixels by
 * the display density.
 */
using WelriRia.Clients.Core.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_skipPage : BindView , ISerialInfo
    {
        /// <summary>
        /// Corner radius in device-independent units, default 10. The setters here only store the
        /// value, so a change shows on the canvas's next PaintSurface.
        /// </summary>
        public override int Corner { get => _corner; set { _corner = value; } }
        private int _corner = 10;
        public int BorderWidth { get => _borderWidth; set { _borderWidth = value; } }
        private int _borderWidth = 2;

        public Color BorderColor { get => _borderColor; set { _borderColor = value; } }
        Color _borderColor = Color.Black;
        public Color MBackgroundColor { get => _mbackgroundColor; set { _mbackgroundColor = value; } }
        Color _mbackgroundColor = Color.Transparent;


        /// <summary>
        /// Serial settings are plain auto-properties with no drawing role in this class.
        /// </summary>
        public Enum_BaudRate Baudrate { get; set; }
        public Enum_DataBit DataBit { get; set; }
        public Enum_StopBit StopBit { get; set; }
        public Enum_CheckBit CheckBit { get; set; }
        public Enum_Serial Serial { get ; set; }
        public bool IsBindSerialInfo { get; set; }

        /// <summary>
        /// Converts to pixels: Corner 10 at density 3 gives a 30-pixel radius.
        /// </summary>
        float _densityCorner { get { return (float)(Corner * DeviceDisplay.MainDisplayInfo.Density); } }
        float _densityBorderWidth { get { return (float)(BorderWidth *DeviceDisplay.MainDisplayInfo.Density); } }
        public us_skipPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates sk_canvas from the XAML.
            registEvent();
        }
        private void registEvent()
        {
            sk_canvas.PaintSurface += Sk_canvas_PaintSurface;
        }

        private void Sk_canvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            // Clear with no color wipes the previous frame to transparent.
            canvas.Clear();

            // Xamarin colors go through a hex string so SKColor can parse them.
            SKPaint borderColorPaint = new SKPaint { Style = SKPaintStyle.Fill, Color = SKColor.Parse(BorderColor.ToHex()), StrokeWidth = _densityBorderWidth };
            SKPaint mBackgroundPaint = new SKPaint { Style = SKPaintStyle.Fill, Color = SKColor.Parse(MBackgroundColor.ToHex()) };

            SKRectI windowRectI = SKRectI.Create(0, 0, info.Width, info.Height);

            using (SKRegion boundRegion = new SKRegion())
            {
                boundRegion.SetRect(windowRectI);
                // Both regions start as copies of the full-surface bounds, and SetPath then
                // replaces each with its rounded-rect area.
                using (SKRegion borderOuterClipRegion = new SKRegion(boundRegion))
                {
                    using (SKRegion borderInnerClipRegion = new SKRegion(boundRegion))
                    {
                        using (SKPath borderOuterPath = new SKPath())
                        {
                            borderOuterPath.AddRoundRect(SKRect.Create(0, 0, info.Width, info.Height), _densityCorner, _densityCorner, SKPathDirection.Clockwise);
                            borderOuterClipRegion.SetPath(borderOuterPath);
                        }
                        using (SKPath borderInnerPath = new SKPath())
                        {
                            // The inner rect is inset by the border on every side: a 100x50-pixel
                            // surface with a 6-pixel border gives a rect at (6,6) sized 88x38.
                            borderInnerPath.AddRoundRect(SKRect.Create(_densityBorderWidth, _densityBorderWidth, info.Width - 2 * _densityBorderWidth, info.Height - 2 * _densityBorderWidth), _densityCorner, _densityCorner, SKPathDirection.Clockwise);
                            borderInnerClipRegion.SetPath(borderInnerPath);
                        }
                        // XOR keeps only the area in one region but not both, leaving the border
                        // ring between the outer and inner shapes.
                        borderOuterClipRegion.Op(borderInnerClipRegion, SKRegionOperation.XOR);
                        // Save and Restore scope the ring clip, so the later background draw is
                        // not confined to the border.
                        canvas.Save();
                        canvas.ClipRegion(borderOuterClipRegion, SKClipOperation.Intersect);
                        canvas.DrawPaint(borderColorPaint);
                        canvas.Restore();
                    }
                }
            }

            // The background uses the same inset rect and radius as the inner clip path, so it
            // fills exactly the hole inside the ring.
            canvas.DrawRoundRect(SKRect.Create(_densityBorderWidth, _densityBorderWidth, info.Width - 2 * _densityBorderWidth, info.Height - 2 * _densityBorderWidth), _densityCorner, _densityCorner, mBackgroundPaint);
        }
    }
}
