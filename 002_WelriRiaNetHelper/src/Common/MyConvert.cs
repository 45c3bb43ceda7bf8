using System.Globalization;

namespace WelriRia.Common
{
    public class MyConvert
    {
        /// <summary>
        /// True when bit number bit (0 = lowest) of value is set.
        /// </summary>
        public static bool UintGetBitValue(uint value, int bit)
        {
            return ((value >> bit) & 1) == 1;
        }

        /// <summary>
        /// Converts a parameter value as it comes from JSON, text or another number type: null
        /// gives default(T); enums from their number or name; bool from 0/1, "0"/"1" or
        /// "true"/"false"; numbers from numbers or invariant-culture text.
        /// </summary>
        public static T ConvertTo<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T same)
            {
                return same;
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
            }
            object result;
            if (type.IsEnum)
            {
                result = text != null ? Enum.Parse(type, text, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (type == typeof(bool))
            {
                if (text == null)
                    result = Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
                else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                    result = number != 0;
                else
                    result = bool.Parse(text);
            }
            else if (type == typeof(string))
            {
                result = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (text != null && type != typeof(char))
            {
                // "12.5" for an int goes through double, so text numbers round like numbers do
                result = Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            else
            {
                result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return (T)result;
        }
    }
}
