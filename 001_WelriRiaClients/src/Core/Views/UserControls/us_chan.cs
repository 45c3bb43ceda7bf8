/*
 * Shows one channel strip: a one-based channel number, a name label and a gain slider on a
 * background box. Its styling properties reach those child controls through property-changed
 * callbacks. The constructor takes a device IP and, if a message manager is already registered
 * under it, subscribes to that manager's group-data event. When the event fires, the handler reads
 * GroupIndex from the bound Input or Output, chosen by ChanDir, and sets the slider's thumb image
 * on the main thread, so ChanDir and BindingContext should be set before events arrive.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelriRia.Clients.Core.DSPModels;

namespace WelriRia.Clients.Core.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class us_chan : ContentView
    {
        public int ChanDir;  /// 0=Ai,1=AO,2=DI,3=DO
        public System.Net.IPAddress Ip;
        /// <summary>
        /// Key into the shared message-manager dictionary; assigned once in the constructor.
        /// </summary>
        private System.Net.IPAddress DevIp { get; set; }

        /// <summary>
        /// Each change is copied onto the index label, the name label and the slider, so all three
        /// always share one color.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
         propertyName: "TextColor",
         returnType: typeof(Color),
         declaringType: typeof(us_checkButton), defaultValue: Color.FromHex("#33ffffff"),
         propertyChanged: OnTextColorChanged,
         defaultBindingMode: BindingMode.OneWay,
         validateValue: null);

        public static readonly BindableProperty CornerProperty = BindableProperty.Create(
             propertyName: "Corner",
             returnType: typeof(float),
             declaringType: typeof(us_checkButton), defaultValue: 0f,
             propertyChanged: OnCornerValueChanged,
             defaultBindingMode: BindingMode.OneWay,
             validateValue: null);

        public static readonly BindableProperty MBackgroundProperty = BindableProperty.Create(
                   propertyName: "MBackground",
                   returnType: typeof(Color),
                   declaringType: typeof(us_checkButton), defaultValue: Color.Transparent,
                   propertyChanged: OnMBackgroundChanged,
                   defaultBindingMode: BindingMode.OneWay,
                   validateValue: null);
        /// <summary>
        /// Zero-based; the label shows the value plus one.
        /// </summary>
        public static readonly BindableProperty ChanIndexProperty = BindableProperty.Create(
                   propertyName: "ChanIndex",
                   returnType: typeof(int),
                   declaringType: typeof(us_checkButton), defaultValue: 0,
                   propertyChanged: OnChanIndexChanged,
                   defaultBindingMode: BindingMode.OneWay,
                   validateValue: null);

        public float Corner
        {
            get { return (float)GetValue(CornerProperty); }
            set { SetValue(CornerProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
        public Color MBackground
        {
            get { return (Color)GetValue(MBackgroundProperty); }
            set { SetValue(MBackgroundProperty, value); }
        }

        public int ChanIndex
        {
            get { return (int)GetValue(ChanIndexProperty); }
            set { SetValue(ChanIndexProperty, value); }
        }

        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_chan chan = (us_chan)bindable;

            if (newValue != null)
            {
                chan.label_chanIndex.TextColor = (Color)newValue;
                chan.label_chanName.TextColor = (Color)newValue;
                chan.slider_gain.TextColor = (Color)newValue;
            }
        }

        private static void OnChanIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_chan chan = (us_chan)bindable;

            if (newValue != null)
            {
                // Parses through ToString, so any boxed integer works; for example 0 shows "1" and
                // 7 shows "8".
                var chanIndex = int.Parse(newValue.ToString());
                chan.label_chanIndex.Text = (chanIndex + 1).ToString();
            }
        }

        private static void OnMBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_chan chan = (us_chan)bindable;

            if (newValue != null)
            {
                chan.boxview_background.BackgroundColor = (Color)newValue;
            }
        }

        private static void OnCornerValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            us_chan chan = (us_chan)bindable;

            if (newValue != null)
            {
                // The float is turned into a double by text round-trip and applied to all four
                // corners; for example 4f gives a radius of 4.
                chan.boxview_background.CornerRadius = new CornerRadius(double.Parse(newValue.ToString()));
            }
        }


        public us_chan(System.Net.IPAddress iPAddr)
        {
            InitializeComponent();
            DevIp = iPAddr;
            // The subscription is made only if the manager exists at construction time; a manager
            // added later for this IP never reaches this control.
            if (NetHelper.HelperCollection.DicMsgManager.ContainsKey(DevIp))
            {
                NetHelper.HelperCollection.DicMsgManager[DevIp].GroupDataSetted += this.Us_chan_GroupDataSetted;
            }
        }

        /// <summary>
        /// The event may arrive off the UI thread, so every image change below is posted to the
        /// main thread.
        /// </summary>
        private void Us_chan_GroupDataSetted(object sender, NetHelper.NetEventArgs e)
        {
            // ChanDir 2 expects an Input as BindingContext; any other context type makes the
            // handler return without change.
            if (ChanDir == 2)
            {
                Input dt = base.BindingContext as Input;
                if (dt == null)
                    return;
                if (dt.GroupIndex >= 0)
                {
                    // The group index wraps every 16 entries; for example GroupIndex 18 gives 18 %
                    // 16 = 2, the third image.
                    this.Dispatcher.BeginInvokeOnMainThread(() => { slider_gain.ImageSource = Core.Utils.ThumbImg.ListGroupImg[dt.GroupIndex % 16]; });
                }
                else
                {
                    // A negative GroupIndex, meaning no group, selects the last image in the list.
                    this.Dispatcher.BeginInvokeOnMainThread(() => { slider_gain.ImageSource = Core.Utils.ThumbImg.ListGroupImg[Core.Utils.ThumbImg.ListGroupImg.Count - 1]; });
                }
            }
            // Checked separately from the branch above; ChanDir 0 and 1 match neither branch, so
            // the handler does nothing for them.
            if (ChanDir == 3)
            {
                // ChanDir 3 expects an Output as BindingContext and uses the same image rules as
                // the Input branch.
                Output dt = base.BindingContext as Output;
                if (dt == null)
                    return;
                if (dt.GroupIndex >= 0)
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() => { slider_gain.ImageSource = Core.Utils.ThumbImg.ListGroupImg[dt.GroupIndex % 16]; });
                }
                else
                {
                    this.Dispatcher.BeginInvokeOnMainThread(() => { slider_gain.ImageSource = Core.Utils.ThumbImg.ListGroupImg[Core.Utils.ThumbImg.ListGroupImg.Count - 1]; });
                }
            }
        }
    }
}
