/*
 * Looks up API definitions held in apiList by name, alias or number, and keeps per-language tables
 * of manual keys for them. A name goes through the alias table first, so words such as ADD resolve
 * to operator names such as "+", and then through a linear scan of apiList. Manual keys are stored
 * by AddProgrammingAPIManualIndex in one table per LanguageType. They are read back for the
 * current UI language, with APIIndexDictionary as the fallback. Callers fill apiList through
 * ApiList, which returns the list itself.
 */
#region Using

using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;

using PelreLin.DranoVel.Tag.Type;
using System.Net;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;

using System.Linq;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
#endregion

namespace PelreLin.DranoVel.Programming.Library.Api
{
    /// <summary>
    /// API函式Manager
    /// </summary>
    public class ApiLibraryManager : IApiManager
    {


        /// <summary>
        /// API List
        /// 用以保存Function代表API，之後需再轉換成MMLAPIList
        /// </summary>
        private List<ProgrammingApi> apiList = new List<ProgrammingApi>();


        /// <summary>
        /// Exposed through APITypeList; this class does nothing else with it.
        /// </summary>
        private List<string> apiTypeList = new List<string>();

        /// <summary>
        /// Fallback table mapping API name to manual key, read when the current language table has
        /// no entry. Keys compare case-sensitively.
        /// </summary>
        public Dictionary<String, string> APIIndexDictionary { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 紀錄各語系,API Key 查表
        /// </summary>
        protected Dictionary<LanguageType, Dictionary<String, string>> APIIndexLangDictionary { get; set; } =
            new Dictionary<LanguageType, Dictionary<String, string>>();

        /// <summary>
        /// 別名對應清單
        /// </summary>
        protected Dictionary<string, string> alias2ApiName = new Dictionary<string, string>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ApiLibraryManager()
        {
            // Because this call is virtual, an override runs before a derived class's constructor
            // body, so it must not rely on fields that body sets.
            Init_Alias2ApiName();
        }

        public List<ProgrammingApi> ApiList
        {
            get { return apiList; }
        }


        public List<string> APITypeList
        {
            get { return apiTypeList; }
        }
        /// <summary>
        /// 判斷API是否存在於Api List
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public bool IsApiExist(string apiName)
        {
            // Stops at the first name that matches through EqualsIgnoreCase. Aliases are not
            // resolved here, so "ADD" looks for an API literally named ADD.
            foreach (ProgrammingApi targetAPI in apiList)
            {
                if (targetAPI.Name.EqualsIgnoreCase(apiName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判斷API是否存在於Api List
        /// </summary>
        /// <param name="apiName"></param>s
        /// <param name="targetAPI"></param>
        /// <returns></returns>
        public bool IsApiExist(string apiName, out ProgrammingApi targetAPI)
        {
            // Unlike the overload above, this one matches with ==, an exact ordinal comparison,
            // and resolves no alias. With duplicate names the first entry is returned, and
            // targetAPI is null when nothing matches.
            targetAPI = apiList.Where(x => x.Name == apiName).FirstOrDefault();
            return targetAPI != null;
        }

        /// <summary>
        /// 當User輸入的名稱已經存在，則IsNotValid = true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ValidateNameEventHandler(object sender, ValidateNameEventArgs e)
        {
            // Only ever sets IsNotValid to true, so a true value set by another handler is never
            // cleared.
            if (IsApiExist(e.Name))
            {
                e.IsNotValid = true;
            }
        }

        /// <summary>
        /// 由Api名稱找出對應Api方法
        /// </summary>
        /// <param name="apiName"></param>
        /// <param name="programmingApi"></param>
        /// <returns></returns>
        public bool TryGetProgrammingApiByName(string apiName, out ProgrammingApi programmingApi)
        {
            programmingApi = null;

            // Alias keys are upper case, so the name is upper-cased before the alias lookup, for
            // example "add" becomes "ADD" and resolves to "+". apiName must not be null, since
            // ToUpper is called on it.
            string newApiName = string.Empty;

            // The caller's name is kept so it can be tried again if the alias target is not found.
            string orgValue = apiName;

            // 若為別名，轉成真名
            if (TryGetProgrammingApiByAlias(apiName.ToUpper(), out newApiName))
            {
                apiName = newApiName;
            }

            foreach (ProgrammingApi targetApi in apiList)
            {
                if (targetApi.Name.EqualsIgnoreCase(apiName))
                {
                    programmingApi = targetApi;
                    return true;
                }
            }

            // Second pass uses the name as given, so an API literally named "ADD" is still found
            // when there is no "+" entry. Without an alias, both passes compare the same name.
            foreach (ProgrammingApi targetApi in apiList)
            {
                if (targetApi.Name.EqualsIgnoreCase(orgValue))
                {
                    programmingApi = targetApi;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 手動加入 API Key,Reader讀入時已讀設定檔決定,本方法供外部程式手動設定用
        /// 希望加入多語系功能,故需求不一樣
        /// </summary>
        /// <param name="apiName"></param>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        public bool AddProgrammingAPIManualIndex(string apiName, string apiKey, LanguageType culture)
        {

            // Unknown culture (ab, no language matched) writes to the fallback table and also registers that same dictionary
            // object as the Unknown language table, so the two stay shared.
            if (culture == LanguageType.ab)
            {
                // A name already in the table keeps its first key, and a later call with it
                // changes nothing.
                if (!APIIndexDictionary.ContainsKey(apiName))
                {
                    APIIndexDictionary.Add(apiName, apiKey);

                    if (!APIIndexLangDictionary.ContainsKey(culture))
                    {
                        APIIndexLangDictionary.Add(culture, APIIndexDictionary);
                    }
                }
            }
            else
            {
                // Each other language gets its own dictionary on first use; as with the fallback
                // table, a duplicate name keeps its first key.
                if (!APIIndexLangDictionary.ContainsKey(culture))
                {
                    var langArruTExist = new Dictionary<String, string>();
                    langArruTExist.Add(apiName, apiKey);
                    APIIndexLangDictionary.Add(culture, langArruTExist);
                }
                else
                {
                    var langArruTExist = APIIndexLangDictionary[culture];

                    if (!langArruTExist.ContainsKey(apiName))
                        langArruTExist.Add(apiName, apiKey);

                }

            }

            // Reports success even when the name was already present and nothing was added.
            return true;
        }

        /// <summary>
        /// 根據 Api 名稱找出對應 Api 手冊 Key
        /// </summary>
        /// <param name="apiName"></param>
        /// <param name="manualKey"></param>
        /// <returns></returns>
        public bool TryGetProgrammingAPIManualKeyByName(string apiName, out string manualKey)
        {
            bool r = false;
            manualKey = string.Empty;

            // The current UI culture name selects which language table is searched.
            var culture = TypeHelper.ToLanguage(UIFrameworkManager.LanguageManager.CurrentCulture.Name);


            // 先讀取語系表 表格是否存在
            if (APIIndexLangDictionary.ContainsKey(culture))
            {
                var dec = APIIndexLangDictionary[culture];

                // Find Key 
                if (dec.ContainsKey(apiName))
                {
                    manualKey = dec[apiName];
                    r = true;
                }
            }

            // Falls back only when the language table is missing or lacks the name. For example,
            // if "MOV" has no entry in the current language but has one in the fallback table, the
            // fallback key is returned.
            if (!r)
            {
                if (APIIndexDictionary.ContainsKey(apiName))
                {
                    manualKey = APIIndexDictionary[apiName];
                    return true;
                }

            }
            return r;
        }

        #region Alias

        /// <summary>
        /// 初始化Alias2ApiName
        /// </summary>
        protected virtual void Init_Alias2ApiName()
        {
            // Keys are upper case because callers upper-case the name before the lookup. Add
            // throws on a duplicate key, so an override that calls this base method must not add
            // these aliases again.
            alias2ApiName.Add("ADD", "+");
            alias2ApiName.Add("SUB", "-");
            alias2ApiName.Add("MUL", "*");
            alias2ApiName.Add("DIV", "/");
            alias2ApiName.Add("DADD", "D+");
            alias2ApiName.Add("DSUB", "D-");
            alias2ApiName.Add("DMUL", "D*");
            alias2ApiName.Add("DDIV", "D/");
            alias2ApiName.Add("ADDP", "+P");
            alias2ApiName.Add("SUBP", "-P");
            alias2ApiName.Add("MULP", "*P");
            alias2ApiName.Add("DIVP", "/P");
            alias2ApiName.Add("DADDP", "D+P");
            alias2ApiName.Add("DSUBP", "D-P");
            alias2ApiName.Add("DMULP", "D*P");
            alias2ApiName.Add("DDIVP", "D/P");
        }


        /// <summary>
        /// 由API別名找出對應的真實API名稱
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="apiName"></param>
        /// <returns></returns>
        private bool TryGetProgrammingApiByAlias(string alias, out string apiName)
        {
            apiName = string.Empty;

            // The key must match exactly, including case; callers pass an upper-cased name.
            if (alias2ApiName.ContainsKey(alias))
            {
                apiName = alias2ApiName[alias];
                return true;
            }

            return false;

        }

        /// <summary>
        /// 當FsMmlApiParser嘗試由API名稱查詢到API編號時，會call此Handler
        /// </summary>
        /// <param name="apiName"></param>
        /// <param name="apiNumber"></param>
        /// <returns></returns>
        public bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber)
        {
            ProgrammingApi api = null;

            // The returned flag is ignored; whether api is non-null decides the result.
            TryGetProgrammingApiByName(apiName, out api);

            if (api != null)
            {
                apiNumber = api.Number;
                return true;
            }
            else
            {
                // -1 marks a name that matched no API.
                apiNumber = -1;
                return false;
            }

        }

        /// <summary>
        /// 取得JMP,CJ apiNumber
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetApiNumber()
        {
            Dictionary<string, int> apiDic = new Dictionary<string, int>();
            string[] apiNames = { "JMP", "CJ" };
            foreach (var str in apiNames)
            {
                ProgrammingApi api = null;
                // Names that do not resolve are left out, so the result may hold both, one, or
                // neither of JMP and CJ.
                if (TryGetProgrammingApiByName(str, out api))
                {
                    apiDic.Add(str, api.Number);
                }
            }
            return apiDic;
        }
        public void GetApiFormXml(string ApiName, string ApiNumber, out bool IsEnEno, out string[] InputType, out string[] OutputType)
        {
            string[] inputType = null;
            string[] outputType = null;
            bool isEnEno = true;
            // Aliases are resolved first, as in TryGetProgrammingApiByName. The match below is an
            // exact, case-sensitive ==, with no second pass on the original name.
            string cmpApiName = string.Empty;

            // 若為別名，轉成真名
            if (TryGetProgrammingApiByAlias(ApiName.ToUpper(), out cmpApiName))
            {
                ApiName = cmpApiName;
            }

            // The loop does not stop at a match, so when several APIs share the name, the values
            // of the last one are reported.
            for (var j = 0; j < apiList.Count; j++)
            {
                var api = apiList[j];

                var name = api.Name;
                var number = api.Number.ToString();
                // The name is HTML-decoded before comparing, so "&lt;" matches an API named "<".
                if (name == System.Net.WebUtility.HtmlDecode(ApiName))
                {
                    isEnEno = api.EnEno;
                    int n = api.InputVariableList.Count;
                    if (n != 0)
                    {
                        // Each array holds the parameters' Name values in list order. An array
                        // stays null when the API has no such parameters or when no API matched.
                        inputType = new string[n];
                        int i = 0;
                        foreach (var f in api.InputVariableList)
                        {
                            var type = f.Name;
                            inputType[i] = type;
                            i++;
                        }
                    }
                    int m = api.OutputVariableList.Count;
                    if (m != 0)
                    {
                        outputType = new string[m];
                        int i = 0;
                        foreach (var f in api.OutputVariableList)
                        {
                            var type = f.Name;
                            outputType[i] = type;
                            i++;
                        }
                    }
                }
            }
            // Reports the value read from the matched API, or true when none matched.
            IsEnEno = isEnEno;
            InputType = inputType;
            OutputType = outputType;
        }
        #endregion

    }
}
