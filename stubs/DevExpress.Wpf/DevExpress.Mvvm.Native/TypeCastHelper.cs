// Stand-in for DevExpress Mvvm.Native: converts a value to a type where a conversion exists, else gives it back unchanged.
using System;
using System.ComponentModel;

namespace DevExpress.Mvvm.Native
{
    public static class TypeCastHelper
    {
        public static object TryCast(object value, Type targetType)
        {
            if (value == null || targetType == null || targetType.IsInstanceOfType(value)) return value;
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            try
            {
                if (type == typeof(string)) return value.ToString();
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum) return Convert.ChangeType(value, type);
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter.CanConvertFrom(value.GetType())) return converter.ConvertFrom(value);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is NotSupportedException)
            {
            }
            return value;
        }
    }
}
