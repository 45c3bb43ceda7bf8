/*
 * IsBase64 accepts only trimmed text whose length is a multiple of four and that decodes.
 * DeepClone walks an object graph by reflection, and a map from each original to its copy keeps
 * shared references and cycles pointing at a single copy. Values that need no copy are returned as
 * they are, and delegates become null. Arrays are cloned and then each element is replaced by its
 * own clone. Other objects are memberwise-cloned, and then every instance field, up through the
 * base classes, is replaced by the clone of its value.
 */
using System.Reflection;

namespace WelriRia.Common
{
    public class Lib
    {
        /// <summary>
        /// True for non-empty Base64 text (surrounding white space allowed).
        /// </summary>
        public static bool IsBase64(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            text = text.Trim();
            // A length of length / 4 * 3 is the most bytes the text can decode to; for example, 8
            // characters give room for 6 bytes.
            return text.Length % 4 == 0 && Convert.TryFromBase64String(text, new byte[text.Length / 4 * 3], out _);
        }

        /// <summary>
        /// A copy of obj and of everything it references, field by field (shared references and
        /// cycles stay shared within the copy). Event subscribers are not copied.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            // Identity comparison keeps objects that override Equals from sharing one copy.
            return (T)cloneObject(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static readonly MethodInfo _memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object cloneObject(object obj, Dictionary<object, object> copies)
        {
            // Returning null here is what drops event subscribers and any other delegate fields.
            if (obj == null || obj is Delegate)
            {
                return null;
            }
            Type type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || obj is string || obj is decimal || obj is MemberInfo)
            {
                return obj;
            }
            // An object already met, for example through a cycle, gets the copy made earlier.
            if (copies.TryGetValue(obj, out object done))
            {
                return done;
            }
            if (obj is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                // The copy is registered before the elements are visited, so an element that
                // refers back to the array gets this copy.
                copies[obj] = arrayCopy;
                int[] index = new int[array.Rank];
                for (int n = 0; n < array.Length; n++)
                {
                    int rest = n;
                    for (int d = array.Rank - 1; d >= 0; d--)
                    {
                        // Turns the flat position n into one index per dimension, with the last
                        // dimension varying fastest. For a 2×3 array with zero lower bounds, n = 4
                        // gives index[1] = 1, rest = 1, then index[0] = 1, which is [1,1].
                        index[d] = array.GetLowerBound(d) + rest % array.GetLength(d);
                        rest /= array.GetLength(d);
                    }
                    arrayCopy.SetValue(cloneObject(array.GetValue(index), copies), index);
                }
                return arrayCopy;
            }
            object copy = _memberwiseClone.Invoke(obj, null);
            copies[obj] = copy;
            for (Type t = type; t != null; t = t.BaseType)
            {
                // DeclaredOnly is used at each level of the base chain because private fields of
                // base classes are not returned for the derived type.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, cloneObject(field.GetValue(obj), copies));
                }
            }
            return copy;
        }
    }
}
