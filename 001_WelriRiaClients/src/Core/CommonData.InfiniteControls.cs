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
        /// Builds a level meter from element j of the layout array. Horizontal meters reuse the
        /// vertical control and turn it a quarter turn.
        /// </summary>
        static void GenerateMeter(JToken jtokenElements, int j)
        {
            // Deserializing the JSON "null" gives null, so the null check below skips such an
            // element.
            DSPInfiniteModels.IFMeter skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFMeter>(jtokenElements[j].ToString());

            AddToIpList(skTool);
            if (skTool != null)
            {
                if (skTool.Direction == InfiniteModels.Enum_Direction.Vertical)
                {
                    us_level_vertical us_level = new us_level_vertical() { RelateBtnType = RelateBtnType.Meter, MarkAlign = Enum_MarkAlign.None };
                    us_level.SetData(skTool);
                    us_level.BindingProperties = skTool.BindingProperties;
                    controlList.Add(us_level);

                    us_level.MBackground = Color.Transparent;
                    // Starts the meter at -60 so it shows empty until the first reading arrives.
                    us_level.Value = -60;

                    us_level.WidthRequest = skTool.MWidth;
                    us_level.HeightRequest = skTool.MHeight;
                    us_level.Corner = skTool.Corner;
                    us_level.BorderSize = skTool.MBorderSize;
                }
                else
                {
                    us_level_vertical us_level = new us_level_vertical() { RelateBtnType = RelateBtnType.Meter, MarkAlign = Enum_MarkAlign.None };
                    us_level.SetData(skTool);
                    us_level.BindingProperties = skTool.BindingProperties;
                    controlList.Add(us_level);

                    us_level.MBackground = Color.Transparent;
                    us_level.Value = -60;
                    us_level.Corner = skTool.Corner;
                    us_level.BorderSize = skTool.MBorderSize;

                    // RotateTo turns the control about its centre (the default anchor). It
                    // animates, so the turn is finished only after a short delay.
                    us_level.RotateTo(90);
                    // The size is requested with width and height swapped, because the control is
                    // laid out upright and then turned on its side.
                    us_level.WidthRequest = skTool.MHeight;
                    us_level.HeightRequest = skTool.MWidth;
                    // Shifts the upright box so that its centre matches the centre of the saved
                    // horizontal box. For example, with MWidth 200 and MHeight 40, t is 80. The
                    // upright 40x200 box is placed at X+80, Y-80, and after turning it covers the
                    // saved 200x40 box at X, Y.
                    var t = (skTool.MWidth - skTool.MHeight) / 2;
                    us_level.Pt_X = (float)(skTool.Pt_X + t);
                    us_level.Pt_Y = (float)(skTool.Pt_Y - t);
                }
            }
        }

        /// <summary>
        /// Builds a gain slider. A horizontal slider is a vertical one turned a quarter turn, using
        /// the same centre offset as the meter.
        /// </summary>
        static void GenerateSliderExt(JToken jtokenElements, int j)
        {
            var skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFSliderExt>(jtokenElements[j].ToString());

            AddToIpList(skTool);
            if (skTool != null)
            {
                if (skTool.Direction == InfiniteModels.Enum_Direction.Vertical)
                {
                    us_sliderWithMark us_slider = new us_sliderWithMark() { RelateBtnType = RelateBtnType.SliderExt };
                    us_slider.SetData(skTool);
                    us_slider.BindingProperties = skTool.BindingProperties;
                    controlList.Add(us_slider);
                    us_slider.IsShowMask = false;
                    us_slider.MBackground = Color.Transparent;
                    us_slider.Value = 0;

                    us_slider.WidthRequest = skTool.MWidth;
                    us_slider.HeightRequest = skTool.MHeight;
                    // The last argument tells the slider whether it is turned, so the thumb is
                    // sized for the upright layout.
                    us_slider.SetThumbSize(skTool.ThumbBackGroudWidth, skTool.ThumbBackGroudHeight, false);
                }
                else
                {
                    us_sliderWithMark us_slider = new us_sliderWithMark() { RelateBtnType = RelateBtnType.SliderExt };
                    us_slider.SetData(skTool);
                    us_slider.BindingProperties = skTool.BindingProperties;
                    controlList.Add(us_slider);
                    us_slider.IsShowMask = false;
                    us_slider.MBackground = Color.Transparent;
                    us_slider.Value = 0;
                    us_slider.RotateTo(90);

                    us_slider.WidthRequest = skTool.MHeight;
                    us_slider.HeightRequest = skTool.MWidth;
                    // Passes true because this slider is turned, unlike the vertical branch above.
                    us_slider.SetThumbSize(skTool.ThumbBackGroudWidth, skTool.ThumbBackGroudHeight, true);
                    // Same centre offset as the horizontal meter. For example, MWidth 150 and
                    // MHeight 30 give t = 60.
                    var t = (skTool.MWidth - skTool.MHeight) / 2;
                    us_slider.Pt_X = (float)(skTool.Pt_X + t);
                    us_slider.Pt_Y = (float)(skTool.Pt_Y - t);
                }

            }
        }
        /// <summary>
        /// Builds a step button that changes its bound value by the layout's Step.
        /// </summary>
        static void GenerateStepButton(JToken jtokenElements, int j)
        {
            var skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFStepButton>(jtokenElements[j].ToString());

            AddToIpList(skTool);
            if (skTool != null)
            {
                us_button us_button = new us_button() { RelateBtnType = RelateBtnType.StepButton, Step = skTool.Step };
            
                us_button.SetData(skTool);
                us_button.BindingProperties = skTool.BindingProperties;

                controlList.Add(us_button);

                var st = new UButton();
                st.UTitle = skTool.Text;
                // Colours are parsed only when given, so an empty value leaves the UButton
                // default.
                if (!string.IsNullOrEmpty(skTool.FgGround))
                {
                    st.UTextColor = Color.FromHex(skTool.FgGround);
                }
                if (!string.IsNullOrEmpty(skTool.BgGround))
                {
                    st.UBackground = Color.FromHex(skTool.BgGround);
                }
                st.UCornerRadius = 5;
                st.UFontSize = skTool.MFontSize;
                st.UBorderThickness = 1;
                st.MWidth = skTool.MWidth;
                st.MHeight = skTool.MHeight;

                us_button.BindingContext = st;
                us_button.WidthRequest = skTool.MWidth;
                us_button.HeightRequest = skTool.MHeight;

            }
        }
        /// <summary>
        /// Builds a value light. Its height also uses MWidth, so the light is always square
        /// whatever MHeight says.
        /// </summary>
        static void GenerateValueLED(JToken jtokenElements, int j)
        {
            var skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFValueLED>(jtokenElements[j].ToString());

            AddToIpList(skTool);
            if (skTool != null)
            {
                us_led us_led = new us_led() { RelateBtnType = RelateBtnType.ValueLED };
                us_led.SetData(skTool);
                us_led.BindingProperties = skTool.BindingProperties;
                controlList.Add(us_led);

                us_led.WidthRequest = skTool.MWidth;
                us_led.HeightRequest = skTool.MWidth;

                us_led.SetLEDSize(skTool);
            }
        }

        /// <summary>
        /// Builds a preset button and files it under every device address it must reach. A recall
        /// can then find all buttons for a unit by address.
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
                // Removing the handler before adding it keeps exactly one subscription on this
                // button, so one click raises one recall.
                us_button.PresetClicked -= PresetButtonClicked;
                us_button.PresetClicked += PresetButtonClicked;

                us_button.SetData(tempModel);


                controlList.Add(us_button);
                // Buttons sharing a primary address share one list. The first button for an
                // address creates that list.
                if (!mPresetList.ContainsKey(us_button.IPAddr))
                {
                    mPresetList.Add(us_button.IPAddr, new List<us_button>() { us_button });
                }
                else
                {
                    mPresetList[us_button.IPAddr].Add(us_button);
                }

                // A redundant button is also filed under its backup address. Because this is an
                // if/else chain, a button marked both redundant and mirror is filed only under the
                // backup, never under the mirror.
                if (us_button.IsRedundant)
                {
                    IPAddress var = IPAddress.Parse("127.0.0.1");

                    // An empty backup address or the loopback address adds no second entry.
                    if (!(string.IsNullOrEmpty(us_button.BackupIPAddr) || us_button.BackupIPAddr == "127.0.0.1"))
                    {
                        // A backup address that does not parse is silently skipped. The button
                        // stays filed only under its primary address.
                        if (IPAddress.TryParse(us_button.BackupIPAddr, out var))
                        {


                            // The key is the parsed address turned back to text. Lookups must
                            // therefore use that same textual form.
                            if (!mPresetList.ContainsKey(var.ToString()))
                            {
                                mPresetList.Add(var.ToString(), new List<us_button>() { us_button });
                            }
                            else
                            {
                                mPresetList[var.ToString()].Add(us_button);
                            }
                        }
                    }
                }
                else if(us_button.IsMirrorImage)
                {
                    IPAddress var = IPAddress.Parse("127.0.0.1");

                    if (!(string.IsNullOrEmpty(us_button.MirrorImageIPAddr) || us_button.MirrorImageIPAddr == "127.0.0.1"))
                    {
                        if (IPAddress.TryParse(us_button.MirrorImageIPAddr, out var))
                        {
                            if (!mPresetList.ContainsKey(var.ToString()))
                            {
                                mPresetList.Add(var.ToString(), new List<us_button>() { us_button });
                            }
                            else
                            {
                                mPresetList[var.ToString()].Add(us_button);
                            }
                        }
                    }
                }

                var st = new UButton();
                st.UTitle = tempModel.Text;
                if (!string.IsNullOrEmpty(tempModel.FgGround))
                {
                    st.UTextColor = Color.FromHex(tempModel.FgGround);
                }
                if (!string.IsNullOrEmpty(tempModel.BgGround))
                {
                    st.UBackground = Color.FromHex(tempModel.BgGround);
                }
                // Unlike the other buttons, corner radius and border width come from the layout
                // rather than fixed values.
                st.UCornerRadius = tempModel.Corner;
                st.UFontSize = tempModel.MFontSize;
                st.UBorderThickness = tempModel.MBorderSize;
                st.MWidth = tempModel.MWidth;
                st.MHeight = tempModel.MHeight;

                us_button.BindingContext = st;
                us_button.WidthRequest = tempModel.MWidth;
                us_button.HeightRequest = tempModel.MHeight;
            }



        }

        /// <summary>
        /// Builds a free user button carrying its own command list. It is not passed to
        /// AddToIpList, so it adds no device address.
        /// </summary>
        static void GenerateUserButton(JToken jtokenElements, int j)
        {
            var skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserButton>(jtokenElements[j].ToString());

            if (skTool != null)
            {
                us_button us_button = new us_button();

                us_button.SetData(skTool);

                var st = new UButton();
                st.UTitle = skTool.Title;
                if (!string.IsNullOrEmpty(skTool.FgColor))
                {
                    st.UTextColor = Color.FromHex(skTool.FgColor);
                }
                if (!string.IsNullOrEmpty(skTool.BgColor))
                {
                    st.UBackground = Color.FromHex(skTool.BgColor);
                }
                st.UCornerRadius = 5;
                st.UFontSize = skTool.FSize;
                st.UBorderThickness = skTool.MBorderThickness;
                st.MWidth = skTool.MWidth;
                st.MHeight = skTool.MHeight;
                // Copies the layout's commands into a new observable collection. Changes to the
                // collection are then not made to the model's list.
                st.ListCmd = new System.Collections.ObjectModel.ObservableCollection<CustomCmd>(skTool.ListCmd);

                us_button.BindingContext = st;
                us_button.WidthRequest = skTool.MWidth;
                us_button.HeightRequest = skTool.MHeight;

                controlList.Add(us_button);
            }
        }




        /// <summary>
        /// Builds a static text label with no device binding.
        /// </summary>
        static void GenerateUserEditLabel(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFUserBase>(jtokenElements[j].ToString());

            if (tempModel != null)
            {
                us_label us_label = new us_label() { RelateBtnType = RelateBtnType.UserEditLabel };
                us_label.SetData(tempModel);
                controlList.Add(us_label);


                
                var st = new ULabel();
                // A missing text colour makes the text transparent, not black. A label saved
                // without a colour therefore shows no text.
                if (string.IsNullOrEmpty(tempModel.FgColor))
                {
                    st.UTextColor = Color.Transparent;
                }
                else
                {
                    st.UTextColor = Color.FromHex(tempModel.FgColor);
                }
                st.UTitle = tempModel.Title;
                st.UFontSize = tempModel.FSize;
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    st.UBackground = Color.FromHex(tempModel.BgColor);
                }
                else
                {
                    st.UBackground = Color.Transparent;
                }
                us_label.BindData(st);
                // The label is given two units more width than saved.
                us_label.WidthRequest = tempModel.MWidth + 2;
                us_label.HeightRequest = tempModel.MHeight;
            }
        }

        /// <summary>
        /// Builds a decorative border positioned directly from the saved coordinates and z-order.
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
                // The image is inset by the border thickness so it sits inside the border line
                // rather than under it.
                us_border.ImageMargin = new Thickness(tempModel.MBorderThickness);
                us_border.Corner = tempModel.Corner;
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
        /// Builds a picture element. A missing image or an empty image string adds no control at
        /// all, so the element simply disappears from the page.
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
                        bindView.BgImageStr = tempModel.BgImage.ImageDataStr;
                        bindView.HeightRequest = tempModel.MHeight;
                        bindView.WidthRequest = tempModel.MWidth;
                        controlList.Add(bindView);
                    }
                }
            }
           
        }

        /// <summary>
        /// Builds a status light from a label model. The model is kept on the control as
        /// RelateIFControl.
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
                // Height is taken from MWidth so the light is always square.
                us_led.HeightRequest = tempModel.MWidth;

                us_led.SetLEDSize(tempModel);
            }
        }
        /// <summary>
        /// Builds a mute toggle. Each style value is set both on the UCheckButton passed in
        /// SetUserData and directly on the control.
        /// </summary>
        static void GenerateUserMuteButton(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFCornerToogleButton>(jtokenElements[j].ToString());

            AddToIpList(tempModel);

            if (tempModel != null)
            {
                us_checkButton us_button = new us_checkButton() { RelateBtnType = RelateBtnType.UserMuteButton };

                // The control is added to the list before it is configured, so it appears in the
                // list even if a later colour parse throws.
                controlList.Add(us_button);
                var st = new UCheckButton();
                // InIndex is lowered by one on the deserialized model before SetData reads it. A
                // saved 1 reaches the control as 0. Moving this after SetData would shift the
                // channel by one.
                tempModel.InIndex -= 1;
                us_button.SetData(tempModel);
                us_button.BindingProperties = tempModel.BindingProperties;
                st.UTitle = tempModel.Title;
                us_button.Text = tempModel.Title;
                if (!string.IsNullOrEmpty(tempModel.FgColor))
                {
                    st.UTextColor = Color.FromHex(tempModel.FgColor);
                    us_button.TextColor = st.UTextColor;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedTextColor))
                {
                    st.CheckedForeground = Color.FromHex(tempModel.CheckedTextColor);
                    us_button.CheckedTextColor = st.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedBackground))
                {
                    st.CheckedBackground = Color.FromHex(tempModel.CheckedBackground);
                    us_button.CheckedBackground = st.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    st.UBackground = Color.FromHex(tempModel.BgColor);
                    us_button.MBackground = st.UBackground;
                }
                // The corner radius and the black border are fixed for user toggles; only the
                // thickness comes from the layout.
                st.UCornerRadius = 5;
                us_button.Corner = st.UCornerRadius;
                st.UBorderColor = Color.Black;
                us_button.BorderColor = st.UBorderColor;
                st.UFontSize = tempModel.FSize;
                us_button.FontSize = st.UFontSize;
                st.UBorderThickness = new Thickness(tempModel.MBorderThickness);
                st.MWidth = tempModel.MWidth;
                st.MHeight = tempModel.MHeight;
                us_button.WidthRequest = tempModel.MWidth;
                us_button.HeightRequest = tempModel.MHeight;

                us_button.SetUserData(st);
            }
        }
        /// <summary>
        /// Builds a user toggle button that can run its own commands when checked or unchecked.
        /// </summary>
        static void GenerateUserCheckButton(JToken jtokenElements, int j)
        {
            var tempModel = JsonConvert.DeserializeObject<DSPInfiniteModels.IFCornerToogleButton>(jtokenElements[j].ToString());

            AddToIpList(tempModel);

            if (tempModel != null)
            {
                us_checkButton us_button = new us_checkButton() { RelateBtnType = RelateBtnType.UserCheckButton };
                controlList.Add(us_button);
                var st = new UCheckButton();

                // As for the mute button, InIndex is lowered by one before SetData, so a saved 1
                // reaches the control as 0.
                tempModel.InIndex -= 1;

                us_button.SetData(tempModel);
                us_button.BindingProperties = tempModel.BindingProperties;
                st.UTitle = tempModel.Title;
                us_button.Text = tempModel.Title;

                if (!string.IsNullOrEmpty(tempModel.FgColor))
                {
                    st.UTextColor = Color.FromHex(tempModel.FgColor);
                    us_button.TextColor = st.UTextColor;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedTextColor))
                {
                    st.CheckedForeground = Color.FromHex(tempModel.CheckedTextColor);
                    us_button.CheckedTextColor = st.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(tempModel.CheckedBackground))
                {
                    st.CheckedBackground = Color.FromHex(tempModel.CheckedBackground);
                    us_button.CheckedBackground = st.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    st.UBackground = Color.FromHex(tempModel.BgColor);
                    us_button.MBackground = st.UBackground;
                }
                st.UCornerRadius = 5;
                us_button.Corner = st.UCornerRadius;
                st.UBorderColor = Color.Black;
                us_button.BorderColor = st.UBorderColor;
                st.UFontSize = tempModel.FSize;
                us_button.FontSize = st.UFontSize;
                st.UBorderThickness = new Thickness(tempModel.MBorderThickness);
                st.MWidth = tempModel.MWidth;
                st.MHeight = tempModel.MHeight;

                us_button.WidthRequest = tempModel.MWidth;
                us_button.HeightRequest = tempModel.MHeight;

                // Custom commands are split by action type. A command of any other type is dropped
                // and never runs.
                if (tempModel.IsCustomCmd)
                {
                    // With IsCustomCmd set, ListCmd must not be null or the loop throws.
                    foreach (var item in tempModel.ListCmd)
                    {
                        switch (item.CmdActionType)
                        {
                            case EnumCommandActionType.Checked:
                                st.ListCmdChecked.Add(item);
                                break;
                            case EnumCommandActionType.UnChecked:
                                st.ListCmdUnChecked.Add(item);
                                break;
                            default:
                                break;
                        }
                    }
                }
                // SetUserData runs last, so the command lists are already filled when the control
                // receives them.
                us_button.SetUserData(st);
            }
        }

        /// <summary>
        /// Builds a user level meter. The layout's range is replaced by a fixed -60 to 24 range.
        /// </summary>
        static void GenerateUserLevel(JToken jtokenElements, int j)
        {
            var skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFMeter>(jtokenElements[j].ToString());

            AddToIpList(skTool);
            if (skTool != null)
            {
                us_level_vertical us_level = new us_level_vertical() { RelateBtnType = RelateBtnType.UserLevel, MarkAlign = Enum_MarkAlign.None };

                // InIndex is lowered by one before SetData reads it, so a saved 1 becomes 0.
                skTool.InIndex -= 1;
                // These overwrite any range in the layout, so every user meter spans 84 units from
                // -60 to 24.
                skTool.MaxValue = 24;
                skTool.MinValue = -60;

                us_level.SetData(skTool);
                us_level.BindingProperties = skTool.BindingProperties;
                controlList.Add(us_level);

                us_level.MBackground = Color.Transparent;
                us_level.Value = -60;

                us_level.WidthRequest = skTool.MWidth;
                us_level.HeightRequest = skTool.MHeight;
                us_level.Corner = 2;
                us_level.BorderSize = 1;
            }
        }


        /// <summary>
        /// Builds a user gain fader with a fixed thumb size and a fixed -60 to 24 range.
        /// </summary>
        static void GenerateUserGain(JToken jtokenElements, int j)
        {
            var skTool = JsonConvert.DeserializeObject<DSPInfiniteModels.IFSliderExt>(jtokenElements[j].ToString());

            AddToIpList(skTool);
            if (skTool != null)
            {
                us_sliderWithMark us_slider = new us_sliderWithMark();
                // These overwrite the layout's thumb size; SetThumbSize below uses these values.
                skTool.ThumbBackGroudWidth = 24;
                skTool.ThumbBackGroudHeight = 38;
                us_slider.RelateBtnType = RelateBtnType.SliderExt;
                // InIndex is lowered by one before SetData reads it, so a saved 1 becomes 0.
                skTool.InIndex -= 1;
                skTool.MaxValue = 24;
                skTool.MinValue = -60;

                us_slider.SetData(skTool);
                us_slider.BindingProperties = skTool.BindingProperties;
                controlList.Add(us_slider);

                // Dante and USB modules are limited to -60 to 0, so these faders cannot go above 0
                // even though the scale still reaches 24.
                if (skTool.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.DanteInput
                   || skTool.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.DanteOutput
                   || skTool.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.USBInput
                   || skTool.DSPModuleType == DSPInfiniteModels.Enum_DSPModuleType.USBOutput)
                {
                    us_slider.MinValueLimit = -60;
                    us_slider.MaxValueLimit = 0;
                }

                us_slider.IsShowMask = true;
                // BgColor is parsed here without an empty check, unlike the other colours.
                us_slider.MBackground = Color.FromHex(skTool.BgColor);
                us_slider.Value = 0;

                us_slider.WidthRequest = skTool.MWidth;
                us_slider.HeightRequest = skTool.MHeight;
                us_slider.Corner = 5;
                us_slider.SetThumbSize(skTool.ThumbBackGroudWidth, skTool.ThumbBackGroudHeight, false);
            }
        }

        /// <summary>
        /// Builds a user preset button. Its Title doubles as the preset name, and it is filed by
        /// primary address only; no backup or mirror entry is added.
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
                // Removing the handler before adding it keeps exactly one subscription per button.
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

                var st = new UButton();
                st.UTitle = tempModel.Title;
                if (!string.IsNullOrEmpty(tempModel.FgColor))
                {
                    st.UTextColor = Color.FromHex(tempModel.FgColor);
                }
                if (!string.IsNullOrEmpty(tempModel.BgColor))
                {
                    st.UBackground = Color.FromHex(tempModel.BgColor);
                }
                st.UCornerRadius = 5;
                st.UFontSize = tempModel.MFontSize;
                st.UBorderThickness = tempModel.MBorderThickness;
                st.MWidth = tempModel.MWidth;
                st.MHeight = tempModel.MHeight;

                us_button.BindingContext = st;
                us_button.WidthRequest = tempModel.MWidth;
                us_button.HeightRequest = tempModel.MHeight;
            }
        }
    }
}
