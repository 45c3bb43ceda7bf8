/*
 * Builds the on-screen controls of a saved layout from JSON. Each method takes element j of a JSON
 * array, deserializes it into its layout model, creates the matching Xamarin.Forms view, copies
 * size and colors onto it, and appends it to the shared mNlpControlList. Controls tied to a device
 * parse an IP address, add it to mListIp once, call initParams, and bind to the object registParam
 * returns, falling back to an empty Input. Some views also go into side lists: mAllSerialControls,
 * mListMutexCheckBtns, mSkipPageBtns, mUserDeviceStatusList, mMicrophoneList, or the preset lists
 * in DSPParamCommon.DicDSPParam.
 */
using WelriRia.Clients.Core.DSPModels;
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Models.Base;
using WelriRia.Clients.Core.NLPModels;
using WelriRia.Clients.Core.Views.UserControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// 反序列化方法
        /// 初始化所有的DSP布局
        /// 
        /// 2024-11-2 添加注释
        /// </summary>
        /// <param name="jtokenElements">jtokenElements包括了控件的所有点据</param>
        /// <param name="j">jtokenElements的第j个</param>
        private static void CreateUserBorder(Newtonsoft.Json.Linq.JToken jtokenElements, int j)
        {
            // jtokenElements is indexed by position, so it must be an array. The element is turned
            // back into JSON text and parsed again as the model type; every creator below follows
            // the same pattern.
            NControlBase borderInfo = JsonConvert.DeserializeObject<NControlBase>(jtokenElements[j].ToString()); // 3n 第i个
            // A JSON null element deserializes to null, and then no view is created or listed.
            if (borderInfo != null)//3n 5n是否为空
            {
                us_border userBorder = new us_border();
                userBorder.SetData(borderInfo); // 5n 从nlp到基础的image
                // Size and border width come straight from the model, with no fallback, so a zero
                // width gives a zero-size request.
                userBorder.WidthRequest = borderInfo.MWidth; // 5n 设置宽高以及BorderWidth和BorderColor
                userBorder.HeightRequest = borderInfo.MHeight;
                userBorder.BorderWidth = borderInfo.MBorderThickness;

                if (!string.IsNullOrEmpty(borderInfo.BorderColor)) // 5n 只有border里需要
                {
                    // FromHex accepts strings such as "#FF0000" (opaque red) or the eight-digit
                    // "#AARRGGBB" form.
                    userBorder.BorderColor = Color.FromHex(borderInfo.BorderColor);
                }
                else
                {
                    userBorder.BorderColor = Color.Transparent;
                }

                // A BgColor containing "ImageBrush" means the background is an embedded image
                // string, not a color. If that image string is empty, neither an image nor a color
                // is set and the view keeps its default. Otherwise BgColor is a hex color, and an
                // empty one becomes transparent.
                if (borderInfo.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(borderInfo.BgImage.ImageDataStr))
                    {
                        userBorder.BgImageStr = borderInfo.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(borderInfo.BgColor))
                    {
                        userBorder.MBackgroundColor = Color.FromHex(borderInfo.BgColor);
                    }
                    else
                    {
                        userBorder.MBackgroundColor = Color.Transparent;
                    }
                }

                // The view is appended only after every property is set, so anything reading
                // mNlpControlList sees a finished control.
                mNlpControlList.Add(userBorder);
            }
        }

        private static void CreateUserSkipPage(JToken jtokenElements, int j)
        {
            // Same deserialize-then-build pattern as CreateUserBorder, here producing a skip-page
            // view.
            NUserSkipPage nUserSkipPage = JsonConvert.DeserializeObject<NUserSkipPage>(jtokenElements[j].ToString());
            if (nUserSkipPage != null)
            {
                us_skipPage userSkipPage = new us_skipPage();
                userSkipPage.SetData(nUserSkipPage);
                // Only pages whose SkipPageID (read from the view after SetData) is non-empty join
                // mAllSerialControls; pages without an ID are still built and shown.
                if (!string.IsNullOrEmpty(userSkipPage.SkipPageID))
                {
                    mAllSerialControls.Add(userSkipPage);
                }
                (userSkipPage as ISerialInfo).SetSerialData(nUserSkipPage);
                userSkipPage.WidthRequest = nUserSkipPage.MWidth;
                userSkipPage.HeightRequest = nUserSkipPage.MHeight;
                // A border thickness of 0 is replaced with 1, so 0 gives 1 and 3 stays 3.
                userSkipPage.BorderWidth = nUserSkipPage.MBorderThickness == 0 ? 1 : nUserSkipPage.MBorderThickness;

                // Background rule as in CreateUserBorder: an image when BgColor names an
                // ImageBrush, otherwise a hex color or transparent.
                if (nUserSkipPage.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserSkipPage.BgImage.ImageDataStr))
                    {
                        userSkipPage.BgImageStr = nUserSkipPage.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserSkipPage.BgColor))
                    {
                        userSkipPage.MBackgroundColor = Color.FromHex(nUserSkipPage.BgColor);
                    }
                    else
                    {
                        userSkipPage.MBackgroundColor = Color.Transparent;
                    }
                }

                // The page is listed for display whether or not it was registered in
                // mAllSerialControls.
                mNlpControlList.Add(userSkipPage);
            }
        }

        private static void CreateUserSkipButton(JToken jtokenElements, int j)
        {
            // The element is read as NUserCheckButton. Two objects are then built: the
            // us_checkButton view and a UCheckButton that holds the same style values. Each value
            // is written to the UCheckButton first and copied to the view, so both agree.
            NUserCheckButton nUserCheckBtn = JsonConvert.DeserializeObject<NUserCheckButton>(jtokenElements[j].ToString());
            if (nUserCheckBtn != null)
            {
                us_checkButton userChkBtnGrid = new us_checkButton();
                UCheckButton userCheckBtn = new UCheckButton();
                userChkBtnGrid.SetData(nUserCheckBtn);

                userCheckBtn.UTitle = nUserCheckBtn.Title;
                userChkBtnGrid.Text = nUserCheckBtn.Title;
                userChkBtnGrid.GroupName = nUserCheckBtn.GroupName;
                // An empty FgColor leaves both objects at their default text color; the checked
                // colors below follow the same rule.
                if (!string.IsNullOrEmpty(nUserCheckBtn.FgColor))
                {
                    userCheckBtn.UTextColor = Color.FromHex(nUserCheckBtn.FgColor);
                    userChkBtnGrid.TextColor = userCheckBtn.UTextColor;
                }
                if (!string.IsNullOrEmpty(nUserCheckBtn.CheckedTextColor))
                {
                    userCheckBtn.CheckedForeground = Color.FromHex(nUserCheckBtn.CheckedTextColor);
                    userChkBtnGrid.CheckedTextColor = userCheckBtn.CheckedForeground;
                }

                if (!string.IsNullOrEmpty(nUserCheckBtn.CheckedBackground))
                {
                    userCheckBtn.CheckedBackground = Color.FromHex(nUserCheckBtn.CheckedBackground);
                    userChkBtnGrid.CheckedBackground = userCheckBtn.CheckedBackground;
                }

                // Unlike the other creators, an empty BgColor here sets no transparent fallback,
                // so both objects keep their default background.
                if (nUserCheckBtn.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserCheckBtn.BgImage.ImageDataStr))
                    {
                        userChkBtnGrid.BgImageStr = nUserCheckBtn.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserCheckBtn.BgColor))
                    {
                        userCheckBtn.UBackground = Color.FromHex(nUserCheckBtn.BgColor);
                        userChkBtnGrid.MBackground = userCheckBtn.UBackground;
                    }
                }
                userCheckBtn.UCornerRadius = nUserCheckBtn.Corner;
                userChkBtnGrid.Corner = userCheckBtn.UCornerRadius;
                // An empty BorderColor means a transparent border. The chosen color is then copied
                // to the view, so both objects always get a value.
                if (string.IsNullOrEmpty(nUserCheckBtn.BorderColor))
                {
                    userCheckBtn.UBorderColor = Color.Transparent;
                }
                else
                {
                    userCheckBtn.UBorderColor = Color.FromHex(nUserCheckBtn.BorderColor);
                }
                userChkBtnGrid.BorderColor = userCheckBtn.UBorderColor;
                userCheckBtn.UFontSize = nUserCheckBtn.FSize;
                userChkBtnGrid.FontSize = userCheckBtn.UFontSize;
                userCheckBtn.MWidth = nUserCheckBtn.MWidth;
                userCheckBtn.MHeight = nUserCheckBtn.MHeight;
                if (!string.IsNullOrEmpty(nUserCheckBtn.CheckedBackground))
                {
                    userCheckBtn.CheckedBackground = Color.FromHex(nUserCheckBtn.CheckedBackground);
                    userChkBtnGrid.CheckedBackground = userCheckBtn.CheckedBackground;
                }

                userChkBtnGrid.WidthRequest = nUserCheckBtn.MWidth;
                userChkBtnGrid.HeightRequest = nUserCheckBtn.MHeight;
                // The skip-page ID is stored on the view, which goes into mSkipPageBtns below.
                userChkBtnGrid.SkipPageID = nUserCheckBtn.SkipPageID;

                mNlpControlList.Add(userChkBtnGrid);

                // Buttons with a GroupName also join mListMutexCheckBtns. Every button, grouped or
                // not, joins mSkipPageBtns.
                if (!string.IsNullOrEmpty(userChkBtnGrid.GroupName))
                {
                    mListMutexCheckBtns.Add(userChkBtnGrid);
                }
                mSkipPageBtns.Add(userChkBtnGrid);
                // One MBorderThickness value becomes a uniform Thickness: 2 gives 2 on all four
                // sides, for both the border and the image margin.
                userCheckBtn.UBorderThickness = new Thickness(nUserCheckBtn.MBorderThickness);
                userChkBtnGrid.ImageMargin = new Thickness(nUserCheckBtn.MBorderThickness);
                // SetUserData runs last, so the UCheckButton it receives already carries the
                // border thickness set just above.
                userChkBtnGrid.SetUserData(userCheckBtn);
            }

        }

        private static void CreateUserChan(JToken jtokenElements, int j)
        {
            NUserChan nUserChan = JsonConvert.DeserializeObject<NUserChan>(jtokenElements[j].ToString());
            if (nUserChan != null)
            {  
                us_cOpenChan userChan;
                // With a valid IPAddr, initParams runs for that address before the view is built
                // with it. Otherwise the view is built without an address. null! passes null while
                // silencing the nullable-reference warning.
                if (IPAddress.TryParse(nUserChan.IPAddr, out IPAddress ipAddress))
                {
                    initParams(ipAddress);
                    userChan = new us_cOpenChan(ipAddress, null!);
                }
                else
                {
                    userChan = new us_cOpenChan(null!);
                }
                userChan.SetData(nUserChan);

                // The view is listed before the remaining properties are set; the same object is
                // in the list, so the later settings still reach it.
                mNlpControlList.Add(userChan);

                if (nUserChan.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserChan.BgImage.ImageDataStr))
                    {
                        userChan.BgImageStr = nUserChan.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserChan.BgColor))
                    {
                        userChan.MBackground = Color.FromHex(nUserChan.BgColor);
                    }
                    else
                    {
                        userChan.MBackground = Color.Transparent;
                    }
                }

                // The scale is fixed at -72 to 12 whatever the JSON holds, with twelve mark values
                // running from 12 down to -72.
                userChan.MaxValue = 12;
                userChan.MinValue = -72;
                userChan.MarkValues = "12,6,3,0,-3,-6,-12,-24,-36,-48,-60,-72";
                // FgColor is passed to FromHex without the empty check the background gets.
                userChan.TextColor = Color.FromHex(nUserChan.FgColor);

                userChan.ChanType = nUserChan.ChanType;
                userChan.WidthRequest = nUserChan.MWidth;
                userChan.HeightRequest = nUserChan.MHeight;

                userChan.SetThumbSizeOfNlp(nUserChan.ThumbBackGroudWidth, nUserChan.ThumbBackGroudHeight);

                // The thumb image is applied only when both the image object and its data string
                // are present. It is also kept as FirstThumbImgStr.
                if (nUserChan.ThumbBackGroudImage != null && !string.IsNullOrEmpty(nUserChan.ThumbBackGroudImage.ImageDataStr))
                {
                    userChan.ThumbImgStr = nUserChan.ThumbBackGroudImage.ImageDataStr;
                    userChan.FirstThumbImgStr = userChan.ThumbImgStr;
                }

                // An empty Input is the default binding context, used when the address is invalid
                // or registParam returns null.
                userChan.BindingContext = new Input();

                // This second parse reads the view's IPAddr, not the JSON field parsed above.
                if (IPAddress.TryParse(userChan.IPAddr, out IPAddress controlIp))
                {
                    // mListIp holds each device address once; a second control on the same address
                    // adds nothing.
                    if (!mListIp.Contains(controlIp))
                    {
                        mListIp.Add(controlIp);
                    }
                    // 注册DSP参数信息
                    var input = registParam(nUserChan.ControlType, nUserChan.ChanType, controlIp, nUserChan.InIndex - 1, 0);
                    // The index passed above was InIndex - 1, computed without changing the model,
                    // so InIndex 1 registers channel 0. A null InIndex stays null through the
                    // lifted subtraction.
                    if (input != null)
                    {
                        userChan.BindingContext = input;
                    }
                }
            }
        }

        private static void CreateUserGain(JToken jtokenElements, int j)
        {
            NUserChan nUserChan = JsonConvert.DeserializeObject<NUserChan>(jtokenElements[j].ToString());
            if (nUserChan != null)
            {
                us_sliderWithMark userGain;
                // Same address handling as CreateUserChan, with a constructor that takes only the
                // address.
                if (IPAddress.TryParse(nUserChan.IPAddr, out IPAddress ipAddress))
                {
                    initParams(ipAddress);
                    userGain = new us_sliderWithMark(ipAddress);
                }
                else
                {
                    userGain = new us_sliderWithMark();
                }
                // The model's InIndex is decremented before SetData, so the view and the later
                // registParam call both get the zero-based value: 4 becomes 3. A null index is
                // left null.
                if (nUserChan.InIndex != null)
                {
                    nUserChan.InIndex -= 1; // 索引由0开始 5n
                }

                userGain.SetData(nUserChan);

                mNlpControlList.Add(userGain);

                if (nUserChan.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserChan.BgImage.ImageDataStr))
                    {
                        userGain.BgImageStr = nUserChan.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserChan.BgColor))
                    {
                        userGain.MBackground = Color.FromHex(nUserChan.BgColor);
                    }
                    else
                    {
                        userGain.MBackground = Color.Transparent;
                    }
                }

                // Same fixed -72 to 12 scale and marks as the channel strip. This slider also
                // shows its mask, starts at value 0 and has a corner of 5.
                userGain.MaxValue = 12;
                userGain.MinValue = -72;
                userGain.MarkValues = "12,6,3,0,-3,-6,-12,-24,-36,-48,-60,-72";
                userGain.IsShowMask = true;
                userGain.TextColor = Color.FromHex(nUserChan.FgColor);
                userGain.Value = 0;
                userGain.Corner = 5;
                userGain.ChanType = nUserChan.ChanType;
                userGain.WidthRequest = nUserChan.MWidth;
                userGain.HeightRequest = nUserChan.MHeight;

                userGain.SetThumbSizeOfNlp(nUserChan.ThumbBackGroudWidth, nUserChan.ThumbBackGroudHeight);

                if (nUserChan.ThumbBackGroudImage != null && !string.IsNullOrEmpty(nUserChan.ThumbBackGroudImage.ImageDataStr))
                {
                    userGain.ThumbImgStr = nUserChan.ThumbBackGroudImage.ImageDataStr;
                    userGain.FirstThumbImgStr = userGain.ThumbImgStr;
                }

                // The placeholder Input keeps the bindings below working when no device parameters
                // are found.
                userGain.BindingContext = new Input();

                // The index passed to registParam is already zero-based from the decrement above,
                // so it is not reduced again.
                if (IPAddress.TryParse(userGain.IPAddr, out IPAddress controlIp))
                {
                    if (!mListIp.Contains(controlIp))
                    {
                        mListIp.Add(controlIp);
                    }
                    // 注册DSP参数信息
                    var input = registParam(nUserChan.ControlType, nUserChan.ChanType, controlIp, nUserChan.InIndex, 0);
                    if (input != null)
                    {
                        userGain.BindingContext = input;
                    }
                }

                // Three TwoWay bindings resolve against the BindingContext, either the registered
                // input or the placeholder. Changes on the slider flow back to the source and
                // changes on the source flow to the slider.
                Binding maxBinding = new Binding()
                {
                    Path = "MaxGain",
                    Mode = BindingMode.TwoWay
                };

                Binding minBinding = new Binding()
                {
                    Path = "MinGain",
                    Mode = BindingMode.TwoWay
                };
                Binding valueBinding = new Binding()
                {
                    Path = "Gain",
                    Mode = BindingMode.TwoWay
                };
                // MaxGain and MinGain bind to the limit properties, not to MaxValue and MinValue,
                // so the drawn 12 to -72 scale stays fixed while the allowed range follows the
                // source.
                userGain.SetBinding(us_sliderWithMark.MaxValueLimitProperty, maxBinding);
                userGain.SetBinding(us_sliderWithMark.MinValueLimitProperty, minBinding);
                userGain.SetBinding(us_sliderWithMark.ValueProperty, valueBinding);
            }

        }

        private static void CreateUserLevel(JToken jtokenElements, int j)
        {
            NUserLevel nUserLevel = JsonConvert.DeserializeObject<NUserLevel>(jtokenElements[j].ToString());
            if (nUserLevel != null)
            {
                us_level_vertical userlevel = new us_level_vertical();

                // Converts the one-based index to zero-based before SetData, as in CreateUserGain.
                if (nUserLevel.InIndex != null)
                {
                    nUserLevel.InIndex -= 1;
                }

                userlevel.SetData(nUserLevel);

                mNlpControlList.Add(userlevel);

                if (nUserLevel.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserLevel.BgImage.ImageDataStr))
                    {
                        userlevel.BgImageStr = nUserLevel.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserLevel.BgColor))
                    {
                        userlevel.MBackground = Color.FromHex(nUserLevel.BgColor);
                    }
                    else
                    {
                        userlevel.MBackground = Color.Transparent;
                    }
                }

                // The meter scale runs from -72 up to 0 rather than up to 12.
                userlevel.MaxValue = 0;
                userlevel.MinValue = -72;
                userlevel.Corner = 5;

                userlevel.WidthRequest = nUserLevel.MWidth;
                userlevel.HeightRequest = nUserLevel.MHeight;
                userlevel.MarkAlign = nUserLevel.MarkAlign;

                userlevel.BindingContext = new Input();

                // Here initParams runs after registParam, while the channel and gain creators call
                // it before.
                if (IPAddress.TryParse(userlevel.IPAddr, out IPAddress ipAddress))
                {
                    if (!mListIp.Contains(ipAddress))
                    {
                        mListIp.Add(ipAddress);
                    }
                    // 注册DSP参数信息
                    var input = registParam(nUserLevel.ControlType, nUserLevel.ChanType, ipAddress, nUserLevel.InIndex, 0);
                    if (input != null)
                    {
                        userlevel.BindingContext = input;
                    }
                    initParams(ipAddress);
                }

                // Only the value is bound, through the source's Level property. No range binding
                // exists, so the -72 to 0 scale stays fixed.
                Binding valueBinding = new Binding()
                {
                    Path = "Level",
                    Mode = BindingMode.TwoWay
                };
                userlevel.SetBinding(us_level_vertical.ValueProperty, valueBinding);
            }

        }

        private static void CreateUserTextBox(JToken jtokenElements, int j)
        {
            NUserChan nUserChan = JsonConvert.DeserializeObject<NUserChan>(jtokenElements[j].ToString());
            if (nUserChan != null)
            {
                us_gainTextbox userTextBox = new us_gainTextbox();

                // Zero-based index conversion, as in CreateUserGain.
                if (nUserChan.InIndex != null)
                {
                    nUserChan.InIndex -= 1;
                }
                userTextBox.SetData(nUserChan);

                mNlpControlList.Add(userTextBox);

                if (nUserChan.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserChan.BgImage.ImageDataStr))
                    {
                        userTextBox.BgImageStr = nUserChan.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserChan.BgColor))
                    {
                        userTextBox.MBackground = Color.FromHex(nUserChan.BgColor);
                    }
                    else
                    {
                        userTextBox.MBackground = Color.Transparent;
                    }
                }

                // Same -72 to 12 range and start value as the gain slider, plus a fixed 1-wide
                // black border.
                userTextBox.MaxValue = 12;
                userTextBox.MinValue = -72;
                userTextBox.TextColor = Color.FromHex(nUserChan.FgColor);
                userTextBox.Value = 0;
                userTextBox.Corner = 5;
                userTextBox.BorderWidth = 1; // 只有该控件默认设置了1，其他控件默认设置为0
                userTextBox.BorderColor = Color.Black;
                userTextBox.ChanType = nUserChan.ChanType;

                userTextBox.WidthRequest = nUserChan.MWidth;
                userTextBox.HeightRequest = nUserChan.MHeight;

                userTextBox.BindingContext = new Input();

                // Address handling as in CreateUserLevel: the view's IPAddr is registered, then
                // initParams runs.
                if (IPAddress.TryParse(userTextBox.IPAddr, out IPAddress ipAddress))
                {
                    if (!mListIp.Contains(ipAddress))
                    {
                        mListIp.Add(ipAddress);
                    }
                    // 注册DSP参数信息
                    var input = registParam(nUserChan.ControlType, nUserChan.ChanType, ipAddress, nUserChan.InIndex, 0);
                    if (input != null)
                    {
                        userTextBox.BindingContext = input;
                    }
                    initParams(ipAddress);
                }

                // Here MaxGain and MinGain bind directly to MaxValue and MinValue, unlike the
                // slider, so once bound the source values replace the fixed 12 and -72 set above.
                Binding maxBinding = new Binding()
                {
                    Path = "MaxGain",
                    Mode = BindingMode.TwoWay
                };

                Binding minBinding = new Binding()
                {
                    Path = "MinGain",
                    Mode = BindingMode.TwoWay
                };
                Binding valueBinding = new Binding()
                {
                    Path = "Gain",
                    Mode = BindingMode.TwoWay
                };
                userTextBox.SetBinding(us_gainTextbox.ValueProperty, valueBinding);
                userTextBox.SetBinding(us_gainTextbox.MaxValueProperty, maxBinding);
                userTextBox.SetBinding(us_gainTextbox.MinValueProperty, minBinding);
            }
        }

        /// <summary>
        /// 增加区域波植
        /// 2024-11-2添加注释
        /// </summary>
        /// <param name="jtokenElements">点据区域</param>
        /// <param name="j">jtokenElements的第i个</param>
        private static void CreateUserComboBox(JToken jtokenElements, int j)
        {
            // Builds a preset selector from the Preset ids in the model and fills their names from
            // the device's stored parameters where available.
            NUserPreset nUserPreset = JsonConvert.DeserializeObject<NUserPreset>(jtokenElements[j].ToString());
            if (nUserPreset != null)
            {
                // If parsing fails, TryParse overwrites ipAddress with null, so it is set back to
                // IPAddress.None, which the combo box, initParams and registParam take for "no
                // device".
                if (IPAddress.TryParse(nUserPreset.IPAddr, out IPAddress ipAddress))
                {
                    // Only a valid address is added to mListIp; IPAddress.None is never added.
                    if (!mListIp.Contains(ipAddress))
                    {
                        mListIp.Add(ipAddress);
                    }
                }
                else
                {
                    ipAddress = IPAddress.None;
                }
                us_combobox uComboBox = new us_combobox(ipAddress);

                uComboBox.SetData(nUserPreset);
                mNlpControlList.Add(uComboBox);
                uComboBox.WidthRequest = nUserPreset.MWidth;
                uComboBox.HeightRequest = nUserPreset.MHeight;
                // initParams and registParam run for every combo box, including one whose address
                // fell back to IPAddress.None. The registParam result is not used.
                initParams(ipAddress);

                registParam(Enum_ControlType.UserPresetButton, EnumSystemCmdType.SYSTEM, ipAddress, 0, 0);
                // One new GUID is given to both the CurrentPresetItem and the UCombobox so the
                // pair can be matched later.
                string uguid = Guid.NewGuid().ToString();
                CurrentPresetItem currentPresetItem = new CurrentPresetItem();
                UCombobox myUCombobox = new UCombobox();
                currentPresetItem.Guid = uguid;
                myUCombobox.Guid = uguid;
                myUCombobox.MyList.Clear();


                // With no Preset object or no id list, the combo box gets an empty item list.
                if (nUserPreset.Preset != null && nUserPreset.Preset.Presets != null)
                {
                    // Ids are sorted ascending, so [2, 0, 1] gives items 0, 1, 2 in that order.
                    var sortById = from t in nUserPreset.Preset.Presets orderby t ascending select t;
                    foreach (var i in sortById)
                    {
                        ComboboxItem myitem = new ComboboxItem();
                        myitem.Id = i;
                        // The default name is one-based: id 0 becomes "Preset 1".
                        myitem.Name = "Preset " + (myitem.Id + 1).ToString();
                        if (DSPParamCommon.DicDSPParam.ContainsKey(ipAddress))
                        {
                            DSPParam dspParam = DSPParamCommon.DicDSPParam[ipAddress];
                            // The device's name is used only when the sName array is long enough
                            // to hold index Id; otherwise the default name stays.
                            if (dspParam.InfoStatus.sName != null && dspParam.InfoStatus.sName.Length > myitem.Id)
                            {
                                // The stored name bytes are decoded as UTF-8 and cut at the first
                                // NUL, so "Hall\0\0\0" becomes "Hall". A name that is empty after
                                // cutting keeps the default.
                                string presetNameStr = System.Text.Encoding.UTF8.GetString(dspParam.InfoStatus.sName[myitem.Id].name);
                                int nullCharIndex = presetNameStr.IndexOf('\0');
                                if (nullCharIndex >= 0)
                                {
                                    presetNameStr = presetNameStr.Remove(nullCharIndex);
                                }
                                if (!string.IsNullOrEmpty(presetNameStr))
                                {
                                    myitem.Name = presetNameStr;
                                }
                                // When the item's id equals the device's current_scene, it becomes
                                // the selected preset. If no item matches, currentPresetItem keeps
                                // its defaults.
                                if (myitem.Id == dspParam.InfoStatus.current_scene)
                                {
                                    currentPresetItem.Index = myitem.Id;
                                    currentPresetItem.CurrentPresetText = myitem.Name;
                                }
                            }
                        }
                        myUCombobox.MyList.Add(myitem);
                    }
                }

                // Both objects are stored on the device's entry only when DicDSPParam has that
                // address. Otherwise the combo box keeps its own binding context and its lists are
                // not shared.
                if (DSPParamCommon.DicDSPParam.ContainsKey(ipAddress))
                {
                    DSPParamCommon.DicDSPParam[ipAddress].PresetDatas.Add(myUCombobox);
                }
                if (DSPParamCommon.DicDSPParam.ContainsKey(ipAddress))
                {
                    uComboBox.BindingContext = currentPresetItem;
                    DSPParamCommon.DicDSPParam[ipAddress].CurrentPresets.Add(currentPresetItem);
                }
                // The item list must be assigned before bindData, which is called last.
                uComboBox._uCombobox = myUCombobox;
                uComboBox.bindData();

            }
        }

        private static void CreateUserDeviceStatus(JToken jtokenElements, int j)
        {
            NUserDeviceStatus nUserDeviceStatus = JsonConvert.DeserializeObject<NUserDeviceStatus>(jtokenElements[j].ToString());
            if (nUserDeviceStatus != null)
            {
                us_userDeviceStatus userDeviceStatus = new us_userDeviceStatus();
                // The status view also joins mUserDeviceStatusList besides the general control
                // list.
                userDeviceStatus.SetData(nUserDeviceStatus);

                mNlpControlList.Add(userDeviceStatus);
                mUserDeviceStatusList.Add(userDeviceStatus);

                if (nUserDeviceStatus.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserDeviceStatus.BgImage.ImageDataStr))
                    {
                        userDeviceStatus.BgImageStr = nUserDeviceStatus.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserDeviceStatus.BgColor))
                    {
                        userDeviceStatus.MBackground = Color.FromHex(nUserDeviceStatus.BgColor);
                    }
                    else
                    {
                        userDeviceStatus.MBackground = Color.Transparent;
                    }
                }

                userDeviceStatus.WidthRequest = nUserDeviceStatus.MWidth;
                userDeviceStatus.HeightRequest = nUserDeviceStatus.MHeight;
                // StatusWidth is narrowed to float for the view.
                userDeviceStatus.StatusWidth = (float)nUserDeviceStatus.StatusWidth;
                userDeviceStatus.TempDeviceName = nUserDeviceStatus.DeviceName;
                userDeviceStatus.UserDeviceHB = nUserDeviceStatus.UserDeviceHB;
                userDeviceStatus.DeviceType = nUserDeviceStatus.UserDeviceType;
                // Every status view starts as disconnected; nothing in this method changes that.
                userDeviceStatus.DeviceStatus = Enum_UserDeviceStatus.DisConnect;
                // One corner value becomes a uniform CornerRadius on all four corners of the
                // status bar.
                userDeviceStatus.StatusCorner = new CornerRadius(nUserDeviceStatus.StatusCornerRadiusAdapt); // 布局的新属性 状态栏圆角
                userDeviceStatus.FontSize = nUserDeviceStatus.FSize;
                userDeviceStatus.Foreground = Color.FromHex(nUserDeviceStatus.FgColor);

                // A valid address is added to mListIp once and initialized with initParams.
                if (IPAddress.TryParse(userDeviceStatus.IPAddr, out IPAddress ipAddress))
                {
                    if (!mListIp.Contains(ipAddress))
                    {
                        mListIp.Add(ipAddress);
                    }
                    initParams(ipAddress);
                }
                // registParam runs with the view's own ControlType and the parsed address, and its
                // result decides whether the mute binding is made.
                var input = registParam(userDeviceStatus.ControlType, EnumSystemCmdType.SYSTEM, ipAddress, 0, 0);
                if (input != null)
                {
                    userDeviceStatus.BindingContext = input;
                    // When a parameter object exists, the view's IsMuteOn follows its Mute
                    // property in both directions. Without one, no binding is made.
                    Binding valueBinding = new Binding()
                    {
                        Path = "Mute",
                        Mode = BindingMode.TwoWay
                    };
                    userDeviceStatus.SetBinding(us_userDeviceStatus.IsMuteOnProperty, valueBinding);
                }
            }


        }

        private static void CreateUserMicrophone(JToken jtokenElements, int j)
        {
            NUserMicPhone nUserMicrophone = JsonConvert.DeserializeObject<NUserMicPhone>(jtokenElements[j].ToString());
            if (nUserMicrophone != null)
            {
                us_userMicPhone userMicrophone = new us_userMicPhone();
                userMicrophone.SetData(nUserMicrophone);

                mNlpControlList.Add(userMicrophone);
                // The microphone also joins mMicrophoneList. An image background goes to
                // MicImageStr, not BgImageStr.
                mMicrophoneList.Add(userMicrophone);

                if (nUserMicrophone.BgColor.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(nUserMicrophone.BgImage.ImageDataStr))
                    {
                        userMicrophone.MicImageStr = nUserMicrophone.BgImage.ImageDataStr;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(nUserMicrophone.BgColor))
                    {
                        userMicrophone.MBackground = Color.FromHex(nUserMicrophone.BgColor);
                    }
                    else
                    {
                        userMicrophone.MBackground = Color.Transparent;
                    }
                }

                userMicrophone.WidthRequest = nUserMicrophone.MWidth;
                userMicrophone.HeightRequest = nUserMicrophone.MHeight;
                // Icon width and height are narrowed to float; MicNo is copied as is.
                userMicrophone.MicWidth = (float)nUserMicrophone.MicWidth;
                userMicrophone.MicHeight = (float)nUserMicrophone.MicHeight;
                userMicrophone.MicNo = nUserMicrophone.MicNo;
                userMicrophone.MicCorner = new CornerRadius(nUserMicrophone.MicCornerRadiusAdapt); // 布局设计器更新麦克风状态图标角圆属性调整为单个控件可独立设置
                userMicrophone.FontSize = nUserMicrophone.FSize;
                // Like the other creators, FgColor goes to FromHex without an empty check.
                userMicrophone.Foreground = Color.FromHex(nUserMicrophone.FgColor);

                // A valid address is added to mListIp once and initialized; the microphone
                // registers no parameters and gets no binding.
                if (IPAddress.TryParse(userMicrophone.IPAddr, out IPAddress ipAddress))
                {
                    if (!mListIp.Contains(ipAddress))
                    {
                        mListIp.Add(ipAddress);
                    }
                    initParams(ipAddress);
                }

                // 麦克风状态图标窗口适配麦克风状态图标方向
                switch (nUserMicrophone.UserMicBtnDirection)
                {
                    // RotateTo animates to the given angle over 250 milliseconds. TOP turns the
                    // view upside down and keeps its size; a direction with no case here is not
                    // rotated.
                    case Enum_UserMicBtnDirection.TOP:
                        userMicrophone.RotateTo(180, 250);
                        break;
                    // For a quarter turn, width and height are swapped and the position is moved
                    // by half their difference, so the rotated view keeps the original centre.
                    // With width 100, height 40 at (x, y), the difference is 30: the box becomes
                    // 40×100 at (x+30, y−30), and both boxes are centred at (x+50, y+20).
                    case Enum_UserMicBtnDirection.LEFT:
                        userMicrophone.RotateTo(90, 250);
                        userMicrophone.WidthRequest = nUserMicrophone.MHeight;
                        userMicrophone.HeightRequest = nUserMicrophone.MWidth;
                        double previewWidthDifference = (nUserMicrophone.MWidth - nUserMicrophone.MHeight) / 2d;
                        userMicrophone.Pt_X = (float)(nUserMicrophone.Pt_X + previewWidthDifference);
                        userMicrophone.Pt_Y = (float)(nUserMicrophone.Pt_Y - previewWidthDifference);
                        break;
                    // Same swap and offset as LEFT, with the quarter turn in the other direction.
                    case Enum_UserMicBtnDirection.RIGHT:
                        userMicrophone.RotateTo(-90, 250);
                        userMicrophone.WidthRequest = nUserMicrophone.MHeight;
                        userMicrophone.HeightRequest = nUserMicrophone.MWidth;
                        double previewWidthDifference2 = (nUserMicrophone.MWidth - nUserMicrophone.MHeight) / 2d;
                        userMicrophone.Pt_X = (float)(nUserMicrophone.Pt_X + previewWidthDifference2);
                        userMicrophone.Pt_Y = (float)(nUserMicrophone.Pt_Y - previewWidthDifference2);
                        break;
                }
            }


        }

        /// <summary>
        /// A USB player or recorder tile of the device at IPAddr (UPlayer / URecorder); a tap opens
        /// the device's play list.
        /// </summary>
        private static void CreateUserPlayer(JToken jtokenElements, int j, bool isRecorder)
        {
            NControlBase playerInfo = JsonConvert.DeserializeObject<NControlBase>(jtokenElements[j].ToString());
            if (playerInfo != null)
            {
                // isRecorder picks both the tile view and its data object, so a recorder tile
                // always gets URecorder data and a player tile gets UPlayer data.
                ContentView tile = isRecorder ? new us_recorder() : new us_player();
                UBorder tileData = isRecorder ? new URecorder { Title = playerInfo.Title } : new UPlayer { Title = playerInfo.Title };
                tileData.MWidth = playerInfo.MWidth;
                tileData.MHeight = playerInfo.MHeight;
                tileData.UCornerRadius = playerInfo.Corner;
                // An empty BgColor gives a transparent background; no ImageBrush check is made
                // here.
                tileData.UBackground = string.IsNullOrEmpty(playerInfo.BgColor) ? Color.Transparent : Color.FromHex(playerInfo.BgColor);
                // When IPAddr does not parse, the data object gets no address and no events are
                // registered, but the tile is still shown.
                if (IPAddress.TryParse(playerInfo.IPAddr, out IPAddress ipAddress))
                {
                    if (!mListIp.Contains(ipAddress))
                    {
                        mListIp.Add(ipAddress);
                    }
                    initParams(ipAddress);
                    // The device's parameters hold PlayerGain, which the volume popup shows.
                    registParam(playerInfo.ControlType, EnumSystemCmdType.SYSTEM, ipAddress, 0, 0);
                    // The address is stored on the data object before RegistEvent runs. Only one
                    // of the two conditional casts below matches, so RegistEvent runs once.
                    tileData.IPAddr = ipAddress;
                    (tileData as UPlayer)?.RegistEvent();
                    (tileData as URecorder)?.RegistEvent();
                }
                // The explicit cast requires both tile types to implement ILocation; z-order and
                // position are set through that interface, unlike in the other creators here.
                var location = (WelriRia.Clients.InfiniteModels.ILocation)tile;
                location.ZIndex = playerInfo.ZIndex;
                location.Pt_X = playerInfo.Pt_X;
                location.Pt_Y = playerInfo.Pt_Y;
                // The tile binds to its UPlayer or URecorder object, which carries title, size,
                // corner, background and address.
                tile.BindingContext = tileData;
                mNlpControlList.Add(tile);
            }
        }
    }
}
