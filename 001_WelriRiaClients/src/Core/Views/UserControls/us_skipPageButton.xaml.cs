/*
 * A toggle button built from three child views defined in XAML: a main button, a background box
 * behind it and a gradient highlight laid over the top. The bindable properties keep these views
 * in step. Most change callbacks copy the new value straight onto a child view, while TextColor
 * and MBackground instead re-run displayBtnStatus so the current toggle state picks the normal or
 * checked colors. A click flips IsToggled, whose callback repaints the control and raises Checked
 * when it turns on. The highlight is redrawn by bindGradientData from the shared _startColor and
 * Corner, through bindings that setBinding creates once in the constructor.
 */
using System;
using WelriRia.Clients.Core.Controls;
using WelriRia.Clients.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_skipPageButton : BindView
    {
        #region 外部属性
        // 默认状态下的起始颜色
        private string _startColorHexNormal = "#66ffffff";
        // 点击时的颜色
        private string _startColorHexPressed = "#55313131";
        // 起始颜色
        private Color _startColor;

        /// <summary>
        /// Defaults to white. A change repaints through displayBtnStatus, which uses this color
        /// only while the control is untoggled.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(us_skipPageButton),
            defaultValue: Color.White,
            propertyChanged: OnTextColorChanged);

        /// <summary>
        /// Until a value is set, the button shows the default text "CheckedButton".
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: "Text",
            returnType: typeof(String),
            declaringType: typeof(us_skipPageButton),
            defaultValue: "CheckedButton",
            propertyChanged: OnTextChanged);

        /// <summary>
        /// Read only when displayBtnStatus runs for the toggled state, because its change callback
        /// does nothing.
        /// </summary>
        public static readonly BindableProperty CheckedTextColorProperty = BindableProperty.Create(
            propertyName: "CheckedTextColor",
            returnType: typeof(Color),
            declaringType: typeof(us_skipPageButton),
            defaultValue: Color.White,
            propertyChanged: OnCheckedTextColorChanged);

        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(
            propertyName: "MBackground",
            returnType: typeof(Color),
            declaringType: typeof(us_skipPageButton),
            defaultValue: Color.Transparent,
            propertyChanged: OnMBackgroundChanged);

        /// <summary>
        /// Like CheckedTextColor, this is applied only when displayBtnStatus next runs with the
        /// toggled state.
        /// </summary>
        public static readonly BindableProperty CheckedBackgroundProperty = BindableProperty.Create(
            propertyName: "CheckedBackground",
            returnType: typeof(Color),
            declaringType: typeof(us_skipPageButton),
            defaultValue: Color.Red,
            propertyChanged: OnCheckedBackgroundChanged);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
           propertyName: "BorderColor",
           returnType: typeof(Color),
           declaringType: typeof(us_skipPageButton),
           defaultValue: Color.Black,
           propertyChanged: OnBorderColorChanged);

        /// <summary>
        /// One radius feeds the main button, the background box and the gradient's top corners.
        /// </summary>
        public static readonly BindableProperty CornerProperty = BindableProperty.Create(
            propertyName: "Corner",
            returnType: typeof(float),
            declaringType: typeof(us_skipPageButton),
            defaultValue: 0f,
            propertyChanged: OnCornerValueChanged);

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(
            propertyName: "BorderWidth",
            returnType: typeof(float),
            declaringType: typeof(us_skipPageButton),
            defaultValue: 0f,
            propertyChanged: OnBorderWidthValueChanged);

        /// <summary>
        /// Holds the toggle state. Its callback repaints the control and may raise Checked.
        /// </summary>
        public static BindableProperty IsToggledProperty = BindableProperty.Create(
            "IsToggled",
            typeof(bool),
            typeof(us_skipPageButton),
            false,
            propertyChanged: OnIsToggledChanged);

        /// <summary>
        /// Starts at 1. Values are forwarded to btn_main only when they change.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
           propertyName: nameof(FontSize),
           returnType: typeof(double),
           declaringType: typeof(us_skipPageButton),
           defaultValue: (double)1,
           defaultBindingMode: BindingMode.OneWay,
           propertyChanged: OnFontSizeChanged);

        public static readonly BindableProperty FontAttrProperty = BindableProperty.Create(
          propertyName: nameof(FontAttr),
          returnType: typeof(FontAttributes),
          declaringType: typeof(us_skipPageButton),
          defaultValue: FontAttributes.None,
          defaultBindingMode: BindingMode.OneWay,
          propertyChanged: OnFontAttrChanged);

        /// <summary>
        /// Raised with this control as the argument each time IsToggled changes to true, whether by
        /// a click or by code. Turning it off raises nothing.
        /// </summary>
        public event Action<us_skipPageButton> Checked;

        #region 属性

        #region 文本

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        #endregion

        #region 文本大小
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        #endregion

        #region 文本属性
        public FontAttributes FontAttr
        {
            get => (FontAttributes)GetValue(FontAttrProperty);
            set => SetValue(FontAttrProperty, value);
        }
        #endregion

        #region 值
        public Boolean IsToggled
        {
            get { return (Boolean)GetValue(IsToggledProperty); }
            set
            {
                SetValue(IsToggledProperty, value);
            }
        }
        #endregion

        #region 圆角大小
        public float Corner
        {
            get => (float)GetValue(CornerProperty);
            set => SetValue(CornerProperty, value);
        }
        #endregion

        #region 边框大小
        public float BorderWidth
        {
            get => (float)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
        #endregion

        #region 普通状态下文本色
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        #endregion

        #region 选中状态下文本色
        public Color CheckedTextColor
        {
            get => (Color)GetValue(CheckedTextColorProperty);
            set => SetValue(CheckedTextColorProperty, value);
        }
        #endregion

        #region 普通状态下背景色
        public Color MBackground
        {
            get => (Color)GetValue(MBackgroundProperty);
            set => SetValue(MBackgroundProperty, value);
        }
        #endregion

        #region 选中状态下背景色
        public Color CheckedBackground
        {
            get => (Color)GetValue(CheckedBackgroundProperty);
            set => SetValue(CheckedBackgroundProperty, value);
        }
        #endregion

        #region 边框颜色
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        #endregion
        #endregion

        /// <summary>
        /// Copies the border color to btn_main. It does not trigger a repaint of the toggle state.
        /// </summary>
        private static void OnBorderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            button.btn_main.BorderColor = (Color)newValue;
        }
        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            button.btn_main.Text = (string)newValue;
        }

        /// <summary>
        /// With Corner 8 and BorderWidth 2, btn_main gets radius 10 and the background box gets
        /// radius 8, so the outer curve is larger by the width of the border the box is inset by.
        /// </summary>
        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            var radius = new CornerRadius((float)newValue);
            button.btn_main.CornerRadius = (int)(radius.TopLeft + button.BorderWidth);
            // Corner is written back as a whole number. A value of 4.5 becomes 4, which runs this
            // callback once more with 4. That second write equals the stored value, so no further
            // change is raised.
            button.Corner = (int)(radius.BottomLeft);
            button.boxview_background.CornerRadius = (int)radius.TopLeft;
        }

        /// <summary>
        /// Repaints with the current toggle state instead of writing the color directly, so a
        /// toggled control keeps CheckedTextColor.
        /// </summary>
        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            button.displayBtnStatus(button.IsToggled);
        }
        private static void OnCheckedTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        { }
        private static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            button.displayBtnStatus(button.IsToggled);
        }
        private static void OnCheckedBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        { }
        /// <summary>
        /// The boxed float is turned into a double through its string form. The highlight is inset
        /// by the border width on the left, top and right but keeps a bottom margin of 0, and the
        /// background box is inset on all sides.
        /// </summary>
        private static void OnBorderWidthValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            var distance = Double.Parse(newValue.ToString());
            button.gradientView_highlight.Margin = new Thickness(distance, distance, distance, 0);
            button.boxview_background.Margin = distance;
        }

        private static void OnFontAttrChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            button.btn_main.FontAttributes = (FontAttributes)newValue;
        }

        private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;
            var button = (us_skipPageButton)bindable;
            button.btn_main.FontSize = (double)newValue;
        }

        /// <summary>
        /// The bindable property raises this only when the value really changes, so setting
        /// IsToggled to its current value neither repaints nor raises Checked.
        /// </summary>
        private static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (us_skipPageButton)bindable;
            if (newValue != null)
            {
                var value = (Boolean)newValue;
                button.displayBtnStatus(value);
                if (value)
                {
                    button.Checked?.Invoke(button);
                }
            }
        }
        #endregion
        #region 内部属性

        // 用户数据
        private USkipButton _userSkipButton;

        #endregion
        #region 数据设置

        /// <summary>
        /// 子类操作方法。SetUserData 需要携带数据之类操作的话，调用该方法
        /// </summary>
        /// <param name="userData">数据</param>
        public void SetUserData(USkipButton userData)
        {
            // The record is kept so setUI can read it. A null record is stored, but nothing is
            // applied.
            _userSkipButton = userData;
            setUI();
        }

        /// <summary>
        /// 设置ui
        /// </summary>
        private void setUI()
        {
            if (_userSkipButton != null)
            {
                // Only the left edge of UBorderThickness sets the button's border width and the
                // background margin.
                btn_main.BorderWidth = _userSkipButton.UBorderThickness.Left;
                // Assigning MBackground, when it changes, runs displayBtnStatus for the current
                // toggle state. The later lines then overwrite the text color and box color it set
                // with the record's own values.
                MBackground = _userSkipButton.UBackground;
                CheckedBackground = _userSkipButton.CheckedBackground;
                btn_main.FontSize = _userSkipButton.UFontSize;
                btn_main.FontAttributes = _userSkipButton.UFontAttr;
                btn_main.Text = _userSkipButton.UTitle;
                btn_main.TextColor = _userSkipButton.UTextColor;
                // Uses the same arithmetic as OnCornerValueChanged: with UCornerRadius 6 and a
                // left thickness of 2, the button radius is 8 and the box radius stays 6.
                btn_main.CornerRadius = (int)(_userSkipButton.UCornerRadius + btn_main.BorderWidth);

                boxview_background.BackgroundColor = _userSkipButton.UBackground;
                boxview_background.CornerRadius = (int)_userSkipButton.UCornerRadius;
                boxview_background.Margin = _userSkipButton.UBorderThickness.Left;

                // The highlight takes the left, top and right thickness separately, with no bottom
                // margin.
                gradientView_highlight.Margin = new Thickness(_userSkipButton.UBorderThickness.Left, _userSkipButton.UBorderThickness.Top, _userSkipButton.UBorderThickness.Right, 0);
                // When this differs from the stored Corner, OnCornerValueChanged runs and
                // recomputes btn_main's radius from the control's BorderWidth property rather than
                // from the record's thickness.
                Corner = _userSkipButton.UCornerRadius;
                bindGradientData();
            }
        }
        #endregion

        public us_skipPageButton()
        {
            // InitializeComponent must run first, because initData's successors and setBinding
            // touch the child views that it creates from XAML.
            InitializeComponent();
            initData();
            setBinding();
        }

        private void initData()
        {
            // The first gradient, drawn when the control gets a size, uses the normal tint because
            // no toggle has happened yet.
            _startColor = Color.FromHex(_startColorHexNormal);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Layout can report zero sizes before the control is measured. The gradient is rebuilt
            // only once there is a real area to draw.
            if (width > 0 && height > 0)
            {
                bindGradientData();
            }
        }

        #region 逻辑
        /// <summary>
        /// False selects MBackground, TextColor and the normal tint. True selects
        /// CheckedBackground, CheckedTextColor and the pressed tint. The gradient is then rebuilt
        /// so the highlight follows the new tint.
        /// </summary>
        private void displayBtnStatus(Boolean flag)
        {
            if (flag == false)
            {
                _startColor = Color.FromHex(_startColorHexNormal);
                boxview_background.BackgroundColor = MBackground;
                btn_main.TextColor = TextColor;
            }
            else
            {
                _startColor = Color.FromHex(_startColorHexPressed);
                boxview_background.BackgroundColor = CheckedBackground;
                btn_main.TextColor = CheckedTextColor;
            }

            bindGradientData();
        }
        // 绑定渐变数据
        private void bindGradientData()
        {
            // 颜色
            Color[] gradientColors = new Color[2] {
                _startColor,Color.Transparent };
            // 模型
            var gradientModel = new GradientModel()
            {
                GradientColors = gradientColors,
                RoundCorners = true,
                MCornerRadius = new CornerRadius(Corner, Corner, 0, 0),
                Direction = Enum_GradientDir.TopBottom,
                StrokeWidth = 0,
                StrokeColor = Color.Transparent
            };
            // 绑定属性
            gradientView_highlight.BindingContext = gradientModel;
            // Flipping the flag makes its value differ on every call, so a change is always raised
            // even when the new model matches the old one.
            gradientView_highlight.ReDrawed = !gradientView_highlight.ReDrawed;
        }
        #endregion

        /// <summary>
        /// 设置绑定
        /// </summary>
        private void setBinding()
        {
            // These bindings resolve against whatever GradientModel bindGradientData later sets as
            // the binding context. Each name must match a property of that model, or the renderer
            // property stays unset.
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

        //按钮点击事件
        private void btn_main_Clicked(object sender, EventArgs e)
        {
            // Each click inverts the state. Turning it on repaints and raises Checked, and turning
            // it off only repaints.
            IsToggled = !IsToggled;
        }
    }
}
