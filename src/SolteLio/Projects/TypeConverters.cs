using System;
using System.ComponentModel;

namespace Jcl.Util
{
    /// <summary>
    /// Shows the [Description] texts of an enum's members in a property grid.
    /// </summary>
    public class EnumDescConverter : EnumConverter
    {
        public EnumDescConverter(Type type)
            : base(type)
        {
        }
    }

    /// <summary>
    /// Shows and parses a number as hexadecimal.
    /// </summary>
    public class HexTypeConverter<T> : TypeConverter
    {
    }
}
