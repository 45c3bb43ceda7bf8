/*
 * Shows one user device's state: each bindable property's change callback pushes the new value
 * straight into elements defined in the XAML (status LED, serial text, audio and conference
 * panels, a grid column). The mute flag is the only value drawn in code: changing it invalidates
 * the SkiaSharp canvas, whose paint handler picks one of two SVG path strings and stretches it to
 * fill the canvas. The shown name is rebuilt by the UserDeviceHB setter from TempDeviceName, so
 * TempDeviceName must be set first. The Corner and IPAddr overrides keep a backing field and also
 * write directly to their visual elements.
 */
using WelriRia.Clients.Core.NLPModels;
using WelriRia.NetHelper;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_userDeviceStatus : BindView
    {
        /// <summary>
        /// Property-changed callbacks here run only when a value actually changes, so a default
        /// such as 26 never calls its callback by itself; the matching element keeps whatever it
        /// had until a different value is assigned.
        /// </summary>
        public static readonly BindableProperty StatusWidthProperty = BindableProperty.Create(propertyName: nameof(StatusWidth), returnType: typeof(float), declaringType: typeof(us_userDeviceStatus), defaultValue: 26f, BindingMode.TwoWay, propertyChanged: OnStatusWidthChanged);
        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(propertyName: nameof(MBackground), returnType: typeof(Color), declaringType: typeof(us_level_vertical), defaultValue: Color.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty ForegroundProperty = BindableProperty.Create(propertyName: nameof(Foreground), returnType: typeof(Color), declaringType: typeof(us_level_vertical), defaultValue: Color.White, BindingMode.TwoWay);
        public static readonly BindableProperty DeviceNameProperty = BindableProperty.Create(propertyName: nameof(DeviceName), returnType: typeof(string), declaringType: typeof(us_level_vertical), defaultValue: string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty StatusCornerProperty = BindableProperty.Create(propertyName: nameof(StatusCorner), returnType: typeof(CornerRadius), declaringType: typeof(us_userDeviceStatus), defaultValue: new CornerRadius(13), BindingMode.TwoWay);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(propertyName: nameof(FontSize), returnType: typeof(double), declaringType: typeof(us_userDeviceStatus), defaultValue: 12d, BindingMode.TwoWay);
        /// <summary>
        /// The default HostRunning does not invoke OnDeviceStatusChanged, so the LED and serial
        /// text are only set by this code once another status is assigned.
        /// </summary>
        public static readonly BindableProperty DeviceStatusProperty = BindableProperty.Create(propertyName: nameof(DeviceStatus), returnType: typeof(Enum_UserDeviceStatus), declaringType: typeof(us_userDeviceStatus), defaultValue: Enum_UserDeviceStatus.HostRunning, BindingMode.TwoWay, propertyChanged: OnDeviceStatusChanged);
        public static readonly BindableProperty DeviceTypeProperty = BindableProperty.Create(propertyName: nameof(DeviceType), returnType: typeof(Enum_UserDeviceType), declaringType: typeof(us_userDeviceStatus), defaultValue: Enum_UserDeviceType.Audio, BindingMode.TwoWay, propertyChanged: OnDeviceTypeChanged);
        /// <summary>
        /// Changing this redraws the canvas; the flag is read inside SKCanvasView_PaintSurface
        /// rather than being bound to any element.
        /// </summary>
        public static readonly BindableProperty IsMuteOnProperty = BindableProperty.Create(propertyName: nameof(IsMuteOn), returnType: typeof(Boolean), declaringType: typeof(us_userDeviceStatus), defaultValue: false, BindingMode.TwoWay, propertyChanged: OnIsMuteOnChanged);

        public bool IsMuteOn
        {
            get { return (bool)GetValue(IsMuteOnProperty); }
            set { SetValue(IsMuteOnProperty, value); }
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public CornerRadius StatusCorner
        {
            get => (CornerRadius)GetValue(StatusCornerProperty);
            set => SetValue(StatusCornerProperty, value);
        }

        public float StatusWidth
        {
            get => (float)GetValue(StatusWidthProperty);
            set => SetValue(StatusWidthProperty, value);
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

        public string DeviceName
        {
            get => (string)GetValue(DeviceNameProperty);
            set => SetValue(DeviceNameProperty, value);
        }


        public Enum_UserDeviceStatus DeviceStatus
        {
            get => (Enum_UserDeviceStatus)GetValue(DeviceStatusProperty);
            set => SetValue(DeviceStatusProperty, value);
        }

        public Enum_UserDeviceType DeviceType
        {
            get => (Enum_UserDeviceType)GetValue(DeviceTypeProperty);
            set => SetValue(DeviceTypeProperty, value);
        }



        /// <summary>
        /// The getter returns the stored field, while the setter also copies the value onto the
        /// frame so its rounding follows immediately.
        /// </summary>
        public override int Corner
        {
            get => corner;
            set
            {
                corner = value;
                frame.CornerRadius = value;
            }
        }

        /// <summary>
        /// The getter returns the raw address, but the label shows it with the localized prefix, so
        /// reading IPAddr never returns the displayed text.
        /// </summary>
        public override string IPAddr
        {
            get => mIPAddr;
            set
            {
                mIPAddr = value;
                ipAddr.Text = $"{Resx.AppResources.ipAddr}: {value}";
            }
        }


        /// <summary>
        /// Invalidating the surface makes the canvas raise PaintSurface again, which is where the
        /// mute or non-mute path is chosen; nothing else is updated here.
        /// </summary>
        private static void OnIsMuteOnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as us_userDeviceStatus;
            if (control != null)
            {
                control.skCanvas.InvalidateSurface();
            }
        }

        /// <summary>
        /// The "as" cast plus null check makes every callback ignore bindables that are not this
        /// control.
        /// </summary>
        private static void OnStatusWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as us_userDeviceStatus;
            if (control != null)
            {
                // Column 1 is given the status width plus a fixed 45 units, e.g. a new value of 30
                // gives a column width of 75; the column must already exist in the XAML grid or
                // the index throws.
                control.grid.ColumnDefinitions[1].Width = new GridLength((float)newValue + 45f);
            }
        }

        private static void OnDeviceStatusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as us_userDeviceStatus;
            if (control != null)
            {
                // HostRunning and BackupRunning show the same normal serial text and differ only
                // in LED color.
                switch ((Enum_UserDeviceStatus)newValue)
                {
                    case Enum_UserDeviceStatus.HostRunning:
                        control.statusLed.BackgroundColor = Color.FromHex("#00b050");
                        control.serialStatus.Text = $"{Resx.AppResources.serial}:{Resx.AppResources.serial_normal}";
                        break;
                    case Enum_UserDeviceStatus.BackupRunning:
                        control.statusLed.BackgroundColor = Color.FromHex("#ed7d31");
                        control.serialStatus.Text = $"{Resx.AppResources.serial}:{Resx.AppResources.serial_normal}";

                        break;
                    // Disconnected and both host and backup error states fall through to one
                    // shared LED color and the disconnect text, so they look identical on screen.
                    case Enum_UserDeviceStatus.DisConnect:
                    case Enum_UserDeviceStatus.HostError:
                    case Enum_UserDeviceStatus.BackupError:
                        control.statusLed.BackgroundColor = Color.FromHex("#6D5A46");
                        control.serialStatus.Text = $"{Resx.AppResources.serial}:{Resx.AppResources.serial_disconnect}";

                        break;
                    case Enum_UserDeviceStatus.Error:
                        control.statusLed.BackgroundColor = Color.FromHex("#ff0000");
                        control.serialStatus.Text = $"{Resx.AppResources.serial}:{Resx.AppResources.serial_error}";

                        break;
                    // Statuses not listed leave the LED and text exactly as they were.
                    default:
                        break;
                }
            }
        }

        private static void OnDeviceTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as us_userDeviceStatus;
            if (control != null)
            {
                // Audio and Conference make their two panels mutually exclusive; any other type
                // leaves both visibilities unchanged.
                switch ((Enum_UserDeviceType)newValue)
                {
                    case Enum_UserDeviceType.Audio:
                        control.audio.IsVisible = true;
                        control.confrence.IsVisible = false;

                        break;
                    case Enum_UserDeviceType.Conference:
                        control.audio.IsVisible = false;
                        control.confrence.IsVisible = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Each set rebuilds DeviceName from TempDeviceName plus a localized suffix, e.g. "Mixer"
        /// with Backup becomes "Mixer --- " followed by the backup text; setting it twice does not
        /// stack suffixes because the base name is reused.
        /// </summary>
        public Enum_UserDeviceHB UserDeviceHB
        {
            get => mUserDeviceHB;
            set
            {
                mUserDeviceHB = value;
                switch (mUserDeviceHB)
                {
                    case Enum_UserDeviceHB.Hide:
                        // If TempDeviceName is null this sets DeviceName to null, while the
                        // suffixed cases below would produce just " --- " and the suffix.
                        DeviceName = TempDeviceName;
                        break;
                    case Enum_UserDeviceHB.Backup:

                        DeviceName = TempDeviceName + " --- " + Resx.AppResources.backup;
                        break;
                    case Enum_UserDeviceHB.Host:

                        DeviceName = TempDeviceName + " --- " + Resx.AppResources.host;
                        break;
                    // Unlisted values are stored but leave DeviceName unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Base name used by UserDeviceHB; changing it later does not refresh DeviceName until
        /// UserDeviceHB is assigned again.
        /// </summary>
        public string TempDeviceName { get; set; }

        /// <summary>
        /// False once the device has gone offline.
        /// </summary>
        public bool IsOnLine { get; set; }

        private int corner;
        private string mIPAddr;
        private Enum_UserDeviceHB mUserDeviceHB;

        /// <summary>
        /// SVG path data drawn while IsMuteOn is true; it is parsed on every paint rather than
        /// cached.
        /// </summary>
        private readonly string mMuteOnPath = "M225.680461 326.598406c-0.419556-0.019443-0.818645-0.019443-1.237177-0.019443L101.812315 326.578963c-22.753213 0-40.876989 18.24248-40.876989 40.777729l0 286.336424c0 22.534226 18.302855 40.777729 40.876989 40.777729l122.629945 0c0.079818 0 0.119727 0 0.198521 0l0 0.157589 300.289204 194.444551c7.125281 6.108115 16.405645 9.781784 26.526143 9.781784 22.573111 0 40.874943-18.301831 40.874943-40.878013 0-1.87572-0.119727-3.711532-0.360204-5.509481L591.970868 168.58151c0.239454-1.795902 0.360204-3.632737 0.360204-5.509481 0-22.574135-18.302855-40.876989-40.874943-40.876989-9.301853 0-17.884322 3.113921-24.750707 8.343015L225.680461 326.598406zM859.567485 510.524392l91.952248-91.951225c11.495822-11.517311 11.576663-30.558993-0.13917-42.274826-11.795651-11.795651-30.636764-11.755742-42.273802-0.140193l-91.953272 91.953272-91.950202-91.953272c-11.639085-11.616572-30.479175-11.655458-42.275849 0.140193-11.715833 11.715833-11.633968 30.757514-0.13917 42.274826l91.952248 91.951225-91.952248 91.953272c-11.494799 11.515265-11.576663 30.556946 0.13917 42.272779 11.796674 11.796674 30.636764 11.756765 42.275849 0.140193l91.950202-91.951225 91.953272 91.951225c11.636015 11.617595 30.477129 11.657504 42.273802-0.140193 11.715833-11.714809 11.634991-30.757514 0.13917-42.272779L859.567485 510.524392z";
        /// <summary>
        /// Path data drawn while IsMuteOn is false.
        /// </summary>
        private readonly string mMuteOffPath = "M830.450526 853.759999q-11.722105 8.791579-27.351579 8.791579-19.536842 0-33.701053-14.164211t-14.164211-33.701053q0-21.490526 16.606316-36.143158 0.976842-0.976842 1.953684-1.465263t1.953684-1.465263l0.976842-0.976842q27.351579-18.56 50.795789-43.957895t41.027368-55.191579 27.351579-63.494737 9.768421-69.84421q0-73.263158-37.12-133.827368t-92.8-99.637895q-20.513684-14.652632-20.513684-39.073684 0-19.536842 14.164211-33.701053t33.701053-14.164211q16.606316 0 29.305263 10.745263 36.143158 25.397895 67.402105 59.098947t53.726316 73.263158 35.166316 84.496842 12.698947 92.8q0 48.842105-12.698947 93.776842t-35.654737 84.985263-54.214737 73.751579-68.378947 59.098947zM775.747368 415.157894q20.513684 28.328421 32.72421 57.145263t12.210526 69.84421q0 39.073684-12.698947 70.332632t-32.235789 56.656842q-7.814737 10.745263-16.606316 19.048421t-22.467368 8.303158q-17.583158 0-29.793684-12.698947t-12.210526-30.282105q0-7.814737 2.930526-15.629474l-0.976842 0q4.884211-10.745263 11.722105-20.513684t13.187368-20.025263 10.745263-23.444211 4.395789-31.747368q0-17.583158-4.395789-30.770526t-10.745263-23.932632-13.187368-20.513684-10.745263-20.513684q-2.930526-6.837895-2.930526-15.629474 0-17.583158 12.210526-30.282105t29.793684-12.698947q13.675789 0 22.467368 8.303158t16.606316 19.048421zM460.227368 995.402104q-49.818947-44.934737-105.498947-93.776842t-103.545263-89.869474q-55.68-46.888421-111.36-92.8-10.745263 0.976842-21.490526 0.976842-8.791579 0.976842-18.56 0.976842l-16.606316 0q-26.374737 0-42.981053-16.117895t-16.606316-38.585263l0-246.16421 0.976842 0-0.976842-0.976842q0-27.351579 17.094737-44.934737t42.492632-17.583158l55.68 0q89.869474-76.193684 163.132631-136.757895 31.258947-26.374737 61.541053-51.28421t54.703158-45.423158 41.027368-34.189474 20.513684-16.606316q29.305263-21.490526 47.376842-19.536842t28.328421 17.583158 14.164211 38.096842 3.907368 41.027368l0 788.311578 0 2.930526q0 18.56-6.837895 39.562105t-21.002105 33.212632-35.654737 10.256842-49.818947-28.328421z";

        /// <summary>
        /// Shows a loopback placeholder without storing it in mIPAddr, so IPAddr reads null until
        /// it is assigned.
        /// </summary>
        public us_userDeviceStatus()
        {
            InitializeComponent();
            ipAddr.Text = $"{Resx.AppResources.ipAddr}: 127.0.0.1";
        }

        void SKCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Clear with no color leaves the canvas transparent, so the old icon does not remain
            // under the new one.
            canvas.Clear();

            String strPath;

            SKColor strokeColor;

            // The mute state chooses both the path and its color in one place, keeping them in
            // step.
            if (IsMuteOn)
            {
                strPath = mMuteOnPath;
                strokeColor = SKColors.Red;
            }
            else
            {
                strPath = mMuteOffPath;
                strokeColor = SKColors.White;
            }

            // Create paint object
            using (SKPaint paint = new SKPaint())
            {
                paint.Color = strokeColor;
                // StrokeAndFill both fills the shape and outlines it with the stroke width.
                paint.Style = SKPaintStyle.StrokeAndFill;
                paint.IsAntialias = true;
                paint.FilterQuality = SKFilterQuality.High;

                // Parse SVG path
                using SKPath path = SKPath.ParseSvgPathData(strPath);

                // Get bounds of path for centering
                path.GetTightBounds(out SKRect bounds);

                // Center about origin
                canvas.Translate(info.Width / 2, info.Height / 2);

                // Stretch the path to fill the canvas
                canvas.Scale(info.Width / (bounds.Width + paint.StrokeWidth),
                             info.Height / (bounds.Height + paint.StrokeWidth));

                // Move path to put center at origin and draw
                canvas.Translate(-bounds.MidX, -bounds.MidY);
                // The transforms apply in reverse order to path points: shift by minus the bounds
                // center, scale, then move to the canvas center, so the path center lands
                // mid-canvas. Scales are computed per axis, so the aspect ratio is not kept: a 100
                // by 50 canvas with bounds 200 by 200 and stroke width 0 gives scales 0.5 and
                // 0.25. Adding the stroke width to the bounds leaves room for the outline.
                canvas.DrawPath(path, paint);
            }
        }
    }
}
