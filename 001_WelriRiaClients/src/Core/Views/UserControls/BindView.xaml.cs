/*
 * Carries a control's device addressing, value range and placement, copied in by one of two
 * SetData overloads from a DSP or an NLP model, and paints an optional rounded background image.
 * Setting BgImageStr decodes Base64 into private bytes and invalidates the canvas that
 * OnApplyTemplate finds by its template part name. That canvas's paint handler then draws the
 * bytes. Until a template supplies that part, refreshes do nothing and no image is drawn.
 */
using WelriRia.Clients.InfiniteModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace WelriRia.Clients.Core.Views.UserControls
{
    public class BindView : ContentView, IBindingProperty, ILocation, WelriRia.Common.ISkipPage
    {
        public IFControlBase RelateIFControl { get; set; }



        public Dictionary<EnumCtrlProperty, string> BindingProperties { get; set; }
        public int InIndex { get; set; }
        public int OutIndex { get; set; }
        public string ModuelID { get; set; }
        public bool IsRedundant { get; set; }
        /// <summary>
        /// IPAddr, MinValue, MaxValue, TxtAlign and Corner are virtual, so the SetData overloads
        /// below write through any subclass override; us_border, for one, keeps Corner in its own
        /// field.
        /// </summary>
        public virtual string IPAddr { get; set; }
        public string BackupIPAddr { get; set; }
        public Enum_DSPModuleType DSPModuleType { get; set; }
        public bool IsMirrorImage { get; set; }
        public string MirrorImageIPAddr { get; set; }
        public virtual float MinValue { get; set; }
        public virtual float MaxValue { get; set; }
        public int ZIndex { get; set; }
        public float Pt_X { get; set; }
        public float Pt_Y { get; set; }

        // 跳转的页面
        public string SkipPageID { get; set; }
        /// <summary>
        /// 组件类型
        /// </summary>
        public WelriRia.Clients.Core.Models.Enum_ControlType ControlType { get; set; }
        /// <summary>
        /// 文本对齐方式
        /// </summary>
        public virtual WelriRia.Clients.Core.Models.Enum_TextAlignment TxtAlign { get; set; } 
        /// <summary>
        /// 圆角
        /// </summary>

        public virtual int Corner { get; set; } 
        /// <summary>
        /// 边框厚度
        /// </summary>
        public int MBorderThickness { get; set; }
       /// <summary>
       /// 响应的按键行为
       /// </summary>
        public RelateBtnType RelateBtnType { get; set; } = RelateBtnType.CornerToogleButton;

        /// <summary>
        /// ViewModel主动绑定数据
        /// </summary>
        /// <param name="baseParam"></param>
        public virtual void BindData(BaseParam baseParam)
        {}

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="model"></param>
        public void SetData(IDSPUserBase model)
        {
            // Copies the addressing, backup, mirror and range fields; ControlType, TxtAlign,
            // Corner, MBorderThickness and SkipPageID are not touched and keep whatever they held.
            this.IPAddr = model.IPAddr;
            this.BackupIPAddr = model.BackupIPAddr;
            this.InIndex = model.InIndex;
            this.OutIndex = model.OutIndex;
            this.ModuelID = model.ModuelID;
            this.DSPModuleType = model.DSPModuleType;
            this.IsRedundant = model.IsRedundant;
            this.IsMirrorImage = model.IsMirrorImage;
            this.MirrorImageIPAddr = model.MirrorImageIPAddr;
            this.MinValue = model.MinValue;
            this.MaxValue = model.MaxValue;
            this.ZIndex = model.ZIndex;
            this.Pt_X = model.Pt_X;
            this.Pt_Y = model.Pt_Y;
        }
        public void SetData(WelriRia.Clients.Core.NLPModels.NControlBase model)
        {
            // Copies placement and appearance fields only; BackupIPAddr, ModuelID, DSPModuleType,
            // the redundancy and mirror flags and the range keep their earlier values, so calling
            // both overloads merges the two models, with the later call winning on the shared
            // fields.
            this.IPAddr = model.IPAddr;
            this.InIndex = model.InIndex;
            this.OutIndex = model.OutIndex;
            this.ZIndex = model.ZIndex;
            this.Pt_X = model.Pt_X;
            this.Pt_Y = model.Pt_Y;
            this.ControlType = model.ControlType;
            this.TxtAlign = model.TxtAlign;
            this.Corner = model.Corner;
            this.MBorderThickness = model.MBorderThickness;
            SkipPageID = model.SkipPageID;
        }


        #region 背景图片

        /// <summary>
        /// Runs only on a real value change, however the value is set (a binding or style too);
        /// the cast assumes the owner is a BindView. Text that is not valid Base64 throws
        /// FormatException after the value is stored; null clears the image.
        /// </summary>
        private static void BgImageStrChanged(BindableObject bindable, object oldValue, object newValue)
        {
            BindView control = bindable as BindView;
            // The bytes are only cached here; turning them into a bitmap waits for the paint
            // handler.
            control.BgImageBytes = newValue == null ? null : Convert.FromBase64String((string)newValue);
            control.RefreshBgImg();
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public static readonly BindableProperty BgImageStrProperty = BindableProperty.Create("BgImageStr",
            typeof(string), typeof(BindView), null, BindingMode.OneWay, propertyChanged: BgImageStrChanged);

        public string BgImageStr
        {
            set
            {
                // Setting the bindable value fires BgImageStrChanged, which decodes BgImageBytes
                // and invalidates the canvas.
                SetValue(BgImageStrProperty, value);
            }
            get { return (string)GetValue(BgImageStrProperty); }
        }

        /// <summary>
        /// 图片的字节
        /// </summary>
        private byte[] BgImageBytes { get; set; }

        /// <summary>
        /// 背景图片的margin
        /// </summary>
        public static readonly BindableProperty ImageMarginProperty = BindableProperty.Create("ImageMargin",
            typeof(Thickness), typeof(BindView), new Thickness());

        public Thickness ImageMargin
        {
            set
            {
                SetValue(ImageMarginProperty, value);
            }
            get { return (Thickness)GetValue(ImageMarginProperty); }
        }

       /// <summary>
       /// 背景图片控件
       /// </summary>
        private SKCanvasView BgImageCanvasView;

        //背景图片模板名称
        string mImgControlStr = "PART_BgImgCanvas";

        protected override void OnApplyTemplate()
        {
            // A template without that part leaves BgImageCanvasView null, which turns RefreshBgImg
            // into a no-op and means no image is ever drawn.
            BgImageCanvasView = (SKCanvasView)GetTemplateChild(mImgControlStr);
            if (BgImageCanvasView != null)
            {
                BgImageCanvasView.PaintSurface += BgImageCanvasView_PaintSurface;
            }
        }

        private void BgImageCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            // Clearing first means a null BgImageBytes paints an empty surface, which is how
            // setting BgImageStr to null removes an old image.
            canvas.Clear();

            if (BgImageBytes != null)
            {
                // The bitmap is decoded again from the cached bytes on every paint.
                SKBitmap skBitmap = SKBitmap.Decode(BgImageBytes);
                SKRect skRect = info.Rect;
                using (SKPath path = new SKPath())
                {
                    //密度倍数
                    var density = skRect.Height / HeightRequest;
                    // Corner is in layout units, and the ratio of the surface's pixel height to
                    // HeightRequest converts it: a 300-pixel surface with HeightRequest 100 gives
                    // 3, so Corner 10 becomes a 30-pixel radius.
                    path.AddRoundRect(skRect, Corner * (float)density, Corner * (float)density);
                    // Intersecting with the rounded path masks the image corners; the false
                    // argument turns anti-aliasing off for the clip edge.
                    canvas.ClipPath(path, SKClipOperation.Intersect, false);
                    var skPaint = new SKPaint()
                    {
                        IsAntialias = true,
                        FilterQuality = SKFilterQuality.High,
                    };
                    // Drawing into the full surface rectangle stretches the bitmap to fill it,
                    // whatever its own aspect ratio.
                    canvas.DrawBitmap(skBitmap, skRect, skPaint);
                }
            }
        }

        /// <summary>
        /// 刷新背景图片
        /// </summary>
        protected void RefreshBgImg()
        {
            // Only schedules a repaint; the null-conditional covers the case where no template
            // canvas has been found.
            BgImageCanvasView?.InvalidateSurface();
        }
        #endregion
    }
}
