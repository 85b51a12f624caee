/*
 * Reads an optional attribute from an ExpandoObject viewed as a string-keyed dictionary, giving
 * its ToString text, or an empty string when the object or the key is absent.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    internal static class UpdateDeviceUtility
    {
        internal static string GetUpdateDeviceConvertedAttributeValue(ExpandoObject sourceData, string attributeName)
        {
            string value = string.Empty;
            var dictionary = sourceData as IDictionary<string, object>;
            if (dictionary != null && dictionary.ContainsKey(attributeName))
            {
                value = dictionary[attributeName].ToString();
            }
            return value;
        }
    }
}
