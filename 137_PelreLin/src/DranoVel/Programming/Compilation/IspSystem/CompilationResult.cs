/*
 * Holds the outcome of one compilation for a view model: error and warning messages, execution
 * bytes, IL text, step lists, debug locations and four address-usage counts. Results come from the
 * compiler through TransferErrorMessageList and then TransferCompilationResult, or from a project
 * file through ParseXml. AppendXml and AppendUsageXml write them back under a Compilation element.
 * TransferCompilationResult reads ErrorCount, and ErrorCount dereferences errorMessageList, so
 * messages must be transferred first. IsCompiled and ContainDebugInfo are derived only from
 * whether executionCode and ilCode are null, and CompileSucess is invoked whenever new execution
 * code or parsed XML is taken in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using BriroNex;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public class CompilationResult : ViewModelBase
    {
        /// <summary>
        /// Null until TransferErrorMessageList runs and again after ClearAllResult; ErrorCount and
        /// WarningCount dereference it without a null check.
        /// </summary>
        private List<ErrorMessage> errorMessageList;

        /// <summary>
        /// A non-null ilCode is what ContainDebugInfo reports, and it makes AppendXml write every
        /// debug element.
        /// </summary>
        private List<string> ilCode;
        private List<string> ilCodeForUser;

        /// <summary>
        /// Null means not compiled; IsCompiled, ExectuionCodeSize and both Append methods test this
        /// field.
        /// </summary>
        private byte[] executionCode;

        /// <summary>
        /// Filled together with ilCode but not cleared by either Clear method; AppendXml
        /// dereferences it whenever ilCode is non-null.
        /// </summary>
        private List<int> programStep;

        private List<int> accumlatorStepList;

        /// <summary>
        /// Null entries are placeholders that keep positions aligned; AppendXml writes them as
        /// EmptyObject elements and ParseXml turns those back into null.
        /// </summary>
        private List<ProgramLocation> debugLocationInfoList;

        /// <summary>
        /// These four counts default to 0, are never reset by the Clear methods, and are written to
        /// XML on each append.
        /// </summary>
        private int progAddressUsage;
        private int progRetainedAddressUsage;
        private int fbAddressUsage;
        private int sfcAddressUsage;

        private ErrorCodeDefinitionManager errorCodeDefManager;

        /// <summary>
        /// Public delegate field; every call site uses ?.Invoke, so leaving it unset is allowed.
        /// </summary>
        public CompileResultEventHandler CompileSucess;

        /// <summary>
        /// constructor of CompilationResult
        /// </summary>
        public CompilationResult(ErrorCodeDefinitionManager ErrorCodeDefManager)
        {
            errorCodeDefManager = ErrorCodeDefManager;
        }

        /// <summary>
        /// 有無除錯資訊
        /// </summary>
        public bool ContainDebugInfo
        {
            // Only ilCode is checked; the step lists and debug locations are assumed to be set
            // along with it.
            get { return this.ilCode != null; }
        }

        /// <summary>
        /// 編譯完成
        /// </summary>
        public bool IsCompiled
        {
            get { return this.executionCode != null; }
        }

        /// <summary>
        /// 清除成功的編譯結果
        /// </summary>
        public void ClearSucessResult()
        {
            // Error messages, step lists, debug locations and usage counts are kept; only the
            // IsCompiled notification is raised.
            this.ilCode = null;
            this.ilCodeForUser = null;
            this.executionCode = null;
            RaisePropertyChanged("IsCompiled");
        }

        /// <summary>
        /// Also drops the error messages, so ErrorCount throws until TransferErrorMessageList runs
        /// again; no change notification is raised here.
        /// </summary>
        public void ClearAllResult()
        {
            this.errorMessageList = null;

            this.ilCode = null;
            this.ilCodeForUser = null;
            this.executionCode = null;
        }

        public void ClearTempILCodeForUser(string filePath)
        {
            // filePath is treated as a directory; a null path does nothing, and the fixed file
            // TempCode.diail is deleted only if it exists.
            if(filePath != null)
            {
                var tempFilePath = Path.Combine(filePath, "TempCode.diail");
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
            }
        }

        /// <summary>
        /// 執行碼 ( 提供給 Download 使用 )
        /// </summary>
        public byte[] ExecutionCode
        {
            get { return this.executionCode; }
            // Unlike UpdateExecutionCode, setting here raises neither CompileSucess nor a
            // property-change notification.
            set { this.executionCode = value; }
        }
        
        /// <summary>
        /// 執行碼大小
        /// </summary>
        public int ExectuionCodeSize
        {
            get
            {
                // Returns 0 rather than throwing while nothing is compiled.
                if (this.executionCode == null)
                {
                    return 0;
                }
                return executionCode.Length;
            }
            
        }

        /// <summary>
        /// IL CODE ( 提供除錯時使用 )
        /// </summary>
        public List<string> IlCode
        {
            get
            {
                return ilCode;
            }
        }

        /// <summary>
        /// IL CODE ( 提供 User 紀錄 )
        /// </summary>
        public List<string> IlCodeForUser
        {
            get
            {
                return ilCodeForUser;
            }
            set
            {
                ilCodeForUser = value;
            }
        }

        /// <summary>
        /// 錯誤訊息
        /// </summary>
        public List<ErrorMessage> ErrorMessageList
        {
            get
            {
                return errorMessageList;
            }
        }

        /// <summary>
        /// Error個數
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // Counts only items marked Error, so warnings never block
                // TransferCompilationResult.
                return errorMessageList.Where(e => e.ItemType == ErrorListItemType.Error).Count();
            }
        }

        /// <summary>
        /// Warning個數
        /// </summary>
        public int WarningCount
        {
            get
            {
                return errorMessageList.Where(e => e.ItemType == ErrorListItemType.Warning).Count();
            }
        }

        /// <summary>
        /// 轉換編譯結果
        /// </summary>
        /// <param name="result">result</param>
        public void TransferCompilationResult(CompilationResultWrapper result)
        {
            // Any error skips the whole transfer, leaving earlier results in place; warnings alone
            // do not block it.
            if (this.ErrorCount == 0)
            {
                this.executionCode = result.executionCode;
                this.ilCode = result.ilCode;
                this.ilCodeForUser = result.ilCodeForUser;
                this.programStep = result.programStep;
                this.accumlatorStepList = result.accumLatorStep;
                // Converts the compiler's position strings one-to-one, so index i of the debug
                // list matches entry i of programPosition.
                this.debugLocationInfoList = TransferProgPostionList(result.programPosition);

                this.progAddressUsage = result.progAddressUsage;
                this.progRetainedAddressUsage = result.progRetainedAddressUsage;
                this.fbAddressUsage = result.fbAddressUsage;
                this.sfcAddressUsage = result.sfcAddressUsage;

                // Debug data and usage are stored even without execution code, but listeners are
                // notified only when code exists.
                if (executionCode != null)
                {
                    this.CompileSucess?.Invoke(this, new CompileResultEventArgs(this.ilCode, this.programStep, this.accumlatorStepList, this.debugLocationInfoList, this.executionCode, this.progAddressUsage, this.progRetainedAddressUsage, this.fbAddressUsage, this.sfcAddressUsage, this.ilCodeForUser));
                }
            }
        }

        /// <summary>
        /// 轉換錯誤
        /// </summary>
        /// <param name="list">list</param>
        public void TransferErrorMessageList(List<ErrorMessageWrapper> list)
        {
            // Each call replaces the previous list instead of appending to it.
            this.errorMessageList = new List<ErrorMessage>();

            foreach (ErrorMessageWrapper item in list)
            {
                ErrorMessage errMsg = new ErrorMessage();

                errMsg.ErrorCode = item.errorCode.ToString();
                // A line of 0 leaves Line at ErrorMessage's default.
                if(item.line != 0)
                {
                    errMsg.Line = item.line;
                }
                string description = "";
                string finalErrorCode = string.Empty;
                // Looks up by the numeric code as text; on a hit the description is customized and
                // the code replaced by the definition's final code, otherwise the raw code stays
                // with a placeholder description.
                if (errorCodeDefManager.TryGetDefinition(errMsg.ErrorCode, out description, out finalErrorCode))
                {
                    errMsg.Description = this.CustomizeErrorDescription(item, description);
                    errMsg.ErrorCode = finalErrorCode;
                }
                else
                {
                    errMsg.Description = "UNDEFINED_ERROR_PLEASE_CHECK";
                }

                errMsg.Source = item.source;
                errMsg.Member = item.member;
                errMsg.ErrorItem = item.errorItem;
                errMsg.Net = item.netWorkId;

                // Splits a qualified source into namespace and name, e.g. "Lib.Pou" gives
                // NameSpace "Lib" and Source "Pou"; for "A.B.C" segment "C" is dropped.
                if(errMsg.Source != null && errMsg.Source.Contains("."))
                {
                    string[] nameSpaceSource = errMsg.Source.Split('.');
                    errMsg.NameSpace = nameSpaceSource[0];
                    errMsg.Source = nameSpaceSource[1];
                }

                // Only warnings are marked here; other items keep ErrorMessage's default ItemType.
                if (item.IsWarning)
                {
                    errMsg.ItemType = ErrorListItemType.Warning;
                }

                Guid guid = Guid.Empty;
                // An unparseable guid leaves errMsg.Guid unset.
                if (Guid.TryParse(item.guid, out guid))
                {
                    errMsg.Guid = guid;
                }

                if (item.IsGlobalVarTable)
                {
                    errMsg.SourceType = SourceType.GlobalVar;
                    errMsg.Line = item.line + 1;
                }
                else if (item.IsDut)
                {
                    errMsg.SourceType = SourceType.Dut;
                }
                else if (item.IsLocalVarTable)
                {
                    errMsg.SourceType = SourceType.LocalVar;
                    errMsg.Line = item.line + 1;
                }
                else
                {
                    errMsg.SourceType = SourceType.Pou;
                }
                // Arguments fill the description's format placeholders, e.g. "{0} undefined" with
                // argument "X" becomes "X undefined"; this also applies to the undefined-error
                // placeholder text.
                if (item.ErrorMessageArgv != null && item.ErrorMessageArgv.Count > 0)
                {
                    errMsg.ErrorMsgArgv.AddRange(item.ErrorMessageArgv);
                    errMsg.Description = string.Format(errMsg.Description, item.ErrorMessageArgv.ToArray());
                }


                this.errorMessageList.Add(errMsg);
            }
        }

        /// <summary>
        /// 更新執行碼狀態
        /// </summary>
        public void UpdateExecutionCode(byte[] executionCode)
        {
            // Fires CompileSucess carrying only the bytes, with nulls and zeros for the rest,
            // while the stored IL, steps and usage stay unchanged.
            this.executionCode = executionCode;
            this.CompileSucess?.Invoke(this, new CompileResultEventArgs(null, null, null, null, executionCode, 0, 0, 0, 0, null));
        }

        /// <summary>
        /// 讀取CompileResult資訊
        /// </summary>
        /// <param name="source">source</param>
        public void ParseXml(XElement source)
        {
            // Every element is optional, and a missing one leaves the current field value; the
            // code is stored as Base64 text.
            XElement executionCode = source.Element(PLCopenXMLTag.ExecutionCode);
            if (executionCode != null)
            {
                this.executionCode = Convert.FromBase64String(executionCode.Value);
            }

            XElement ilCode = source.Element(PLCopenXMLTag.IlCode);
            if (ilCode != null)
            {
                this.ilCode = ilCode.Value.ToStringListSplitByNewLine();
            }

            XElement progSteps = source.Element(PLCopenXMLTag.ProgSteps);
            if (progSteps != null)
            {
                // One integer per line, matching AppendXml's newline-joined output; int.Parse
                // throws on any non-numeric line.
                this.programStep = progSteps.Value.ToStringListSplitByNewLine().Select(int.Parse).ToList();
            }

            XElement accumlatorSteps = source.Element(PLCopenXMLTag.AccumlatorSteps);
            if (accumlatorSteps != null)
            {
                this.accumlatorStepList = accumlatorSteps.Value.ToStringListSplitByNewLine().Select(int.Parse).ToList();
            }

            XElement debugLocations = source.Element(PLCopenXMLTag.DebugLoctions);
            if (debugLocations != null)
            {
                this.debugLocationInfoList = new List<ProgramLocation>();
                // Children named DebugLoction are parsed, and any other child, such as the
                // EmptyObject placeholder, becomes null so indices stay aligned.
                foreach (XElement item in debugLocations.Elements())
                {
                    if(item.Name == PLCopenXMLTag.DebugLoction)
                    {
                        ProgramLocation debugLocationInfo = new ProgramLocation();
                        debugLocationInfo.ParseXml(item);
                        this.debugLocationInfoList.Add(debugLocationInfo);
                    }
                    else
                    {
                        this.debugLocationInfoList.Add(null);
                    }
                }
            }

            // Only counts whose elements are present are overwritten.
            XElement usage = source.Element(PLCopenXMLTag.Usage);
            if (usage != null)
            {
                XElement progAddressUsage = usage.Element(PLCopenXMLTag.ProgAddressUsage);
                if (progAddressUsage != null)
                {
                    this.progAddressUsage = int.Parse(progAddressUsage.Value);
                }
                XElement progRetainedAddressUsage = usage.Element(PLCopenXMLTag.ProgRetainedAddressUsage);
                if (progRetainedAddressUsage != null)
                {
                    this.progRetainedAddressUsage = int.Parse(progRetainedAddressUsage.Value);
                }
                XElement fbAddressUsage = usage.Element(PLCopenXMLTag.FbAddressUsage);
                if (fbAddressUsage != null)
                {
                    this.fbAddressUsage = int.Parse(fbAddressUsage.Value);
                }
                XElement sfcAddressUsage = usage.Element(PLCopenXMLTag.SfcAddressUsage);
                if (sfcAddressUsage != null)
                {
                    this.sfcAddressUsage = int.Parse(sfcAddressUsage.Value);
                }
            }
            // Invoked on every call, even when no element was found, with whatever the fields
            // currently hold.
            this.CompileSucess?.Invoke(this, new CompileResultEventArgs(this.ilCode, this.programStep, this.accumlatorStepList, this.debugLocationInfoList, this.executionCode, this.progAddressUsage, this.progRetainedAddressUsage, this.fbAddressUsage, this.sfcAddressUsage, this.ilCodeForUser));
        }

        /// <summary>
        /// Append Usage Xml
        /// </summary>
        /// <param name="source">source</param>
        public void AppendUsageXml(XElement source)
        {
            // Writes a Compilation element with usage counts only, and nothing at all when not
            // compiled.
            if (this.IsCompiled)
            {
                XElement compilation = new XElement(PLCopenXMLTag.Compilation);
                XElement usage = new XElement(PLCopenXMLTag.Usage);
                XElement progAddressUsage = new XElement(PLCopenXMLTag.ProgAddressUsage);
                progAddressUsage.Value = Convert.ToString(this.progAddressUsage);
                XElement progRetainedAddressUsage = new XElement(PLCopenXMLTag.ProgRetainedAddressUsage);
                progRetainedAddressUsage.Value = Convert.ToString(this.progRetainedAddressUsage);
                XElement fbAddressUsage = new XElement(PLCopenXMLTag.FbAddressUsage);
                fbAddressUsage.Value = Convert.ToString(this.fbAddressUsage);
                XElement sfcAddressUsage = new XElement(PLCopenXMLTag.SfcAddressUsage);
                sfcAddressUsage.Value = Convert.ToString(this.sfcAddressUsage);

                usage.Add(progAddressUsage);
                usage.Add(progRetainedAddressUsage);
                usage.Add(fbAddressUsage);
                usage.Add(sfcAddressUsage);
                compilation.Add(usage);
                source.Add(compilation);
            }
        }

        /// <summary>
        /// Append Xml
        /// </summary>
        /// <param name="source">source</param>
        public void AppendXml(XElement source)
        {
            // Nothing is written until execution code exists.
            if (this.IsCompiled)
            {
                XElement compilation = new XElement(PLCopenXMLTag.Compilation);

                XElement executionCode = new XElement(PLCopenXMLTag.ExecutionCode);
                XCData executionCodeValue = new XCData(Convert.ToBase64String(this.executionCode));
                executionCode.Add(executionCodeValue);
                // ilCode non-null is the sole condition, so programStep, accumlatorStepList and
                // debugLocationInfoList must also be set here or this throws.
                if (this.ContainDebugInfo)
                {
                    XElement ilCode = new XElement(PLCopenXMLTag.IlCode);
                    // Joined with newlines so ParseXml can split the text back into the same list.
                    XCData ilCodeValue = new XCData(this.IlCode.ToStringWithNewLine());
                    ilCode.Add(ilCodeValue);

                    XElement progSteps = new XElement(PLCopenXMLTag.ProgSteps);
                    XCData progStepsValue = new XCData(this.programStep.ConvertAll(x => x.ToString()).ToStringWithNewLine());
                    progSteps.Add(progStepsValue);

                    XElement accumlatorSteps = new XElement(PLCopenXMLTag.AccumlatorSteps);
                    XCData accumlatorStepsValue = new XCData(this.accumlatorStepList.ConvertAll(x => x.ToString()).ToStringWithNewLine());
                    accumlatorSteps.Add(accumlatorStepsValue);

                    XElement debugLocations = new XElement(PLCopenXMLTag.DebugLoctions);
                    foreach (ProgramLocation item in this.debugLocationInfoList)
                    {
                        if(item != null)
                        {
                            item.AppendXml(debugLocations);
                        }
                        else
                        {
                            // Keeps the slot for a null entry so positions survive a save and
                            // reload.
                            debugLocations.Add(new XElement(PLCopenXMLTag.EmptyObject));
                        }
                    }

                    compilation.Add(ilCode);
                    compilation.Add(progSteps);
                    compilation.Add(accumlatorSteps);
                    compilation.Add(debugLocations);
                }

                XElement usage = new XElement(PLCopenXMLTag.Usage);
                XElement progAddressUsage = new XElement(PLCopenXMLTag.ProgAddressUsage);
                progAddressUsage.Value = Convert.ToString(this.progAddressUsage);
                XElement progRetainedAddressUsage = new XElement(PLCopenXMLTag.ProgRetainedAddressUsage);
                progRetainedAddressUsage.Value = Convert.ToString(this.progRetainedAddressUsage);
                XElement fbAddressUsage = new XElement(PLCopenXMLTag.FbAddressUsage);
                fbAddressUsage.Value = Convert.ToString(this.fbAddressUsage);
                XElement sfcAddressUsage = new XElement(PLCopenXMLTag.SfcAddressUsage);
                sfcAddressUsage.Value = Convert.ToString(this.sfcAddressUsage);

                usage.Add(progAddressUsage);
                usage.Add(progRetainedAddressUsage);
                usage.Add(fbAddressUsage);
                usage.Add(sfcAddressUsage);

                // Output order is debug elements, Usage, then ExecutionCode; ParseXml looks
                // elements up by name, so the order is not relied on there.
                compilation.Add(usage);
                compilation.Add(executionCode);

                source.Add(compilation);
            }
        }        
        /// <summary>
        /// 解析 CompilerWrapper debugLocInfoStrList
        /// </summary>
        /// <param name="progPostionList">progPostionList</param>
        /// <returns>ProgramLocation list</returns>
        private List<ProgramLocation> TransferProgPostionList(List<string> progPostionList)
        {
            // Each line yields one entry at the same index; an empty line yields null. Fields are
            // taken by delimiter, e.g. "[Main->T1](12)<3>" gives SourceName Main, MemberName T1,
            // MainLocation 12, StartLocation 3.
            List<ProgramLocation> debugLocationInfoList = new List<ProgramLocation>();
            foreach (string line in progPostionList)
            {
                if (string.IsNullOrEmpty(line))
                {
                    debugLocationInfoList.Add(null);
                    continue;
                }

                ProgramLocation debugLocationInfo = new ProgramLocation();

                string sourceAndMember = GetDataFromBracket(line);
                // With no brackets the text is empty, so SourceName becomes an empty string.
                this.HandleDebugLocationSource(sourceAndMember, debugLocationInfo);

                string mainPos = this.GetDataFromParentheses(line);
                if (!string.IsNullOrEmpty(mainPos))
                {
                    // Convert.ToInt32 throws if the parenthesized text is not an integer.
                    debugLocationInfo.MainLocation = Convert.ToInt32(mainPos);
                }

                string guidStr = this.GetDataFromBraces(line);
                if (!string.IsNullOrEmpty(guidStr))
                {
                    Guid guid = Guid.Empty;
                    // An unparseable guid still assigns Guid.Empty to SubLocation.
                    Guid.TryParse(guidStr, out guid);
                    debugLocationInfo.SubLocation = guid;
                }

                // Uses the last '<' and '>', so angle brackets earlier in the line do not affect
                // the start position.
                string startPos = this.GetDataFromBraces(line, '<', '>');
                if (!string.IsNullOrEmpty(startPos))
                {
                    debugLocationInfo.StartLocation = Convert.ToInt32(startPos);
                }

                debugLocationInfoList.Add(debugLocationInfo);
            }
            return debugLocationInfoList;
        }

        /// <summary>
        /// 分離來源與Member
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="debugLocationInfo">debugLocationInfo</param>
        private void HandleDebugLocationSource(string source, ProgramLocation debugLocationInfo)
        {
            // Splits at the first "->": "A->B->C" gives SourceName "A" and MemberName "B->C".
            int memberIndex = source.IndexOf("->");
            if (memberIndex != -1)
            {
                debugLocationInfo.SourceName = source.Substring(0, memberIndex);
                debugLocationInfo.MemberName = source.Substring(memberIndex + 2, source.Length - (memberIndex + 2));
            }
            else
            {
                debugLocationInfo.SourceName = source;
            }
        }

        /// <summary>
        /// 取得"[]"中間的值
        /// </summary>
        /// <param name="line">line</param>
        private string GetDataFromBracket(string line)
        {
            // Uses the first '[' and first ']', so "[a[b]]" yields "a[b"; returns empty if either
            // is absent.
            int leftIndex = line.IndexOf('[');
            int rightIndex = line.IndexOf(']');
            if (leftIndex == -1 || rightIndex == -1)
            {
                return string.Empty;
            }
            return line.Substring(leftIndex + 1, rightIndex - (leftIndex + 1));
        }

        /// <summary>
        /// 取得"()"中間的值
        /// </summary>
        /// <param name="line">line</param>
        private string GetDataFromParentheses(string line)
        {
            // Same scheme as the bracket version with the first '(' and first ')'.
            int leftIndex = line.IndexOf('(');
            int rightIndex = line.IndexOf(')');
            if (leftIndex == -1 || rightIndex == -1)
            {
                return string.Empty;
            }
            return line.Substring(leftIndex + 1, rightIndex - (leftIndex + 1));
        }

        /// <summary>
        /// 取得"{}"中間的值
        /// </summary>
        /// <param name="line">line</param>
        private string GetDataFromBraces(string line)
        {
            // First '{' and first '}' only, returning empty if either is missing.
            int leftIndex = line.IndexOf('{');
            int rightIndex = line.IndexOf('}');
            if (leftIndex == -1 || rightIndex == -1)
            {
                return string.Empty;
            }
            return line.Substring(leftIndex + 1, rightIndex - (leftIndex + 1));
        }

        /// <summary>
        /// 取得最後一組 leftChar 與 rightChar 中間的值
        /// </summary>
        /// <param name="line">line</param>
        /// <param name="leftChar">leftChar</param>
        /// <param name="rightChar">rightChar</param>
        private string GetDataFromBraces(string line, char leftChar, char rightChar)
        {
            // Uses last occurrences, so "<1> x <2>" yields "2".
            int leftIndex = line.LastIndexOf(leftChar);
            int rightIndex = line.LastIndexOf(rightChar);
            if (leftIndex == -1 || rightIndex == -1)
            {
                return string.Empty;
            }
            return line.Substring(leftIndex + 1, rightIndex - (leftIndex + 1));
        }

        /// <summary>
        /// CustomizeErrorDescription
        /// </summary>
        /// <param name="error">error</param>
        /// <param name="definition">definition</param>
        private string CustomizeErrorDescription(ErrorMessageWrapper error, string definition)
        {
            // The check is on the definition text, not the code; only this one definition gets the
            // error item formatted in, and all others pass through unchanged.
            if (definition.Equals("PRG_W_LD_ONLY_ONE_API_IN_NETWORK"))
            {
                definition = CompileUtility.StringFormat(definition, error.errorItem);
            }
            return definition;
        }
    }
}
