/*
 * Draws a rounded microphone tile with SkiaSharp and tells a host when its on/off state changes.
 * Setting MicImageStr decodes a base64 image into MicImageBytes and asks the canvas to repaint.
 * The paint handler then draws those bytes clipped to a rounded rectangle, or fills that rectangle
 * with MBackground when there is no image. Changing IsOn to a new value calls SendCmd, which,
 * unless IsCanSend is false, packs MicNo and the new state into a mic command and sends it to the
 * address in IPAddr.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelriRia.Common;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_userMicPhone : BindView
    {
        public static readonly BindableProperty MicWidthProperty
           = BindableProperty.Create(
              propertyName: "MicWidth",
              returnType: typeof(float),
              declaringType: typeof(us_userMicPhone),
              defaultValue: 32f,
              defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty MicHeightProperty
          = BindableProperty.Create(
             propertyName: "MicHeight",
             returnType: typeof(float),
             declaringType: typeof(us_userMicPhone),
             defaultValue: 32f,
             defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty MBackgroundProperty
= BindableProperty.Create(
   propertyName: "MBackground",
   returnType: typeof(Color),
   declaringType: typeof(us_level_vertical),
   defaultValue: Color.Transparent,
   defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ForegroundProperty
= BindableProperty.Create(
   propertyName: "Foreground",
   returnType: typeof(Color),
   declaringType: typeof(us_level_vertical),
   defaultValue: Color.White,
   defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// The paint handler reads only the BottomLeft radius of this value and uses it for all
        /// four corners.
        /// </summary>
        public static readonly BindableProperty MicCornerProperty
         = BindableProperty.Create(
            propertyName: "MicCorner",
            returnType: typeof(CornerRadius),
            declaringType: typeof(us_userMicPhone),
            defaultValue: new CornerRadius(16),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty FontSizeProperty
        = BindableProperty.Create(
           propertyName: "FontSize",
           returnType: typeof(double),
           declaringType: typeof(us_userMicPhone),
           defaultValue: 12d,
           defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Any change to IsOn, from a binding or from code, goes through IsOnchanged and can send a
        /// command to the host.
        /// </summary>
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(
            "IsOn",
            typeof(bool),
            typeof(us_userMicPhone),
            false,
            BindingMode.TwoWay,
            propertyChanged: IsOnchanged);

        public static readonly BindableProperty MicImageStrProperty
        = BindableProperty.Create(
           propertyName: "MicImageStr",
           returnType: typeof(string),
           declaringType: typeof(BindView),
           defaultValue: null,
           defaultBindingMode: BindingMode.TwoWay, propertyChanged: MicImageStrChanged);

        private static void MicImageStrChanged(BindableObject bindable,
         object oldValue, object newValue)
        {
            us_userMicPhone control = bindable as us_userMicPhone;
            // The image is decoded from base64 once here, however the value is set, rather than
            // on every repaint. A string that isn't valid base64 throws FormatException.
            control.MicImageBytes = newValue == null ? null : Convert.FromBase64String((string)newValue);
            // skCanvas is null until InitializeComponent has run, so an early value change only
            // stores the image.
            control.skCanvas?.InvalidateSurface();
        }


        private static void IsOnchanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            us_userMicPhone control = bindable as us_userMicPhone;
            // A command is sent only when the value really differs, so writing the current value
            // again sends nothing.
            if ((bool)newValue != (bool)oldValue)
            {
                control.SendCmd();
            }
        }
        public string MicImageStr
        {
            get
            {
                return (string)GetValue(MicImageStrProperty);
            }
            set
            {
                SetValue(MicImageStrProperty, value);
            }
        }
        /// <summary>
        /// Setting this directly does not update MicImageStr and does not request a repaint, so the
        /// new image shows only at the next paint.
        /// </summary>
        public byte[] MicImageBytes
        {
            get;
            set;
        }
        public bool IsOn
        {
            get
            {
                return (bool)GetValue(IsOnProperty);
            }
            set
            {
                SetValue(IsOnProperty, value);
            }
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public CornerRadius MicCorner
        {
            get => (CornerRadius)GetValue(MicCornerProperty);
            set => SetValue(MicCornerProperty, value);
        }

        public float MicWidth
        {
            get => (float)GetValue(MicWidthProperty);
            set => SetValue(MicWidthProperty, value);
        }
        public float MicHeight
        {
            get => (float)GetValue(MicHeightProperty);
            set => SetValue(MicHeightProperty, value);
        }
        public Color MBackground
        {
            get => (Color)GetValue(MBackgroundProperty);
            set => SetValue(MBackgroundProperty, value);
        }

        public Color Foreground
        {
            get => (Color)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }
        public int MicNo { get; set; }
        /// <summary>
        /// When false, SendCmd returns at once, so IsOn can change without a command being sent; it
        /// starts as true.
        /// </summary>
        public bool IsCanSend = true;
        public us_userMicPhone()
        {
            InitializeComponent();

        }


        /// <summary>
        /// Runs on every repaint and redraws the whole tile from the current property values, since
        /// the canvas is cleared first.
        /// </summary>
        private void SkCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();
            // Converts layout units to canvas pixels so the corner radius scales with the surface:
            // a 96-pixel-tall surface on a grid with HeightRequest 32 gives density 3.
            float density = (float)(info.Rect.Height / this.grid.HeightRequest);
            if (MicImageBytes != null)
            {
                var rect = (SKRect)info.Rect;

                // The bitmap is decoded from the stored bytes on each paint and disposed when the
                // image branch ends.
                using (SKBitmap sKBitmap = SKBitmap.Decode(MicImageBytes))
                using (var path = new SKPath())
                {
                    // The radius is cut to a whole number before scaling, so a BottomLeft of 16.7
                    // at density 3 gives 16 × 3 = 48 pixels for both x and y.
                    path.AddRoundRect(rect, (int)MicCorner.BottomLeft * density, (int)MicCorner.BottomLeft * density);
                    // Clipping to the rounded path crops the square image to the tile's rounded
                    // corners; the clip is not antialiased.
                    canvas.ClipPath(path, SKClipOperation.Intersect, false);

                    using (var paint = new SKPaint()
                    {
                        IsAntialias = true,
                        FilterQuality = SKFilterQuality.High
                    })
                    {
                        canvas.DrawBitmap(sKBitmap, rect, paint);
                    }
                }

            }
            else
            {
                using (var paint = new SKPaint())
                {
                    // Forms colour channels run from 0 to 1 and are scaled to Skia's 0–255 bytes,
                    // with the fraction dropped: 0.5 becomes 127.
                    paint.Color = new SKColor((byte)(MBackground.R * 255), (byte)(MBackground.G * 255), (byte)(MBackground.B * 255), (byte)(MBackground.A * 255));
                    paint.Style = SKPaintStyle.Fill;
                    var rr = new SKRoundRect(info.Rect, (int)MicCorner.BottomLeft * density, (int)MicCorner.BottomLeft * density);
                    canvas.DrawRoundRect(rr, paint);
                }
            }
        }
        private void SendCmd()
        {
            if (!IsCanSend)
                return;
            // If IPAddr does not parse as an IP address, nothing is sent and no error is raised.
            if (IPAddress.TryParse(IPAddr, out IPAddress ip))
            {
                NetHelper.DataStructs.tag_micCmd tag = new NetHelper.DataStructs.tag_micCmd(0);
                // MicNo is cast to a 16-bit short for the command, so only values that fit in that
                // range reach the host unchanged.
                tag.mic_no = (short)MicNo;
                // The state is sent as a single byte: 1 for on, 0 for off.
                tag.mic_onoff = (byte)(IsOn ? 1 : 0);
                // The command struct is turned into bytes by DataPack.ToBytes and sent to the
                // parsed address.
                NetHelper.CmdManager.SetHostMic(ip, DataPack.ToBytes(tag));
            }
        }
    }
}
