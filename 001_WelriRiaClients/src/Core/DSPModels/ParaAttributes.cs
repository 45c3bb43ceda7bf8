using System;

namespace WelriRia.Extensions
{
    /// <summary>
    /// Display name of a parameter code.
    /// </summary>
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    /// <summary>
    /// Default value of a parameter code, boxed as the type the parameter is stored in.
    /// </summary>
    public class DefaultValueAttribute : Attribute
    {
        public DefaultValueAttribute(object value, Type type)
        {
            Value = value;
            Type = type;
        }

        public object Value { get; }

        public Type Type { get; }
    }
}
