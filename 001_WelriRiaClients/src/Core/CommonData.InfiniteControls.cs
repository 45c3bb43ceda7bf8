/*
 * Builds on-screen controls from a JSON layout description. Each Generate method deserializes
 * element j of the JToken array into a typed model, creates a matching Xamarin.Forms user control,
 * copies sizes, colours and bindings onto it, and appends it to the shared static controlList.
 * Most generators first pass the model to AddToIpList; the user button, edit label, border and
 * image generators do not. Preset buttons are also filed in mPresetList, a map from address text
 * to the buttons that answer for that address, and are subscribed to PresetButtonClicked.
 * Horizontal meters and sliders reuse the vertical control types, rotated 90 degrees and shifted
 * into place.
 */
using WelriRia.Clients.Core.Views.UserControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;
using DSPInfiniteModels = WelriRia.Clients.InfiniteModels;
using WelriRia.Common;
using WelriRia.Clients.Core.Models;
using static WelriRia.Clients.Core.Views.UserControls.us_border;
using WelriRia.Clients.Core.Views;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Turns one meter element into a level control. Only the vertical control type exists, so
        /// a horizontal meter is built as a vertical one, then rotated and re-positioned so that it
        /// covers the rectangle the model describes.
        /// </summary>
        static void GenerateMeter(JToken jtokenElements, int j)
        {
            // Deserialization re-parses the element's JSON text, so any field missing from that
            // text keeps the model's default value.
            DSPInfiniteModels.IFMeter ifMeter = JsonConvert.DeserializeObject<DSPInfiniteModels.IFMeter>(jtokenElements[j].ToString());

            AddToIpList(ifMeter);
            if (ifMeter != null)
            {
                // Any direction other than Vertical takes the rotated path below.
                if (ifMeter.Direction == InfiniteModels.Enum_Direction.Vertical)
                {
                    us_level_vertical us_level = new us_level_vertical() { RelateBtnType = RelateBtnType.Meter, MarkAlign = Enum_MarkAlign.None };
                    us_level.SetData(ifMeter);
                    us_level.BindingProperties = ifMeter.BindingProperties;
                    controlList.Add(us_level);

                    us_level.MBackground = Color.Transparent;
                    // The meter starts at -60 rather than 0, so it is drawn at that reading until
                    // a real value arrives.
                    us_level.Value = -60;

                    us_level.WidthRequest = ifMeter.MWidth;
                    us_level.HeightRequest = ifMeter.MHeight;
                    us_level.Corner = ifMeter.Corner;
                    us_level.BorderSize = ifMeter.MBorderSize;
                }
                else
                {
                    us_level_vertical us_level = new us_level_vertical() { RelateBtnType = RelateBtnType.Meter, MarkAlign = Enum_MarkAlign.None };
                    us_level.SetData(ifMeter);
                    us_level.BindingProperties = ifMeter.BindingProperties;
                    controlList.Add(us_level);

                    us_level.MBackground = Color.Transparent;
                    us_level.Value = -60;
                    us_level.Corner = ifMeter.Corner;
                    us_level.BorderSize = ifMeter.MBorderSize;

                    // RotateTo rotates about the view's anchor, which defaults to its centre, so
                    // the box turns in place. The width and height requests are therefore swapped,
                    // because the unrotated control must be as tall as the meter is wide.
                    us_level.RotateTo(90);
                    us_level.WidthRequest = ifMeter.MHeight;
                    us_level.HeightRequest = ifMeter.MWidth;
                    // The offset moves the unrotated box so that its centre matches the centre of
                    // the target rectangle. For example, with Pt_X 10, Pt_Y 20, MWidth 200 and
                    // MHeight 40, t is 80. The box becomes 40 wide and 200 tall at (90, -60), with
                    // its centre at (110, 40). After rotation it spans x 10 to 210 and y 20 to 60,
                    // which is exactly the model's rectangle.
                    var t = (ifMeter.MWidth - ifMeter.MHeight) / 2;
                    us_level.Pt_X = (float)(ifMeter.Pt_X + t);
                    us_level.Pt_Y = (float)(ifMeter.Pt_Y - t);
                }
            }
        }

        /// <summary>
        /// Builds a slider with marks from an extended slider element. It uses the same
        /// rotate-and-offset scheme as GenerateMeter for horizontal sliders, and hides the mask in
        /// both orientations.
        /// </summary>
        static void GenerateSliderExt(JToken jtokenElements, int j)
        {
            var ifSlider = JsonConvert.DeserializeObject<DSPInfiniteModels.IFSliderExt>(jtokenElements[j].ToString());

            AddToIpList(ifSlider);
            if (ifSlider != null)
            {
                if (ifSlider.Direction == InfiniteModels.Enum_Direction.Vertical)
                {
                    us_sliderWithMark us_slider = new us_sliderWithMark() { RelateBtnType = RelateBtnType.SliderExt };
                    us_slider.SetData(ifSlider);
                    us_slider.BindingProperties = ifSlider.BindingProperties;
                    controlList.Add(us_slider);
                    us_slider.IsShowMask = false;
                    us_slider.MBackground = Color.Transparent;
                    // The slider starts at 0. The first reading from the device is expected to
                    // move it.
                    us_slider.Value = 0;

                    us_slider.WidthRequest = ifSlider.MWidth;
                    us_slider.HeightRequest = ifSlider.MHeight;
                    // The last argument tells SetThumbSize whether the control is rotated. It is
                    // false here and true in the rotated branch.
                    us_slider.SetThumbSize(ifSlider.ThumbBackGroudWidth, ifSlider.ThumbBackGroudHeight, false);
                }
                else
                {
                    us_sliderWithMark us_slider = new us_sliderWithMark() { RelateBtnType = RelateBtnType.SliderExt };
                    us_slider.SetData(ifSlider);
                    us_slider.BindingProperties = ifSlider.BindingProperties;
                    controlList.Add(us_slider);
                    us_slider.IsShowMask = false;
                    us_slider.MBackground = Color.Transparent;
                    us_slider.Value = 0;
                    us_slider.RotateTo(90);

                    us_slider.WidthRequest = ifSlider.MHeight;
                    us_slider.HeightRequest = ifSlider.MWidth;
                    // The thumb dimensions are passed unswapped along with true, so SetThumbSize
                    // is left to allow for the rotation itself.
                    us_slider.SetThumbSize(ifSlider.ThumbBackGroudWidth, ifSlider.ThumbBackGroudHeight, true);
                    // This is the same centring offset as in GenerateMeter. With MWidth 300 and
                    // MHeight 50, t is 125, so the 50-by-300 unrotated box is moved 125 right and
                    // 125 up before it turns to lie across the model's rectangle.
                    var t = (ifSlider.MWidth - ifSlider.MHeight) / 2;
                    us_slider.Pt_X = (float)(ifSlider.Pt_X + t);
                    us_slider.Pt_Y = (float)(ifSlider.Pt_Y - t);
                }

            }
        }
        /// <summary>
        /// Builds a step button: a us_button carrying the model's Step value, with its look
        /// supplied through a UButton binding context.
        /// </summary>
        static void GenerateStepButton(JToken jtokenElements, int j)
        {
            var ifButton = JsonConvert.DeserializeObject<DSPInfiniteModels.IFStepButton>(jtokenElements[j].ToString());

            AddToIpList(ifButton);
            if (ifButton != null)
            {
                // Step is set in the initializer, so it is already present when SetData runs on
                // the next line.
                us_button us_button = new us_button() { RelateBtnType = RelateBtnType.StepButton, Step = ifButton.Step };
            
                us_button.SetData(ifButton);
                us_button.BindingProperties = ifButton.BindingProperties;

                controlList.Add(us_button);

                var userData = new UButton();
                userData.UTitle = ifButton.Text;
                // Colours are parsed only when the hex text is non-empty. Otherwise the UButton
                // keeps whatever default colours it has.
                if (!string.IsNullOrEmpty(ifButton.FgGround))
                {
                    userData.UTextColor = Color.FromHex(ifButton.FgGround);
                }
                if (!string.IsNullOrEmpty(ifButton.BgGround))
                {
                    userData.UBackground = Color.FromHex(ifButton.BgGround);
                }
                // Corner radius and border thickness are fixed at 5 and 1 for step buttons,
                // whatever the model says.
                userData.UCornerRadius = 5;
                userData.UFontSize = ifButton.MFontSize;
                userData.UBorderThickness = 1;
                userData.MWidth = ifButton.MWidth;
                userData.MHeight = ifButton.MHeight;

                // The button reads its title, colours and size through this binding context rather
                // than through direct properties.
                us_button.BindingContext = userData;
                us_button.WidthRequest = ifButton.MWidth;
                us_button.HeightRequest = ifButton.MHeight;

            }
        }
        /// <summary>
        /// Builds a value LED from an LED element and lets SetLEDSize fit the light to the model.
        /// </summary>
        static void GenerateValueLED(JToken jtokenElements, int j)
        {
            var ifLed = JsonConvert.DeserializeObject<DSPInfiniteModels.IFValueLED>(jtokenElements[j].ToString());

            AddToIpList(ifLed);
            if (ifLed != null)
            {
                us_led us_led = new us_led() { RelateBtnType = RelateBtnType.ValueLED };
                us_led.SetData(ifLed);
                us_led.BindingProperties = ifLed.BindingProperties;
                controlList.Add(us_led);

                us_led.WidthRequest = ifLed.MWidth;
                // Both requests take MWidth, so the LED's box is a square whose side is the
                // model's width; MHeight is not used here.
                us_led.HeightRequest = ifLed.MWidth;

                us_led.SetLEDSize(ifLed);
            }
        }

        /// <summary>
        /// Builds a preset button. Besides adding it to controlList, the button is registered in
        /// mPresetList under its own address and, when configured, under a backup or mirror
        /// address. Preset traffic for any of those addresses can then reach the button.
        /// </summary>
        static void GeneratePresetButton(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFPresetButton>(jtokenElements[j].ToString());

            AddToIpList(tempModel);

            if (tempModel != null)
            {
                us_button us_button = new us_button() { RelateBtnType = RelateBtnType.PresetButton };
                us_button.PresetName = tempModel.PresetName;
                us_button.ActionType = tempModel.ActionType;
                // Removing the handler before adding it keeps the subscription to exactly one,
                // even if this instance was already subscribed. On a fresh instance the removal
                // does nothing.
                us_button.PresetClicked -= PresetButtonClicked;
                us_button.PresetClicked += PresetButtonClicked;

                // SetData runs before the mPresetList lookups below, which key on the button's
                // IPAddr and backup/mirror fields read from the button, not from the model.
                us_button.SetData(tempModel);


                controlList.Add(us_button);
                // Each address keeps a list, so several preset buttons on the same device collect
                // under one key. The first button creates the list and later buttons are appended.
                if (!mPresetList.ContainsKey(us_button.IPAddr))
                {
                    mPresetList.Add(us_button.IPAddr, new List<us_button>() { us_button });
                }
                else
                {
                    mPresetList[us_button.IPAddr].Add(us_button);
                }

                // Redundancy takes precedence: a button marked both redundant and mirrored is
                // filed only under its backup address, never under its mirror address.
                if (us_button.IsRedundant)
                {
                    if (!(string.IsNullOrEmpty(us_button.BackupIPAddr) || us_button.BackupIPAddr == "127.0.0.1"))
                    {
                        if (IPAddress.TryParse(us_button.BackupIPAddr, out IPAddress backupAddr))
                        {


                            // The key is the parsed address's canonical text, not the raw string.
                            // The primary entry above uses IPAddr exactly as stored.
                            if (!mPresetList.ContainsKey(backupAddr.ToString()))
                            {
                                mPresetList.Add(backupAddr.ToString(), new List<us_button>() { us_button });
                            }
                            else
                            {
                                mPresetList[backupAddr.ToString()].Add(us_button);
                            }
                        }
                    }
                }
                else if(us_button.IsMirrorImage)
                {
                    // Mirror addresses follow the same filter as backups: empty, loopback or
                    // unparsable values add no second entry.
                    if (!(string.IsNullOrEmpty(us_button.MirrorImageIPAddr) || us_button.MirrorImageIPAddr == "127.0.0.1"))
                    {
                        if (IPAddress.TryParse(us_button.MirrorImageIPAddr, out IPAddress mirrorAddr))
                        {
                            if (!mPresetList.ContainsKey(mirrorAddr.ToString()))
                            {
                                mPresetList.Add(mirrorAddr.ToString(), new List<us_button>() { us_button });
                            }
                            else
                            {
                                mPresetList[mirrorAddr.ToString()].Add(us_button);
                            }
                        }
                    }
                }

                var userData = new UButton();
                userData.UTitle = tempModel.Text;
                if (!string.IsNullOrEmpty(tempModel.FgGround))
                {
                    userData.UTextColor = Color.FromHex(tempModel.FgGround);
                }
                if (!string.IsNullOrEmpty(tempModel.BgGround))
                {
                    userData.UBackground = Color.FromHex(tempModel.BgGround);
                }
                // Unlike step buttons, the corner radius and border thickness here come from the
                // model.
                userData.UCornerRadius = tempModel.Corner;
                userData.UFontSize = tempModel.MFontSize;
                userData.UBorderThickness = tempModel.MBorderSize;
                userData.MWidth = tempModel.MWidth;
                userData.MHeight = tempModel.MHeight;

                us_button.BindingContext = userData;
                us_button.WidthRequest = tempModel.MWidth;
                us_button.HeightRequest = tempModel.MHeight;
            }



        }

        /// <summary>
        /// Builds a free-form user button that carries a list of custom commands. It adds the
        /// button to controlList after the binding context and size are set, and never registers it
        /// with AddToIpList.
        /// </summary>
        static void GenerateUserButton(JToken jtokenElements, int j)
        {
            var ifButton = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserButton>(jtokenElements[j].ToString());

            if (ifButton != null)
            {
                us_button us_button = new us_button();

                us_button.SetData(ifButton);

                var userData = new UButton();
                userData.UTitle = ifButton.Title;
                if (!string.IsNullOrEmpty(ifButton.FgColor))
                {
                    userData.UTextColor = Color.FromHex(ifButton.FgColor);
                }
                if (!string.IsNullOrEmpty(ifButton.BgColor))
                {
                    userData.UBackground = Color.FromHex(ifButton.BgColor);
                }
                userData.UCornerRadius = 5;
                userData.UFontSize = ifButton.FSize;
                userData.UBorderThickness = ifButton.MBorderThickness;
                userData.MWidth = ifButton.MWidth;
                userData.MHeight = ifButton.MHeight;
                // The model's command list is copied into a new ObservableCollection, so later
                // changes to the bound list do not alter the deserialized model's list.
                userData.ListCmd = new System.Collections.ObjectModel.ObservableCollection<CustomCmd>(ifButton.ListCmd);

                us_button.BindingContext = userData;
                us_button.WidthRequest = ifButton.MWidth;
                us_button.HeightRequest = ifButton.MHeight;

                controlList.Add(us_button);
            }
        }




        /// <summary>
        /// Builds an editable user label from the generic user model and hands its text and colours
        /// over through BindData rather than BindingContext.
        /// </summary>
        static void GenerateUserEditLabel(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserBase>(jtokenElements[j].ToString());

            if (tempModel != null)
            {
                us_label us_label = new us_label() { RelateBtnType = RelateBtnType.UserEditLabel };
                us_label.SetData(tempModel);
                controlList.Add(us_label);


                
                var userData = new ULabel();
                // An empty foreground colour becomes Transparent, which hides the text instead of
                // falling back to a default colour. An empty background is handled the same way
                // below.
                if (string.IsNullOrEmpty(tempModel.FgColor))
                {
                    userData.UTextColor = Color.Transparent;
                }
                else
                {
                    userData.UTextColor = Color.FromHex(tempModel.FgColor);
                }
                userData.UTitle = tempModel.Title;
                userData.UFontSize = tempModel.FSize;
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    userData.UBackground = Color.FromHex(tempModel.BgColor);
                }
                else
                {
                    userData.UBackground = Color.Transparent;
                }
                us_label.BindData(userData);
                // The label is requested two units wider than the model's width, while its height
                // is taken unchanged.
                us_label.WidthRequest = tempModel.MWidth + 2;
                us_label.HeightRequest = tempModel.MHeight;
            }
        }

        /// <summary>
        /// Builds a decorative border straight from the generic user model. It copies position,
        /// z-order, size, thickness and corner itself instead of calling SetData, and does not
        /// register with AddToIpList.
        /// </summary>
        static void GenerateUserBorder(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserBase>(jtokenElements[j].ToString());

            if (tempModel != null)
            {
                us_border us_border = new us_border();
                us_border.ZIndex = tempModel.ZIndex;
                us_border.Pt_X = tempModel.Pt_X;
                us_border.Pt_Y = tempModel.Pt_Y;
                us_border.WidthRequest = tempModel.MWidth;
                us_border.HeightRequest = tempModel.MHeight;
                us_border.BorderWidth = tempModel.MBorderThickness;
                // The image margin equals the border thickness on all four sides. For example, a
                // thickness of 3 gives Thickness(3, 3, 3, 3).
                us_border.ImageMargin = new Thickness(tempModel.MBorderThickness);
                us_border.Corner = tempModel.Corner;
                // A missing background colour gives a transparent border fill.
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    us_border.MBackgroundColor = Color.FromHex(tempModel.BgColor);
                }
                else
                {
                    us_border.MBackgroundColor = Color.Transparent;
                }
                controlList.Add(us_border);
            }
        }


        /// <summary>
        /// Builds an image view only when the model has a background image whose data string is
        /// non-empty. In every other case, including a null image object, nothing is added to
        /// controlList.
        /// </summary>
        static void GenerateUserImage(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserBase>(jtokenElements[j].ToString());

            if (tempModel != null)
            {
                if (tempModel.BgImage != null)
                {
                    if (!string.IsNullOrEmpty(tempModel.BgImage.ImageDataStr))
                    {
                        BindView bindView = new BindView();
                        bindView.SetData(tempModel);
                        // The raw image data string is passed to BindView as is; BindView is left
                        // to turn it into a picture.
                        bindView.BgImageStr = tempModel.BgImage.ImageDataStr;
                        bindView.HeightRequest = tempModel.MHeight;
                        bindView.WidthRequest = tempModel.MWidth;
                        controlList.Add(bindView);
                    }
                }
            }
           
        }

        /// <summary>
        /// Builds a status LED from an element deserialized as IFLabel. The whole model is kept on
        /// the control through RelateIFControl as well as passed to SetData.
        /// </summary>
        static void GenerateStatusLED(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFLabel>(jtokenElements[j].ToString());
            
            AddToIpList(tempModel);
            if (tempModel != null)
            {
                us_led us_led = new us_led() { RelateBtnType = RelateBtnType.StatusLED, RelateIFControl = tempModel };
                us_led.SetData(tempModel);
                controlList.Add(us_led);

                us_led.WidthRequest = tempModel.MWidth;
                // As with value LEDs, the height request reuses MWidth, giving a square box.
                us_led.HeightRequest = tempModel.MWidth;

                us_led.SetLEDSize(tempModel);
            }
        }
        /// <summary>
        /// Builds a mute toggle button. Each style value is written both to a UCheckButton record
        /// and directly to the control, and the record is then handed over through SetUserData.
        /// </summary>
        static void GenerateUserMuteButton(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFCornerToogleButton>(jtokenElements[j].ToString());

            AddToIpList(tempModel);

            if (tempModel != null)
            {
                us_checkButton checkButton = new us_checkButton() { RelateBtnType = RelateBtnType.UserMuteButton };

                // The control is added to controlList before it is configured. It therefore
                // appears in the list even though the remaining setup comes after.
                controlList.Add(checkButton);
                var userData = new UCheckButton();
                // The model's InIndex is lowered by one before SetData reads it. AddToIpList was
                // called with this same model before the change.
                tempModel.InIndex -= 1;
                checkButton.SetData(tempModel);
                checkButton.BindingProperties = tempModel.BindingProperties;
                userData.UTitle = tempModel.Title;
                checkButton.Text = tempModel.Title;
                if (!string.IsNullOrEmpty(tempModel.FgColor))
                {
                    userData.UTextColor = Color.FromHex(tempModel.FgColor);
                    checkButton.TextColor = userData.UTextColor;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedTextColor))
                {
                    userData.CheckedForeground = Color.FromHex(tempModel.CheckedTextColor);
                    checkButton.CheckedTextColor = userData.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedBackground))
                {
                    userData.CheckedBackground = Color.FromHex(tempModel.CheckedBackground);
                    checkButton.CheckedBackground = userData.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    userData.UBackground = Color.FromHex(tempModel.BgColor);
                    checkButton.MBackground = userData.UBackground;
                }
                // The corner radius of 5 and the black border are fixed for these buttons,
                // whatever the model holds.
                userData.UCornerRadius = 5;
                checkButton.Corner = userData.UCornerRadius;
                userData.UBorderColor = Color.Black;
                checkButton.BorderColor = userData.UBorderColor;
                userData.UFontSize = tempModel.FSize;
                checkButton.FontSize = userData.UFontSize;
                // Thickness is built from a single number, so one model value sets all four sides
                // of the border.
                userData.UBorderThickness = new Thickness(tempModel.MBorderThickness);
                userData.MWidth = tempModel.MWidth;
                userData.MHeight = tempModel.MHeight;
                checkButton.WidthRequest = tempModel.MWidth;
                checkButton.HeightRequest = tempModel.MHeight;

                checkButton.SetUserData(userData);
            }
        }
        /// <summary>
        /// Builds a general toggle button that is styled like the mute button. When IsCustomCmd is
        /// set, it also sorts the model's commands into lists for the checked and unchecked states.
        /// </summary>
        static void GenerateUserCheckButton(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFCornerToogleButton>(jtokenElements[j].ToString());

            AddToIpList(tempModel);

            if (tempModel != null)
            {
                us_checkButton checkButton = new us_checkButton() { RelateBtnType = RelateBtnType.UserCheckButton };
                controlList.Add(checkButton);
                var userData = new UCheckButton();

                // InIndex is shifted down by one before SetData, just as in
                // GenerateUserMuteButton.
                tempModel.InIndex -= 1;

                checkButton.SetData(tempModel);
                checkButton.BindingProperties = tempModel.BindingProperties;
                userData.UTitle = tempModel.Title;
                checkButton.Text = tempModel.Title;

                if (!string.IsNullOrEmpty(tempModel.FgColor))
                {
                    userData.UTextColor = Color.FromHex(tempModel.FgColor);
                    checkButton.TextColor = userData.UTextColor;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedTextColor))
                {
                    userData.CheckedForeground = Color.FromHex(tempModel.CheckedTextColor);
                    checkButton.CheckedTextColor = userData.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedBackground))
                {
                    userData.CheckedBackground = Color.FromHex(tempModel.CheckedBackground);
                    checkButton.CheckedBackground = userData.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    userData.UBackground = Color.FromHex(tempModel.BgColor);
                    checkButton.MBackground = userData.UBackground;
                }
                userData.UCornerRadius = 5;
                checkButton.Corner = userData.UCornerRadius;
                userData.UBorderColor = Color.Black;
                checkButton.BorderColor = userData.UBorderColor;
                userData.UFontSize = tempModel.FSize;
                checkButton.FontSize = userData.UFontSize;
                userData.UBorderThickness = new Thickness(tempModel.MBorderThickness);
                userData.MWidth = tempModel.MWidth;
                userData.MHeight = tempModel.MHeight;

                checkButton.WidthRequest = tempModel.MWidth;
                checkButton.HeightRequest = tempModel.MHeight;

                // Commands are copied only when IsCustomCmd is true. Otherwise both command lists
                // stay as UCheckButton creates them.
                if (tempModel.IsCustomCmd)
                {
                    foreach (var item in tempModel.ListCmd)
                    {
                        // Each command goes to the list matching its action type. Commands of any
                        // other action type are silently dropped.
                        switch (item.CmdActionType)
                        {
                            case EnumCommandActionType.Checked:
                                userData.ListCmdChecked.Add(item);
                                break;
                            case EnumCommandActionType.UnChecked:
                                userData.ListCmdUnChecked.Add(item);
                                break;
                            default:
                                break;
                        }
                    }
                }
                // SetUserData comes last, after both command lists are filled, so the control
                // receives the finished record.
                checkButton.SetUserData(userData);
            }
        }

        /// <summary>
        /// Builds a user level meter. The model's range is forced to -60..24 and its InIndex is
        /// lowered by one before SetData reads it, so SetData sees these adjusted values and not
        /// the ones in the JSON.
        /// </summary>
        static void GenerateUserLevel(JToken jtokenElements, int j)
        {
            var ifMeter = JsonConvert.DeserializeObject<DSPInfiniteModels.IFMeter>(jtokenElements[j].ToString());

            AddToIpList(ifMeter);
            if (ifMeter != null)
            {
                us_level_vertical us_level = new us_level_vertical() { RelateBtnType = RelateBtnType.UserLevel, MarkAlign = Enum_MarkAlign.None };

                ifMeter.InIndex -= 1;
                ifMeter.MaxValue = 24;
                ifMeter.MinValue = -60;

                us_level.SetData(ifMeter);
                us_level.BindingProperties = ifMeter.BindingProperties;
                controlList.Add(us_level);

                us_level.MBackground = Color.Transparent;
                // Starting at -60 puts the meter at the bottom of the forced -60..24 range, so it
                // shows empty.
                us_level.Value = -60;

                us_level.WidthRequest = ifMeter.MWidth;
                us_level.HeightRequest = ifMeter.MHeight;
                // The corner radius of 2 and border size of 1 are fixed here, while GenerateMeter
                // takes both from the model.
                us_level.Corner = 2;
                us_level.BorderSize = 1;
            }
        }


        /// <summary>
        /// Builds a user gain slider. The model is rewritten first: the thumb becomes 24 by 38, the
        /// range -60..24, and InIndex is lowered by one. SetData therefore picks up these values.
        /// The slider is always laid out vertically.
        /// </summary>
        static void GenerateUserGain(JToken jtokenElements, int j)
        {
            var ifSlider = JsonConvert.DeserializeObject<DSPInfiniteModels.IFSliderExt>(jtokenElements[j].ToString());

            AddToIpList(ifSlider);
            if (ifSlider != null)
            {
                us_sliderWithMark us_slider = new us_sliderWithMark();
                ifSlider.ThumbBackGroudWidth = 24;
                ifSlider.ThumbBackGroudHeight = 38;
                us_slider.RelateBtnType = RelateBtnType.SliderExt;
                ifSlider.InIndex -= 1;
                ifSlider.MaxValue = 24;
                ifSlider.MinValue = -60;

                us_slider.SetData(ifSlider);
                us_slider.BindingProperties = ifSlider.BindingProperties;
                controlList.Add(us_slider);

                // For the listed Dante and USB module types, the limits restrict travel to -60..0.
                // The scale still runs to 24, so those channels cannot be raised above 0.
                if (ifSlider.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.DanteInput
                   || ifSlider.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.DanteOutput
                   || ifSlider.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.USBInput
                   || ifSlider.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.USBOutput)
                {
                    us_slider.MinValueLimit = -60;
                    us_slider.MaxValueLimit = 0;
                }

                // Unlike GenerateSliderExt, this slider shows its mask and takes its background
                // colour from the model.
                us_slider.IsShowMask = true;
                us_slider.MBackground = Color.FromHex(ifSlider.BgColor);
                us_slider.Value = 0;

                us_slider.WidthRequest = ifSlider.MWidth;
                us_slider.HeightRequest = ifSlider.MHeight;
                us_slider.Corner = 5;
                us_slider.SetThumbSize(ifSlider.ThumbBackGroudWidth, ifSlider.ThumbBackGroudHeight, false);
            }
        }

        /// <summary>
        /// Builds a user preset button. It uses the model's Title as the preset name and registers
        /// the button in mPresetList under its own address. Unlike GeneratePresetButton, no backup
        /// or mirror address is considered.
        /// </summary>
        static void GenerateUserPresetButton(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserPresetButton>(jtokenElements[j].ToString());

            AddToIpList(tempModel);

            if (tempModel != null)
            {
                us_button us_button = new us_button() { RelateBtnType = RelateBtnType.UserPresetButton };
                us_button.PresetName = tempModel.Title;
                us_button.ActionType = tempModel.ActionType;
                // The handler is detached and then attached again, so each instance holds exactly
                // one PresetButtonClicked subscription.
                us_button.PresetClicked -= PresetButtonClicked;
                us_button.PresetClicked += PresetButtonClicked;
                us_button.SetData(tempModel);

                controlList.Add(us_button);
                if (!mPresetList.ContainsKey(us_button.IPAddr))
                {
                    mPresetList.Add(us_button.IPAddr, new List<us_button>() { us_button });
                }
                else
                {
                    mPresetList[us_button.IPAddr].Add(us_button);
                }

                if (!mPresetList.ContainsKey(us_button.IPAddr))
                {
                    mPresetList.Add(us_button.IPAddr, new List<us_button>() { us_button });
                }
                else
                {
                    mPresetList[us_button.IPAddr].Add(us_button);
                }

                // The title, colours, font size and border thickness come from the model, while
                // the corner radius is fixed at 5.
                var userData = new UButton();
                userData.UTitle = tempModel.Title;
                if (!string.IsNullOrEmpty(tempModel.FgColor))
                {
                    userData.UTextColor = Color.FromHex(tempModel.FgColor);
                }
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    userData.UBackground = Color.FromHex(tempModel.BgColor);
                }
                userData.UCornerRadius = 5;
                userData.UFontSize = tempModel.MFontSize;
                userData.UBorderThickness = tempModel.MBorderThickness;
                userData.MWidth = tempModel.MWidth;
                userData.MHeight = tempModel.MHeight;

                us_button.BindingContext = userData;
                us_button.WidthRequest = tempModel.MWidth;
                us_button.HeightRequest = tempModel.MHeight;
            }
        }
    }
}
