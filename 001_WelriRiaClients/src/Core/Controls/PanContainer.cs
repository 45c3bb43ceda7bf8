/*
 * Lets the user drag a single content view with a pan gesture and turns its vertical offset into a
 * fraction, pos, where 0 is the top and 1 is contentMaxY. That fraction is mapped linearly onto
 * the MaxValue to MinValue range. It is then mapped piecewise-linearly through the parallel
 * valueDividedPoints and DividedPoints arrays onto a real value, which is held within
 * MinValueLimit and MaxValueLimit. initData must set contentMaxY before any of this works; it runs
 * on layout and on the first pan if the range is still zero. While dragging, ContentDraged is
 * raised through Throttle at most once per 30 ms window, and when the gesture ends the offsets are
 * stored and ContentDragFinished fires.
 */
using WelriRia.NetHelper;
using System;
using Xamarin.Forms;
using System.Threading;
using System.Timers;
using System.ComponentModel;
using Timer = System.Timers.Timer;

namespace WelriRia.Clients.Core.Controls
{
    public class PanContainer : ContentView
    {
        /// <summary>
        /// Upper end of the linear value range, reached when pos is 0 (content at the top);
        /// defaults to 24 and binds two-way.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            propertyName: nameof(MaxValue),
            returnType: typeof(float),
            declaringType: typeof(PanContainer),
            defaultValue: 24f, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Lower end of the linear value range, reached when pos is 1 (content at contentMaxY);
        /// defaults to -60.
        /// </summary>
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(
            propertyName: nameof(MinValue),
            returnType: typeof(float),
            declaringType: typeof(PanContainer),
            defaultValue: -60f, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Highest real value a drag may produce; a drag past it is pulled back to the position
        /// whose real value equals this limit.
        /// </summary>
        public static readonly BindableProperty MaxValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(MaxValueLimit),
            returnType: typeof(float),
            declaringType: typeof(PanContainer),
            defaultValue: 24f, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Lowest real value a drag may produce; a drag below it is pulled back to the position
        /// whose real value equals this limit.
        /// </summary>
        public static readonly BindableProperty MinValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(MinValueLimit),
            returnType: typeof(float),
            declaringType: typeof(PanContainer),
            defaultValue: -60f, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty GroupMaxValueLimitProperty = BindableProperty.Create(
                    propertyName: nameof(GroupMaxValueLimit),
                    returnType: typeof(float),
                    declaringType: typeof(PanContainer),
                    defaultValue: 24f, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty GroupMinValueLimitProperty = BindableProperty.Create(
            propertyName: nameof(GroupMinValueLimit),
            returnType: typeof(float),
            declaringType: typeof(PanContainer),
            defaultValue: -60f, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Chooses which axes a drag moves: HOR moves only X, VIC moves only Y with clamping, and
        /// any other value, BOTH by default, moves both axes without clamping.
        /// </summary>
        public static readonly BindableProperty DirectionProperty = BindableProperty.Create(
            propertyName: nameof(Direction),
            returnType: typeof(enum_dir),
            declaringType: typeof(PanContainer),
            defaultValue: enum_dir.BOTH,defaultBindingMode:BindingMode.TwoWay);

        //负责的属性
        public float MaxValue
        {
            set { SetValue(MaxValueProperty, value); }
            get { return (float)GetValue(MaxValueProperty); }
        }

        public float MinValue
        {
            set { SetValue(MinValueProperty, value); }
            get { return (float)GetValue(MinValueProperty); }
        }

        public float MaxValueLimit
        {
            set { SetValue(MaxValueLimitProperty, value); }
            get { return (float)GetValue(MaxValueLimitProperty); }
        }

        public float MinValueLimit
        {
            set { SetValue(MinValueLimitProperty, value); }
            get { return (float)GetValue(MinValueLimitProperty); }
        }

        //负责的属性
        public float GroupMaxValueLimit
        {
            set { SetValue(GroupMaxValueLimitProperty, value); }
            get { return (float)GetValue(GroupMaxValueLimitProperty); }
        }

        public float GroupMinValueLimit
        {
            set { SetValue(GroupMinValueLimitProperty, value); }
            get { return (float)GetValue(GroupMinValueLimitProperty); }
        }

        /// <summary>
        /// Real values at each break point; they pair by index with valueDividedPoints, and the
        /// setter builds both arrays with the same length.
        /// </summary>
        private double[] dividedPoints;
        /// <summary>
        /// Linear values evenly spaced from MinValue to MaxValue, one per break point.
        /// </summary>
        private double[] valueDividedPoints;
        /// <summary>
        /// Offsets saved when the last gesture ended; each pan adds its TotalX/TotalY to these,
        /// because the totals restart at zero for every gesture.
        /// </summary>
        private double _x;
        private double _y;
        public event EventHandler<NetEventArgs> ContentDraged;
        public event EventHandler<NetEventArgs> ContentDragFinished;
        public double[] DividedPoints
        {
            get => dividedPoints; set
            {
                // Null or arrays shorter than two are ignored and the old points kept. The spacing
                // uses MinValue and MaxValue as they are at assignment, so changing them later
                // does not rebuild valueDividedPoints.
                if (value != null && value.Length >= 2)
                {
                    dividedPoints = value;
                    valueDividedPoints = new double[value.Length];
                    // With the defaults -60 and 24 and eight points, the step is 84 / 7 = 12, so
                    // valueDividedPoints becomes -60, -48, ..., 24.
                    var delValue = (MaxValue - MinValue) / (value.Length - 1);
                    for (var i = 0; i < value.Length; i++)
                    {
                        valueDividedPoints[i] = MinValue + i * delValue;
                    }
                }
            }
        }
        public enum_dir Direction 
        {
            get { return (enum_dir)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty,value);}
        }

        /// <summary>
        /// Sets the vertical offset as a fraction of contentMaxY and updates _y so the next drag
        /// starts from it; equal values are skipped. Before initData runs, contentMaxY is 0, so the
        /// offset stays 0 until initData reapplies pos.
        /// </summary>
        public double Pos
        {
            get => pos;
            set
            {
                if (!pos.Equals(value))
                {
                    pos = value;
                    Content.TranslationY = (value * contentMaxY);
                    _y = Content.TranslationY;
                }
            }
        }
        public PanContainer()
        {
            PanGestureRecognizer pgr = new PanGestureRecognizer();
            pgr.PanUpdated += OnPanUpdated; GestureRecognizers.Add(pgr);
            // These points match the default MinValue and MaxValue, so both arrays hold the same
            // sequence and the real value equals the linear value.
            DividedPoints = new double[] { -60, -48, -36, -24, -12, 0, 12, 24 };
        }
        /// <summary>
        /// Top bound used by the VIC clamp.
        /// </summary>
        private double contentMinY = 0.0;        //定义内容视图的最小Y位置
        private double contentMaxY; 
        /// <summary>
        /// Computes how far the content can travel inside the container and re-places it from the
        /// stored fraction, so a resize keeps the same relative position.
        /// </summary>
        private void initData() 
        {
            contentMaxY = Height - Content.Bounds.Height;
            Content.TranslationY = pos * contentMaxY;
            _y = Content.TranslationY;
        }
        private double pos { get; set; }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (WidthRequest != width || HeightRequest != height)
            {
                initData();
            }
        }
        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // A zero range means the travel range has not been measured; dividing by it when
            // computing pos would give NaN or infinity.
            if (contentMaxY == 0) {
                initData();
            }
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    switch (Direction)
                    {
                        case enum_dir.HOR:
                            Content.TranslationX = _x + e.TotalX;
                            break;
                        case enum_dir.VIC:
                            // Keeps a vertical-only drag between the top and contentMaxY.
                            var cy = _y + e.TotalY;
                            if (cy > contentMaxY)
                            {
                                cy = contentMaxY;
                            }
                            else if (cy < contentMinY)
                            {
                                cy = contentMinY;
                            }
                            Content.TranslationY = cy;
                            break;
                        default:
                            Content.TranslationX = _x + e.TotalX;
                            Content.TranslationY = _y + e.TotalY;
                            break;
                    }
                    // pos is derived from the Y offset for every direction, including HOR.
                    pos = Content.TranslationY / contentMaxY;
                    // The linear value runs from MaxValue at pos 0 down to MinValue at pos 1: with
                    // defaults, pos 0.5 gives 24 - 0.5 * 84 = -18, and the default break points
                    // leave that at -18.
                    var minLimit = MinValueLimit;
                    var maxLimit = MaxValueLimit;
                    //实时计算当前值
                    var value = calcRealValue(MaxValue - pos * (MaxValue - MinValue));
                    //判断最大边界值
                    if (value > maxLimit)
                    {
                        // Inverts the mapping for the limit: with defaults and MaxValueLimit 12,
                        // RealValueToValue(12) is 12, so pos = (12 - 24) / (-60 - 24), about
                        // 0.143, and the content snaps there. _y is not changed here; it is set
                        // when the gesture completes.
                        pos = (RealValueToValue(maxLimit) - MaxValue) / (MinValue - MaxValue);
                        Content.TranslationY = contentMaxY * pos;
                    }
                    //判断最小边界值
                    else if (value < minLimit)
                    {
                        pos = (RealValueToValue(minLimit) - MaxValue) / (MinValue - MaxValue);
                        Content.TranslationY = contentMaxY * pos;
                    }
                    // The event carries the fraction Pos in obj, not the real value.
                    var netEventArgs = new NetEventArgs();
                    netEventArgs.obj = Pos;
                    // No invoker is passed, so the handler runs on the gesture's thread; calls
                    // made while a window is open are dropped, not queued.
                    Throttle(30,null, (a) => { ContentDraged?.Invoke(Content, a); },netEventArgs);
                    // 马上调用事件
                    //传递事件
                    break;
                // Storing the final offsets lets the next gesture continue from here.
                case GestureStatus.Completed:
                    switch (Direction)
                    {
                        case enum_dir.HOR:
                            _x = Content.TranslationX;
                            break;
                        case enum_dir.VIC:
                            _y = Content.TranslationY;
                            break;
                        default:
                            _x = Content.TranslationX;
                            _y = Content.TranslationY;
                            break;
                    }
                    // Raised with null event args.
                    this.ContentDragFinished?.Invoke(Content, null);
                    break;
            }
        }

