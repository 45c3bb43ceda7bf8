/*
 * Turns a project file received as bytes into the app's pages of controls and then starts the
 * device connection for that project. AnalizeUserData decodes the bytes as UTF-8, decompresses
 * Base64 text, and parses it twice: into a typed ProjectJson and into a raw JObject. GeneratePages
 * then runs in three steps per platform: clear the previous project's shared state, build one
 * DetailPageView per document, and connect. On the Infinite platform, each control's type name
 * picks a Generate method. That method deserializes the control's raw JSON token into its own
 * model type, creates the matching view and adds it to the shared controlList, which is then laid
 * out by ZIndex. InitData must run before an Infinite project is loaded; otherwise
 * DicDSPModuleParam is null, the clear throws, and AnalizeUserData reports failure.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Views;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Clients.InfiniteModels;
using WelriRia.Common;
using WelriRia.NetHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace WelriRia.Clients.Core
{
    public partial class CommonData
    {
        /// <summary>
        /// Holds the most recently received text, replaced by its decompressed form when that text
        /// was Base64.
        /// </summary>
        public static string JsonText = null;

        /// <summary>
        /// Created by InitData and emptied on every Infinite project load, so it only holds entries
        /// for the current project.
        /// </summary>
        public static Dictionary<string, DSPModuleParam> DicDSPModuleParam = null;

        /// <summary>
        /// Maps each DSP module type to the full type name of its model class under the DSPModels
        /// namespace; several types share one class, for example every input kind maps to
        /// InputSource.
        /// </summary>
        public static Dictionary<Enum_DSPModuleType, string> DicDSPModules = null;

        /// <summary>
        /// Created on the first Infinite load with a 2000 ms interval; later loads only stop it, so
        /// its Elapsed handler is attached once.
        /// </summary>
        private static System.Timers.Timer mHeartBeatTimer;

        /// <summary>
        /// Created on the first Infinite load with a 10 ms interval and stopped, not recreated, on
        /// later loads.
        /// </summary>
        private static System.Timers.Timer mDequeTimer;

        /// <summary>
        /// Backing field for the lazily created Timer property; use the property so the handler and
        /// interval are set.
        /// </summary>
        private static System.Timers.Timer mTimer;

        /// <summary>
        /// Returns true only when the text was Base64 and the pages were built; listeners are
        /// notified of success or failure in every outcome. Any exception, from decompression, JSON
        /// parsing or page building, is turned into a failure notification and false.
        /// </summary>
        public static bool AnalizeUserData(byte[] jsonData)
        {
            try
            {
                JsonText = System.Text.Encoding.UTF8.GetString(jsonData);
                // Resets the parsed object first, so a previous project's object cannot make new,
                // unparseable input pass the null check below.
                UserJObject = null;

                // Only Base64 text is decompressed and parsed; any other input leaves UserJObject
                // null, so the check below reports it as a failure.
                if (Lib.IsBase64(JsonText))
                {
                    JsonText = ZipHelper.Decompress(JsonText);
                    // The typed model supplies the page and control lists, while the raw JObject
                    // parsed from the same text lets each control be deserialized later into the
                    // specific model type chosen by its TypeName.
                    ProjectJsonData = JsonConvert.DeserializeObject<ProjectJson>(JsonText);
                    UserJObject = JObject.Parse(JsonText);
                }

                if (UserJObject != null)
                {
                    // Pages are built before the success notification, so listeners see a fully
                    // populated DetailPageViewList.
                    GeneratePages();
                    CommonMsgManager.NotifyAnalizeUserDataSuccessed();
                    return true;
                }
                else
                {
                    CommonMsgManager.NotifyAnalizeUserDataFailed();
                    return false;
                }
            }
            catch (Exception)
            {
                CommonMsgManager.NotifyAnalizeUserDataFailed();
                return false;
            }
        }

        /// <summary>
        /// Replaces both dictionaries with new empty ones and fills the type-to-class map; calling
        /// it again discards earlier entries, including any module parameters.
        /// </summary>
        public static void InitData()
        {
            DicDSPModuleParam = new Dictionary<string, DSPModuleParam>();
            DicDSPModules = new Dictionary<Enum_DSPModuleType, string>();
            // Each registered value is this prefix plus a class name, for example the prefix
            // followed by "Gain" for Enum_DSPModuleType.Gain.
            string sNameSpace = "WelriRia.Clients.InfiniteModels.DSPModels.";
            addDSPModuleDic(Enum_DSPModuleType.Expander, sNameSpace + "Expander");

            addDSPModuleDic(Enum_DSPModuleType.AECInput, sNameSpace + "InputSource");
            addDSPModuleDic(Enum_DSPModuleType.AEC, sNameSpace + "AEC");
            addDSPModuleDic(Enum_DSPModuleType.AFC, sNameSpace + "AFC");
            addDSPModuleDic(Enum_DSPModuleType.AGC, sNameSpace + "AGC");
            addDSPModuleDic(Enum_DSPModuleType.AnaInput, sNameSpace + "InputSource");
            addDSPModuleDic(Enum_DSPModuleType.AnaOutput, sNameSpace + "OutputSource");
            addDSPModuleDic(Enum_DSPModuleType.DanteInput, sNameSpace + "InputSource");
            addDSPModuleDic(Enum_DSPModuleType.DanteOutput, sNameSpace + "OutputSource");
            addDSPModuleDic(Enum_DSPModuleType.USBInput, sNameSpace + "InputSource");
            addDSPModuleDic(Enum_DSPModuleType.USBOutput, sNameSpace + "OutputSource");
            addDSPModuleDic(Enum_DSPModuleType.ANS, sNameSpace + "ANS");
            addDSPModuleDic(Enum_DSPModuleType.Compress, sNameSpace + "Compressor");
            addDSPModuleDic(Enum_DSPModuleType.ContinuitySPL, sNameSpace + "SPL");
            addDSPModuleDic(Enum_DSPModuleType.CrossOver, sNameSpace + "XOverCollection");
            addDSPModuleDic(Enum_DSPModuleType.Delay, sNameSpace + "Delay");
            addDSPModuleDic(Enum_DSPModuleType.Ducker, sNameSpace + "Ducker");
            addDSPModuleDic(Enum_DSPModuleType.EQ, sNameSpace + "PEQ");
            addDSPModuleDic(Enum_DSPModuleType.FIR, sNameSpace + "FIR");
            addDSPModuleDic(Enum_DSPModuleType.GEQ, sNameSpace + "GEQ");
            addDSPModuleDic(Enum_DSPModuleType.Limiter, sNameSpace + "Limiter");
            addDSPModuleDic(Enum_DSPModuleType.Gate, sNameSpace + "Gate");
            addDSPModuleDic(Enum_DSPModuleType.Mixer, sNameSpace + "MainMixer");
            addDSPModuleDic(Enum_DSPModuleType.Highpass, sNameSpace + "LHFilter");
            addDSPModuleDic(Enum_DSPModuleType.Lowpass, sNameSpace + "LHFilter");
            addDSPModuleDic(Enum_DSPModuleType.Highshelf, sNameSpace + "PEQ");
            addDSPModuleDic(Enum_DSPModuleType.Lowshelf, sNameSpace + "PEQ");
            addDSPModuleDic(Enum_DSPModuleType.AllPass, sNameSpace + "IIR");
            addDSPModuleDic(Enum_DSPModuleType.NHS, sNameSpace + "NHS");
            addDSPModuleDic(Enum_DSPModuleType.GatingAM, sNameSpace + "GateMixer");
            addDSPModuleDic(Enum_DSPModuleType.GainSharingAM, sNameSpace + "SharingMixer");
            addDSPModuleDic(Enum_DSPModuleType.Meter, sNameSpace + "Meter");
            addDSPModuleDic(Enum_DSPModuleType.Gain, sNameSpace + "Gain");
            addDSPModuleDic(Enum_DSPModuleType.SignalGenerator, sNameSpace + "NoiseGenerator");
            addDSPModuleDic(Enum_DSPModuleType.Router, sNameSpace + "Router");
            addDSPModuleDic(Enum_DSPModuleType.ARMInput, sNameSpace + "ARMInput");
            addDSPModuleDic(Enum_DSPModuleType.ARMOutput, sNameSpace + "ARMOutput");
        }

        /// <summary>
        /// Keeps the first value given for a type and ignores later duplicates, where
        /// Dictionary.Add alone would throw.
        /// </summary>
        private static void addDSPModuleDic(Enum_DSPModuleType moduleType, string value)
        {
            if (!DicDSPModules.ContainsKey(moduleType))
            {
                DicDSPModules.Add(moduleType, value);
            }
        }

        /// <summary>
        /// Works in three steps: clear platform state, build every page, then connect. For a
        /// platform other than Infinite or NLP, pages get only their background, with no clearing,
        /// controls or connection.
        /// </summary>
        private static void GeneratePages()
        {
            // Drops the previous project's pages so they do not remain beside the new ones.
            DetailPageViewList.Clear();

            switch (ProjectJsonData.Platform)
            {
                case Enum_Platform.Infinite:
                    InfiniteClear();
                    break;
                case Enum_Platform.NLP:
                    NlpClear();
                    break;
            }

            for (int pageIndex = 0; pageIndex < ProjectJsonData.ListDocs.Count; pageIndex++)
            {
                ListDocsItem page = ProjectJsonData.ListDocs[pageIndex];
                DetailPageView detailPageView = new DetailPageView();

                // A background containing "ImageBrush" means an embedded image; any other value is
                // read as a hex colour. An image brush with empty image data leaves the page's
                // default background.
                if (page.Background.Contains("ImageBrush"))
                {
                    if (!string.IsNullOrEmpty(page.BgImage.ImageDataStr))
                    {
                        // Invalid Base64 here throws, and AnalizeUserData then fails the whole
                        // load.
                        byte[] imageBytes = Convert.FromBase64String(page.BgImage.ImageDataStr);
                        // The lambda gives a new stream on every call, since a stream read once
                        // cannot be read again.
                        detailPageView.ImgBackground.Source = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                        detailPageView.ImgBackground.Aspect = Aspect.Fill;
                    }
                }
                else
                {
                    // A malformed colour string makes FromHex fail, and the load is reported as
                    // failed.
                    detailPageView.Grid.BackgroundColor = Color.FromHex(page.Background);
                }

                switch (ProjectJsonData.Platform)
                {
                    case Enum_Platform.Infinite:
                        InitInfiniteUI(pageIndex, page, detailPageView);
                        break;
                    case Enum_Platform.NLP:
                        InitNlpUI(pageIndex, page, detailPageView);
                        break;
                }

                // Pages are added in ListDocs order, so a page's position in DetailPageViewList
                // equals its pageIndex.
                DetailPageViewList.Add(detailPageView);
            }

            // Connecting after every page is built lets the connect step see the controls and
            // grouped buttons gathered from all pages.
            switch (ProjectJsonData.Platform)
            {
                case Enum_Platform.Infinite:
                    InfiniteConnect();
                    break;
                case Enum_Platform.NLP:
                    NlpConnect();
                    break;
            }
        }

        /// <summary>
        /// Created on first access with a 5000 ms interval; the Elapsed handler is attached only at
        /// creation, so repeated access does not stack handlers. It is never started here.
        /// </summary>
        private static System.Timers.Timer Timer
        {
            get
            {
                if (mTimer == null)
                {
                    mTimer = new System.Timers.Timer();
                    mTimer.Interval = 5000d;
                    mTimer.Elapsed += MTimer_Elapsed;
                }
                return mTimer;
            }
        }

        /// <summary>
        /// Empties the Infinite connection and control state while holding the lock on
        /// mListOffLineIPs, so code taking the same lock sees the lists either before or after the
        /// whole clear. Both timers are stopped but kept for reuse.
        /// </summary>
        private static void InfiniteClear()
        {
            lock (mListOffLineIPs)
            {
                mListOffLineIPs.Clear();
                Timer.Stop();
                mListIPAddrs.Clear();
                mListMeterControl.Clear();
                groups.Clear();
                mirrorGroups.Clear();
                mAllControlList.Clear();
                mConnectingList.Clear();
                mReconnetList.Clear();
                mReconnetSuccessedList.Clear();
                mInfiniteMutexCheckBtns.Clear();
                redundantDeviceIpList.Clear();
                mQueueModuleParam.Clear();
            }

            // This runs outside the lock and throws if InitData has not created the dictionary.
            DicDSPModuleParam.Clear();

            // On the first load the timer is only created, and on later loads only stopped;
            // starting it is left to other code.
            if (mHeartBeatTimer == null)
            {
                mHeartBeatTimer = new System.Timers.Timer();
                mHeartBeatTimer.Interval = 2000d;
                mHeartBeatTimer.Elapsed += MHeartBeatTimer_Elapsed;
            }
            else
            {
                mHeartBeatTimer.Stop();
            }

            if (mDequeTimer == null)
            {
                mDequeTimer = new System.Timers.Timer();
                mDequeTimer.Interval = 10d;
                mDequeTimer.Elapsed += MDequeTimer_Elapsed;
            }
            else
            {
                mDequeTimer.Stop();
            }
        }

        /// <summary>
        /// Loads parameters, removes and then re-adds the event handlers so a repeated load does
        /// not attach them twice, and connects the devices. Finally it attaches the check handler
        /// to each grouped route-page button. Because InfiniteClear emptied that list, only the
        /// current project's buttons get the handler.
        /// </summary>
        private static void InfiniteConnect()
        {
            InitParam();
            UnRegisteInfiniteEvent();
            RegisteInfiniteEvent();
            ConnectAllDevice();
            foreach (us_checkButton checkButton in mInfiniteMutexCheckBtns)
            {
                checkButton.Checked += RoutePageBtn_Checked;
            }
        }

        /// <summary>
        /// Uses controlIndex to pair each typed control with its raw token at the same position,
        /// since both come from the same text in the same order. The index advances for unknown
        /// types too, which keeps the pairing aligned.
        /// </summary>
        private static void InitInfiniteUI(int pageIndex, ListDocsItem page, DetailPageView detailPageView)
        {
            JToken controlTokens = UserJObject["ListDocs"][pageIndex]["ListControls"];
            int controlIndex = 0;
            // controlList is shared across pages, so it is reset here and receives only this
            // page's views.
            controlList.Clear();

            foreach (ControlJson control in page.ListControls)
            {
                // Uses the part after the last dot, for example "A.B.SliderExt" gives "SliderExt".
                // Names with no case below create no view, and a null TypeName throws and fails
                // the load.
                string typeName = control.TypeName.Split('.').LastOrDefault();
                switch (typeName)
                {
                    case "LabelExt":
                        GenerateLabelExt(controlTokens, controlIndex);
                        break;
                    case "ValueLED":
                        GenerateValueLED(controlTokens, controlIndex);
                        break;
                    case "UserGain":
                        GenerateUserGain(controlTokens, controlIndex);
                        break;
                    case "UserChan":
                        GenerateUserChan(controlTokens, controlIndex);
                        break;
                    case "LevelLabel":
                        GenerateLevelLabel(controlTokens, controlIndex);
                        break;
                    case "TextBoxExt":
                        GenerateTextBoxExt(controlTokens, controlIndex);
                        break;
                    case "StepButton":
                        GenerateStepButton(controlTokens, controlIndex);
                        break;
                    case "UserBorder":
                        GenerateUserBorder(controlTokens, controlIndex);
                        break;
                    case "UserButton":
                        GenerateUserButton(controlTokens, controlIndex);
                        break;
                    case "RoutePageButton":
                        GenerateRoutePageButton(controlTokens, controlIndex);
                        break;
                    case "UserCheckButton":
                        GenerateUserCheckButton(controlTokens, controlIndex);
                        break;
                    case "UserMixerButton":
                        GenerateUserMixerButton(controlTokens, controlIndex);
                        break;
                    case "SliderExt":
                        GenerateSliderExt(controlTokens, controlIndex);
                        break;
                    case "UserImage":
                        GenerateUserImage(controlTokens, controlIndex);
                        break;
                    case "StatusLED":
                        GenerateStatusLED(controlTokens, controlIndex);
                        break;
                    case "UserLevel":
                        GenerateUserLevel(controlTokens, controlIndex);
                        break;
                    case "UserEditLabel":
                        GenerateUserEditLabel(controlTokens, controlIndex);
                        break;
                    case "UserMixerGain":
                        GenerateUserMixerGain(controlTokens, controlIndex);
                        break;
                    case "CornerToogleButton":
                        GenerateCornerToogleButton(controlTokens, controlIndex);
                        break;
                    case "EditCornerToggleButton":
                        GenerateEditCornerToggleButton(controlTokens, controlIndex);
                        break;
                    case "Meter":
                        GenerateMeter(controlTokens, controlIndex);
                        break;
                    case "PresetButton":
                        GeneratePresetButton(controlTokens, controlIndex);
                        break;
                    case "UserMuteButton":
                        GenerateUserMuteButton(controlTokens, controlIndex);
                        break;
                    case "UserPresetButton":
                        GenerateUserPresetButton(controlTokens, controlIndex);
                        break;
                    case "UserTextBox":
                        GenerateUserTextBox(controlTokens, controlIndex);
                        break;
                }
                controlIndex++;
            }

            // Every view must implement ILocation, or the cast yields null and the ZIndex read
            // throws. OrderBy is stable, so controls with equal ZIndex keep their file order, and
            // views added later are drawn over earlier ones.
            foreach (ContentView view in controlList.OrderBy(a => (a as ILocation).ZIndex))
            {
                ILocation location = view as ILocation;
                // Each view is placed at its stored X and Y coordinates in the page's main layout.
                detailPageView.SLayoutMain.Children.Add(view, new Point(location.Pt_X, location.Pt_Y));
            }

            // mAllControlList accumulates views across all pages, unlike controlList.
            mAllControlList.AddRange(controlList);
        }

        /// <summary>
        /// Builds a check button from the j-th raw control token. Each style value is written both
        /// to the UCheckButton data object handed over through SetUserData and directly to the
        /// button. The four colours are set only when the file gives a hex string, so a missing one
        /// leaves the button's default, and a missing border colour becomes transparent. For
        /// example, BgGround "#FF0000" sets both UBackground and MBackground to red.
        /// </summary>
        private static void GenerateCornerToogleButton(JToken jtokenElements, int j)
        {
            IFCornerToogleButton ifButton = JsonConvert.DeserializeObject<IFCornerToogleButton>(jtokenElements[j].ToString());
            AddToIpList(ifButton);
            if (ifButton != null)
            {
                us_checkButton checkButton = new us_checkButton();
                checkButton.RelateBtnType = RelateBtnType.CornerToogleButton;
                controlList.Add(checkButton);

                UCheckButton userData = new UCheckButton();
                checkButton.SetData(ifButton);
                checkButton.BindingProperties = ifButton.BindingProperties;

                userData.UTitle = ifButton.Text;
                checkButton.Text = ifButton.Text;
                if (!string.IsNullOrEmpty(ifButton.FgGround))
                {
                    userData.UTextColor = Color.FromHex(ifButton.FgGround);
                    checkButton.TextColor = userData.UTextColor;
                }
                if (!string.IsNullOrEmpty(ifButton.CheckedForeground))
                {
                    userData.CheckedForeground = Color.FromHex(ifButton.CheckedForeground);
                    checkButton.CheckedTextColor = userData.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(ifButton.CheckBackground))
                {
                    userData.CheckedBackground = Color.FromHex(ifButton.CheckBackground);
                    checkButton.CheckedBackground = userData.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(ifButton.BgGround))
                {
                    userData.UBackground = Color.FromHex(ifButton.BgGround);
                    checkButton.MBackground = userData.UBackground;
                }

                userData.UCornerRadius = ifButton.Corner;
                checkButton.Corner = userData.UCornerRadius;

                userData.UBorderColor = string.IsNullOrEmpty(ifButton.BoderColor) ? Color.Transparent : Color.FromHex(ifButton.BoderColor);
                checkButton.BorderColor = userData.UBorderColor;

                userData.UFontSize = ifButton.MFontSize;
                checkButton.FontSize = userData.UFontSize;
                // Border thickness is stored only in userData; there is no direct assignment on
                // the button.
                userData.UBorderThickness = new Thickness(ifButton.MBorderSize);
                userData.MWidth = ifButton.MWidth;
                userData.MHeight = ifButton.MHeight;
                checkButton.WidthRequest = ifButton.MWidth;
                checkButton.HeightRequest = ifButton.MHeight;
                checkButton.SetUserData(userData);
            }
        }

        /// <summary>
        /// Builds the same check button as GenerateCornerToogleButton, differing only in the
        /// deserialized model type and the RelateBtnType tag.
        /// </summary>
        private static void GenerateEditCornerToggleButton(JToken jtokenElements, int j)
        {
            IFEditCornerToogleButton ifButton = JsonConvert.DeserializeObject<IFEditCornerToogleButton>(jtokenElements[j].ToString());
            AddToIpList(ifButton);
            if (ifButton != null)
            {
                us_checkButton checkButton = new us_checkButton();
                checkButton.RelateBtnType = RelateBtnType.EditCornerToggleButton;
                controlList.Add(checkButton);

                UCheckButton userData = new UCheckButton();
                checkButton.SetData(ifButton);
                checkButton.BindingProperties = ifButton.BindingProperties;

                userData.UTitle = ifButton.Text;
                checkButton.Text = ifButton.Text;
                if (!string.IsNullOrEmpty(ifButton.FgGround))
                {
                    userData.UTextColor = Color.FromHex(ifButton.FgGround);
                    checkButton.TextColor = userData.UTextColor;
                }
                if (!string.IsNullOrEmpty(ifButton.CheckedForeground))
                {
                    userData.CheckedForeground = Color.FromHex(ifButton.CheckedForeground);
                    checkButton.CheckedTextColor = userData.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(ifButton.CheckBackground))
                {
                    userData.CheckedBackground = Color.FromHex(ifButton.CheckBackground);
                    checkButton.CheckedBackground = userData.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(ifButton.BgGround))
                {
                    userData.UBackground = Color.FromHex(ifButton.BgGround);
                    checkButton.MBackground = userData.UBackground;
                }

                userData.UCornerRadius = ifButton.Corner;
                checkButton.Corner = userData.UCornerRadius;

                userData.UBorderColor = string.IsNullOrEmpty(ifButton.BoderColor) ? Color.Transparent : Color.FromHex(ifButton.BoderColor);
                checkButton.BorderColor = userData.UBorderColor;

                userData.UFontSize = ifButton.MFontSize;
                checkButton.FontSize = userData.UFontSize;
                userData.UBorderThickness = new Thickness(ifButton.MBorderSize);
                userData.MWidth = ifButton.MWidth;
                userData.MHeight = ifButton.MHeight;
                checkButton.WidthRequest = ifButton.MWidth;
                checkButton.HeightRequest = ifButton.MHeight;
                checkButton.SetUserData(userData);
            }
        }

        /// <summary>
        /// Builds a page-routing check button and keeps the model in RelateIFControl. Unlike the
        /// toggle buttons, it sets no BindingProperties. Buttons with a group name are collected so
        /// InfiniteConnect can attach the shared check handler once every page is built.
        /// </summary>
        private static void GenerateRoutePageButton(JToken jtokenElements, int j)
        {
            IFRoutePageButton ifButton = JsonConvert.DeserializeObject<IFRoutePageButton>(jtokenElements[j].ToString());
            // The file's font size is overridden before anything reads it, so both userData and
            // the button use 9.
            ifButton.MFontSize = 9f;
            AddToIpList(ifButton);
            if (ifButton != null)
            {
                us_checkButton checkButton = new us_checkButton();
                checkButton.RelateBtnType = RelateBtnType.RoutePageButton;
                checkButton.RelateIFControl = ifButton;
                controlList.Add(checkButton);
                checkButton.SetData(ifButton);

                UCheckButton userData = new UCheckButton();
                userData.UTitle = ifButton.Text;
                checkButton.Text = ifButton.Text;
                if (!string.IsNullOrEmpty(ifButton.FgGround))
                {
                    userData.UTextColor = Color.FromHex(ifButton.FgGround);
                    checkButton.TextColor = userData.UTextColor;
                }
                if (!string.IsNullOrEmpty(ifButton.CheckedForeground))
                {
                    userData.CheckedForeground = Color.FromHex(ifButton.CheckedForeground);
                    checkButton.CheckedTextColor = userData.CheckedForeground;
                }
                if (!string.IsNullOrEmpty(ifButton.CheckBackground))
                {
                    userData.CheckedBackground = Color.FromHex(ifButton.CheckBackground);
                    checkButton.CheckedBackground = userData.CheckedBackground;
                }
                if (!string.IsNullOrEmpty(ifButton.BgGround))
                {
                    userData.UBackground = Color.FromHex(ifButton.BgGround);
                    checkButton.MBackground = userData.UBackground;
                }

                userData.UCornerRadius = ifButton.Corner;
                checkButton.Corner = userData.UCornerRadius;

                userData.UBorderColor = string.IsNullOrEmpty(ifButton.BoderColor) ? Color.Transparent : Color.FromHex(ifButton.BoderColor);
                checkButton.BorderColor = userData.UBorderColor;

                userData.UFontSize = ifButton.MFontSize;
                checkButton.FontSize = userData.UFontSize;
                userData.UBorderThickness = new Thickness(ifButton.MBorderSize);
                userData.MWidth = ifButton.MWidth;
                userData.MHeight = ifButton.MHeight;
                checkButton.WidthRequest = ifButton.MWidth;
                checkButton.HeightRequest = ifButton.MHeight;
                checkButton.SetUserData(userData);

                // Only buttons that carry a group name join the mutex list; ungrouped route
                // buttons never get RoutePageBtn_Checked.
                if (!string.IsNullOrEmpty(ifButton.MGroupName))
                {
                    checkButton.GroupName = ifButton.MGroupName;
                    mInfiniteMutexCheckBtns.Add(checkButton);
                }

                // The initial checked state is applied last, after SetUserData has given the
                // button its appearance.
                if (ifButton.MIsChecked)
                {
                    checkButton.IsToggled = true;
                }
            }
        }

        /// <summary>
        /// Builds a text label whose text colour falls back to transparent, and whose background
        /// does too, when the file gives no hex string.
        /// </summary>
        private static void GenerateLabelExt(JToken jtokenElements, int j)
        {
            IFLabel ifLabel = JsonConvert.DeserializeObject<IFLabel>(jtokenElements[j].ToString());
            AddToIpList(ifLabel);
            if (ifLabel != null)
            {
                us_label label = new us_label();
                label.RelateBtnType = RelateBtnType.LabelExt;
                label.RelateIFControl = ifLabel;
                label.SetData(ifLabel);
                controlList.Add(label);

                ULabel userData = new ULabel();
                userData.UTextColor = string.IsNullOrEmpty(ifLabel.FgGround) ? Color.Transparent : Color.FromHex(ifLabel.FgGround);
                userData.UTitle = ifLabel.Text;
                userData.UFontSize = ifLabel.MFontSize;
                userData.UBackground = !string.IsNullOrEmpty(ifLabel.BgGround) ? Color.FromHex(ifLabel.BgGround) : Color.Transparent;
                label.BindData(userData);

                // Two units are added to the stored width, for example MWidth 100 gives a
                // WidthRequest of 102.
                label.WidthRequest = ifLabel.MWidth + 2d;
                label.HeightRequest = ifLabel.MHeight;
            }
        }

        /// <summary>
        /// Builds a label like GenerateLabelExt, but also copies BindingProperties and fixes the
        /// corner radius at 6.
        /// </summary>
        private static void GenerateLevelLabel(JToken jtokenElements, int j)
        {
            IFLevelLabel ifLabel = JsonConvert.DeserializeObject<IFLevelLabel>(jtokenElements[j].ToString());
            AddToIpList(ifLabel);
            if (ifLabel != null)
            {
                us_label label = new us_label();
                label.RelateBtnType = RelateBtnType.LevelLabel;
                label.RelateIFControl = ifLabel;
                label.SetData(ifLabel);
                label.BindingProperties = ifLabel.BindingProperties;
                controlList.Add(label);

                ULabel userData = new ULabel();
                userData.UTextColor = string.IsNullOrEmpty(ifLabel.FgGround) ? Color.Transparent : Color.FromHex(ifLabel.FgGround);
                userData.UTitle = ifLabel.Text;
                userData.UFontSize = ifLabel.MFontSize;
                userData.UCornerRadius = 6f;
                userData.UBackground = !string.IsNullOrEmpty(ifLabel.BgGround) ? Color.FromHex(ifLabel.BgGround) : Color.Transparent;
                label.BindData(userData);

                label.WidthRequest = ifLabel.MWidth + 2d;
                label.HeightRequest = ifLabel.MHeight;
            }
        }

        /// <summary>
        /// Builds a gain text box and copies the file's Min and Max into MinValue and MaxValue
        /// before SetData, so the box receives the range. For example, Min -80 and Max 12 become
        /// MinValue -80 and MaxValue 12.
        /// </summary>
        private static void GenerateTextBoxExt(JToken jtokenElements, int j)
        {
            IFTextBoxExt ifTextBox = JsonConvert.DeserializeObject<IFTextBoxExt>(jtokenElements[j].ToString());
            AddToIpList(ifTextBox);
            if (ifTextBox != null)
            {
                us_gainTextbox textBox = new us_gainTextbox();
                textBox.RelateBtnType = RelateBtnType.TextBoxExt;
                ifTextBox.MinValue = ifTextBox.Min;
                ifTextBox.MaxValue = ifTextBox.Max;
                textBox.SetData(ifTextBox);
                textBox.BindingProperties = ifTextBox.BindingProperties;
                controlList.Add(textBox);

                textBox.WidthRequest = ifTextBox.MWidth;
                textBox.HeightRequest = ifTextBox.MHeight;
                textBox.FontSize = ifTextBox.MFontSize;
                // Missing foreground and background strings fall back to transparent, and the
                // border is always transparent whatever the file holds.
                textBox.TextColor = !string.IsNullOrEmpty(ifTextBox.FgGround) ? Color.FromHex(ifTextBox.FgGround) : Color.Transparent;
                textBox.MBackground = !string.IsNullOrEmpty(ifTextBox.BgGround) ? Color.FromHex(ifTextBox.BgGround) : Color.Transparent;
                textBox.BorderColor = Color.Transparent;
            }
        }
    }
}
