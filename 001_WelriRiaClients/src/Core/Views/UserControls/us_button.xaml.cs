/*
 * A button control that paints a top-to-bottom gradient highlight over its background, takes its
 * look from a UButton binding context, and acts on each click. BindingContextChanged copies the
 * UButton's styling onto the inner views, and Pressed/Released swap the gradient's start color.
 * Both paths call bindGradientData to rebuild the highlight. A click can raise OnClicked, add Step
 * to the bindable Value, raise PresetClicked with a 2.5 s lockout, load a scene, or queue the
 * UButton's custom commands. Queued commands are sent one by one from one-shot timer threads, and
 * the button stays disabled until the queue drains. BindData points Value and the BindingContext
 * at a DSP model or one of its channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using WelriRia.Clients.Core.Controls;
using WelriRia.Clients.Core.Models;
using WelriRia.NetHelper;
using static WelriRia.NetHelper.DataStructs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    public partial class us_button : BindView, ISerialInfo
    {
        /// <summary>
        /// First gradient color. displayBtnStatus switches it between the normal and pressed hex
        /// strings, and bindGradientData reads it.
        /// </summary>
        private Color _startColor;
        private string _startColorHexNormal = "#00ffffff", _startColorHexPressed = "#00313131";
        /// <summary>
        /// Radius for the highlight's top two corners only. A UButton context replaces it with
        /// UCornerRadius truncated to int.
        /// </summary>
        private int gradientCornerRadius = 5;
        /// <summary>
        /// Null whenever the BindingContext is not a UButton, and the click handler then skips
        /// command sending and scene loading.
        /// </summary>
        private UButton _ubutton;
        /// <summary>
        /// Overwritten from _ubutton.IPAddr on every click that reaches the command section, before
        /// a scene load uses it.
        /// </summary>
        public System.Net.IPAddress _devIPAddr;
        /// <summary>
        /// Two-way by default, starting at 0. A StepButton click adds Step to it, and BindData
        /// binds it to a model path.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create("Value", typeof(float), typeof(us_sliderWithMark), 0f, BindingMode.TwoWay);

        public float Value
        {
            get => (float)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Holds the commands of one click. The head stays queued until its send attempt ends
        /// (Peek, then Dequeue in a finally), so a non-empty queue means a send is pending.
        /// </summary>
        private Queue<CustomCmd> _queueCmdSend = new Queue<CustomCmd>();

        /// <summary>
        /// InitializeComponent must run first so the named inner views exist before the later steps
        /// touch them.
        /// </summary>
        public us_button()
        {
            InitializeComponent();

            initData();

            registEvent();

            setBinding();
        }

        private void initData()
        {
            _startColor = Color.FromHex(_startColorHexNormal);
        }

        private void registEvent()
        {
            btn_main.Pressed += Btn_main_Pressed;
            btn_main.Released += Btn_main_Released;

            BindingContextChanged += Us_button_BindingContextChanged;
        }

        /// <summary>
        /// Layout passes with zero or negative sizes are skipped, so the gradient is rebuilt only
        /// once the control has a real size.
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
        /// An `as` cast sets _ubutton to null for any non-UButton context, including the model
        /// objects BindData sets. A null context leaves _ubutton unchanged.
        /// </summary>
        private void Us_button_BindingContextChanged(object sender, EventArgs e)
        {
            if (BindingContext != null)
            {
                _ubutton = BindingContext as UButton;
                if (_ubutton != null)
                {
                    gradientCornerRadius = (int)_ubutton.UCornerRadius;
                    // The button's radius adds the left border width so its outline sits around
                    // the inset background. For example, UCornerRadius 5 and a left border of 2
                    // give the button 7 and the boxes 5. Casts truncate, so 5.8 becomes 5.
                    btn_main.CornerRadius = (int)(_ubutton.UCornerRadius + _ubutton.UBorderThickness.Left);
                    this.boxview_border.CornerRadius = (int)_ubutton.UCornerRadius;
                    this.boxview_background.CornerRadius = (int)_ubutton.UCornerRadius;
                    // The background box is inset by the whole border thickness, so the border box
                    // shows around it.
                    this.boxview_background.Margin = _ubutton.UBorderThickness;
                    this.ImageMargin = _ubutton.UBorderThickness;
                    // The highlight is inset on the left, top and right but not the bottom,
                    // matching its rounded top-only corners.
                    this.gradientView_highlight.Margin = new Thickness(_ubutton.UBorderThickness.Left, _ubutton.UBorderThickness.Top,
                        _ubutton.UBorderThickness.Right, 0);
                    // Only the left side of the thickness is used as the button's border width.
                    btn_main.BorderWidth = _ubutton.UBorderThickness.Left;
                    btn_main.BorderColor = _ubutton.UBorderColor;
                    boxview_background.BackgroundColor = _ubutton.UBackground;
                    // Kept so SetDefaultBackground can undo a later SetBackground, which does not
                    // touch this field.
                    this.mDefaultBackground = _ubutton.UBackground;
                    // A font size of zero or less keeps the size the button already has.
                    if (_ubutton.UFontSize > 0)
                    {
                        btn_main.FontSize = _ubutton.UFontSize;
                    }

                    btn_main.FontAttributes = _ubutton.UFontAttr;
                    btn_main.Text = _ubutton.UTitle;
                    btn_main.TextColor = _ubutton.UTextColor;
                    bindGradientData();
                }
            }
        }

        public void SetBackground(Color UBackground)
        {
            boxview_background.BackgroundColor = UBackground;
        }
        private Color mDefaultBackground = Color.Black;
        public void SetDefaultBackground()
        {
            boxview_background.BackgroundColor = mDefaultBackground;
        }
        private void Btn_main_Released(object sender, EventArgs e)
        {
            displayBtnStatus(true);
        }

        private void Btn_main_Pressed(object sender, EventArgs e)
        {
            displayBtnStatus(false);
        }

        /// <summary>
        /// flag true means released (normal color), false means pressed.
        /// </summary>
        private void displayBtnStatus(bool flag)
        {
            if (flag)
            {
                _startColor = Color.FromHex(_startColorHexNormal);
            }
            else
            {
                _startColor = Color.FromHex(_startColorHexPressed);
            }

            bindGradientData();
        }

        /// <summary>
        /// A new GradientModel is built on every call. It fades from _startColor to transparent,
        /// top to bottom, with only the top corners rounded.
        /// </summary>
        private void bindGradientData()
        {
            Color[] gradientColors =
            {
                _startColor,
                Color.Transparent,
            };
            var model = new GradientModel
            {
                RoundCorners = true,
                MCornerRadius = new CornerRadius(gradientCornerRadius,gradientCornerRadius,0,0),
                Direction = Enum_GradientDir.TopBottom,
                StrokeWidth = 0,
                StrokeColor = Color.Transparent,
                GradientColors = gradientColors,
            };
            gradientView_highlight.BindingContext = model;
            // Flipping the flag makes ReDrawed change on every call, even when the new model's
            // values equal the previous ones.
            gradientView_highlight.ReDrawed = !gradientView_highlight.ReDrawed;
        }

        /// <summary>
        /// These paths resolve against gradientView_highlight.BindingContext, which
        /// bindGradientData replaces with a new GradientModel each time.
        /// </summary>
        private void setBinding()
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

        public event EventHandler<EventArgs> OnClicked;

        public event EventHandler<EventArgs> PresetClicked;

        public int Step { get; set; }

        public string PresetName { get; set; }

        public InfiniteModels.Enum_PresetActionType ActionType { get; set; }

        /// <summary>
        /// The checks run in order and are independent, so one click can raise OnClicked, step
        /// Value and still send commands. An early return in the preset lockout or on a null
        /// ListCmd also skips everything after it.
        /// </summary>
        private void btn_main_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (OnClicked != null)
                {
                    OnClicked(this, e);
                }
                if (RelateBtnType == RelateBtnType.StepButton)
                {
                    // For example, Value 10 and Step 2 give 12, written back through the two-way
                    // binding.
                    Value += this.Step;
                }
                if (RelateBtnType == RelateBtnType.PresetButton || RelateBtnType == RelateBtnType.UserPresetButton)
                {
                    // While the preset timer is running, further clicks return here. This also
                    // skips the command section below.
                    if (mPresetTimer != null)
                    {
                        if (mPresetTimer.Enabled)
                            return;
                    }
                    // The button stays dimmed at half opacity until Timer_Elapsed restores it on
                    // the main thread.
                    this.Opacity = 0.5;
                    PresetClicked.Invoke(this, e);
                    // Created once on first preset click and reused, with Start re-enabling it
                    // each time.
                    if (mPresetTimer == null)
                    {
                        mPresetTimer = new System.Timers.Timer();
                        //加载预案超时时间为2.5s
                        mPresetTimer.Interval = 2500;
                        mPresetTimer.Elapsed += Timer_Elapsed;
                    }
                    mPresetTimer.Start();
                }
                if (_ubutton != null)
                {
                    _devIPAddr = _ubutton.IPAddr;
                    if (_ubutton.IsCustomCmd)
                    {
                        // With no command list, the click ends here and the button is never
                        // disabled.
                        if (_ubutton.ListCmd == null)
                        {
                            return;
                        }

                        // Anything left from an earlier click is dropped. While the queue drains
                        // the button is disabled, so taps on it cannot refill the queue mid-run.
                        _queueCmdSend.Clear();
                        foreach (var item in _ubutton.ListCmd)
                        {
                            _queueCmdSend.Enqueue(item);
                        }

                        btn_main.IsEnabled = false;
                        startSendCustomCmd();
                    }
                    else if (_ubutton.IsPresetCmd)
                    {
                        CmdManager.LoadSence(_devIPAddr, _ubutton.CPreset);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Preset lockout timer, shared by all preset clicks on this control.
        /// </summary>
        System.Timers.Timer mPresetTimer;
        /// <summary>
        /// Runs on a timer thread, so the opacity is set on the main thread.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvokeOnMainThread(() => this.Opacity = 1);
            // System.Timers.Timer repeats by default. Stopping it here prevents another tick every
            // 2.5 s, and sets Enabled to false so the lockout at the click ends.
            mPresetTimer.Stop();
        }

        /// <summary>
        /// Schedules a one-shot timer for the head command without removing it. The wait is
        /// DelayTime in milliseconds, or 0.1 ms when DelayTime is zero or less, since Timer needs a
        /// positive interval. For example, DelayTime 500 sends that command 500 ms after the
        /// previous one finished. When the queue is empty it re-enables the button on the main
        /// thread instead.
        /// </summary>
        private void startSendCustomCmd()
        {
            if (_queueCmdSend.Count > 0)
            {
                var item = _queueCmdSend.Peek();
                System.Timers.Timer sendTimer = new System.Timers.Timer();
                sendTimer.Interval = item.DelayTime > 0 ? item.DelayTime : 0.1;
                sendTimer.Elapsed += sendTimer_Elapsed;
                sendTimer.AutoReset = false;
                sendTimer.Start();
            }
            else
            {
                this.Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    btn_main.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// The serial settings are cast to byte at send time and used only when IsBindSerialInfo is
        /// true.
        /// </summary>
        public Enum_BaudRate Baudrate
        {
            get; set;
        }
        public Enum_DataBit DataBit
        {
            get; set;
        }
        public Enum_StopBit StopBit
        {
            get; set;
        }
        public Enum_CheckBit CheckBit
        {
            get; set;
        }
        public Enum_Serial Serial
        {
            get; set;
        }

        public bool IsBindSerialInfo
        {
            get; set;
        }

        /// <summary>
        /// Runs on a timer thread. Each timer is stopped and disposed first because it belongs to
        /// one command only. The finally block always dequeues and schedules the next command, so a
        /// command that throws still lets the chain continue.
        /// </summary>
        private void sendTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                try
                {
                    var timerCurrent = sender as System.Timers.Timer;
                    if (timerCurrent != null)
                    {
                        timerCurrent.Stop();
                        timerCurrent.Dispose();
                    }
                    var item = _queueCmdSend.Peek();
                    byte[] cmdbyte;
                    // For HEX, "01 0A\n" becomes "010A" before StrToHexByte. ASCII text only loses
                    // its newlines.
                    if (item.CmdCode == EnumCode.HEX)
                    {
                        //去掉空格,因为如果有空格的话，StrToHexByte会识别不了,也去掉结尾的换行符
                        cmdbyte = Common.DataConvert.StrToHexByte(item.CMD.Replace(" ", "").Replace("\n", ""));
                    }
                    else
                    {
                        //结尾的换行符需要去掉，界面上用户输入的命令回车键是一个换行符；
                        cmdbyte = System.Text.Encoding.ASCII.GetBytes(item.CMD.Replace("\n", ""));
                    }

                    //将原命令加上串口的波特率、数据位、校验位、停止位和串口号
                    byte[] cmd;
                    // Starts zeroed, and its fields are filled only when serial settings are
                    // bound. Otherwise the payload goes out unwrapped.
                    SerialCmdData serialCmd = default;
                    if (IsBindSerialInfo)
                    {
                        serialCmd.baudrate = (byte)Baudrate;
                        serialCmd.databit = (byte)DataBit;
                        serialCmd.stopbit = (byte)StopBit;
                        serialCmd.checkbit = (byte)CheckBit;
                        serialCmd.serialNo = (byte)Serial;
                        serialCmd.cmdata = cmdbyte;
                        cmd = serialCmd.ToBytes();
                    }
                    else
                    {
                        cmd = cmdbyte;
                    }

                    MsgData cmdData = new MsgData();
                    // Set for every protocol, but cmdData is used only on the RS232 and RS485
                    // paths.
                    cmdData.messageType = MsgType.CMD_SERIAL;
                    switch (item.CMDType)
                    {
                        case EnumProtocolType.UDP:
                            // UDP and TCP send the payload as is, with the item's port.
                            // IPAddress.Parse throws on a malformed address, the inner catch
                            // swallows it, and the finally still advances the queue.
                            CmdManager.SendCmdToDevice(System.Net.IPAddress.Parse(item.IPAddr), cmd,
                                item.Port, item.IsCustom, (int)EnumProtocolType.UDP);
                            break;
                        case EnumProtocolType.TCP:
                            CmdManager.SendCmdToDeviceByTcp(System.Net.IPAddress.Parse(item.IPAddr), cmd,
                                item.Port, item.IsCustom, (int)EnumProtocolType.TCP);
                            break;
                        case EnumProtocolType.RS232:
                            // A four-byte header of protocol code, payload length and two zero
                            // bytes goes before the payload. The length keeps only its low 8 bits,
                            // so a 300-byte payload is recorded as 44.
                            byte[] data232 = { (int)EnumProtocolType.RS232, (byte)(cmd.Length), 0, 0 };
                            cmdData.data = data232.Concat(cmd).ToArray();
                            // Custom commands go out framed by ToCmdBytes. Others go out as header
                            // plus payload only.
                            if (item.IsCustom)
                            {
                                CmdManager.SendDataToDevice(System.Net.IPAddress.Parse(item.IPAddr), cmdData.ToCmdBytes(),
                                    item.IsCustom, (byte)EnumProtocolType.RS232);
                            }
                            else
                            {
                                CmdManager.SendDataToDevice(System.Net.IPAddress.Parse(item.IPAddr), cmdData.data,
                                    item.IsCustom, (byte)EnumProtocolType.RS232);
                            }
                            break;
                        case EnumProtocolType.RS485:
                            // Same header layout as RS232, with the RS485 code in the first byte.
                            byte[] data485 = { (byte)EnumProtocolType.RS485, (byte)(cmd.Length), 0, 0 };
                            cmdData.data = data485.Concat(cmd).ToArray();
                            if (item.IsCustom)
                            {
                                CmdManager.SendDataToDevice(System.Net.IPAddress.Parse(item.IPAddr), cmdData.ToCmdBytes(),
                                    item.IsCustom, (byte)EnumProtocolType.RS485);
                            }
                            else
                            {
                                CmdManager.SendDataToDevice(System.Net.IPAddress.Parse(item.IPAddr), cmdData.data,
                                    item.IsCustom, (byte)EnumProtocolType.RS485);
                            }


                            break;
                    }
                }
                catch (Exception ex)
                {

                }
            }
            finally
            {
                // The finished head is removed before startSendCustomCmd schedules the next one.
                // Both this block and startSendCustomCmd post a re-enable once the queue is empty.
                _queueCmdSend.Dequeue();
                startSendCustomCmd();
                if (_queueCmdSend.Count == 0)
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        btn_main.IsEnabled = true;
                    });
                }
            }
        }

        /// <summary>
        /// For input, output and gain modules, the binding source narrows to the channel at
        /// InIndex. Otherwise the whole baseParam is used. For example, InIndex 2 with four
        /// channels binds channel 2, while InIndex 4 falls back to baseParam.
        /// </summary>
        public override void BindData(InfiniteModels.BaseParam baseParam)
        {
            object bindData = baseParam;
            switch (DSPModuleType)
            {
                case InfiniteModels.Enum_DSPModuleType.AnaInput:
                case InfiniteModels.Enum_DSPModuleType.DanteInput:
                case InfiniteModels.Enum_DSPModuleType.USBInput:
                case InfiniteModels.Enum_DSPModuleType.AECInput:
                    var input = baseParam as InfiniteModels.DSPModels.InputSource;
                    if (InIndex >= 0 && input != null && input.ChanInputList.Count > InIndex)
                    {
                        bindData = input.ChanInputList[InIndex];
                    }


                    break;
                case InfiniteModels.Enum_DSPModuleType.AnaOutput:
                case InfiniteModels.Enum_DSPModuleType.DanteOutput:
                case InfiniteModels.Enum_DSPModuleType.USBOutput:
                    var output = baseParam as InfiniteModels.DSPModels.OutputSource;
                    if (InIndex >= 0 && output != null && output.ChanOutputList.Count > InIndex)
                    {
                        bindData = output.ChanOutputList[InIndex];
                    }
                    break;

                case InfiniteModels.Enum_DSPModuleType.Gain:
                    var gain = baseParam as InfiniteModels.DSPModels.Gain;
                    if (InIndex >= 0 && gain != null && gain.ChanInputList.Count > InIndex)
                    {
                        bindData = gain.ChanInputList[InIndex];
                    }

                    break;
            }

            foreach (var item in this.BindingProperties.Keys)
            {
                // Only the text before the first '|' is used as the binding path, so "Level|x"
                // binds "Level".
                var path = BindingProperties[item].Split('|');
                var binding = new Binding
                {
                    Source = bindData,
                    Path = path[0],
                    Mode = BindingMode.TwoWay,
                };

                // Only the ValueProperty entry creates a binding. Other keys are ignored by this
                // control.
                switch (item)
                {
                    case InfiniteModels.EnumCtrlProperty.ValueProperty:
                        this.SetBinding(ValueProperty, binding);
                        break;
                    default:
                        break;
                }
            }

            // Setting the context last fires Us_button_BindingContextChanged. Unless bindData is a
            // UButton, that sets _ubutton to null and clicks no longer send commands.
            this.BindingContext = bindData;
        }
    }
}
