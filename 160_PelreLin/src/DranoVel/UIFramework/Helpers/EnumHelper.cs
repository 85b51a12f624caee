/*
 * Enum helpers that read DescriptionAttribute, LanguageKeyAttribute and DisplayAttribute from enum
 * members and map strings back to enum values. Two caches keyed by (enum type, member name) hold
 * the localized description and the language key. Each cache is filled under its own SemaphoreSlim
 * with a second lookup after the wait, so concurrent first calls compute and add an entry only
 * once. The description cache is emptied when the language manager raises
 * LanguageChangedRaiseEventStart, while key results stay cached because they do not depend on the
 * language.
 */
namespace PelreLin.DranoVel.UIFramework.Helpers
{
    using PelreLin.DranoVel.UIFramework.Globalization;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    public static class EnumHelper
    {
        /// <summary>
        /// A one-slot semaphore that serializes only cache misses. Cache hits never wait on it.
        /// </summary>
        private static readonly SemaphoreSlim _languageDescriptionMapSemaphore = new SemaphoreSlim(1, 1);

        private static readonly IDictionary<(Type, string), string> _languageDescriptionMap =
            new ConcurrentDictionary<(Type, string), string>();

        private static readonly SemaphoreSlim _languageKeyMapSemaphore = new SemaphoreSlim(1, 1);

        private static readonly IDictionary<(Type, string), string> _languageKeyMap =
            new ConcurrentDictionary<(Type, string), string>();

        /// <summary>
        /// Runs on first use of EnumHelper. A null LanguageManager at that moment fails type
        /// initialization.
        /// </summary>
        static EnumHelper()
        {
            UIFrameworkManager.LanguageManager.LanguageChangedRaiseEventStart += (src, e) =>
            {
                _languageDescriptionMap.Clear();
            };
        }

        public static List<T> GetEnumList<T>()
        {
            // T is unconstrained, so a non-enum T throws from Enum.GetValues.
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// 取得Enum上Decription屬性說明
        /// </summary>
        public static string GetDescription(Enum en)
        {
            // An unnamed value, such as a combination of flags or an undefined number, has no
            // matching member, so the method returns ToString().
            MemberInfo[] members = en.GetType().GetMember(en.ToString());
            if ((members != null) && (members.Length > 0))
            {
                object[] attrs = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if ((attrs != null) && (attrs.Length > 0))
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return en.ToString();
        }

        public static string GetLanguageDescription<T>(this T src)
            where T : Enum
        {
            var comp = (src.GetType(), src.ToString());
            string result;
            // Lock-free fast path. Reads of the ConcurrentDictionary do not need the semaphore.
            if (_languageDescriptionMap.TryGetValue(comp, out result))
            {
                return result;
            }
            _languageDescriptionMapSemaphore.Wait();
            try
            {
                // Checks again, because another thread may have added the entry while this one
                // waited.
                if (!_languageDescriptionMap.TryGetValue(comp, out result))
                {
                    var member = comp.Item1.GetMember(comp.Item2).FirstOrDefault();
                    if (member != null)
                    {
                        // GetCustomAttribute constructs a new attribute instance, so after the
                        // cache is cleared the Description is resolved again in the current
                        // language.
                        var attr = member.GetCustomAttribute<LanguageKeyAttribute>();
                        if (attr != null)
                        {
                            result = attr.Description;
                        }
                    }
                    // Falls back to the member name when the member has no attribute or its
                    // Description is null. For example, Color.Red without an attribute caches
                    // "Red".
                    result = result ?? comp.Item2;
                    // IDictionary.Add throws on a duplicate key. The re-check under the semaphore
                    // keeps two threads from adding the same entry.
                    _languageDescriptionMap.Add(comp, result);
                }
            }
            finally
            {
                _languageDescriptionMapSemaphore.Release();
            }
            return result;
        }

        /// <summary>
        /// 取得Enum上LanguageKey屬性的Key
        /// </summary>
        public static string GetLanguageKey<T>(this T src)
            where T : Enum
        {
            var comp = (src.GetType(), src.ToString());
            string result;
            if (_languageKeyMap.TryGetValue(comp, out result))
            {
                return result;
            }
            _languageKeyMapSemaphore.Wait();
            try
            {
                if (!_languageKeyMap.TryGetValue(comp, out result))
                {
                    var member = comp.Item1.GetMember(comp.Item2).FirstOrDefault();
                    if (member != null)
                    {
                        var attr = member.GetCustomAttribute<LanguageKeyAttribute>();
                        if (attr != null)
                        {
                            result = attr.Key;
                        }
                    }
                    result = result ?? comp.Item2;
                    _languageKeyMap.Add(comp, result);
                }
            }
            finally
            {
                _languageKeyMapSemaphore.Release();
            }
            return result;
        }

        /// <summary>
        /// 取得Enum上LanguageKey或Display屬性的Key
        /// </summary>
        public static string GetKey(this Enum en)
        {
            // Not cached. LanguageKeyAttribute wins over DisplayAttribute, and the member name is
            // the final fallback, so a member carrying both attributes returns the language key.
            var member = en.GetType().GetMember(en.ToString()).FirstOrDefault();
            if (member != null)
            {
                var attr = member.GetCustomAttribute<LanguageKeyAttribute>(false);
                if (attr != null)
                {
                    return attr.Key;
                }
                var d = member.GetCustomAttribute<DisplayAttribute>(false);
                if (d != null)
                {
                    return d.Name;
                }
            }

            return en.ToString();
        }

        /// <summary>
        /// 取得Enum上LanguageKey屬性的CustomDefine
        /// </summary>
        public static string GetCustomDefine(Enum en)
        {
            MemberInfo[] members = en.GetType().GetMember(en.ToString());
            if ((members != null) && (members.Length > 0))
            {
                object[] attrs = members[0].GetCustomAttributes(typeof(LanguageKeyAttribute), false);
                if ((attrs != null) && (attrs.Length > 0))
                {
                    // Can return null if the attribute's CustomDefine is null. Without the
                    // attribute it returns an empty string.
                    return ((LanguageKeyAttribute)attrs[0]).CustomDefine;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 利用 DescriptionAttribute的描述值取得Enum值
        /// Use DescriptionAttribute descriptions to obtain enum value.
        /// </summary>
        /// <typeparam name="T">Type of Enum</typeparam>
        /// <param name="value">Value to be obtained.</param>
        /// <returns>Enum value</returns>
        public static T GetEnumFromDescription<T>(string value)
        {
            bool isFound;
            return GetEnumFromDescription<T>(value, out isFound);
        }

        /// <summary>
        /// 利用 DescriptionAttribute的描述值取得Enum值
        /// Use DescriptionAttribute descriptions to obtain enum value.
        /// </summary>
        /// <typeparam name="T">Type of Enum</typeparam>
        /// <param name="value">Value to be obtained.</param>
        /// <param name="isFound">Is the description value found?</param>
        /// <returns>Enum value</returns>
        public static T GetEnumFromDescription<T>(string value, out bool isFound)
        {
            // IsDefined matches member names case-sensitively and throws for a null value or a
            // non-enum T.
            if (Enum.IsDefined(typeof(T), value))
            {
                isFound = true;

                return (T)Enum.Parse(typeof(T), value, true);
            }
            else
            {
                foreach (string name in Enum.GetNames(typeof(T)))
                {
                    Enum val = (Enum)Enum.Parse(typeof(T), name);

                    // Description comparison is exact and ordinal. The first match in GetNames
                    // order is returned.
                    if (value == GetDescription(val))
                    {
                        isFound = true;
                        return (T)Convert.ChangeType(val, typeof(T));
                    }
                }
            }

            // default(T) is the zero value, which may or may not be a named member, so callers
            // read isFound to tell a miss from a real zero.
            isFound = false;
            return default(T);
        }

        /// <summary>
        /// 利用 LanguageKeyAttribute的描述值取得Enum值
        /// Use LanguageKeyAttribute descriptions to obtain enum value.
        /// </summary>
        /// <typeparam name="T">Type of Enum</typeparam>
        /// <param name="value">Value to be obtained.</param>
        /// <returns>Enum value</returns>
        public static T GetEnumFromLanguage<T>(string value)
        {
            if (Enum.IsDefined(typeof(T), value))
            {
                return (T)Enum.Parse(typeof(T), value, true);
            }
            else
            {
                foreach (string name in Enum.GetNames(typeof(T)))
                {
                    Enum val = (Enum)Enum.Parse(typeof(T), name);

                    // Compares against descriptions in the current language, so the same text can
                    // map to a different value after a language switch.
                    if (value == GetLanguageDescription(val))
                    {
                        return (T)Convert.ChangeType(val, typeof(T));
                    }
                }
            }

            // With no isFound flag, a miss is indistinguishable from a zero-valued member.
            return default(T);
        }
    }
}