        /// <summary>
        /// 根据当前数值计算实际值
        /// </summary>
        /// <param name="valueData"></param>
        /// <returns></returns>
        private double calcRealValue(double valueData)
        {
            // Walks the linear points upward: an exact match returns its real point; otherwise the
            // first larger point interpolates on the segment to its left. Input below the first
            // point is extrapolated along the first segment, because i = 0 is skipped. Input above
            // the last point matches nothing and returns 0.
            for (var i = 0; i < DividedPoints.Length; i++)
            {
                if (valueData == valueDividedPoints[i])
                {
                    return DividedPoints[i];
                }
                else if (valueData < valueDividedPoints[i] && i > 0)
                {
                    // For example, -18 with the default points first falls below index 4 (-12):
                    // -12 - (-12 + 18) * 12 / 12 = -18.
                    return DividedPoints[i] - (valueDividedPoints[i] - valueData) * (DividedPoints[i] - DividedPoints[i - 1]) / (valueDividedPoints[i] - valueDividedPoints[i - 1]);
                }
            }
            return 0;
        }

        /// <summary>
        ///  根据实际值计算数值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double RealValueToValue(double value)
        {
            double _valuedata=double.MaxValue;
            // This is the inverse of calcRealValue. double.MaxValue is returned when no segment
            // matches.
            for (var i = 0; i < DividedPoints.Length; i++)
            {
                // Same walk over the real points; a value below the first point is extrapolated
                // along the first segment.
                if (value == DividedPoints[i])
                {
                     _valuedata = valueDividedPoints[i];
                    break;
                }
                else if (value < DividedPoints[i] && i > 0)
                {
                    _valuedata = valueDividedPoints[i - 1] + (value - DividedPoints[i - 1]) * (valueDividedPoints[i]- valueDividedPoints[i - 1]) / (DividedPoints[i] - DividedPoints[i - 1]);
                    break;
                }
            }
            return _valuedata;
        }
        private Timer _throttleTimer;
        // 节流方式 - 节流的时间
        public void Throttle(int timeMs, ISynchronizeInvoke invoker, Action<NetEventArgs> action,NetEventArgs eventArgs)
        {
            // The lock guards the check and creation of _throttleTimer, so two callers cannot both
            // start a window.
            Monitor.Enter(this);
            bool lockHeld = true ;
            try 
            {
                if (_throttleTimer == null)
                {
                    // With AutoReset false the timer fires once and ends the window after timeMs.
                    _throttleTimer = new Timer(timeMs);
                    _throttleTimer.AutoReset = false;
                    // Clearing the field on Elapsed opens the next window; this handler runs on a
                    // timer thread, not the UI thread.
                    _throttleTimer.Elapsed += (o, e) => {
                        _throttleTimer.Stop();
                        _throttleTimer.Close();
                        _throttleTimer = null;
                    };
                    _throttleTimer.Start();
                    // The lock is released before the action runs, so handlers run outside it.
                    // Setting lockHeld to false stops finally from releasing it a second time.
                    Monitor.Exit(this);
                    lockHeld = false;
                    InvokeAction(action, invoker, eventArgs); // 马上调用，节约资源
                }
            }
            finally
            {
                if (lockHeld) Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Calls the action directly when there is no invoker or the caller is already on the
        /// invoker's thread; otherwise Invoke marshals it and blocks until it returns.
        /// </summary>
        private static void InvokeAction(Action<NetEventArgs> action, ISynchronizeInvoke invoker, NetEventArgs eventArgs)
        {
            if (invoker == null)
            {
                action(eventArgs);
            }
            else
            {
                if (invoker.InvokeRequired)
                {
                    invoker.Invoke(action, new object[] { eventArgs });
                }
                else
                {
                    action(eventArgs);
                }
            }
        }
    }
}
