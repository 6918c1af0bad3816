// Stand-in for the Jcl.Util type converters (outside code that can't be had here): EnumDescConverter and
// HexTypeConverter<T>, with only what the project file property grid uses.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Jcl.Util
{
    /// <summary>
    /// Shows the [Description] texts of an enum's members in a property grid and reads them back.
    /// </summary>
    public class EnumDescConverter : EnumConverter
    {
        public EnumDescConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && EnumType.IsInstanceOfType(value))
            {
                FieldInfo field = EnumType.GetField(value.ToString());
                var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (description != null)
                    return description.Description;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                    if (description != null && description.Description == (string)value)
                        return field.GetValue(null);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Shows a number as hexadecimal ("0x8010") and reads it back with or without a "0x" or "$"
    /// prefix.
    /// </summary>
    public class HexTypeConverter<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);
            else if (text.StartsWith("$"))
                text = text.Substring(1);
            long number = long.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            return Convert.ChangeType(number, typeof(T), CultureInfo.InvariantCulture);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
                return "0x" + Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString("X");
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
