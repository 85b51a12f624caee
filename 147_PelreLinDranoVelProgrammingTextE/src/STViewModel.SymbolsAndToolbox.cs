/*
 * Declares variables, renames symbols in bulk and adds typing helpers for a structured-text editor
 * view model. When Enter is pressed offline, tokens on the caret line are scanned and filtered so
 * that API, POU, DUT and namespace names are dropped. The rest go to AddSymbolExecute, which cuts
 * member and element suffixes and skips addresses, literals and invalid names before calling the
 * base class. Variable and function renames go through InvokeHelper and are applied as token
 * replacements over scanned text, not as a raw text search. The PouOrDut setter binds the view
 * model once, and OnPouToDoc and OnDocToPou copy text between the worksheet and the view;
 * OnDocToPou drops its worksheet subscription during its own write so that the write does not
 * trigger a reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using ICSharpCode.AvalonEdit.Document;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using ProgrammingLibraryManager = PelreLin.DranoVel.Programming.Library.LibraryManager.ProgrammingLibraryManager;


namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// 采用ViewModel设计模式,类负责管理获取到的POU数据最终更改什么地方显示
    /// </summary>
    public sealed partial class STViewModel : TextEditorVM, IDiff, IPouEditor, IVarEditor, IObserver, IDebugable, ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, IShowToolBox, ILibraryFunction, ICommandRerouter, IBatchReplaceRegister, IPreCheck, IFindAllReference
    {
        // enum CodeTemplateIndex: declared in STViewModel.ReplaceAndEnums.cs (same members, explicit values).

        #region 变量声明相关
        /// <summary>
        /// 单击代码区域自动添加变量
        /// </summary>
        protected override void AddSymbolExecute(string varName, string dataType = "")
        {
            // Keeps only the text before the first '.' or '@', so "motor.speed" becomes "motor";
            // Split always returns at least one element, so index 0 always exists.
            varName = varName.Split('.', '@')[0];
            // The normalized form is used only for the address check below; the name that may be
            // declared keeps its original spelling.
            var strFormattedVarName = NormalizeUtility.NormalizeIspAddress(varName);

            // Text that is a valid device address is never declared as a variable; a null
            // AddressManager counts as "not an address".
            if (AddressManager?.IsValidAddress(strFormattedVarName) ?? false)
            {
                return;
            }
            // When keyWordManager is null, or it rejects the name, nothing is declared.
            if (keyWordManager?.IsValidObjectName(varName) ?? false)
            {
                //判断变量是否为数组中的某个元素，如果是则添加整个数组
                string basicVarName = string.Empty;
                // An element reference is replaced by its array name, so the whole array is
                // declared rather than one element.
                if (TryGetArrayName(varName, out basicVarName))
                {
                    varName = basicVarName;
                }
                if (IsValidVariableName(varName))
                {
                    // Numeric and boolean literal text is never declared, even when it passes the
                    // name checks above.
                    if (!IsNumberString(varName) && !IsBoolString(varName))
                    {

                        // For product types starting with "AS" and a dotted data type, the FB POU
                        // is first looked up by its full dotted name.
                        if (DeviceInfoObject?.ProductType?.StartsWith("AS") == true && dataType.Contains("."))
                        {
                            POU pou = null;
                            if (programmingProject?.TryGetFbPouByName(dataType, out pou) ?? false)
                            {
                                // Removes everything up to and including the first dot, so
                                // "Lib.Timer" becomes "Timer"; this short name is what the base
                                // call receives.
                                dataType = dataType.Remove(0, dataType.IndexOf(".") + 1);
                                // The found POU is added under the short name only when the POU
                                // manager exists and reports no POU of that name; with a null
                                // PouManager the comparison is not false, so nothing is added.
                                if (programmingProject?.PouManager?.IsPouExist(dataType) == false)
                                {
                                    programmingProject.PouManager?.AddPou(pou);
                                }
                            }
                        }

                        // Receives the array name in place of an element, and the shortened data
                        // type when the branch above stripped it.
                        base.AddSymbolExecute(varName, dataType);
                    }
                }
            }
        }

        /// <summary>
        /// 变量属性改变事件响应方法
        /// </summary>
        protected override void OnVarModified(Scope scope, string oldVarName, string newVarName)
        {
            // Text-wide renaming happens only if the new name resolves in the local or global
            // worksheet, the variable asks for refactoring, InvokeHelper is available and the
            // editor is not inline ST.
            Variable variable;
            //修改时若需要单文件重构，调用批量修改重命名
            if (TryGetVarInLocalAndGlobalWorksheet(newVarName, out variable) && variable.IsNeedRefactoringRename && InvokeHelper.IsSupported && !IsInlineST)
            {
                // The replacement is run through InvokeHelper; the lambda ignores its argument.
                InvokeHelper.Invoke((o) =>
                {
                    ReplaceAllVarNames(scope, oldVarName, newVarName);
                });
            }
        }
        #endregion

        #region 批量修改变量名
        private void ReplaceAllVarNames(Scope scope, string oldVarName, string newVarName)
        {
            // For any scope other than Local, nothing is replaced when the POU interface reports
            // oldVarName as duplicated; a null POU or interface lets the replacement go ahead.
            if (scope != Scope.Local)
            {
                if (((pouOrDut as POU)?.PouInterface?.CheckNameDuplicated(oldVarName) ?? false) == true)
                {
                    return;
                }
            }
            // Builds a replace-all strategy from the old and new names; the strategy's find and
            // replace values are checked in ReplaceAllVarNamesInCode.
            IFindReplaceInfo replaceInfo = BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(oldVarName, newVarName);
            ReplaceAllVarNamesInCode(replaceInfo);
        }

        /// <summary>
        /// 批量修改变量名称时调用此函数
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAllVarNamesInCode(IFindReplaceInfo info, bool beginUpdateUndoStack = true)
        {
            // An empty find or replace value returns an empty list and leaves the document
            // unchanged.
            List<IFindResultInfo> lstRelacedInfo = new List<IFindResultInfo>();
            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                // Only tokens produced by the variable-candidate scan are replaced, so text that
                // the scanner does not report as a candidate is not touched.
                var tokens = stScanner.ScanAddVariableCandiate(TextWorkSheet.Text);
                // beginUpdateUndoStack is passed through unchanged to the shared replacement
                // routine.
                var rstInfo = ReplaceAllTokensInTextEditor(info, tokens, beginUpdateUndoStack);
                lstRelacedInfo.AddRange(rstInfo);
            }
            return lstRelacedInfo;
        }
        #endregion

        #region 批量修改函数名
        /// <summary>
        /// 响应函数改名，批量修改当前函数名
        /// </summary>
        protected override void OnFunctionPouNameChagned(string oldVarName, string newVarName)
        {
            // Without InvokeHelper support a function rename is not carried into this editor's
            // text.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke((o) =>
                {
                    ReplaceAllFunctionNames(oldVarName, newVarName);
                });
            }
        }

        private void ReplaceAllFunctionNames(string oldName, string newName)
        {
            IFindReplaceInfo replaceInfo = BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(oldName, newName);
            ReplaceAllFunctionNamesInCode(replaceInfo);
        }

        /// <summary>
        /// 批量修改函数名称时调用此函数
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAllFunctionNamesInCode(IFindReplaceInfo info)
        {
            List<IFindResultInfo> lstRelacedInfo = new List<IFindResultInfo>();
            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                // First pass: function call tokens, using only the Main part of each token as the
                // replacement target.
                var tokenList = stScanner.ScanFuncInfo(TextWorkSheet.Text);
                if (tokenList != null && tokenList.Any())
                {
                    var mainNames = tokenList.Select(x => x.Main);
                    var rstInfo = ReplaceAllTokensInTextEditor(info, mainNames, true);
                    lstRelacedInfo.AddRange(rstInfo);
                }
                // Second pass: variable tokens, so a function name used like a variable is renamed
                // too; the results of both passes are returned together.
                var varNames = stScanner.ScanVarToken(TextWorkSheet.Text);
                if (varNames != null && varNames.Any())
                {
                    var rstInfo = ReplaceAllTokensInTextEditor(info, varNames, true);
                    lstRelacedInfo.AddRange(rstInfo);
                }
            }
            return lstRelacedInfo;
        }
        #endregion

        #region 在基类上扩展功能
        /// <summary>
        /// 回车时自动添加当前行的变量并将关键字及寄存器名称转为大写；在线时Alt+[+]/[-]设置展开文本框的布尔值
        /// </summary>
        protected override void TextEditorView_PreviewKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so its key handling always precedes the Enter and Alt
            // logic here.
            base.TextEditorView_PreviewKeyDown(e);
            // Enter offline with no completion popup auto-declares variables on the caret line
            // (when the option is on) and then uppercases keywords and registers; the return keeps
            // the Alt branch from running.
            if (e.Key == System.Windows.Input.Key.Return && !IsOnline && !IsCompletionWindowShow)
            {
                if (VariableTableSettingOption.Instance().IsVariableTableAutoDeclare)
                {
                    TryAddVariableAtCurrentLine();
                }

                TryConvertKeywordAndRegisterNameUpperCase();
                return;
            }
            // Alt with plus or minus (main keyboard or numeric pad) works only online with a
            // folded-out textbox; plus writes TRUE and minus writes FALSE.
            if ((e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftAlt) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightAlt)) && (deviceInfoObject?.IsOnline ?? false) && (onlineTextBoxGenerator?.HasTextboxFoldOut() ?? false))
            {
                if (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.OemPlus) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.Add)) // Alt + [+]
                {
                    onlineTextBoxGenerator.TrySetBoolValueWithFoldOutTextBox(true);
                }
                else if (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.OemMinus) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.Subtract)) // Alt + [-]
                {
                    onlineTextBoxGenerator.TrySetBoolValueWithFoldOutTextBox(false);
                }
            }
        }
        #region Add Symbol
        /// <summary>
        /// 添加当前行的变量符号
        /// </summary>
        /// <returns>成功添加了变量返回true,否则返回false</returns>
        private bool TryAddVariableAtCurrentLine()
        {
            bool bIsAdd = false;
            string text = TextEditorView.Text;
            // Caret lines are 1-based, so the lineNum > 0 check and the token Line comparison use
            // the same numbering.
            int lineNum = Caret.Line;
            if (!string.IsNullOrWhiteSpace(text) && (lineNum > 0))
            {
                // Only candidates on the caret line are kept, and IsVariableCandidate then drops
                // API, POU, DUT, namespace and own-method names.
                var tokens = stScanner.ScanAddVariableCandiate(text).Where(x => x.Line == lineNum).ToList(); //获取变量候选词
                tokens.RemoveAll(x => !IsVariableCandidate(x.Text));
                if (tokens != null && tokens.Any())
                {
                    foreach (var token in tokens)
                    {
                        // A token preceded by '$' is skipped when "$" plus the token is an
                        // existing API name; a token at offset 0 has no preceding character and
                        // skips this check.
                        if (token.StartIndex > 0)
                        {
                            var temp = text.Substring(token.StartIndex - 1, 1);
                            if (temp.Equals("$"))
                            {
                                var apo = $"{temp}{token.Text}";
                                if (libraryFunction?.ApiLibraryManager?.IsApiExist(apo) == true)
                                {
                                    continue;
                                }
                            }
                        }
                        AddSymbolExecute(token.Text); //遍历添加变量
                        // Set after every call, even when AddSymbolExecute declines to declare the
                        // token, so true means "attempted" rather than "declared".
                        bIsAdd = true;
                    }
                }
            }
            return bIsAdd;
        }

        /// <summary>
        /// 添加Editor中所有的变量符号
        /// </summary>
        private bool TryAddVariableAtFullText()
        {
            string text = TextEditorView.Text;
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Unlike the current-line version, this scans the whole text and has no '$' prefix
                // check.
                var tokens = stScanner.ScanAddVariableCandiate(text); //获取变量候选词
                tokens.RemoveAll(x => !IsVariableCandidate(x.Text));
                if (tokens.Any())
                {
                    foreach (var token in tokens)
                    {
                        AddSymbolExecute(token.Text); //遍历添加变量
                    }
                    // Returns true whenever any candidate survived filtering, whatever
                    // AddSymbolExecute did with it.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 尝试将关键字及寄存器名称转为大写
        /// </summary>
        private bool TryConvertKeywordAndRegisterNameUpperCase()
        {
            bool bIsUpper = false;
            var doc = TextEditorView.Document;
            // BeginUpdate and EndUpdate group all replacements from both passes into one document
            // update.
            doc.BeginUpdate();
            // The two conversions are separate ifs, so the register pass always runs even when the
            // keyword pass already changed text.
            if (TryConvertKeywordUpperCase(keywordRegexPattern))
            {
                bIsUpper = true;
            }
            if (TryConvertRegisterNameUpperCase())
            {
                bIsUpper = true;
            }
            doc.EndUpdate();
            return bIsUpper;
        }

        /// <summary>
        /// Register尝试自动转大写
        /// </summary>
        private bool TryConvertRegisterNameUpperCase()
        {
            bool bIsUpper = false;
            string token;
            int index, len;
            TextDocument doc = TextEditorView.Document;
            // Offsets come from one scan taken before any edit; each replacement keeps the token's
            // length, so the offsets of later tokens stay valid.
            var tokens = stScanner.ScanAddVariableCandiate(doc.Text);
            if (tokens.Any())
            {
                foreach (var tokenTemp in tokens)
                {
                    token = tokenTemp.Text;
                    // A valid address containing any lowercase letter is replaced by its uppercase
                    // form unless it lies inside a comment.
                    if (AddressManager.IsValidAddress(token))
                    {
                        if (token.Any(char.IsLower))
                        {
                            index = tokenTemp.StartIndex;
                            len = token.Length;
                            if (!IsComment(TextEditorView, index, len))
                            {
                                doc.Replace(index, len, token.ToUpper());
                                bIsUpper = true;
                            }
                        }
                    }
                    else
                    {
                        // For other tokens, each "@e" followed by digits is uppercased, e.g.
                        // "x@e12" becomes "x@E12"; only the letter's case changes, so len still
                        // equals the original span.
                        if (Regex.Matches(token, "@e[\\d]+").Count > 0)
                        {
                            token = Regex.Replace(token, "@e[\\d]+",
                            (x) =>
                            {
                                return x.Value.ToUpper();
                            });
                            index = tokenTemp.StartIndex;
                            len = token.Length;
                            if (!IsComment(TextEditorView, index, len))
                            {
                                doc.Replace(index, len, token);
                                bIsUpper = true;
                            }
                        }

                    }
                }
            }
            return bIsUpper;
        }

        /// <summary>
        /// 是否是变量候选词
        /// </summary> 
        private bool IsVariableCandidate(string varName)
        {
            // An existing API name is never a variable candidate.
            if (libraryFunction?.ApiLibraryManager?.IsApiExist(varName) == true)
            {
                return false;
            }
            // Checks use only the first dotted segment, so "Fb1.out" is judged by "Fb1".
            var splitVar = varName.Split('.');
            if (pouManager?.IsPouExist(splitVar[0]) ?? false)
            {
                return false;
            }
            if (dutManager?.IsDutExist(splitVar[0]) ?? false)
            {
                return false;
            }
            // Inside a method, the method's own name (case-insensitive, whole token) is not
            // declared.
            if (pouOrDut is Method && ((pouOrDut as POU)?.Name?.Equals(varName, StringComparison.InvariantCultureIgnoreCase) == true))
            {//方法内部使用自身名称时不应该自动新增
                return false;
            }
            // A first segment that names a namespace in the project is also excluded.
            if (programmingProject.IsNameSpaceExist(splitVar[0]))
            {
                return false;
            }
            return true;
        }
        #endregion Add Symbol
        #endregion

        #region 只读及断点相关
        /// <summary>
        /// 设置只读状态，在线且不可调试时只允许鼠标左键选择行
        /// </summary>
        protected override void SetReadOnlyStatus()
        {
            // Online and not debuggable: the editor is read-only and only left-click line
            // selection is allowed; the base rules are skipped.
            if (IsOnline && !IsEditorDebugable)
            {
                IsReadOnly = true;
                OnlyMouseLeftButtonSelectLine(true);
                return;
            }
            base.SetReadOnlyStatus();
        }

        /// <summary>
        /// 断点主命令状态变化
        /// </summary>
        private void BreakPointMainCommandChanged(object sender, EventArgs e)
        {
            // The main breakpoint command is enabled only while online; the sub-command state is
            // then refreshed right away.
            breakpointCommandWithStartDebug.IsEnabled = IsOnline;
            BreakPointSubCommandsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// 断点子命令状态变化
        /// </summary>
        private void BreakPointSubCommandsChanged(object sender, EventArgs e)
        {
            // Keeps the start-debug command's mode in step with this editor's debug mode.
            _startDebugCmd.IsDebugMode = IsDebugMode;
        }
        #endregion

        #region 变量地址相关
        /// <summary>
        /// 尝试预处理数组索引
        /// </summary>
        private void TryPreProcessArrayIndex(ref string inputText, out bool bModifyAryIdx)
        {
            // The flag starts false and inputText changes only when the address manager reports
            // that it processed the index; a null manager leaves both unchanged.
            bModifyAryIdx = false;
            string processedText = string.Empty;
            if (programmingProject?.VarAddressManager?.TryPreProcessArrayIndex(LocalVarWorkSheet as LocalVarWorkSheet, inputText, out processedText) == true)
            {
                bModifyAryIdx = true;
                inputText = processedText;
            }
        }

        /// <summary>
        /// 通过来源及变量名获取变量地址和类型
        /// </summary>
        private bool TryGetVarAddressAndTypeWithSourceAndVarName(string sourceAndVarName, out string address, out BaseType type)
        {
            // Outputs default to "" and null, and the method returns false when the project or its
            // address manager is missing.
            address = "";
            type = null;
            return programmingProject?.VarAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(sourceAndVarName, out address, out type) == true;
        }
        #endregion

        #region Override Properties

        /// <summary>
        /// 程序文件结构关系
        /// </summary>
        /// <value>加载的POU或DUT</value>
        public override object PouOrDut
        {
            get
            {
                return pouOrDut;
            }
            set
            {
                // The setter acts only while no object is bound; later assignments are ignored, so
                // the handlers below are attached once.
                if (pouOrDut == null)
                {
                    pouOrDut = value;
                    // The first load happens before TextChanged is subscribed, so the initial text
                    // is not routed through the change handler.
                    this.OnPouToDoc();
                    this.TextChanged += TextEditorView_TextChanged;
                    this.TextWorkSheet.PropertyChanged += CodeWorkSheet_PropertyChanged;
                    this.EditorName = GetEditorName();
                }

            }
        }

        /// <summary>
        /// 响应POUCodeWorkSheet 的属性变化
        /// </summary>
        private void CodeWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the worksheet Text reloads the editor and its bookmarks; other
            // property changes are ignored.
            if (e.PropertyName == nameof(TextWorkSheet.Text))
            {
                this.OnPouToDoc();//此处必须刷新编辑区
                ReloadBookmarks(true);
            }
        }

        /// <summary>
        /// 文件ID，用于区分不同的工作簿
        /// </summary>
        public Guid PouId
        {
            get
            {
                // Non-POU objects, such as DUTs, report Guid.Empty.
                if (pouOrDut is POU)
                    return (pouOrDut as POU).GlobalId;
                else
                    return Guid.Empty;
            }
        }

        /// <summary>
        /// 内容ID，用于标识不同类型的东西
        /// </summary>
        public override object ContentId
        {
            get { return contentId; }
            set { contentId = value; }
        }

        /// <summary>
        /// GetName
        /// </summary>
        public override string ContentName
        {
            get
            {
                // SFC elements report their element name; otherwise the POU name, or null when the
                // bound object is not a POU.
                if (IsSfcElement)
                    return SfcElementName;
                else
                    return (pouOrDut as POU)?.Name;
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// 文件POU类到编辑器
        /// </summary>
        public override void OnPouToDoc()
        {
            // Text changes are suppressed while the worksheet text is pushed into the view and
            // re-enabled at the end.
            this.enableTextChanged = false;
            // Inline ST that is online is taken offline first so the text can be replaced, and is
            // brought back online with the caret at offset 0 after the swap.
            if (IsInlineST && IsOnline)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    InitialOffline();
                }));
            }
            // Each Dispatcher.Invoke runs synchronously on the UI thread, so the offline, text and
            // online steps keep their order.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            { TextEditorView.Text = this.TextWorkSheet.Text; }));

            if (IsInlineST && IsOnline)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    InitialOnline();
                    Caret.Offset = 0;
                }));
            }

            this.enableTextChanged = true;
        }

        /// <summary>
        /// 保存时触发
        /// </summary>
        protected override void OnDocToPou()
        {
            // The handler is detached during the write so that saving does not fire
            // CodeWorkSheet_PropertyChanged and reload the editor from its own text.
            this.TextWorkSheet.PropertyChanged -= CodeWorkSheet_PropertyChanged;
            TextWorkSheet.Text = TextEditorView.Text;
            this.TextWorkSheet.PropertyChanged += CodeWorkSheet_PropertyChanged;
        }

        protected override void PouOrDut_DetachEvents()
        {
        }

        /// <summary>
        /// 本编辑器Editor名称的获取
        /// </summary>
        /// <returns></returns>
        protected override string GetEditorName()
        {
            // The result is "Pou.Element" for SFC elements (e.g. "Main.Step1"), the full instance
            // path for FB instances, else the POU name; it is empty when there is no named POU.
            if (pouOrDut is POU && (pouOrDut as POU)?.Name != null)
            {
                var pou = pouOrDut as POU;
                if (IsSfcElement)
                {
                    return pou.Name + "." + SfcElementName;
                }
                else if (IsFBInstance)
                    return FbInstance.FullInstancePath;
                else
                    return pou.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Comment
        /// </summary>
        public void OnLineComment()
        {
            // Read-only editors ignore line commenting, and the template commands below use the
            // same guard.
            if (!IsReadOnly)
                base.OnLineComment();
        }

        /// <summary>
        /// InsertAssign
        /// </summary>
        public void OnInsertAssign()
        {
            if (!IsReadOnly)
                CodeTemplate(CodeTemplateIndex.ASSIGN);
        }

        /// <summary>
        /// InsertIf
        /// </summary>
        public void OnInsertIf()
        {
            if (!IsReadOnly)
                CodeTemplate(CodeTemplateIndex.IF);
        }

        /// <summary>
        /// InsertRepeat
        /// </summary>
        public void OnInsertRepeat()
        {
            if (!IsReadOnly)
                CodeTemplate(CodeTemplateIndex.REPEAT);
        }

        /// <summary>
        /// InsertWhile
        /// </summary>
        public void OnInsertWhile()
        {
            if (!IsReadOnly)
                CodeTemplate(CodeTemplateIndex.WHILE);
        }

        /// <summary>
        /// InsertFor
        /// </summary>
        public void OnInsertFor()
        {
            if (!IsReadOnly)
                CodeTemplate(CodeTemplateIndex.FOR);
        }

        /// <summary>
        /// InsertCase
        /// </summary>
        public void OnInsertCase()
        {
            if (!IsReadOnly)
                CodeTemplate(CodeTemplateIndex.CASE);
        }

        /// <summary>
        /// 切换焦点
        /// </summary>
        private void OnSwitchFocus()
        {
            // Toggles focus between the variable table and the text editor; a null FocusView sends
            // focus to the variable table.
            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                OnTextEditorFocusEvent?.Invoke(this, EventArgs.Empty);
                FocusView = TextEditorView;
            }
            else
            {
                OnVariableTableFocusEvent?.Invoke(this, EventArgs.Empty);
                FocusView = VariableTableView;
            }
        }

        /// <summary>
        /// 扩展变量表
        /// </summary>
        private void OnExpandVarTable() {
            // Flips the table's expanded state only when its DataContext is a
            // VariableTableViewModel, then always returns focus to the text editor.
            if ((this.VariableTableView as FrameworkElement)?.DataContext is VariableTableViewModel viewModel)
            {
                viewModel.IsExpanded = !viewModel.IsExpanded;
            }
            TextEditorView.Focus();
        }

        /// <summary>
        /// 插入代码模板
        /// </summary>
        private void CodeTemplate(CodeTemplateIndex idx)
        {
            string temp = "";
            // The template goes at the start of the line holding the selection start, not at the
            // caret, so the current line moves down below it.
            int Index = TextEditorView.SelectionStart;
            DocumentLine Line = TextEditorView.Document.GetLineByOffset(Index);
            switch (idx)
            {
                case CodeTemplateIndex.ASSIGN:
                    temp = "a := b;\n";
                    break;
                case CodeTemplateIndex.IF:
                    temp = "IF d<e THEN\n\tf:=1;\nELSIF d=e THEN\n\tf:=2;\nELSE\n\tf:=3;\nEND_IF;\n";
                    break;
                case CodeTemplateIndex.REPEAT:
                    temp = "REPEAT\n\ti := m + n;\nUNTIL i < 100\nEND_REPEAT;\n";
                    break;
                case CodeTemplateIndex.WHILE:
                    temp = "WHILE m > 1 DO\n\ta := a + m;\nEND_WHILE;\n";
                    break;
                case CodeTemplateIndex.FOR:
                    temp = "FOR h:=1 TO 10 BY 2 DO\n\ta := a + h;\nEND_FOR;\n";
                    break;
                case CodeTemplateIndex.CASE:
                    temp = "CASE f OF\n\t1:\tg := 10;\n\t2:\tg := 20;\nELSE\n\tg := 0;\nEND_CASE;\n";
                    break;
                // An unknown index leaves temp empty, so the insert adds nothing.
                default:
                    break;
            }
            TextEditorView.Document.Insert(Line.Offset, temp);
            // Focus is moved to the view only for editors that are not inline ST.
            if (!isInlineST)
            {
                TextEditorView.Focus();
            }
        }

        #endregion

        #region IShowToolBox Implements

        /// <summary>
        /// 获取ToolBoxKey
        /// </summary>
        public string ToolBoxKey => "BOP_TB_Instruction";

        #endregion

        #region IToolBoxFunction Implements

        /// <summary>
        /// 获取工具箱Item
        /// </summary>
        public IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            if (LibraryFunction == null)
            {
                return null;
            }
            // The API group is reloaded on every call, and the double-click and key-down handlers
            // are registered on every call as well.
            this.toolboxItems = LibraryFunction.LibraryToolboxManager.APIToolboxGroup;
            LibraryFunction.LibraryToolboxManager.RegisterDoubleClickEvent(ToolboxItem_DoubleClick);
            LibraryFunction.LibraryToolboxManager.RegisterKeyDownEvent(KeyDownEvent);
            return toolboxItems;
        }

        /// <summary>
        /// 获取指定API的帮助信息，该方法是返回API Help的网页地址。
        /// </summary>
        public string GetApiHelpUrl(string apiName)
        {
            // A null API name or missing library function returns an empty string; so does an API
            // without a manual key.
            if (apiName == null || LibraryFunction == null)
            {
                return string.Empty;
            }
            string strApiKey = null;
            if (LibraryFunction.ApiLibraryManager != null && LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out strApiKey))
            {
                // The product suffix, the manual key and the current UI culture together choose
                // the manual topic that is returned.
                string pruductSuffix = ManualUtility.GetProductSuffix(DeviceInfoObject.ProductType);

                return ManualUtility.GetManualWebbrowserPathByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, pruductSuffix, strApiKey, UIFrameworkManager.LanguageManager.CurrentCulture);

            }
            return string.Empty;
        }

        public IEnumerable<ToolBoxItem> LibraryToolboxItems
        {
            get
            {
                // Always empty; toolbox items come from GetToolboxItems.
                return Enumerable.Empty<ToolBoxItem>();
            }
        }

        public IEnumerable<ToolBoxItem> CustomToolboxItems
        {
            get
            {
                // Always empty as well.
                return Enumerable.Empty<ToolBoxItem>();
            }
        }
        #endregion
        #region ILibraryFunction Implements

        /// <summary>
        /// 获取库管理器
        /// </summary>
        public ProgrammingLibraryManager GetProgrammingLibraryManager(bool bReAddLibrary)
        {
            // When rebuilding, both tabs are cleared, then libraries that cannot be uninstalled go
            // to the SyvoNia tab, enabled ones to the user-defined tab, and disabled ones are left
            // out.
            if (bReAddLibrary)
            {
                this.LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
                this.LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();
                foreach (ILibraryObject libraryObject in this.LibraryFunction.LibraryManager.Libraries)
                {
                    if (libraryObject.CanNotUninstall)
                    {
                        this.LibraryFunction.ProgrammingLibraryManager.AddSyvoNia((libraryObject as ProgrammingLibrary).Project, libraryObject);
                    }
                    else if ((libraryObject as ProgrammingLibrary).IsEnabled)
                    {
                        this.LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary((libraryObject as ProgrammingLibrary).Project, libraryObject);
                    }
                }
            }
            // The manager is returned whether or not it was rebuilt.
            return this.LibraryFunction.ProgrammingLibraryManager;
        }
        #endregion

        /// <summary>
        /// 双击工具箱的Api时
        /// </summary>
        public void ToolboxItem_DoubleClick(object sender, ToolItemEventArgs e)
        {
            // Transitions refuse API insertion with a warning before any other check.
            if (this.IsTransition)
            {
                PopupWarningMsgBox("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION");
                return;
            }
            if (e != null && !IsReadOnly)
            {
                string strWarningMsg = string.Empty;
                // A failed insert shows the warning text that AddApiText returns; the focus event
                // is raised whether or not the insert succeeded.
                if (!AddApiText(e.API, out strWarningMsg))
                {
                    PopupWarningMsgBox(strWarningMsg);
                }
                OnTextEditorFocusEvent?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
