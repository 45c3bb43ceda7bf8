/*
 * Holds one typed value with a range and change notification. The Value setter clamps the incoming
 * value to Min and Max when a range is in force and rounds floating values to RoundOffset
 * decimals. Only if the result differs from the current value does it record NewValue, raise
 * PropertyChanging, save OldValue, store the value and raise PropertyChanged. The untyped
 * INotifyValue.Value converts objects to TValue and routes them through the same setter.
 * Serialization keeps just the value and its range.
 */
using WelriRia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
namespace WelriRia.Clients.InfiniteModels
{
    [Serializable]
    public class NotifyValue<TValue> : INotifyValue, INotifyPropertyChanged, INotifyPropertyChanging, ICloneable, ISerializable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        private TValue _value;
        public TValue max;
        public TValue min;
        object INotifyValue.Value
        {
            get
            {
                return Value;
            }
            set
            {
                if (!Value.Equals(value))
                {
                    Value = MyConvert.ConvertTo<TValue>(value);
                }

            }
        }
        public TValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Clamping needs a comparable current value, a non-null Max and Max different from
                // Min. Types without a default range keep equal default max and min, so float or
                // double values built with the parameterless constructor are not clamped. E.g. an
                // int with the default 0 to 100 range set to 150 becomes 100.
                if (_value is IComparable && Max != null && !Max.Equals(Min))
                {

                    TValue newValue = MyConvert.ConvertTo<TValue>(value);
                    TValue maxValue = MyConvert.ConvertTo<TValue>(Max);
                    TValue minValue = MyConvert.ConvertTo<TValue>(Min);

                    if (Comparer<TValue>.Default.Compare(newValue, maxValue) > 0)
                        value = maxValue;
                    if (Comparer<object>.Default.Compare(newValue, minValue) < 0)
                        value = minValue;
                }
                // A value equal to the current one after clamping raises no events.
                if (_value == null || !_value.Equals(value))
                {
                    //保留小数点番
                    Type t = typeof(TValue);
                    // Rounding goes through float; e.g. with RoundOffset 1 a value of 2.37 is
                    // stored as 2.4.
                    if ((t == typeof(Double) || t == typeof(float) || t == typeof(Single)) && RoundOffset > 0)
                    {
                        value = MyConvert.ConvertTo<TValue>(Math.Round(System.Convert.ToSingle(System.Convert.ChangeType(value,typeof(float))), RoundOffset));
                    }
                    
                    // NewValue is set before PropertyChanging so handlers can read the incoming
                    // value, and oldValue before _value changes so PropertyChanged handlers can
                    // read the previous one.
                    NewValue = value;
                    if (PropertyChanging != null)
                    {
                        PropertyChanging(this, new PropertyChangingEventArgs("Value"));
                    }
                    oldValue = _value;
                    _value = (TValue)NewValue;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    }
                }
            }
        }
        /// <summary>
        /// Raises PropertyChanged for Value without changing anything, so listeners can be
        /// refreshed.
        /// </summary>
        public void OnPropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
        /// <summary>
        /// Max and Min convert whatever is assigned to TValue, so a range given as another numeric
        /// type ends up typed like the value.
        /// </summary>
        public object Max
        {
            get
            {
                return max;
            }
            set
            {
                max = MyConvert.ConvertTo<TValue>(value);
            }
        }
        public object Min
        {
            get
            {
                return min;
            }
            set
            {
                min = MyConvert.ConvertTo<TValue>(value);
            }
        }
        public TValue newValue;
        public TValue oldValue;

        public object NewValue
        {
            get
            {
                return newValue;
            }
            set
            {
                newValue = MyConvert.ConvertTo<TValue>(value);
            }
        }
        public object OldValue
        {
            get
            {
                return oldValue;
            }
        }


        private int roundOffset = 0;

        public int RoundOffset
        {
            get
            {
                return roundOffset;
            }

            set
            {
                roundOffset = value;
            }
        }

        /// <summary>
        /// 设置增或减
        /// </summary>
        public bool IsSetp { get; set; } = false;
        /// <summary>
        /// Integer types start with the range 0 to 100 and bool with false to true; every other
        /// type keeps default max and min.
        /// </summary>
        public NotifyValue()
        {
            Type t = typeof(TValue);
            if (t == typeof(int) || t == typeof(uint) || t == typeof(ushort) || t == typeof(short))
            {
                max = (TValue)Convert.ChangeType(100, t);
                min = (TValue)Convert.ChangeType(0, t);
            }

            if (t == typeof(bool))
            {
                max = (TValue)Convert.ChangeType(true, t);
                min = (TValue)Convert.ChangeType(false, t);
            }
        }
        /// <summary>
        /// These constructors set fields directly, so an initial value is neither clamped nor
        /// rounded and raises no events.
        /// </summary>
        public NotifyValue(TValue _min, TValue _max, TValue v)
        {
            max = _max;
            min = _min;
            _value = v;
        }
        public NotifyValue(TValue _min, TValue _max)
        {
            max = _max;
            min = _min;
        }

        public NotifyValue(TValue _min, TValue _max, int roundOffset)
        {
            max = _max;
            min = _min;
            RoundOffset = roundOffset;
        }
        public NotifyValue(TValue v)
        {
            Type t = typeof(TValue);
            if (t == typeof(int) || t == typeof(uint) || t == typeof(ushort) || t == typeof(short))
            {
                max = (TValue)Convert.ChangeType(100, t);
                min = (TValue)Convert.ChangeType(0, t);
            }

            if (t == typeof(bool))
            {
                max = (TValue)Convert.ChangeType(true, t);
                min = (TValue)Convert.ChangeType(false, t);
            }
            _value = v;
        }
        /// <summary>
        /// The copy is built with the parameterless constructor and gets its value through the
        /// setter, so it is clamped to the copied range; RoundOffset, IsSetp and event handlers are
        /// not copied.
        /// </summary>
        public object Clone()
        {
            NotifyValue<TValue> copy = new NotifyValue<TValue>();

            copy.min = min;
            copy.max = max;
            copy.newValue = newValue;
            copy.Value = Value;
            // Copied after Value, whose setter overwrites it.
            copy.oldValue = oldValue;
            return copy;
        }


        #region 序列化
        /// <summary>
        /// Only _value, max and min are read back; RoundOffset, newValue and oldValue keep their
        /// defaults after deserialization.
        /// </summary>
        protected NotifyValue(SerializationInfo info, StreamingContext context)
        {
            _value = (TValue)info.GetValue("_value", typeof(TValue));
            max= (TValue)info.GetValue("max", typeof(TValue));
            min= (TValue)info.GetValue("min", typeof(TValue));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_value", _value);
            info.AddValue("max", max);
            info.AddValue("min", min);

        }
        #endregion
    }
}
