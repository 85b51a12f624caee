/*
 * Maps a string back to an enum member by reflecting over the enum's fields, matching either a
 * DescriptionAttribute text or the field name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelreLin.DIAStudio.UIFramework.Globalization
{
    /// <summary>
    /// 扩展方法
    /// </summary>
    public static class ExtensionMethod
    {
        /// <summary>
        /// 根据描述返回枚举值
        /// 用法示例：
        /// 示例1：如果是特性默认标记则返回第一个枚举 比如：ExceptionLevel.Error == ExtensionMethod.GetValueFromDescription<ExceptionLevel>("Error"))//true
        /// 示例2：如果是特性指定标签则返回第一个枚举 比如：ExceptionLevel.System == ExtensionMethod.GetValueFromDescription<ExceptionLevel>("System"))//true
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="description">描述</param>
        /// <returns>返回枚举值</returns>
        public static T GetValueFromDescription<T>(string description) where T : struct, IComparable, IConvertible, IFormattable
        {
            // The generic constraints still admit non-enum structs such as int, so this runtime
            // check rejects them.
            if (!typeof(T).IsEnum)
                throw new ArgumentException("T must be an enumerated type");

            foreach (FieldInfo field in typeof(T).GetFields())
            {
                Attribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                // A field with a Description matches only that text, not its own name; a field
                // without one matches by name. Both comparisons are case-sensitive.
                if (attribute is DescriptionAttribute descriptionAttribute)
                {
                    if (descriptionAttribute.Description == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            // No match yields default(T), the enum's zero value, even if no member is defined as
            // zero.
            return default;
        }
    }
}
