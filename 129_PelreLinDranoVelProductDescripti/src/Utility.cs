using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile.Models;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Helpers shared by the description file models, readers and writers.
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// The next free id of a DB list: one above the largest, 0 for an empty list.
        /// </summary>
        public static int GetNextUniqueId(IEnumerable<IDbDataModel> list)
        {
            return list.Any() ? list.Max(x => x.UniqueId) + 1 : 0;
        }

        /// <summary>
        /// Reads the property name and its _CHT and _CHS variants of model, by language.
        /// </summary>
        public static Dictionary<LanguageType, string> GetMultiLangDict(this object model, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var type = model.GetType();
            return new Dictionary<LanguageType, string>
            {
                { LanguageType.EN_US, type.GetProperty(name, flags)?.GetValue(model) as string },
                { LanguageType.ZH_TW, type.GetProperty(name + "_CHT", flags)?.GetValue(model) as string },
                { LanguageType.ZH_CN, type.GetProperty(name + "_CHS", flags)?.GetValue(model) as string },
            };
        }

        /// <summary>
        /// Parameter numbers from text such as "1-3|7", which gives 1, 2, 3 and 7.
        /// </summary>
        public static List<int> GetParamNoList(string paramNo)
        {
            var list = new List<int>();
            if (string.IsNullOrWhiteSpace(paramNo))
            {
                return list;
            }
            foreach (var range in paramNo.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var bounds = range.Split('-');
                int start = TypeHelper.ConvertToInt(bounds.First());
                int end = TypeHelper.ConvertToInt(bounds.Last());
                for (int i = start; i <= end; i++)
                {
                    list.Add(i);
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the attribute only when there is a value.
        /// </summary>
        public static void SetNullableAttributeValue(XElement element, XName name, object value)
        {
            if (value != null)
            {
                element.SetAttributeValue(name, value);
            }
        }
    }
}
