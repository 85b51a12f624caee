/*
 * Provides static helpers for the data exchange table: enum and dictionary key utilities,
 * localized display names and message prefixes, IPv4 text validation and conversion, and deep
 * cloning. The IP converters validate with IsValidateIp before parsing, and IpStrToUint builds its
 * number from IpStrToByte's reversed bytes. DeepClone uses an XmlSerializer round trip for types
 * marked serializable and otherwise, or when that round trip throws, the reflection-based
 * DeepCloneWithNoSerializable. The reflection path recurses through arrays, lists, dictionaries
 * and class properties, and records each class object it is cloning in a per-thread list so that
 * reference cycles end at the clone being built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Xml.Serialization;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public static class DataHandling
    {
        /// <summary>
        /// Maps each source object to its clone while that clone's properties are being filled; it
        /// is per thread so that concurrent clones on different threads do not see each other's
        /// entries.
        /// </summary>
        [ThreadStatic]
        private static List<KeyValuePair<object, object>> _clonesInProgress;

        /// <summary>
        /// Compares by reference rather than Equals, so distinct but equal objects are still cloned
        /// separately; returns null when nothing is being cloned on this thread.
        /// </summary>
        private static object FindCloneInProgress(object source)
        {
            if (_clonesInProgress == null)
                return null;
            foreach (var pair in _clonesInProgress)
            {
                if (ReferenceEquals(pair.Key, source))
                    return pair.Value;
            }
            return null;
        }
        /// <summary>
        /// Enum.GetName returns null when the value is not a named member of the enum.
        /// </summary>
        public static string EnumNameToString(Enum enumValue)
        {
            return Enum.GetName(enumValue.GetType(), enumValue);
        }

        /// <summary>
        /// To rename the first key name in dictionary; 
        /// usage: dictionary.RenameKey(oldKey, newKey);
        /// </summary>
        public static bool RenameKey<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey oldKey, TKey newKey)
        {
            TValue value;
            if (!dict.TryGetValue(oldKey, out value))
                return false;

            // Returns false and leaves the dictionary unchanged when oldKey is absent; an existing
            // entry under newKey is overwritten by the indexer.
            dict.Remove(oldKey);
            dict[newKey] = value;
            return true;
        }

        /// <summary>
        /// Joins device name, fieldbus description and the localized table label with underscores,
        /// then passes that text and the port number as the two arguments of the localized
        /// display-name template.
        /// </summary>
        public static string GetDataExchangeTableDisplayName(string deviceName, FieldbusType fieldbusType, string portNumber)
        {
            #region Device/FiledBus/DataExchTable
            string devAndFieldBus = string.Format("{0}_{1}_{2}", deviceName, EnumHelper.GetDescription(fieldbusType),
                UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
            #endregion

            return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_FOR_DISPLAY_NAME"), devAndFieldBus, portNumber);
        }


        public static uint IpStrToUint(string ipAddress)
        {
            if (!IsValidateIp(ipAddress))
            {
                throw new InvalidOperationException("IP address is out of range");
            }

            return BitConverter.ToUInt32(IpStrToByte(ipAddress), 0);
        }

        /// <summary>
        /// IP address string to byte array
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public static byte[] IpStrToByte(string ipAddress)
        {
            if (!IsValidateIp(ipAddress))
            {
                throw new InvalidOperationException("IP address is out of range");
            }

            byte[] arr = System.Net.IPAddress.Parse(ipAddress).GetAddressBytes(); //return byte[4]
            // GetAddressBytes gives network order with the first octet first; reversing it puts
            // the last octet first.
            Array.Reverse(arr);
            return arr;
        }

        /// <summary>
        /// Accepts four dot-separated decimal parts in the range 0 to 255, written without leading
        /// zeros; null returns false instead of throwing.
        /// </summary>
        public static bool IsValidateIp(string ipAddr)
        {
            if (ipAddr == null)
            {
                return false;
            }

            Regex re = new Regex(
"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9\u200C\u200B]{2}|2[0-4][0-9]|25[0-5])$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

            Match m = re.Match(ipAddr);
            if (!m.Success)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds the same device, fieldbus and port prefix as GetDataExchangeTableDisplayName,
        /// using the selected port, then appends the localized number label, the row number and the
        /// message, separated by commas.
        /// </summary>
        public static string GetDataExchangeTableMessageDisplayFormat(MasterDevInfo masterDevInfo, string rowNumber, string msg)
        {
            #region Device/FiledBus/DataExchTable
            string devAndFieldBus = string.Format("{0}_{1}_{2}", masterDevInfo.DeviceName, EnumHelper.GetDescription(masterDevInfo.CurFieldbusType),
                UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
            #endregion
            string errDisplayName = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_FOR_DISPLAY_NAME"), devAndFieldBus, masterDevInfo.SelectedPortId);
            return errDisplayName + ", " + UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_NUMBER") + " " + rowNumber + ", " + msg;
        }

        /// <summary>
        /// If the XML copy throws, the reflection copy is used instead; a failed copy returns
        /// default(T), so callers cannot tell it from a null source.
        /// </summary>
        public static T DeepClone<T>(T opSource)
        {
            object dest = null;
            try
            {
                // IsSerializable reflects the [Serializable] attribute, but the copy itself is
                // made by XmlSerializer, which copies only public read/write members and needs a
                // public parameterless constructor.
                if (typeof(T).IsSerializable)
                {
                    dest = DeepCloneWithSerializable<T>(opSource);
                }
                else
                {
                    dest = DeepCloneWithNoSerializable<T>(opSource);
                }
            }
            catch
            {
                if (typeof(T).IsSerializable)
                {
                    dest = DeepCloneWithNoSerializable<T>(opSource);
                }
            }
            // dest stays null when a non-serializable type's clone throws, so the cast yields
            // default(T).
            return (T)dest;
        }

        /// <summary>
        /// Throws ArgumentException up front for types without the attribute; DeepClone's catch
        /// turns that into a reflection copy.
        /// </summary>
        public static T DeepCloneWithSerializable<T>(T opSource)
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            using (Stream stream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stream, opSource);
                // The stream must be rewound to the start, or Deserialize would read from the end
                // of the written XML and fail.
                stream.Seek(0, SeekOrigin.Begin);

                return (T)serializer.Deserialize(stream);
            }

        }

        /// <summary>
        /// Dispatches on the runtime type, not on T. Any exception inside is swallowed, and the
        /// method then returns whatever dest held at that point, so a partial clone or default(T)
        /// can come back.
        /// </summary>
        public static T DeepCloneWithNoSerializable<T>(T opSource)
        {
            object dest = null;
            bool registered = false;
            try
            {
                Type type = opSource?.GetType();
                if (type == null)
                {
                    return (T)dest;
                }

                // Value types and enums are returned as is; boxing already gives the caller its
                // own copy.
                if (type.IsValueType || type.IsEnum)
                {
                    return opSource;
                }
                else if (type.Equals(typeof(string)))
                {
                    dest = string.Copy(opSource as string);
                }
                else if (type.IsArray)
                {
                    var elementType = type.GetElementType();
                    var arr = opSource as Array;
                    if (arr != null)
                    {
                        // Builds an array of the same element type and length, with each element
                        // cloned recursively.
                        var newArr = Array.CreateInstance(elementType, arr.Length);
                        for (var i = 0; i < arr.Length; i++)
                        {
                            newArr.SetValue(DeepCloneWithNoSerializable(arr.GetValue(i)), i);
                        }
                        dest = newArr;
                    }
                }
                else if (type.IsInterface)
                {
                    dest = opSource;
                }
                else if (type.IsGenericType && typeof(ObservableCollection<>).IsAssignableFrom(type.GetGenericTypeDefinition()))
                {
                    var list = opSource;
                    if (list != null)
                    {
                        // The elements are cloned into a typed array, and that array is passed to
                        // the ObservableCollection<T> constructor that takes a sequence.
                        var elementType = list.GetType().GetGenericArguments().FirstOrDefault();
                        int count = (list as IList).Count;
                        var newArr = Array.CreateInstance(elementType, count);
                        for (int i = 0; i < count; i++)
                        {
                            newArr.SetValue(DeepCloneWithNoSerializable((list as IList)[i]), i);
                        }
                        dest = Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(elementType), newArr);
                    }
                }
                else if (type.IsGenericType && typeof(List<>).IsAssignableFrom(type.GetGenericTypeDefinition()))
                {
                    var list = opSource;
                    if (list != null)
                    {
                        var elementType = list.GetType().GetGenericArguments().FirstOrDefault();
                        int count = (list as IList).Count;
                        var newArr = Array.CreateInstance(elementType, count);
                        for (int i = 0; i < count; i++)
                        {
                            newArr.SetValue(DeepCloneWithNoSerializable((list as IList)[i]), i);
                        }
                        // Same approach as the ObservableCollection branch: the cloned elements
                        // are passed to the List<T> constructor that takes a sequence.
                        dest = Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType), newArr);
                    }
                }
                else if (type.IsGenericType && typeof(Dictionary<,>).IsAssignableFrom(type.GetGenericTypeDefinition()))
                {
                    var list = opSource;
                    if (list != null)
                    {
                        var typeArgs = list.GetType().GetGenericArguments();
                        int count = (list as IDictionary).Count;
                        // Keys and values are enumerated separately. Dictionary keeps Keys and
                        // Values in the same order, so index i in both arrays refers to the same
                        // entry.
                        var dictionary = Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeArgs[0], typeArgs[1]));
                        Array keyArray = Array.CreateInstance(typeArgs[0], count), valueArray = Array.CreateInstance(typeArgs[1], count);
                        int kNum = 0, vNum = 0;
                        foreach (var key in (list as IDictionary).Keys)
                        {
                            keyArray.SetValue(DeepCloneWithNoSerializable(key), kNum);
                            kNum++;
                        }
                        foreach (var value in (list as IDictionary).Values)
                        {
                            valueArray.SetValue(DeepCloneWithNoSerializable(value), vNum);
                            vNum++;
                        }
                        var dictionaryItem = dictionary.GetType().GetProperty("Item");
                        for (int i = 0; i < count; i++)
                        {
                            var key = keyArray.GetValue(i);
                            var value = valueArray.GetValue(i);
                            // Pairs whose cloned key or value is null are not added, so the clone
                            // can hold fewer entries than the source.
                            if (key != null && value != null)
                                dictionaryItem.SetValue(dictionary, value, new object[] { key });
                        }

                        dest = dictionary;
                    }
                }
                else if (type.BaseType == typeof(UserControl))
                {
                    // Types deriving directly from UserControl are shared rather than copied.
                    dest = opSource;
                }
                else if (type.IsClass)
                {
                    // If this object is already being cloned higher up the call stack, the same
                    // clone is returned, which keeps cyclic references from recursing forever.
                    object inProgress = FindCloneInProgress(opSource);
                    if (inProgress != null)
                    {
                        return (T)inProgress;
                    }
                    ParameterInfo[] parameterInfos = null;
                    // Prefers a public parameterless constructor and otherwise uses the first
                    // public constructor declared.
                    var constructorInfo = type.GetConstructors()?.FirstOrDefault(item => item.GetParameters().Count() == 0);
                    if (constructorInfo == null)
                    {
                        parameterInfos = type.GetConstructors()?.FirstOrDefault()?.GetParameters();
                    }
                    else
                    {
                        parameterInfos = constructorInfo.GetParameters();
                    }

                    if (parameterInfos != null && parameterInfos.Count() > 0)
                    {
                        var arguments = Enumerable.Empty<object>();
                        foreach (var curArg in parameterInfos)
                        {
                            // Each constructor parameter is filled from a public property of the
                            // same name, compared case-insensitively; that value is passed as is,
                            // not cloned.
                            var propValue = type?.GetProperties()?.FirstOrDefault(x => x.Name.Equals(curArg.Name, StringComparison.InvariantCultureIgnoreCase))?.GetValue(opSource);
                            if (propValue != null)
                            {
                                arguments = arguments.Concat(new object[] { propValue });
                            }
                            else
                            {
                                // When no matching property value is found, the parameter gets a
                                // default: zero-initialized for value types, an empty string for
                                // strings, and null for other types.
                                var t = curArg.ParameterType;
                                if (t.IsValueType || t.IsEnum)
                                {
                                    propValue = Activator.CreateInstance(t);
                                }
                                else if (t.Equals(typeof(string)))
                                {
                                    propValue = string.Empty;
                                }
                                else
                                {
                                    propValue = null;
                                }

                                arguments = arguments.Concat(new object[] { propValue });
                            }
                        }

                        dest = Activator.CreateInstance(type, arguments.ToArray());
                    }
                    else
                        dest = Activator.CreateInstance(type, new object[] { });
                    // The entry is registered after construction and before the properties are
                    // copied, so a property that refers back to the source resolves to this clone.
                    if (_clonesInProgress == null)
                        _clonesInProgress = new List<KeyValuePair<object, object>>();
                    _clonesInProgress.Add(new KeyValuePair<object, object>(opSource, dest));
                    registered = true;
                    foreach (PropertyInfo propInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (propInfo.CanWrite)
                        {
                            // Properties typed as an interface or an abstract class are copied by
                            // reference without recursion.
                            if (propInfo.PropertyType.IsInterface || propInfo.PropertyType.IsAbstract)
                            {
                                propInfo.SetValue(dest, propInfo.GetValue(opSource, null), null);
                            }
                            else
                            {
                                var propValue = propInfo.GetValue(opSource, null);
                                if (propValue != null)
                                {
                                    try
                                    {
                                        // Null values are skipped, leaving whatever the
                                        // constructor set, and a failed set leaves that one
                                        // property as it was.
                                        propInfo.SetValue(dest, DeepCloneWithNoSerializable(propValue), null);
                                    }
                                    catch
                                    {

                                    }
                                }

                            }

                        }
                    }
                }
                else
                {
                    throw new ArgumentException("The object is unknown type");
                }
            }
            catch
            {

            }
            finally
            {
                // Nested calls add and remove their entries in stack order, so the last entry is
                // always this call's own.
                if (registered)
                    _clonesInProgress.RemoveAt(_clonesInProgress.Count - 1);
            }
            return (T)dest;
        }
    }
}
