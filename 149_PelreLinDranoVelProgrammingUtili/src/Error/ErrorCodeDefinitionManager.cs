/*
 * Builds, at construction, a table of error code definitions read by reflection from the public
 * static fields of EC_Programming and then EC_Motion. Each entry is the
 * ErrorCodeDefinitionStructure attribute on a field, filled with the field name as Definition and
 * the field's constant string as DIAErrorCode, keyed by its IspErrorCode. TryGetDefinition looks a
 * code up first as a key, then by DIA code.
 */
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PelreLin.DranoVel.Programming.Utility.Error
{
    public class ErrorCodeDefinitionManager
    {
        private Dictionary<string, DranoVel.ErrorCodeDefinition.ErrorCodeDefinitionStructure> items;
        private ILanguageManager langManager;

        public Dictionary<string, DranoVel.ErrorCodeDefinition.ErrorCodeDefinitionStructure> Items { get => items; }
        public ErrorCodeDefinitionManager()
        {
            if (items == null)
            {
                items = new Dictionary<string, DranoVel.ErrorCodeDefinition.ErrorCodeDefinitionStructure>();
            }

            #region 取得EC_Programming下定義的ErrorCode

            // EC_Programming is loaded first, so on a shared IspErrorCode its entry keeps the
            // plain key and the EC_Motion one gets a fallback key.
            GetErrorMessage(typeof(EC_Programming));

            #endregion 取得EC_Programming下定義的ErrorCode

            #region 取得EC_Motion下定義的ErrorCode

            GetErrorMessage(typeof(EC_Motion));

            #endregion 取得EC_Motion下定義的ErrorCode

            langManager = UIFrameworkManager.LanguageManager;
        }

        /// <summary>
        /// 取得定義，若輸入的定義錯誤碼相同，會有兩筆定義檢出。
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool TryGetDefinition(string errorCode , out string Definition, out string diaError)
        {
            bool result = false;
            string tmpDefinition = "";
            string tmpDiaError = "";

            if (items.ContainsKey(errorCode))
            {
                tmpDefinition = items[errorCode].Definition;
                tmpDiaError = items[errorCode].DIAErrorCode;

                result = true;
            }
            else
            {
                // Fallback by DIA code returns Description rather than Definition and leaves
                // diaError empty; the loop does not stop, so if several entries match, the last
                // one enumerated wins.
                foreach (var s in items)
                {
                    if (s.Value.DIAErrorCode == errorCode)
                    {
                        tmpDefinition = s.Value.Description;
                        result = true;
                    }
                }
            }

            diaError = tmpDiaError;
            Definition = tmpDefinition;
            return result;
        }

        /// <summary>
        /// 轉換語系
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private string TryConvertLanguage(string Key)
        {
            string result = Key;
            if (langManager != null)
            {
                result = langManager.GetString(Key);
                if (string.IsNullOrEmpty(result))
                {
                    result = Key;
                }
            }
            return result;
        }

        private void GetErrorMessage(Type source)
        {
            FieldInfo[] sources = source.GetFields(BindingFlags.Public | BindingFlags.Static);

            int i = 0;
            foreach (var s in sources)
            {
                // Each field must be a string constant whose first attribute is an
                // ErrorCodeDefinitionStructure; these lines run outside the try, so
                // GetRawConstantValue on a non-constant field or First on a field without
                // attributes throws out of the constructor.
                string errorCode = s.GetRawConstantValue() as string;
                ErrorCodeDefinitionStructure ErrorCodeDefinition = s.GetCustomAttributes(false).First() as ErrorCodeDefinitionStructure;

                ErrorCodeDefinition.Definition = s.Name;
                ErrorCodeDefinition.DIAErrorCode = errorCode;
                try
                {
                    // A duplicate key is stored under the full type name plus a counter, such as
                    // the EC_Motion type name followed by 0; the counter restarts at 0 for each
                    // type. Any exception here, such as ContainsKey on a null IspErrorCode, drops
                    // that entry silently.
                    if (!items.ContainsKey(ErrorCodeDefinition.IspErrorCode))
                    {
                        items.Add(ErrorCodeDefinition.IspErrorCode, ErrorCodeDefinition);
                    }
                    else
                    {
                        items.Add(source.ToString() + (i++).ToString(), ErrorCodeDefinition);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
