/*
 * Shows one audio channel strip made of a slider, a level control, a gain text box and two labels.
 * Its bindable properties push their values into those child controls from property-changed
 * callbacks. BindData picks the per-channel object out of a DSP module parameter, using
 * DSPModuleType and InIndex, and makes it the binding context. It then binds the gain box to that
 * object's Gain. When the control is built with an IP address that has a message manager,
 * group-data events recolour the slider thumb on the main thread. Meter arrays are passed on to
 * the module parameter that BindData stored.
 */
using System.Linq;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelriRia.Clients.Core.ViewModels;
using WelriRia.Clients.InfiniteModels;
using System.Net;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.NetHelper;
using WelriRia.Clients.Core.DSPModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using WelriRia.Clients.Core.Utils;
using WelriRia.Clients.Core.Models;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_cOpenChan : BindView, IMeterReciver
    {
        /// <summary>
        /// Display maximum in dB, default 24, copied into both the slider and the level control so
        /// their scales stay aligned.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            propertyName: nameof(MaxValue),
            returnType: typeof(float),
            declaringType: typeof(us_cOpenChan),
            defaultValue: 24f,
            validateValue: null,
            propertyChanged: OnMaxValueChanged);

        static void OnMaxValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            // A null value is ignored, so the children keep their previous maximum and are never
            // given an invalid cast.
            if (newValue != null)
            {
                c.slider.MaxValue = (float)newValue;
                c.level.MaxValue = (float)newValue;
            }
        }

        /// <summary>
        /// 提示值，单位dB
        /// </summary>
        public override float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// Display minimum in dB, default -60, kept in step between the slider and the level
        /// control in the same way as MaxValueProperty.
        /// </summary>
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(
            propertyName: nameof(MinValue),
            returnType: typeof(float),
            declaringType: typeof(us_cOpenChan),
            defaultValue: -60f,
            propertyChanged: OnMinValueChanged);

        static void OnMinValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            if (newValue != null)
            {
                c.slider.MinValue = (float)newValue;
                c.level.MinValue = (float)newValue;
            }
        }
        /// <summary>
        /// 最小值，单位dB
        /// </summary>
        public override float MinValue
        {
            get { return (float)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default. It drives the slider's MaxValueLimit and the gain box's
        /// MaxValue, so the typed gain is bounded by this limit rather than by the display
        /// MaxValue.
        /// </summary>
        public static readonly BindableProperty MaxValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(MaxValueLimit),
            returnType: typeof(float),
            declaringType: typeof(us_cOpenChan),
            defaultValue: 24f,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnMaxValueLimitChanged);

        static void OnMaxValueLimitChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            if (newValue != null)
            {
                // The same number sets the slider's limit and the gain box's upper bound, so
                // typing and dragging accept the same largest value.
                c.slider.MaxValueLimit = (float)newValue;
                c.gainTb.MaxValue = (float)newValue;
            }
        }
        /// <summary>
        /// 提示值最大值，单位dB
        /// </summary>
        public float MaxValueLimit
        {
            get { return (float)GetValue(MaxValueLimitProperty); }
            set { SetValue(MaxValueLimitProperty, value); }
        }


        /// <summary>
        /// Lower counterpart of MaxValueLimitProperty. It sets the slider's MinValueLimit and the
        /// gain box's MinValue, and also binds two-way by default.
        /// </summary>
        public static readonly BindableProperty MinValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(MinValueLimit),
            returnType: typeof(float),
            declaringType: typeof(us_cOpenChan),
            defaultValue: -60f,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnMinValueLimitChanged);

        static void OnMinValueLimitChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            if (newValue != null)
            {
                c.slider.MinValueLimit = (float)newValue;
                c.gainTb.MinValue = (float)newValue;
            }
        }
        /// <summary>
        /// 提示值最小值，单位dB
        /// </summary>
        public float MinValueLimit
        {
            get { return (float)GetValue(MinValueLimitProperty); }
            set { SetValue(MinValueLimitProperty, value); }
        }


        /// <summary>
        /// Default marks run from 24 down to -60 in 12 dB steps, matching the default MaxValue and
        /// MinValue.
        /// </summary>
        public static readonly BindableProperty MarkValuesProperty = BindableProperty.Create(
            propertyName: nameof(MarkValues),
            returnType: typeof(string),
            declaringType: typeof(us_cOpenChan),
            defaultValue: "24,12,0,-12,-24,-36,-48,-60",
            propertyChanged: OnMarkValuesChanged);

        static void OnMarkValuesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            // Passed on without a null check, so clearing MarkValues hands null straight to the
            // slider.
            c.slider.MarkValues = (string)newValue;
        }

        /// <summary>
        /// 自定义标记值，用逗号分隔
        /// </summary>
        public string MarkValues
        {
            get { return (string)GetValue(MarkValuesProperty); }
            set { SetValue(MarkValuesProperty, value); }
        }

        /// <summary>
        /// Starts as an empty string, which the callback below ignores, so the slider keeps its own
        /// thumb image until a real path is set.
        /// </summary>
        public static readonly BindableProperty ThumbImgStrProperty = BindableProperty.Create(
            propertyName: nameof(ThumbImgStr),
            returnType: typeof(string),
            declaringType: typeof(us_cOpenChan),
            defaultValue: "",
            propertyChanged: OnThumbImgChanged);

        static void OnThumbImgChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            // Reads the current property value rather than newValue. Setting an empty or null
            // image therefore leaves the previously shown thumb in place.
            if(string.IsNullOrEmpty(c.ThumbImgStr) == true)
            {
                return;
            }
            c.slider.ThumbImgStr = c.ThumbImgStr;
        }
        /// <summary>
        /// slider滑块的图片
        /// </summary>
        public string ThumbImgStr
        {
            get { return (string)GetValue(ThumbImgStrProperty); }
            set { SetValue(ThumbImgStrProperty, value); }
        }

        /// <summary>
        /// Backing field for ChanType. The group-data handler reads it to decide whether the
        /// binding context is an Input or an Output.
        /// </summary>
        private EnumSystemCmdType mChanType;
        /// <summary>
        /// 报文类型
        /// </summary>
        public EnumSystemCmdType ChanType
        {
            get
            {
                return mChanType;
            }
            set
            {
                mChanType = value;
                // For INPUT and OUTPUT the bottom label shows the raw InIndex; any other type
                // leaves the label text unchanged.
                if (this.mChanType == EnumSystemCmdType.INPUT)
                {
                    bottomLabel.Text = InIndex.ToString();
                }

                if (this.mChanType == EnumSystemCmdType.OUTPUT)
                {
                    bottomLabel.Text = InIndex.ToString();
                }
            }
        }

        /// <summary>
        /// Image shown when a channel has no group (negative GroupIndex). It is the last entry of
        /// ThumbImg.ListGroupImg, which the modulo in the group handler never reaches.
        /// </summary>
        public string FirstThumbImgStr { get; set; } = ThumbImg.ListGroupImg.Last();

        public float Corner
        {
            get => (float)GetValue(CornerProperty);
            set => SetValue(CornerProperty, value);
        }

        /// <summary>
        /// Corner radius applied to both the main frame and the border box view, so the outline
        /// follows the frame's rounding.
        /// </summary>
        public static readonly BindableProperty CornerProperty = BindableProperty.Create(
     propertyName: nameof(Corner),
     returnType: typeof(float),
     declaringType: typeof(us_cOpenChan),
     defaultValue: 0f,
     defaultBindingMode: BindingMode.TwoWay,
     propertyChanged: OnCornerValueChanged);

        static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            c.frame_main.CornerRadius = (float)newValue;
            c.boxview_border.CornerRadius = (float)newValue;
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        /// <summary>
        /// Text colour shared by the top and bottom labels. The default is a white whose hex
        /// includes an alpha channel.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
    propertyName: nameof(TextColor),
    returnType: typeof(Color),
    declaringType: typeof(us_cOpenChan),
    defaultValue: Color.FromHex("#33ffffff"),
    defaultBindingMode: BindingMode.TwoWay,
    propertyChanged: OnTextColorChanged);

        static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            c.topLabel.TextColor = (Color)newValue;
            c.bottomLabel.TextColor = (Color)newValue;
        }

        public Color MBackground
        {
            get => (Color)GetValue(MBackgroundProperty);
            set => SetValue(MBackgroundProperty, value);
        }
        /// <summary>
        /// Background colour for the main frame only; the default Transparent lets the parent show
        /// through.
        /// </summary>
        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(
            propertyName: nameof(MBackground),
            returnType: typeof(Color),
            declaringType: typeof(us_cOpenChan),
            defaultValue: Color.Transparent,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnMBackgroundChanged);

        static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (us_cOpenChan)bindable;
            c.frame_main.BackgroundColor = (Color)newValue;
        }

        /// <summary>
        /// BindingContext is replaced only when dataContext is non-null, so a context inherited
        /// from the parent stays in effect otherwise.
        /// </summary>
        public us_cOpenChan(object dataContext = null)
        {
            InitializeComponent();
            if (dataContext != null)
            {
                BindingContext = dataContext;
            }
        }

        /// <summary>
        /// Same as the other constructor, but it also listens for group-data changes from the
        /// message manager registered for this IP address. If no manager exists for that address,
        /// no listener is added and the thumb image never follows group changes.
        /// </summary>
        public us_cOpenChan(IPAddress iPAddr, object dataContext = null)
        {
            InitializeComponent();
            if (dataContext != null)
            {
                BindingContext = dataContext;
            }
            if (HelperCollection.DicMsgManager.ContainsKey(iPAddr))
            {
                //添加监听
                HelperCollection.DicMsgManager[iPAddr].GroupDataSetted += Us_cOpenChan_GroupDataSetted;
            }
        }

        /// <summary>
        /// Recomputes the thumb image from the bound channel's GroupIndex whenever group data is
        /// set. GroupIndex is read on the raising thread, and only the ThumbImgStr assignment is
        /// queued to the main thread, because that assignment updates the slider.
        /// </summary>
        private void Us_cOpenChan_GroupDataSetted(object sender, NetEventArgs e)
        {
            if (ChanType == EnumSystemCmdType.INPUT)
            {
                var input = this.BindingContext as Input;
                // The context may still be the whole module parameter or null, for example before
                // BindData has run; in that case nothing changes.
                if (input == null)
                {
                    return;
                }
                int groupIndex = input.GroupIndex;
                if (groupIndex >= 0)
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        // The modulo uses Count - 1, so the last image is never chosen for a
                        // group. For example, with 5 images group 6 maps to 6 % 4 = 2, the third
                        // image.
                        this.ThumbImgStr = ThumbImg.ListGroupImg[groupIndex % (ThumbImg.ListGroupImg.Count - 1)];
                    });
                }
                else
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        this.ThumbImgStr = FirstThumbImgStr;
                    });
                }
            }

            if (ChanType == EnumSystemCmdType.OUTPUT)
            {
                // Output path mirrors the input path: a non-Output context is ignored, a negative
                // group uses FirstThumbImgStr, and other groups cycle through all images but the
                // last.
                var output = this.BindingContext as Output;
                if (output == null) return;
                int groupIndex = output.GroupIndex;
                if (groupIndex >= 0)
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        this.ThumbImgStr = ThumbImg.ListGroupImg[groupIndex % (ThumbImg.ListGroupImg.Count - 1)];
                    });
                }
                else
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        this.ThumbImgStr = FirstThumbImgStr;
                    });
                }
            }
        }

        /// <summary>
        /// 设置简约模式滑块大小
        /// </summary>
        /// <param name="thumbBackGroudWidth"></param>
        /// <param name="thumbBackGroudHeight"></param>
        public void SetThumbSize(float thumbBackGroudWidth, float thumbBackGroudHeight)
        {
            // The false argument is passed to the slider's SetThumbSize unchanged; the width and
            // height are forwarded as given.
            slider.SetThumbSize(thumbBackGroudWidth, thumbBackGroudHeight, false);
        }

        public void SetThumbSizeOfNlp(float thumbBackGroudWidth, float thumbBackGroudHeight)
        {
            // Forwards the size to the slider's separate SetThumbSizeOfNlp sizing routine.
            slider.SetThumbSizeOfNlp(thumbBackGroudWidth, thumbBackGroudHeight);
        }

        /// <summary>
        /// Chooses the binding context from the module parameter. For channel module types, the
        /// InIndex-th entry of the channel list is used, and the whole parameter is used when the
        /// cast fails or the index is out of range. For example, AnaInput with InIndex 2 binds
        /// ChanInputList[2] and shows "3" on top and "IN3" below.
        /// </summary>
        public override void BindData(BaseParam baseParam)
        {
            object context = baseParam;
            // The module-level parameter is kept, not the chosen channel, because ReceiveMeter
            // forwards meter data to it.
            mBaseParam = baseParam;
            Binding binding;
            switch (DSPModuleType)
            {
                //输入通道/dante输入/usb输入
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput:
                    var inSource = baseParam as InputSource;
                    // The bounds check means an index past the list, or a negative InIndex,
                    // silently falls back to binding baseParam itself.
                    if (InIndex >= 0 && inSource != null && inSource.ChanInputList.Count > InIndex)
                    {
                        context = inSource.ChanInputList[InIndex];
                    }
                    topLabel.Text = (InIndex + 1).ToString();
                    bottomLabel.Text = "IN" + (InIndex + 1).ToString();
                    break;
                //输出通道/dante输出/usb输出
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    var outSource = baseParam as OutputSource;
                    if (InIndex >= 0 && outSource != null && outSource.ChanOutputList.Count > InIndex)
                    {
                        context = outSource.ChanOutputList[InIndex];
                    }
                    topLabel.Text = (InIndex + 1).ToString();
                    bottomLabel.Text = "OUT" + (InIndex + 1).ToString();
                    break;
                //增益
                case Enum_DSPModuleType.Gain:
                    // For Gain modules only the context is chosen; the labels keep whatever text
                    // they already had.
                    var gainSource = baseParam as WelriRia.Clients.InfiniteModels.DSPModels.Gain;
                    if (InIndex >= 0 && gainSource != null && gainSource.ChanInputList.Count > InIndex)
                    {
                        context = gainSource.ChanInputList[InIndex];
                    }
                    break;
            }

            // Any module type not listed in the switch also ends here with baseParam as the
            // context and the labels unchanged.
            this.BindingContext = context;
            binding = new Binding
            {
                Source = context,
                Path = "Gain",
                Mode = BindingMode.TwoWay
            };
            // Two-way binding, so a value entered in the gain box is written back to the channel's
            // Gain.
            gainTb.SetBinding(us_gainTextbox.ValueProperty, binding);
            // The entry text binds one-way with format {0:N1}, so a Gain of -12.345 shows as
            // -12.3. Its BindingContext is then set to the same context the control now uses.
            gainTb.GetGainTbx().SetBinding(Entry.TextProperty, "Gain", BindingMode.OneWay, null, "{0:N1}");
            gainTb.GetGainTbx().BindingContext = BindingContext;
        }

        private BaseParam mBaseParam;
        /// <summary>
        /// Does nothing until BindData has stored a parameter. After that, the array goes to the
        /// stored parameter cast to IMeterReciver, not to this control's children.
        /// </summary>
        public void ReceiveMeter(float[] data)
        {
            if (mBaseParam != null)
                (mBaseParam as IMeterReciver).ReceiveMeter(data);
        }
    }
}
