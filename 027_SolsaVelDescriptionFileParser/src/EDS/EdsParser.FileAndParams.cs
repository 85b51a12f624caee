/*
 * Reads the [File] and [Params] sections through the class-level _edsIni reader and returns each
 * one wrapped in a MyResult, which carries a success flag, a value and an error message. GetFile
 * first checks that the section has keys. It then reads each key in a fixed order and returns at
 * the first hard failure. A malformed date or time only records a warning, and parsing goes on.
 * GetParameters treats a missing section as success with a null value. Otherwise it passes one
 * Params.ParameterList to three helpers in turn and stops at the first one that fails.
 */
using System;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure.EDS;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        #region ====Private====
        
        /// <summary>
        /// 解析 [File]
        /// </summary>
        /// <returns></returns>
        private static MyResult<File> GetFile()
        {
            // Every hard-failure path below sets Result to false, puts a key-prefixed message in
            // ErrorMessage, and returns before _file is attached.
            MyResult<File> result = new MyResult<File>();

            string mainKeyword = "File";

            /*
             * [File]
             */
            if (!_edsIni.GetAllKeys(mainKeyword).Any())
            {
                //這個區段是必要的
                string msg = $"[{mainKeyword}] does not exist. This section is required.";
                result.Result = false;
                result.ErrorMessage = msg;
                return result;
            }

            File _file = new File();

            string subKeyword;

            /*
             * [File] - DescText
             */
            subKeyword = "DescText";
            // DescText is required in practice, because any ToEdsString failure aborts the whole
            // section. The converted text, not the raw INI text, is what gets stored.
            MyResult<string> descTextResult = EdsConvert.ToEdsString(_edsIni.ReadString(mainKeyword, subKeyword, string.Empty)); //這個值會先轉換過
            if (!descTextResult.Result)
            {
                string msg = $"[{mainKeyword}] - {subKeyword} - {descTextResult.ErrorMessage}";
                result.Result = false;
                result.ErrorMessage = msg;
                return result;
            }
            _file.DescText = descTextResult.ReturnValue;

            /*
             * [File] - CreateDate
             */
            subKeyword = "CreateDate";
            var createDateReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            // A whitespace-only value counts as missing, so "   " fails here the same way an
            // absent key does.
            if (String.IsNullOrWhiteSpace(createDateReadResult))
            {
                string msg = $"[{mainKeyword}] - {subKeyword} - This required field is empty.";
                result.Result = false;
                result.ErrorMessage = msg;
                return result;
            }

            // Matches MM-DD-YYYY with per-month day limits. 02-29 is allowed only for leap years,
            // meaning two final digits divisible by 4 other than 00, or an allowed century. For
            // example, "02-29-2024" matches and "02-29-2023" does not. There are no anchors, so
            // IsMatch succeeds if the pattern appears anywhere in the value.
            System.Text.RegularExpressions.Regex regexDate = new System.Text.RegularExpressions.Regex(@"((((0[13578]|1[02])-(0[1-9]|[12][0-9]|3[01]))|((0[469]|11)-(0[1-9]|[12][0-9]|30))|(02-(0[1-9]|[1][0-9]|2[0-8])))-([0-9]{3}[1-9]|[0-9]{2}[1-9][0-9]{1}|[0-9]{1}[1-9][0-9]{2}|[1-9][0-9]{3}))|(02-29-(([0-9]{2})(0[48]|[2468][048]|[13579][26])|((0[48]|[2468][048]|[3579][26])00)))");
            if (!regexDate.IsMatch(createDateReadResult))
            {
                //雖有不合法但後續不影響解析
                string msg = $"[{mainKeyword}] - {subKeyword} - Field value is invalid.";
                // Only ErrorMessage is set, so the value is still stored and parsing continues. A
                // later warning overwrites this message, which means only the last warning
                // survives.
                result.ErrorMessage = msg;
            }
            _file.CreateDate = createDateReadResult;

            /*
            * [File] - CreateTime 
            */
            subKeyword = "CreateTime";
            var createTimeReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            if (String.IsNullOrWhiteSpace(createTimeReadResult))
            {
                string msg = $"[{mainKeyword}] - {subKeyword} - This required field is empty.";
                result.Result = false;
                result.ErrorMessage = msg;
                return result;
            }

            // Matches H:M:S with hours 0 to 23 and one- or two-digit minutes and seconds, so
            // "9:5:7" and "23:59:59" both pass. Like the date pattern, it is unanchored.
            System.Text.RegularExpressions.Regex regexTime = new System.Text.RegularExpressions.Regex(@"(20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d");
            if (!regexTime.IsMatch(createTimeReadResult))
            {
                //雖有不合法但後續不影響解析
                string msg = $"[{mainKeyword}] - {subKeyword} - Field value is invalid.";
                result.ErrorMessage = msg;
            }
            _file.CreateTime = createTimeReadResult;

            /*
             * [File] - ModDate 非必填欄位
             */
            subKeyword = "ModDate";
            var modDateReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            // ModDate is optional, so a blank value leaves _file.ModDate untouched. A non-blank
            // value is checked with the same date pattern and kept even when it fails the check.
            if (!string.IsNullOrWhiteSpace(modDateReadResult))
            {
                if (!regexDate.IsMatch(modDateReadResult))
                {
                    //雖有不合法但後續不影響解析
                    string msg = $"[{mainKeyword}] - {subKeyword} - Field value is invalid.";
                    result.ErrorMessage = msg;
                }

                _file.ModDate = modDateReadResult;
            }

            /*
            * [File] - ModTime 非必填欄位
            */
            subKeyword = "ModTime";
            var modTimeReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            // ModTime follows the same rule as ModDate, checked with the time pattern.
            if (!string.IsNullOrWhiteSpace(modTimeReadResult))
            {
                if (!regexTime.IsMatch(modTimeReadResult))
                {
                    //雖有不合法但後續不影響解析
                    string msg = $"[{mainKeyword}] - {subKeyword} - Field value is invalid.";
                    result.ErrorMessage = msg;
                }

                _file.ModTime = modTimeReadResult;
            }

            /*
             * [File] - Revision
             */
            subKeyword = "Revision";
            var revisionReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            if (String.IsNullOrWhiteSpace(revisionReadResult))
            {
                string msg = $"[{mainKeyword}] - {subKeyword} - This required field is empty.";
                result.Result = false;
                result.ErrorMessage = msg;
                return result;
            }

            // Strips one surrounding pair of double quotes before validation, so "\"1.2\"" becomes
            // 1.2 and the unquoted form is what gets stored.
            if (revisionReadResult.StartsWith("\"") && revisionReadResult.EndsWith("\""))
            {
                //轉換雙引號
                revisionReadResult = revisionReadResult.Substring(1, revisionReadResult.Length - 2);
            }
            System.Text.RegularExpressions.Regex regexForRevision = new System.Text.RegularExpressions.Regex(@"^[1-9]d*.d*|0.d*[1-9]d*$");
            // Unlike the date and time checks, a Revision that fails the pattern is a hard failure
            // that ends the parse.
            if (!regexForRevision.IsMatch(revisionReadResult))
            {
                string msg = $"[{mainKeyword}] - {subKeyword} - Field value is invalid.";
                result.Result = false;
                result.ErrorMessage = msg;
                return result;
            }

            _file.Revision = revisionReadResult;

            /*
             * [File] - HomeURL 非必填欄位
             */
            subKeyword = "HomeURL";
            var homeURLReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            // HomeURL is converted the same way as DescText, but only when present. A conversion
            // failure still aborts the section.
            if(!String.IsNullOrWhiteSpace(homeURLReadResult))
            {
                MyResult<string> homeURLResult = EdsConvert.ToEdsString(homeURLReadResult); //這個值會先轉換過
                if (!homeURLResult.Result)
                {
                    string msg = $"[{mainKeyword}] - {subKeyword} - {homeURLResult.ErrorMessage}";
                    result.Result = false;
                    result.ErrorMessage = msg;
                    return result;
                }
                _file.HomeURL = homeURLResult.ReturnValue;
            }

            /*
             * [File] - Exclude 非必填欄位
             */
            subKeyword = "Exclude";
            var excludeReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            if (!string.IsNullOrWhiteSpace(excludeReadResult))
            {
                // Walks every File_Exclude member. The first member whose GetPrimaryKeyword()
                // result contains the read value is assigned, and the loop stops there. If no
                // member matches, the parse fails.
                var list = EnumExtension.GetEnumList<Common.Interface.DescriptionFile.EDS.File_Exclude>();
                bool isValid = false;
                foreach (var item in list)
                {
                    if (item.GetPrimaryKeyword().Contains(excludeReadResult))
                    {
                        _file.Exclude = item;
                        isValid = true;
                        break;
                    }
                }

                if (!isValid)
                {
                    string msg = $"[{mainKeyword}] - {subKeyword} - Field value is invalid.";
                    result.Result = false;
                    result.ErrorMessage = msg;
                    return result;
                }
            }

            /*
             * [File] - EDSFileCRC 文件校验码
             */
            subKeyword = "EDSFileCRC";
            // The CRC text is stored as read, with no format check or comparison against the file
            // contents.
            var edsFileCRCReadResult = _edsIni.ReadString(mainKeyword, subKeyword, string.Empty);
            if (!string.IsNullOrWhiteSpace(edsFileCRCReadResult))
            {
                _file.EDSFileCRC = edsFileCRCReadResult;
            }

            // Result becomes true even when a date or time warning left ErrorMessage non-empty.
            // Callers can therefore see success together with a message.
            result.Result = true;
            result.ReturnValue = _file;

            return result;
        }

        /// <summary>
        /// 解析 [Params]
        /// </summary>
        /// <returns></returns>
        private static MyResult<Params> GetParameters()
        {
            string mainKeyword = "Params";
            // The full key list is read once and handed to each helper, so all three work from the
            // same set of keys.
            var subKeywordList = _edsIni.GetAllKeys(mainKeyword);

            //若不存在可以直接返回成功 表示不使用參數
            if (!subKeywordList.Any())
            {
                // A missing section is not an error, but ReturnValue is null, so callers must
                // allow Params to be absent.
                return MyResult<Params>.OK(null);
            }

            Params _params = new Params();

            /*
             * Param
             */
            var parametersParamResult = GetParametersParam(mainKeyword, subKeywordList, _params.ParameterList);
            // Each helper receives the same ParameterList instance. A failure returns that
            // helper's message unchanged, and the later helpers are never run.
            if (!parametersParamResult.Result)
            {
                return MyResult<Params>.Failure(parametersParamResult.ErrorMessage);
            }

            /*
             * ProxyParam
             */
            parametersParamResult = GetParametersProxyParam(mainKeyword, subKeywordList, _params.ParameterList);
            if (!parametersParamResult.Result)
            {
                return MyResult<Params>.Failure(parametersParamResult.ErrorMessage);
            }

            /*
             * ProxiedParam
             */
            parametersParamResult = GetParametersProxiedParam(mainKeyword, subKeywordList, _params.ParameterList);
            if (!parametersParamResult.Result)
            {
                return MyResult<Params>.Failure(parametersParamResult.ErrorMessage);
            }

            // This line is reached only after all three helpers succeed, in the order Param,
            // ProxyParam, ProxiedParam.
            return MyResult<Params>.OK(_params);
        }
        
        #endregion
    }
}
