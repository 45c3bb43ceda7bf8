/*
 * Builds the app's resources in code: colors, converters, per-platform fonts and sizes, and
 * styles, where keyed base styles back matching implicit ones; the filled dictionary becomes
 * Resources last.
 */
using System;
using System.Collections.Generic;

using WelriRia.Clients.Core.Controls;
using WelriRia.Clients.Core.Converters;
using WelriRia.Clients.Core.Resources;
using WelriRia.Clients.Core.Views.UserControls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients
{
    public partial class App : Application
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            resources.Add("AccentColor", Color.FromRgb(188, 76, 27));
            resources.Add("BackgroundColor", Color.FromRgb(33, 44, 55));
            resources.Add("BlackColor", Color.FromRgb(0, 0, 0));
            resources.Add("BlackTextColor", Color.FromRgb(37, 55, 72));
            resources.Add("BlueColor", Color.FromRgb(0, 114, 198));
            resources.Add("GreenColor", Color.FromRgb(54, 143, 148));
            resources.Add("OrangeColor", Color.FromRgb(188, 76, 27));
            resources.Add("LightOrangeColor", Color.FromRgb(216, 126, 86));
            var whiteColor = Color.FromRgb(255, 255, 255);
            resources.Add("WhiteColor", whiteColor);
            resources.Add("ValidationErrorColor", Color.FromRgb(255, 32, 79));
            resources.Add("DarkGrayColor", Color.FromRgb(173, 173, 173));
            resources.Add("GrayColor", Color.FromRgb(246, 241, 233));

            resources.Add("MenuItemTypeConverter", new MenuItemTypeConverter());
            resources.Add("NotificationTypeToIconConverter", new NotificationTypeToIconConverter());
            resources.Add("NotificationTypeToTitleConverter", new NotificationTypeToTitleConverter());

            var poppinsBold = ForPlatforms("Poppins-Bold", "Poppins-Bold.ttf#Poppins", "/Assets/Fonts/Poppins-Bold.ttf#Poppins");
            var poppinsLight = ForPlatforms("Poppins-Light", "Poppins-Light.ttf#Poppins", "/Assets/Fonts/Poppins-Light.ttf#Poppins");
            var poppinsMedium = ForPlatforms("Poppins-Medium", "Poppins-Medium.ttf#Poppins", "/Assets/Fonts/Poppins-Medium.ttf#Poppins");
            var poppinsRegular = ForPlatforms("Poppins-Regular", "Poppins-Regular.ttf#Poppins", "/Assets/Fonts/Poppins-Regular.ttf#Poppins");
            var poppinsSemiBold = ForPlatforms("Poppins-SemiBold", "Poppins-SemiBold.ttf#Poppins", "/Assets/Fonts/Poppins-SemiBold.ttf#Poppins");
            var firaSansBold = ForPlatforms("FiraSans-Bold", "FiraSans-Bold.ttf#Fira Sans", "/Assets/Fonts/FiraSans-Bold.ttf#Fira Sans");
            var firaSansSemiBold = ForPlatforms("FiraSans-SemiBold", "FiraSans-SemiBold.ttf#Fira Sans", "/Assets/Fonts/FiraSans-SemiBold.ttf#Fira Sans");
            var firaSansRegular = ForPlatforms("FiraSans-Regular", "FiraSans-Regular.ttf#Fira Sans", "/Assets/Fonts/FiraSans-Regular.ttf#Fira Sans");
            resources.Add("PoppinsBold", poppinsBold);
            resources.Add("PoppinsLight", poppinsLight);
            resources.Add("PoppinsMedium", poppinsMedium);
            resources.Add("PoppinsRegular", poppinsRegular);
            resources.Add("PoppinsSemiBold", poppinsSemiBold);
            resources.Add("FiraSansBold", firaSansBold);
            resources.Add("FiraSansSemiBold", firaSansSemiBold);
            resources.Add("FiraSansRegular", firaSansRegular);

            var midMediumSize = ForPlatforms(12d, 14d, 14d);
            var largeSize = ForPlatforms(16d, 18d, 18d);
            resources.Add("LittleSize", ForPlatforms(11d, 12d, 12d));
            resources.Add("MidMediumSize", midMediumSize);
            resources.Add("MediumSize", ForPlatforms(14d, 16d, 16d));
            resources.Add("LargeSize", largeSize);
            resources.Add("LargerSize", ForPlatforms(18d, 20d, 20d));
            resources.Add("BigSize", ForPlatforms(20d, 24d, 24d));
            resources.Add("ExtraBigSize", ForPlatforms(24d, 32d, 32d));
            resources.Add("HugeSize", ForPlatforms(32d, 48d, 48d));

            var baseLabelStyle = new Style(typeof(Label));
            resources.Add("BaseLabelStyle", baseLabelStyle);
            resources.Add(new Style(typeof(Label)) { BasedOn = baseLabelStyle });
            resources.Add("PoppinsBoldLabelStyle", CreateFontLabelStyle(baseLabelStyle, poppinsBold));
            resources.Add("PoppinsLightLabelStyle", CreateFontLabelStyle(baseLabelStyle, poppinsLight));
            resources.Add("PoppinsMediumLabelStyle", CreateFontLabelStyle(baseLabelStyle, poppinsMedium));
            resources.Add("PoppinsRegularLabelStyle", CreateFontLabelStyle(baseLabelStyle, poppinsRegular));
            resources.Add("PoppinsSemiBoldLabelStyle", CreateFontLabelStyle(baseLabelStyle, poppinsSemiBold));
            resources.Add("FiraSansBoldLabelStyle", CreateFontLabelStyle(baseLabelStyle, firaSansBold));
            resources.Add("FiraSansSemiBoldLabelStyle", CreateFontLabelStyle(baseLabelStyle, firaSansSemiBold));
            resources.Add("FiraSansRegularLabelStyle", CreateFontLabelStyle(baseLabelStyle, firaSansRegular));

            var focusedTrigger = new Trigger(typeof(Entry)) { Property = VisualElement.IsFocusedProperty, Value = true };
            focusedTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
            var baseEntryStyle = new Style(typeof(ExtendedEntry));
            baseEntryStyle.Triggers.Add(focusedTrigger);
            baseEntryStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = (string)poppinsRegular });
            baseEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            baseEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = whiteColor });
            baseEntryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = whiteColor });
            baseEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d });
            baseEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = (double)largeSize });
            baseEntryStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            baseEntryStyle.Setters.Add(new Setter { Property = Entry.FontAttributesProperty, Value = FontAttributes.Bold });
            baseEntryStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.6 });
            resources.Add("BaseEntryStyle", baseEntryStyle);
            resources.Add(new Style(typeof(ExtendedEntry)) { BasedOn = baseEntryStyle });

            var baseButtonStyle = new Style(typeof(Button));
            baseButtonStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 0 });
            baseButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 73d });
            baseButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            baseButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = (double)midMediumSize });
            baseButtonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = (string)poppinsSemiBold });
            resources.Add("BaseButtonStyle", baseButtonStyle);
            resources.Add(new Style(typeof(Button)) { BasedOn = baseButtonStyle });

            var buttonFrameStyle = new Style(typeof(ButtonFrame));
            buttonFrameStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0d) });
            resources.Add(buttonFrameStyle);

            var activityIndicatorWidth = new OnPlatform<double>();
            activityIndicatorWidth.Platforms.Add(new On { Platform = new List<string> { "Android", "iOS" }, Value = 100d });
            activityIndicatorWidth.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = 300d });
            var activityIndicatorStyle = new Style(typeof(ActivityIndicator));
            activityIndicatorStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            activityIndicatorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            activityIndicatorStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = activityIndicatorWidth });
            resources.Add(activityIndicatorStyle);

            var baseBindViewStyle = new Style(typeof(BindView));
            baseBindViewStyle.Setters.Add(new Setter { Property = TemplatedView.ControlTemplateProperty, Value = CreateBgImgTemplate() });
            resources.Add("BaseBindViewStyle", baseBindViewStyle);

            var bindViewTypes = new[]
            {
                typeof(us_button),
                typeof(us_label),
                typeof(us_checkButton),
                typeof(us_border),
                typeof(us_cOpenChan),
                typeof(us_sliderWithMark),
                typeof(us_gainTextbox),
                typeof(us_userDeviceStatus),
                typeof(us_mixerGain),
                typeof(us_skipPage),
                typeof(BindView),
            };
            foreach (Type bindViewType in bindViewTypes)
            {
                resources.Add(new Style(bindViewType) { BasedOn = baseBindViewStyle });
            }

            Resources = resources;
        }

        private static Style CreateFontLabelStyle(Style basedOn, string fontFamily)
        {
            var style = new Style(typeof(Label)) { BasedOn = basedOn };
            style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = fontFamily });
            return style;
        }

#pragma warning disable CS0618
        /// <summary>
        /// Arguments run iOS, Android, WinPhone, so ForPlatforms(12d, 14d, 14d) gives 12 on iOS and
        /// 14 on Android and WinPhone.
        /// </summary>
        private static OnPlatform<T> ForPlatforms<T>(T ios, T android, T winPhone)
        {
            return new OnPlatform<T> { iOS = ios, Android = android, WinPhone = winPhone };
        }
#pragma warning restore CS0618
    }
}
