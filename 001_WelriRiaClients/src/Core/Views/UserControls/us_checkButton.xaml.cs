/*
 * A Xamarin.Forms toggle button that draws a background box, a label and a top-down highlight
 * gradient from its bindable colour, corner and border properties, and keeps IsToggled in step
 * with device state. It is set up in one of two ways. SetUserData styles it from a UCheckButton
 * model, may bind IsToggled to a DSP parameter cached in DSPParamCommon.DicDSPParam, and
 * subscribes to that device's MsgManager. BindData instead binds IsToggled to channel or mixer
 * data chosen by module type and indices. A tap flips IsToggled and, for custom-command buttons,
 * queues a command list that a chain of one-shot timers sends one at a time over UDP, TCP, RS232
 * or RS485. A login reply queues the query commands, and a reply that matches a checked or
 * unchecked command sets IsToggled without sending anything.
 */
using Autofac.Core;
using WelriRia.Common;
using WelriRia.Clients.Core.Controls;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.DSPModels;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Clients.InfiniteModels.DSPModels;
using MainMixer = WelriRia.Clients.InfiniteModels.DSPModels.MainMixer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_checkButton : BindView,ISerialInfo
    {
        #region Binding Properties
        /// <summary>
        /// Label colour that displayBtnStatus uses while the button is not toggled; a change
        /// repaints at once with the current IsToggled state.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
    BindableProperty.Create("TextColor", typeof(Color), typeof(us_checkButton), Color.White,
propertyChanged: OnTextColorChanged);
        public static readonly BindableProperty TextProperty =
    BindableProperty.Create("Text", typeof(string), typeof(us_checkButton), @"CheckedButton",
propertyChanged: OnTextChanged);

        /// <summary>
        /// Label colour that displayBtnStatus uses while toggled. Its change handler repaints
        /// nothing, so a new value shows at the next displayBtnStatus call, such as the next
        /// toggle.
        /// </summary>
        public static readonly BindableProperty CheckedTextColorProperty =
    BindableProperty.Create("CheckedTextColor", typeof(Color), typeof(us_checkButton), Color.White,
propertyChanged: OnCheckedTextColorChanged);
        /// <summary>
        /// Background box colour while not toggled; a change repaints through displayBtnStatus,
        /// which also rebuilds the highlight gradient.
        /// </summary>
        public static readonly BindableProperty MBackgroundProperty =
    BindableProperty.Create("MBackground", typeof(Color), typeof(us_checkButton), Color.Transparent,
propertyChanged: OnMBackgroundChanged);

        /// <summary>
        /// Background box colour while toggled. Like CheckedTextColor, it is read only when
        /// displayBtnStatus next runs.
        /// </summary>
        public static readonly BindableProperty CheckedBackgroundProperty =
    BindableProperty.Create("CheckedBackground", typeof(Color), typeof(us_checkButton), Color.Red,
propertyChanged: OnCheckedBackgroundChanged);
        /// <summary>
        /// Copied straight to btn_main's border; the background box and the gradient do not read
        /// it, so no repaint follows.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
BindableProperty.Create("BorderColor", typeof(Color), typeof(us_checkButton), Color.Black,
propertyChanged: OnBorderColorChanged);
        /// <summary>
        /// Radius of the background box. btn_main gets this value plus BorderWidth, and the
        /// highlight gradient rounds only its two top corners with it.
        /// </summary>
        public static readonly BindableProperty CornerProperty =
BindableProperty.Create("Corner", typeof(float), typeof(us_checkButton), (float)0,
propertyChanged: OnCornerValueChanged);
        /// <summary>
        /// Border thickness of btn_main; it also insets the background box and the highlight so
        /// they sit inside the border.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
BindableProperty.Create("BorderWidth", typeof(float), typeof(us_checkButton), (float)0,
propertyChanged: OnBorderWidthValueChanged);

        /// <summary>
        /// Two-way, so when IsToggled is bound to a device model, a tap writes the new state back
        /// to that model, and a change in the model flows in and repaints.
        /// </summary>
        public static BindableProperty IsToggledProperty =
    BindableProperty.Create("IsToggled", typeof(bool), typeof(us_checkButton), false, BindingMode.TwoWay,
        propertyChanged: OnIsToggledChanged);

        #endregion

        #region Property Accessors

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        /// <summary>
        /// The default of 1 lives only in the bindable property: propertyChanged runs on a change,
        /// so the label keeps its own size until FontSize is set to another value. The same holds
        /// for the other defaults in this class.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
        BindableProperty.Create("FontSize", typeof(double), typeof(us_checkButton), (double)1,
    propertyChanged: OnFontSizeChanged);

        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }
        public static readonly BindableProperty FontAttrProperty =
    BindableProperty.Create("FontAttr", typeof(FontAttributes), typeof(us_checkButton), FontAttributes.None,
propertyChanged: OnFontAttrChanged);

        public FontAttributes FontAttr
        {
            get
            {
                return (FontAttributes)GetValue(FontAttrProperty);
            }
            set
            {
                SetValue(FontAttrProperty, value);
            }
        }

        public bool IsToggled
        {
            get
            {
                return (bool)GetValue(IsToggledProperty);
            }
            set
            {
                SetValue(IsToggledProperty, value);
            }
        }

        public float Corner
        {
            get
            {
                return (float)GetValue(CornerProperty);
            }
            set
            {
                SetValue(CornerProperty, value);
            }
        }

        public float BorderWidth
        {
            get
            {
                return (float)GetValue(BorderWidthProperty);
            }
            set
            {
                SetValue(BorderWidthProperty, value);
            }
        }

        public Color TextColor
        {
            get
            {
                return (Color)GetValue(TextColorProperty);
            }
            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        public Color CheckedTextColor
        {
            get
            {
                return (Color)GetValue(CheckedTextColorProperty);
            }
            set
            {
                SetValue(CheckedTextColorProperty, value);
            }
        }

        public Color MBackground
        {
            get
            {
                return (Color)GetValue(MBackgroundProperty);
            }
            set
            {
                SetValue(MBackgroundProperty, value);
            }
        }

        public Color CheckedBackground
        {
            get
            {
                return (Color)GetValue(CheckedBackgroundProperty);
            }
            set
            {
                SetValue(CheckedBackgroundProperty, value);
            }
        }
        public Color BorderColor
        {
            get
            {
                return (Color)GetValue(BorderColorProperty);
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        public string GroupName { get; set; }

        /// <summary>
        /// Raised from OnIsToggledChanged only when IsToggled becomes true, with this button as the
        /// argument; turning it off raises nothing.
        /// </summary>
        public event Action<us_checkButton> Checked;
        #endregion


        #region Property Change Methods

        static void OnBorderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            view.btn_main.BorderColor = (Color)newValue;
        }

        /// <summary>
        /// Writes only the label. setUI sets btn_main_label.Text directly, so Text keeps its
        /// previous value after SetUserData.
        /// </summary>
        static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            view.btn_main_label.Text = (string)newValue;
        }

        /// <summary>
        /// With Corner 6 and BorderWidth 2, btn_main gets radius 8 and the background box gets 6.
        /// The box is inset by the border width, so both curves share a centre. The sum uses the
        /// BorderWidth in effect at this moment; OnBorderWidthValueChanged does not recompute it.
        /// </summary>
        static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            CornerRadius radius = new CornerRadius((float)newValue);
            view.btn_main.CornerRadius = (int)(radius.TopLeft + view.BorderWidth);
            // Writing the integer part back re-enters this handler only when the value had a
            // fraction (6.5 becomes 6). For a whole value the property is unchanged and no further
            // change event follows.
            view.Corner = (int)radius.BottomLeft;
            view.boxview_background.CornerRadius = (int)radius.TopLeft;
        }


        static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            view.displayBtnStatus(view.IsToggled);
        }

        static void OnCheckedTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            view.displayBtnStatus(view.IsToggled);
        }

        static void OnCheckedBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// The value is read back through its string form. Width 2 gives the highlight a margin of
        /// 2 on left, top and right and 0 at the bottom, the background box 2 on every side, and
        /// btn_main a border of 2.
        /// </summary>
        static void OnBorderWidthValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            double tempThickness = double.Parse(newValue.ToString());
            view.gradientView_highlight.Margin = new Thickness(tempThickness, tempThickness, tempThickness, 0);
            view.boxview_background.Margin = tempThickness;
            view.btn_main.BorderWidth = double.Parse(newValue.ToString());
        }

        static void OnFontAttrChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            view.btn_main_label.FontAttributes = (FontAttributes)newValue;
        }

        static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var view = (us_checkButton)bindable;
            view.btn_main_label.FontSize = (double)newValue;
        }
        /// <summary>
        /// Taps, device replies and two-way bindings all reach this handler. The bindable property
        /// calls it only on a real change, so setting true twice raises Checked once. The repaint
        /// runs before Checked, so handlers see the new look.
        /// </summary>
        static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (us_checkButton)bindable;
            if (newValue == null)
                return;
            bool isToggled = (bool)newValue;

            view.displayBtnStatus(isToggled);
            if (isToggled)
            {
                if (view.Checked != null)
                {
                    // Handlers receive the button itself, so one handler can serve several
                    // buttons.
                    view.Checked(view);
                }
            }
        }
        #endregion
        /// <summary>
        /// Order matters. setUI sets the colours that displayBtnStatus reads, then setUserBindData
        /// may push a bound IsToggled that repaints with them, and genMsgManager subscribes to
        /// replies last.
        /// </summary>
        public void SetUserData(UCheckButton userData)
        {
            // Stored first because setUI, setUserBindData and genMsgManager all read the model
            // from this field.
            _userCheckedButton = userData;
            // Keys the lookup in DSPParamCommon.DicDSPParam inside setUserBindData.
            _devIPAddr = _userCheckedButton.IPAddr;
            setUI();
            setUserBindData();
            genMsgManager();
        }

        /// <summary>
        /// Null until SetUserData runs; setUI, setUserBindData, setCMD, getCMD and the reply
        /// handler check it for null before using it.
        /// </summary>
        UCheckButton _userCheckedButton = null;
        IPAddress _devIPAddr;
        /// <summary>
        /// Styling from the model is written to btn_main and btn_main_label directly rather than
        /// through Text, FontSize or TextColor, so those bindable properties keep their prior
        /// values. MBackground and CheckedBackground go through their properties, and a change in
        /// MBackground repaints through displayBtnStatus.
        /// </summary>
        void setUI()
        {
            if (_userCheckedButton != null)
            {
                // Only the left side of UBorderThickness sets btn_main's border width and the
                // inset of the background box; top and right are used only for the highlight
                // margin.
                btn_main.BorderWidth = _userCheckedButton.UBorderThickness.Left;
                MBackground = _userCheckedButton.UBackground;
                CheckedBackground = _userCheckedButton.CheckedBackground;
                btn_main_label.FontSize = _userCheckedButton.UFontSize;
                btn_main_label.FontAttributes = _userCheckedButton.UFontAttr;
                btn_main_label.Text = _userCheckedButton.UTitle;
                btn_main_label.TextColor = _userCheckedButton.UTextColor;
                // The border radius is the model radius plus the border width: radius 6 and border
                // 2 give 8. This matches the background box below, which is inset by the same
                // width.
                btn_main.CornerRadius = (int)(_userCheckedButton.UCornerRadius + btn_main.BorderWidth);
                btn_main.BorderColor = _userCheckedButton.UBorderColor;
                boxview_background.BackgroundColor = _userCheckedButton.UBackground;
                boxview_background.CornerRadius = (int)_userCheckedButton.UCornerRadius;
                boxview_background.Margin = _userCheckedButton.UBorderThickness.Left;
                // The highlight takes the border width on left, top and right but has no bottom
                // margin, in line with bindGradientData, which rounds only the top corners.
                gradientView_highlight.Margin = new Thickness(_userCheckedButton.UBorderThickness.Left,
                                                   _userCheckedButton.UBorderThickness.Top,
                                                   _userCheckedButton.UBorderThickness.Right, 0);
                // Setting Corner runs OnCornerValueChanged when the value changes;
                // bindGradientData then reads Corner for the highlight's top corners.
                Corner = _userCheckedButton.UCornerRadius;
                bindGradientData();
            }
        }

        /// <summary>
        /// Binds only system-command buttons whose device is already in
        /// DSPParamCommon.DicDSPParam; otherwise the state comes only from taps and replies. The
        /// path is set before BindingContext, so the value arrives when the context is assigned. An
        /// unknown input or output channel leaves the button unbound. A CMDType other than mute,
        /// phantom or phase sets the context without a binding.
        /// </summary>
        void setUserBindData()
        {
            if (_userCheckedButton != null)
            {
                if (_userCheckedButton.IsSystemCmd)
                {
                    if (_devIPAddr != null && DSPParamCommon.DicDSPParam.ContainsKey(_devIPAddr))
                    {
                        DSPParam dspDevData = DSPParamCommon.DicDSPParam[_devIPAddr];
                        switch (_userCheckedButton.SystemCmd.InputType)
                        {
                            case EnumSystemCmdType.MATRIX:
                                this.SetBinding(IsToggledProperty, "IsOn");
                                // This matrix is indexed output first, then input, and the cell's
                                // IsOn drives the button.
                                MixerData mixerData = dspDevData.MainMixerData.MixMatrix[_userCheckedButton.systemCmd.ChanIndex_Out, _userCheckedButton.systemCmd.ChanIndex_In];
                                this.BindingContext = mixerData;
                                break;
                            case EnumSystemCmdType.MATRIX_VIDEO:
                                this.SetBinding(IsToggledProperty, "IsOn");
                                VideoMixerData videomixerData = dspDevData.VideoMixerData.MixMatrix[_userCheckedButton.systemCmd.ChanIndex_Out, _userCheckedButton.systemCmd.ChanIndex_In];
                                this.BindingContext = videomixerData;
                                break;
                            case EnumSystemCmdType.INPUT:
                                if (dspDevData.DicInput.ContainsKey(_userCheckedButton.systemCmd.ChanIndex_In))
                                {
                                    switch (_userCheckedButton.SystemCmd.CMDType)
                                    {
                                        case EnumCMDType.MUTE:
                                            this.SetBinding(IsToggledProperty, "Mute");
                                            break;
                                        case EnumCMDType.PHANT:
                                            this.SetBinding(IsToggledProperty, "Phant");
                                            break;
                                        case EnumCMDType.PHASE:
                                            this.SetBinding(IsToggledProperty, "Phase");
                                            break;
                                    }
                                    this.BindingContext = dspDevData.DicInput[_userCheckedButton.systemCmd.ChanIndex_In];
                                }
                                break;
                            case EnumSystemCmdType.OUTPUT:
                                if (dspDevData.DicOutput.ContainsKey(_userCheckedButton.systemCmd.ChanIndex_Out))
                                {
                                    switch (_userCheckedButton.SystemCmd.CMDType)
                                    {
                                        case EnumCMDType.MUTE:
                                            this.SetBinding(IsToggledProperty, "Mute");
                                            break;
                                        case EnumCMDType.PHANT:
                                            this.SetBinding(IsToggledProperty, "Phant");
                                            break;
                                        case EnumCMDType.PHASE:
                                            this.SetBinding(IsToggledProperty, "Phase");
                                            break;
                                    }
                                    this.BindingContext = dspDevData.DicOutput[_userCheckedButton.systemCmd.ChanIndex_Out];
                                }
                                break;
                            case EnumSystemCmdType.SYSTEM:
                                // For SYSTEM only MUTE is handled; any other CMDType sets neither
                                // a binding nor a context.
                                switch (_userCheckedButton.SystemCmd.CMDType)
                                {
                                    case EnumCMDType.MUTE:
                                        this.SetBinding(IsToggledProperty, "Mute");
                                        this.BindingContext = dspDevData.SystemSettingData;
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
        }

        #region 2023.5.18 新增
        /// <summary>
        /// Start colours of the highlight gradient, which fades from this colour to Transparent:
        /// the first while not toggled, the second while toggled.
        /// </summary>
        private string _startColorHexNormal = "#00ffffff";
        private string _startColorHexPressed = "#00313131";

        /// <summary>
        /// Commands waiting to be sent, shared by setCMD, getCMD and the timer handler. The head
        /// stays queued until its timer fires and sends it, so a non-empty queue means a send chain
        /// is running.
        /// </summary>
        private Queue<CustomCmd> _queueCmdSend = new Queue<CustomCmd>();

        /// <summary>
        /// InitializeComponent creates the named elements that setBinding wires up. initData sets
        /// the start colour before any gradient is drawn.
        /// </summary>
        public us_checkButton()
        {
            InitializeComponent();
            initData();
            setBinding();
        }

        /// <summary>
        /// Subscribes to replies only from the device named by the first query command. A missing
        /// entry or an address that does not parse leaves the button without reply handling.
        /// </summary>
        void genMsgManager()
        {
            CustomCmd cmdGet = _userCheckedButton.ListCmdGet.FirstOrDefault();
            if (cmdGet == null)
            {
                return;
            }
            else
            {
                if (IPAddress.TryParse(cmdGet.IPAddr, out IPAddress cmdIPAddress))
                {
                    // A new manager goes into the shared dictionary, so later buttons for the same
                    // address reuse it.
                    if (!HelperCollection.DicMsgManager.ContainsKey(cmdIPAddress))
                    {
                        HelperCollection.DicMsgManager.Add(cmdIPAddress, new MsgManager());
                    }
                    registEvent(cmdIPAddress);
                }

            }
        }



        /// <summary>
        /// Removing each handler before adding it keeps one subscription per button, so calling
        /// SetUserData again does not double every reply.
        /// </summary>
        private void registEvent(IPAddress cmdIPAddress)
        {
            MsgManager mgr;
            mgr = HelperCollection.DicMsgManager[cmdIPAddress];
            mgr.GetCmdInfoRes -= Us_checkButton_GetCmdInfoRes;
            mgr.DevLoginRes -= Us_checkButton_DevLoginRes;

            mgr.GetCmdInfoRes += Us_checkButton_GetCmdInfoRes;
            mgr.DevLoginRes += Us_checkButton_DevLoginRes;
        }




        /// <summary>
        /// After the device logs in, the query commands are sent so that their replies can set the
        /// current state.
        /// </summary>
        private void Us_checkButton_DevLoginRes(object sender, NetEventArgs e)
        {

            getCMD();
        }

        /// <summary>
        /// Matches a reply against the first command of the checked list, then against the first of
        /// the unchecked list; a reply matching neither leaves IsToggled alone. Any failure, such
        /// as e.obj not being a byte array, is swallowed.
        /// </summary>
        private void Us_checkButton_GetCmdInfoRes(object sender, NetEventArgs e)
        {
            try
            {

                if (e.obj != null && _userCheckedButton != null)
                {
                    // The reply is turned into both a hex string and ASCII text, so it can match a
                    // command written in either form; the text form is compared with line feeds
                    // trimmed.
                    string result = DataConvert.BytesToHex((byte[])e.obj);
                    string resultStr = Encoding.ASCII.GetString((byte[])e.obj);
                    CustomCmd cmdChecked = _userCheckedButton.ListCmdChecked.FirstOrDefault();
                    CustomCmd cmdUnChecked = _userCheckedButton.ListCmdUnChecked.FirstOrDefault();
                    // Setting IsToggled here repaints and may raise Checked but sends nothing,
                    // because within this class only btn_main_Clicked calls setCMD.
                    if (cmdChecked!=null &&
                        (result.Trim() == cmdChecked.CMD.Trim()
                    || resultStr.Trim('\n') == cmdChecked.CMD.Trim()))
                    {
                        // The state change is posted to the main thread because IsToggled repaints
                        // views.
                        this.Dispatcher.BeginInvokeOnMainThread(() => {
                            IsToggled = true;
                        });
                    }
                    else if (cmdUnChecked != null &&
                        (result.Trim() == _userCheckedButton.ListCmdUnChecked.FirstOrDefault().CMD.Trim()
                    || resultStr.Trim('\n') == _userCheckedButton.ListCmdUnChecked.FirstOrDefault().CMD.Trim()))
                    {
                        this.Dispatcher.BeginInvokeOnMainThread(() => {
                            IsToggled = false;
                        });
                    }

                }
            }
            catch (Exception)
            {


            }
        }
        #endregion
        /// <summary>
        /// Starts with the not-toggled highlight colour, so the first gradient matches IsToggled's
        /// default of false.
        /// </summary>
        void initData()
        {
            _startColor = Color.FromHex(_startColorHexNormal);
        }

        Color _startColor;
        /// <summary>
        /// The gradient model is rebuilt once the view has a real size; zero sizes from early
        /// layout passes are skipped.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width > 0 && height > 0)
            {
                bindGradientData();
            }
        }

        /// <summary>
        /// Not toggled uses MBackground, TextColor and the normal start colour; toggled uses
        /// CheckedBackground, CheckedTextColor and the pressed start colour. _startColor must be
        /// set before bindGradientData, which reads it.
        /// </summary>
        void displayBtnStatus(bool flag)
        {
            if (!flag)
            {
                _startColor = Color.FromHex(_startColorHexNormal);
                boxview_background.BackgroundColor = MBackground;
                btn_main_label.TextColor = TextColor;
            }
            else
            {
                _startColor = Color.FromHex(_startColorHexPressed);
                boxview_background.BackgroundColor = CheckedBackground;
                btn_main_label.TextColor = CheckedTextColor;
            }
            bindGradientData();
        }

        /// <summary>
        /// A new GradientModel is built on every call, so it captures the current _startColor and
        /// Corner. Only the top two corners get Corner; the bottom two stay square.
        /// </summary>
        void bindGradientData()
        {
            Color[] colors = new Color[] { _startColor, Color.Transparent};
            GradientModel gradientModel = new GradientModel()
            {
                GradientColors = colors,
                RoundCorners = true,
                MCornerRadius = new CornerRadius(Corner, Corner, 0, 0),
                Direction = Enum_GradientDir.TopBottom,
                StrokeWidth=0,
                StrokeColor=Color.Transparent
            };
            gradientView_highlight.BindingContext = gradientModel;
            // ReDrawed is inverted on every call, so it changes even when the model's values do
            // not.
            gradientView_highlight.ReDrawed = !gradientView_highlight.ReDrawed;
        }
        /// <summary>
        /// Binds renderer properties to GradientModel property names once; each later
        /// bindGradientData only swaps the BindingContext.
        /// </summary>
        void setBinding()
        {
            gradientView_highlight.SetBinding(GradientViewRender.GradientColorsProperty, "GradientColors");
            gradientView_highlight.SetBinding(GradientViewRender.CornerRadiusProperty, "CornerRadius");
            gradientView_highlight.SetBinding(GradientViewRender.ViewWidthProperty, "ViewWidth");
            gradientView_highlight.SetBinding(GradientViewRender.ViewHeightProperty, "ViewHeight");
            gradientView_highlight.SetBinding(GradientViewRender.RoundCornersProperty, "RoundCorners");
            gradientView_highlight.SetBinding(GradientViewRender.DirectionProperty, "Direction");
            gradientView_highlight.SetBinding(GradientViewRender.StrokeWidthProperty, "StrokeWidth");
            gradientView_highlight.SetBinding(GradientViewRender.StrokeColorProperty, "StrokeColor");
            gradientView_highlight.SetBinding(GradientViewRender.MCornerRadiusProperty, "MCornerRadius");
        }

        /// <summary>
        /// Only custom-command buttons send anything: true queues ListCmdChecked and false queues
        /// ListCmdUnChecked. A null list sends nothing and leaves the button enabled. An empty list
        /// disables the button, and startSendCustomCmd then re-enables it at once.
        /// </summary>
        public void setCMD(bool flag)
        {

            try
            {
                if (_userCheckedButton != null)
                {
                    if (_userCheckedButton.IsCustomCmd)
                    {
                        if (flag)
                        {
                            if (_userCheckedButton.ListCmdChecked == null)
                            {
                                return;
                            }
                            // Clearing drops any commands still waiting, so only the chosen list
                            // is sent.
                            _queueCmdSend.Clear();
                            foreach (var item in _userCheckedButton.ListCmdChecked)
                            {
                                _queueCmdSend.Enqueue(item);
                            }
                            // Disabled before the first timer starts and re-enabled only when the
                            // queue empties, so a tap cannot start a second chain.
                            btn_main.IsEnabled = false;
                            startSendCustomCmd();
                        }
                        else
                        {
                            if (_userCheckedButton.ListCmdUnChecked == null)
                            {
                                return;
                            }
                            _queueCmdSend.Clear();
                            foreach (var item in _userCheckedButton.ListCmdUnChecked)
                            {
                                _queueCmdSend.Enqueue(item);
                            }
                            btn_main.IsEnabled = false;
                            startSendCustomCmd();

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refills the queue with ListCmdGet after a device login and, unlike setCMD, does not
        /// disable the button. The finally block also runs after the early return or for a button
        /// that is not custom-command. In those cases the queue is empty, and with nothing sending,
        /// startSendCustomCmd only re-enables btn_main.
        /// </summary>
        void getCMD()
        {
            // A sequence still being sent holds its head command in the queue until it is sent; that
            // chain of timers goes on with the commands queued here, so no second chain starts.
            bool isSending = _queueCmdSend.Count > 0;
            try
            {
                if (_userCheckedButton != null)
                {
                    if (_userCheckedButton.IsCustomCmd)
                    {
                        if (_userCheckedButton.ListCmdGet == null)
                        {
                            return;
                        }
                        _queueCmdSend.Clear();
                        foreach (var item in _userCheckedButton.ListCmdGet)
                        {
                            _queueCmdSend.Enqueue(item);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (!isSending)
                {
                    startSendCustomCmd();
                }
            }
        }

        /// <summary>
        /// Schedules the head command rather than sending it now: Peek leaves it queued and the
        /// timer handler dequeues it after sending. With an empty queue it re-enables btn_main on
        /// the main thread, which ends the chain.
        /// </summary>
        void startSendCustomCmd()
        {
            if (_queueCmdSend.Count>0)
            {
                CustomCmd sendCmd = _queueCmdSend.Peek();
                Timer tm = new Timer();
                // DelayTime is the wait in milliseconds before this command goes out.
                // System.Timers.Timer rejects an interval of zero or less, so such delays use 0.1
                // ms. For a list of A with 500 and B with 0, A goes out after 500 ms and B about
                // 0.1 ms after that.
                tm.Interval = sendCmd.DelayTime > 0 ? sendCmd.DelayTime : 0.1;
                tm.Elapsed += _timerSend_Elapsed;
                // One-shot: each timer fires once and is disposed in its handler, and the next
                // command gets a fresh timer.
                tm.AutoReset = false;
                tm.Start();
            }
            else
            {
                this.Dispatcher.BeginInvokeOnMainThread(() => {
                    btn_main.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// Serial settings from ISerialInfo. When IsBindSerialInfo is true, each is cast to a byte
        /// and packed with the payload into a SerialCmdData frame.
        /// </summary>
        public Enum_BaudRate Baudrate { get; set; }
        public Enum_DataBit DataBit { get; set; }
        public Enum_StopBit StopBit { get; set; }
        public Enum_CheckBit CheckBit { get; set; }
        public Enum_Serial Serial { get; set; }
        public bool IsBindSerialInfo { get; set; } = false;
        /// <summary>
        /// Runs on a thread-pool thread because the timer has no synchronizing object, so changes
        /// to btn_main are posted to the main thread. It sends the head command and then advances
        /// the chain in finally, which runs even when sending throws, so one failed command does
        /// not stop the rest.
        /// </summary>
        private void _timerSend_Elapsed(object sender, ElapsedEventArgs e)
        {
            
            try
            {
                Timer timer = sender as Timer;
                if (timer != null)
                {
                    // Stopping and disposing each one-shot timer keeps timers from piling up
                    // across the chain.
                    timer.Stop();
                    timer.Dispose();
                }
                // Peek, not Dequeue, because the head is removed only in finally. If getCMD
                // refilled the queue while this timer waited, the head is now the first query
                // command.
                CustomCmd sendCmd = _queueCmdSend.Peek();
                byte[] buffer;
                // HEX text loses spaces and line feeds before conversion; ASCII text loses only
                // line feeds, so its spaces are sent.
                if (sendCmd.CmdCode == EnumCode.HEX)
                {
                    buffer = DataConvert.StrToHexByte(sendCmd.CMD.Replace(" ", "").Replace("\n", ""));
                }
                else
                {
                    buffer = Encoding.ASCII.GetBytes(sendCmd.CMD.Replace("\n", ""));
                }

                byte[] serialMsg;
                if (IsBindSerialInfo)
                {
                    SerialCmdData data = new SerialCmdData();
                    data.baudrate = (byte)Baudrate;
                    data.databit = (byte)DataBit;
                    data.stopbit = (byte)StopBit;
                    data.checkbit = (byte)CheckBit;
                    data.serialNo = (byte)Serial;
                    data.cmdata = buffer;
                    serialMsg = data.ToBytes();
                }
                else
                {
                    serialMsg = buffer;
                }

                MsgData msgData = new MsgData();
                msgData.messageType = MsgType.MT_Void;
                // Serial frames use a 4-byte prefix (board type, payload length, then two zero
                // bytes) followed by the payload.
                byte[] dataPre = new byte[4];
                switch (sendCmd.CMDType)
                {
                    // UDP and TCP send the payload to sendCmd.Port. A CMDType outside the four
                    // cases sends nothing but still advances the queue.
                    case EnumProtocolType.UDP:
                        CmdManager.SendCmdToDevice(IPAddress.Parse(sendCmd.IPAddr), serialMsg, sendCmd.Port, sendCmd.IsCustom, (byte)BoardOptType.Board_Null);
                        break;
                    case EnumProtocolType.TCP:
                        CmdManager.SendCmdToDeviceByTcp(IPAddress.Parse(sendCmd.IPAddr), serialMsg, sendCmd.Port, sendCmd.IsCustom, (byte)BoardOptType.Board_Tcp);
                        break;
                    case EnumProtocolType.RS232:
                        dataPre[0] = (byte)BoardOptType.Board_232;
                        // The cast keeps only the low 8 bits of the length, so a 300-byte payload
                        // records 44.
                        dataPre[1] = (byte)serialMsg.Length;
                        msgData.data = dataPre.Concat(serialMsg).ToArray();
                        // Custom commands wrap the prefixed data in an MT_Void MsgData frame
                        // through ToCmdBytes; others send the prefixed data as it is.
                        if (sendCmd.IsCustom)
                        {
                            CmdManager.SendDataToDevice(IPAddress.Parse(sendCmd.IPAddr), msgData.ToCmdBytes(), sendCmd.IsCustom, (byte)BoardOptType.Board_232);
                        }
                        else
                        {
                            CmdManager.SendDataToDevice(IPAddress.Parse(sendCmd.IPAddr), msgData.data, sendCmd.IsCustom, (byte)BoardOptType.Board_232);
                        }
                        break;
                    case EnumProtocolType.RS485:
                        dataPre[0] = (byte)BoardOptType.Board_485;
                        dataPre[1] = (byte)serialMsg.Length;
                        msgData.data = dataPre.Concat(serialMsg).ToArray();
                        if (sendCmd.IsCustom)
                        {
                            CmdManager.SendDataToDevice(IPAddress.Parse(sendCmd.IPAddr), msgData.ToCmdBytes(), sendCmd.IsCustom, (byte)BoardOptType.Board_485);
                        }
                        else
                        {
                            CmdManager.SendDataToDevice(IPAddress.Parse(sendCmd.IPAddr), msgData.data, sendCmd.IsCustom, (byte)BoardOptType.Board_485);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Removes the command just handled and schedules the next. When it was the last
                // one, startSendCustomCmd and the check below both post the re-enable.
                if (_queueCmdSend.Count > 0)
                {
                    _queueCmdSend.Dequeue();
                    startSendCustomCmd();
                }

                // Also covers a queue that was already empty, such as after Peek failed, so the
                // button is not left disabled.
                if (_queueCmdSend.Count == 0)
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() => {
                        btn_main.IsEnabled = true;
                    });
                }
            }
        }
        #region Binding Method
        /// <summary>
        /// IsToggled flips first, which repaints, raises Checked when turning on and writes through
        /// any two-way binding; the commands for the new state are queued after that.
        /// </summary>
        private void btn_main_Clicked(object sender, EventArgs e)
        {
            IsToggled = !IsToggled;
            setCMD(IsToggled);
        }

        /// <summary>
        /// RelateBtnType picks how IsToggled is bound; any other type binds nothing.
        /// </summary>
        public override void BindData(BaseParam baseParam)
        {
            if (RelateBtnType == RelateBtnType.CornerToogleButton || RelateBtnType == RelateBtnType.UserMuteButton)
            {
                BindCheckButtonData(baseParam);
            }
            if (RelateBtnType == RelateBtnType.EditCornerToggleButton)
            {
                BindMixerButtonData(baseParam);
            }
            if (RelateBtnType == RelateBtnType.UserMixerButton)
            {
                BindUserMixerButtonData(baseParam);
            }
        }
        /// <summary>
        /// Narrows baseParam to one channel when DSPModuleType names a channel module and InIndex
        /// is in range; otherwise the whole baseParam is the binding source. For example, an
        /// AnaInput with InIndex 2 and five channels binds to ChanInputList[2].
        /// </summary>
        void BindCheckButtonData(BaseParam baseParam)
        {
            object hwChanData = baseParam;
            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.AnaInput:
                case Enum_DSPModuleType.DanteInput:
                case Enum_DSPModuleType.USBInput:
                case Enum_DSPModuleType.AECInput://通道选项
                    if (InIndex >= 0 && (baseParam as InputSource) != null && (baseParam as InputSource).ChanInputList.Count > InIndex)
                    {
                        hwChanData = (baseParam as InputSource).ChanInputList[InIndex];
                    }
                    break;
                case Enum_DSPModuleType.AnaOutput:
                case Enum_DSPModuleType.DanteOutput:
                case Enum_DSPModuleType.USBOutput:
                    // Output modules also index ChanOutputList with InIndex; OutIndex is not read
                    // here.
                    if (InIndex >= 0 && (baseParam as OutputSource) != null && (baseParam as OutputSource).ChanOutputList.Count > InIndex)
                    {
                        hwChanData = (baseParam as OutputSource).ChanOutputList[InIndex];
                    }
                    break;
                case Enum_DSPModuleType.Gain://通道选项
                    if (InIndex >= 0 && (baseParam as Gain) != null && (baseParam as Gain).ChanInputList.Count > InIndex)
                    {
                        hwChanData = (baseParam as Gain).ChanInputList[InIndex];
                    }
                    break;
                case Enum_DSPModuleType.Meter://通道选项
                    if (InIndex >= 0 && (baseParam as Meter) != null && (baseParam as Meter).ChanMeterList.Count > InIndex)
                    {
                        hwChanData = (baseParam as Meter).ChanMeterList[InIndex];
                    }
                    break;
                case Enum_DSPModuleType.AEC://通道选项
                    if (InIndex >= 0 && (baseParam as AEC) != null && (baseParam as AEC).ChanInputList.Count > InIndex)
                    {
                        hwChanData = (baseParam as AEC).ChanInputList[InIndex];
                    }
                    break;
                default:
                    break;
            }
            // Each BindingProperties value is a path, optionally followed by '|' and a format;
            // only the path is used here, so "Phase|x" binds to Phase. Only IsCheckedProperty
            // produces a binding.
            foreach (var item in BindingProperties.Keys)
            {
                string[] BindField = BindingProperties[item].Split('|');
                Binding myBinding = new Binding()
                {
                    Source = hwChanData,
                    Path = BindField[0],
                    Mode = BindingMode.TwoWay
                };
                switch (item)
                {
                    case EnumCtrlProperty.IsCheckedProperty:
                        this.SetBinding(IsToggledProperty, myBinding);
                        break;
                }
                // A phase button with no label text gets the localised phase text from the app
                // resources.
                if (BindField[0] == nameof(HWChanData.Phase) && string.IsNullOrEmpty(btn_main_label.Text))
                {
                    btn_main_label.Text = Resx.AppResources.phase;
                }
            }
            // The binding above names its own Source, so this context does not redirect it.
            this.BindingContext = hwChanData;
        }
        /// <summary>
        /// Only Mixer and Router modules are bound, and nothing is bound when BindingProperties is
        /// null. With both indices set, a matrix cell is bound. With only InIndex or only OutIndex
        /// set, an input or output mute is bound, and only for a MainMixer.
        /// </summary>
        void BindMixerButtonData(BaseParam baseParam)
        {

            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.Mixer:
                case Enum_DSPModuleType.Router:
                    if (BindingProperties == null)
                    {
                        return;
                    }
                    IRouter router = baseParam as IRouter;
                    foreach (var item in BindingProperties.Keys)
                    {
                        switch (item)
                        {
                            case EnumCtrlProperty.IsCheckedProperty:
                                // Here the matrix is indexed input first, then output.
                                if (InIndex >= 0 && OutIndex >= 0)
                                {
                                    string[] BindField = BindingProperties[item].Split('|');
                                    Binding MatrixBinding = new Binding()
                                    {
                                        Source = router.MixMatrix[InIndex, OutIndex],
                                        Path = BindField[0],
                                        Mode = BindingMode.TwoWay
                                    };
                                    this.SetBinding(IsToggledProperty, MatrixBinding);
                                    this.BindingContext = router.MixMatrix[InIndex, OutIndex];
                                }
                                else
                                {
                                    // With one index negative, only a MainMixer binds; other
                                    // routers leave IsToggled unbound.
                                    if (InIndex >= 0)
                                    {
                                        if (router is MainMixer)
                                        {
                                            // Only the input-mute binding carries the optional
                                            // format that follows '|'.
                                            string[] BindField = BindingProperties[item].Split('|');
                                            Binding MatrixBinding = new Binding()
                                            {
                                                Source = (router as MainMixer).InputMute[InIndex],
                                                Path = BindField[0],
                                                StringFormat = BindField.Length > 1 ? BindField[1] : null,
                                                Mode = BindingMode.TwoWay
                                            };
                                            this.SetBinding(IsToggledProperty, MatrixBinding);
                                            this.BindingContext = (router as MainMixer).InputMute[InIndex];
                                        }

                                    }
                                    else if (OutIndex >= 0)
                                    {
                                        if (router is MainMixer)
                                        {
                                            string[] BindField = BindingProperties[item].Split('|');
                                            Binding MatrixBinding = new Binding()
                                            {
                                                Source = (router as MainMixer).OutputMute[OutIndex],
                                                Path = BindField[0],
                                                Mode = BindingMode.TwoWay
                                            };
                                            this.SetBinding(IsToggledProperty, MatrixBinding);
                                            this.BindingContext = (router as MainMixer).OutputMute[OutIndex];
                                        }
                                    }
                                }

                                break;
                            // Text shows the cell's gain one way from the model, and only for a
                            // MainMixer with both indices set. When both keys are present, the
                            // context ends on whichever the loop reaches last; both bindings name
                            // their own Source, so neither is affected.
                            case EnumCtrlProperty.TextProperty:
                                if (InIndex >= 0 && OutIndex >= 0)
                                {
                                    if (router is MainMixer)
                                    {
                                        string[] BindField = BindingProperties[item].Split('|');
                                        Binding MatrixBinding = new Binding()
                                        {
                                            Source = (router as MainMixer).InputGain[InIndex, OutIndex],
                                            Path = BindField[0],
                                            Mode = BindingMode.OneWay
                                        };
                                        this.SetBinding(TextProperty, MatrixBinding);
                                        this.BindingContext = (router as MainMixer).InputGain[InIndex, OutIndex];
                                    }

                                }
                                break;
                        }
                    }
                    break;
            }
        }




        /// <summary>
        /// Binds to the cell's Value property directly, without BindingProperties. Both indices
        /// must be zero or more, and other module types bind nothing.
        /// </summary>
        void BindUserMixerButtonData(BaseParam baseParam)
        {

            switch (DSPModuleType)
            {
                case Enum_DSPModuleType.Mixer:
                case Enum_DSPModuleType.Router:
                    IRouter router = baseParam as IRouter;
                    if (InIndex >= 0 && OutIndex >= 0)
                    {
                        Binding MatrixBinding = new Binding()
                        {
                            Source = router.MixMatrix[InIndex, OutIndex],
                            Path = "Value",
                            Mode = BindingMode.TwoWay
                        };
                        this.SetBinding(IsToggledProperty, MatrixBinding);
                        this.BindingContext = router.MixMatrix[InIndex, OutIndex];
                    }
                    break;
                default:
                    break;
            }
        }





        #endregion
    }

}
