/*
 * Partial view-model class for a text editor of POU code. It covers library items that are
 * double-clicked, caret-level insertion of method calls, hover hints and help lookup for the word
 * under the mouse or caret, and find, monitor and batch-replace actions. Library handling flows
 * from LibraryDoubleClickHandler through AddPLCLibraryAndPopupAddSymbol, which may paste the POU
 * into the project before opening the add-symbol dialog or printing a function layout. Hover hints
 * go from TryShowFunctionHint through TryGetText and TryGetSequentialVariableName to
 * TryGetFunctionHintDescription. OnDispose calls DetachAllEvents, which unhooks the handlers,
 * disposes the owned view models and clears the view references.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.VariableTable;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// 這是POU的文件編輯器
    /// </summary>
    public sealed partial class STViewModel : TextEditorVM,
                                               IDiff,
                                               IPouEditor,
                                               IVarEditor,
                                               IObserver,
                                               IDebugable,
                                               ISetRegisterable,
                                               IToolBoxFunction,
                                               IApiToolBoxFunction,
                                               IShowToolBox,
                                               ILibraryFunction,
                                               ICommandRerouter,
                                               IBatchReplaceRegister,
                                               IPreCheck,
                                               IFindAllReference
    {
        /// <summary>
        /// TextEditorView中的Caret插入MethodText
        /// </summary>
        /// <param name="method"></param>
        private void InsertMethodTextInCaretOffset(Method method)
        {
            // Acts only for a non-null method while the edited item is a POU; otherwise nothing is
            // inserted.
            if (method != null && pouOrDut is POU curPou)
            {
                // The call text is built as name, then "( ", the inputs, then the outputs, then "
                // )". The bare method name is used when the method belongs to the current POU or
                // shares its owner; otherwise it is "Owner.Name". For example, method Run of FB1
                // gives "Run" while editing FB1 and "FB1.Run" while editing FB2.
                StringBuilder sb = new StringBuilder();
                //如果不同POU就是用全名, 反之, 兩個有子母關係下的method, 要拔掉parent
                string pouName = method?.MethodOwner?.GlobalId == curPou?.GlobalId || ((POU)method)?.MethodOwner.GlobalId == curPou?.MethodOwner?.GlobalId ?
                                method.Name :
                                method.MethodOwner.Name + "." + method.Name;
                sb.Append(pouName);
                // A null work sheet is passed on through the null-conditional, so these helpers
                // receive null when the method has no variable sheet.
                IEnumerable<Variable> inputVars = TextEditorUtility.GetInputVariables(method.GetVarWorkSheet()?.VariableWorkSheet);
                IEnumerable<Variable> outputVars = TextEditorUtility.GetOutputVariables(method.GetVarWorkSheet()?.VariableWorkSheet);
                sb.Append("( ");


                // Input names are joined with " , ", so inputs A and B give "A , B".
                if (inputVars != null && inputVars.Any())
                {
                    sb.Append(string.Join(" , ", inputVars.Select(x => x.Name).ToArray()) ?? "");
                }

                if (outputVars != null && outputVars.Any())
                {
                    // The separator goes in only when both lists are non-empty. Inputs A, B and
                    // output Q give "Run( A , B , Q )", and a method with no variables gives "Run(
                    // )".
                    if (inputVars != null && inputVars.Any())
                    {
                        sb.Append(" , ");
                    }

                    sb.Append(string.Join(" , ", outputVars.Select(x => x.Name).ToArray()) ?? "");
                }

                sb.Append(" )");

                // Replacing zero characters at the caret offset is a pure insert, so no existing
                // text is overwritten.
                int currentOffset = Caret.Offset;
                string bindText = sb.ToString();
                TextEditorView.Document.Replace(currentOffset, 0, bindText);
            }
        }
        /// <summary>
        /// 點擊Library後，找到相關Library，並彈出AddSymbol視窗。
        /// </summary>
        /// <param name="libData">被雙擊的Lib item</param>
        public void AddPLCLibraryAndPopupAddSymbol(PLCLibraryItem libData)
        {
            // Transitions may not receive APIs or function blocks, so the request stops here with
            // a warning.
            if (IsTransition)
            {
                PopupWarningMsgBox("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION");
                return;
            }

            // Only these two library item kinds yield a POU. Any other item leaves pou null, and
            // the method then does nothing.
            POU pou = null;
            // 兩種型別的雙擊事件，自定義的Library和內建Library
            if (libData is ProgrammingSyvoNiaPouItem)
            {
               pou = (libData as ProgrammingSyvoNiaPouItem)?.Pou;
            }
            else if (libData is ProgrammingUserDefinedLibraryPouItem)
            {
                pou = (libData as ProgrammingUserDefinedLibraryPouItem)?.Pou;
            }

            if (pou != null)
            {
                // For a method, the existence check uses its owner's name, because the method is
                // not a top-level POU of its own.
                string pouName = pou.PouType == PouType.METHOD ? pou.MethodOwner.Name : pou.Name;
                // The "!= true" test also lets the insert proceed when pouManager is null.
                if (pouManager?.IsPouExist(pouName) != true)
                {
                    // The POU gets a fresh GlobalId before any paste, so it does not share an id
                    // with the library copy.
                    pou.GlobalId = Guid.NewGuid();
                    // The project paste only happens for product types starting with "AS" or "DVP"
                    // and for POUs with a non-blank NameSpace. In every other case the code goes
                    // straight to the symbol or layout step.
                    if (DeviceInfoObject?.ProductType?.StartsWith("AS") == true || DeviceInfoObject?.ProductType?.StartsWith("DVP") == true)
                    {
                        if (!string.IsNullOrWhiteSpace(pou.NameSpace))
                        {
                            // The current tree selection is saved here and the device's
                            // function-block node is selected, so the paste lands under that node.
                            // The saved selection is put back after the paste.
                            var node = IoC.Get<ITreeViewManager>().SelectedItem;
                            var fbNode = GetNodeByKeyNameAndDeviceName("PRG_FunctionBlock", deviceInfoObject.Name);

                            if (fbNode != null)
                            {
                                IoC.Get<ITreeViewManager>().SelectedItem = fbNode;
                            }


                            // The POU is pasted into the project, with false passed as the third
                            // argument.
                            ProjectReader.PouPasteOperation(programmingProject, pou, false);

                            //App43平台時一併匯入參照的功能塊
                            if (DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.App43)
                            {
                                // On the App43 firmware platform, function blocks referenced by
                                // the POU are loaded together with it.
                                PouReferenceImportFunction.LoadReferenceFB(programmingProject, ProjectReader, pou, pou.Name);
                            }

                            // The earlier selection is restored only if something was selected
                            // before.
                            if (node != null)
                            {
                                IoC.Get<ITreeViewManager>().SelectedItem = node;
                            }
                        }
                    }


                    // Function blocks and methods open the add-symbol dialog, and functions print
                    // their layout into the editor. Any other POU type is left as handled by the
                    // paste alone.
                    if (pou.PouType == PouType.FUNCTION_BLOCK || pou.PouType == PouType.METHOD)
                    {
                        AddSymbolExecute(pou);
                    }
                    else if (pou.PouType == PouType.FUNCTION)
                    {
                        PrintFcLayoutToTextEditorView(pou);
                    }
                }
                else
                {
                    // The warning is assembled from two localized strings around the POU name.
                    string warningMessage = UIFrameworkManager.LanguageManager.GetString("PRG_TITLE_LIBRARY") + ": " + pouName + " " + UIFrameworkManager.LanguageManager.GetString("PRG_PlcLibraryApiExisted");
                    PopupWarningMsgBox(warningMessage);
                }
            }
        }

        /// <summary>
        /// Library被雙擊時的處理。
        /// </summary>
        /// <param name="sender">忽略</param>
        /// <param name="args">Device參數</param>
        public void LibraryDoubleClickHandler(object sender, LibraryItemEventArgs args)
        {
            //傳來的要是這個doc的裝置
            if(args.deviceInfoObject != this.deviceInfoObject)
            {
                // Events raised for a different device are ignored, so only the editor of the
                // matching device reacts.
                return;
            }
            // Adding symbols is refused while the editor is in online edit mode.
            if(this.onLineStatus == ONLINE_MODE.EDIT)
            {
                PopupWarningMsgBox("PRG_DONT_ALLOW_ADD_SYMBOL_ON_ONLINE_EDIT_MODE");
                return;
            }
            AddPLCLibraryAndPopupAddSymbol(args.LibraryItem);
        }
        /// <summary>
        /// 获取TextEditor编辑区域指定坐标位置的文本内容。
        /// </summary>
        /// <param name="mosuePos">鼠标所指的坐标</param>
        /// <param name="text">返回的指定坐标位置的文本</param>
        /// <returns>
        /// true表示找到指定坐标之后的文本。
        /// false表示没有找到指定坐标之后的文本。
        /// </returns>
        protected override bool TryGetText(Point mosuePos, out string text)
        {
            // Text stays null when the mouse is not over a text position.
            text = null;

            // The view returns null when the point does not map to a document position.
            var position = TextEditorView.GetPositionFromPoint(mosuePos);

            if (position != null)
            {
                int currentOffset = TextEditorView.Document.GetOffset(position.Value.Location);

                // The position is turned into a document offset and resolved by the same lookup
                // that the monitor-table command uses.
                return TryGetSequentialVariableName(currentOffset, out text);
            }

            return false;
        }

        private bool TryGetSequentialVariableName(int offset, out string sequentialVariableName)
        {
            // Starts as an empty string, so callers get empty rather than null when the guard
            // fails.
            sequentialVariableName = string.Empty;

            TextDocument textDoc = TextEditorView.Document;
            // A negative offset, a missing document, or an offset inside a comment makes the
            // method return false.
            if (textDoc != null && offset > -1 && !IsComment(TextEditorView, offset, 0))
            {

                // This is the fallback: the text grows in both directions from the offset until
                // one of the sequential split characters. It is kept when neither scanner finds a
                // token at the offset.
                string text = textDoc.GetTextbyTwowardUntilStopChar(offset, sequentialVariableSplitChars);

                string faleText = textDoc.Text;

                // The whole document is scanned for variable tokens that cover the offset. The end
                // bound is inclusive, so a caret just after the last character still counts.
                var t = stScanner.ScanVarToken(faleText).Where(x => offset >= x.StartIndex && offset <= (x.StartIndex + x.Text.Length));

                if (t != null && t.Any())
                {
                    if (t.Count() == 1)
                    {
                        text = t.FirstOrDefault().Text;
                    }
                    else
                    {
                        // When tokens overlap, the longest one wins and ties keep the earlier
                        // token. If "a" and "a.b" both cover the offset, the result is "a.b".
                        text = t.Aggregate((max, next) => max.Text.Length < next.Text.Length ? next : max).Text;
                    }
                }
                else
                {

                    // Instance tokens are tried next. A hit on the token itself returns its text,
                    // and a hit on one of its children returns "parent.child". The first match
                    // found stops the loop.
                    var tokens = stScanner.ScanInstanceToken(faleText);
                    foreach (var token in tokens)
                    {
                        if (offset >= token.StartIndex && offset <= (token.StartIndex + token.Text.Length))
                        {
                            text = token.Text;
                            break;
                        }
                        if (token?.Children?.Any() == true)
                        {
                            var child = token.Children.FirstOrDefault(x => offset >= x.StartIndex && offset <= (x.StartIndex + x.Text.Length));
                            if (child != null)
                            {
                                text = token.Text + "." + child.Text;
                                break;
                            }
                        }
                    }
                }


                // True is returned whenever the guard passed, even when the fallback text is
                // empty.
                sequentialVariableName = text;

                return true;
            }

            return false;
        }

        /// <summary>
        /// 如果點擊了function等，根據情況顯示function hint.
        /// </summary>
        /// <param name="mosuePos">滑鼠位置</param>
        /// <returns>function hint已經顯示結果</returns>
        public override bool TryShowFunctionHint(Point mosuePos)
        {
            //有任何在滑鼠下面的在線編輯器, 取消提示
            if (onlineTextBoxGenerator?.AnyTextboxHovered != true && writeRegTextBoxGenerator?.AnyTextboxHovered != true)
            {
                // Hints are looked up only when neither the online nor the write-register text
                // boxes are hovered. A null generator counts as not hovered.
                var result = TryGetText(mosuePos, out string text);
                if (result && TryGetFunctionHintDescription(text, out string description))
                {
                    ShowFunctionHint(description);

                    return true;
                }
            }

            // Any path that does not show a hint closes the one currently shown.
            CloseFunctionHint();

            return false;
        }

        private bool IsPointInsideVarToken(Point mosuePos)
        {
            var position = TextEditorView.GetPositionFromPoint(mosuePos);

            if (position != null)
            {
                TextDocument textDoc = TextEditorView.Document;
                int currentOffset = textDoc.GetOffset(position.Value.Location);
                int lineStartOffset = textDoc.GetLineByNumber(position.Value.Line).Offset;
                // This is the mouse offset relative to the start of its line, used to compare
                // against token positions scanned from the line alone.
                int offsetInLine = currentOffset - lineStartOffset;
                if (offsetInLine >= 0)
                {
                    var lineText = textDoc.GetText(position.Value.Line);
                    if (!string.IsNullOrWhiteSpace(lineText))
                    {
                        // A non-blank line that lacks either "(" or ");" counts as inside a token
                        // at once. Only lines with both, and blank lines, go through the token
                        // scan below.
                        if (!(lineText.Contains("(") && lineText.Contains(");")))
                        {
                            return true;
                        }
                    }

                    var tokens = stScanner.ScanAddVariableCandiate(lineText);

                    if (tokens != null && tokens.Any())
                    {
                        foreach (var token in tokens)
                        {
                            int start = token.StartIndex;
                            int end = start + token.Text.Length;

                            // Both ends are inclusive, matching the offset test used in
                            // TryGetSequentialVariableName.
                            if (start <= offsetInLine && offsetInLine <= end)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///這個Function作用在 HELP 功能按鈕。
        /// </summary>
        protected override void OnInvokeHelp()
        {
            // The name stays empty when the caret is at offset 0, and that empty name still goes
            // through the lookups below.
            string apiName = string.Empty;


            if (CurrentOffset > 0)
            {
                // The word around the caret is found by expanding to stop characters, and it is
                // selected in the view so the user sees what help was asked for.
                apiName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, out int selectionStart, out int length);
                TextEditorView.Select(selectionStart, length);
            }


            //先處理Function
            if (libraryFunction?.ApiLibraryManager?.IsApiExist(apiName) == true)
            {
                // Known APIs take priority. Names that are not APIs go to the manual-key lookup,
                // and names that are neither go to markdown help.
                InvokeHelp(apiName);

                return;
            }
            //再看是否是Lib
            if (TryGetSyvoNiaManualKey(apiName, out string manualKey))
            {
                InvokeHelp(apiName);
            }
            else
            {
                //其他情況使用markdown說明
                InvokeMarkdownHelp(apiName);            
            }

        }
        /// <summary>
        /// 0322 md正式使用
        /// </summary>
        public event Action<string> ShowHelpEvent;
        /// <summary>
        /// Raises ShowHelpEvent only when TryGetLibName finds a non-blank description. Otherwise
        /// nothing happens.
        /// </summary>
        protected void InvokeMarkdownHelp(string apiName)
        {
            if (TryGetLibName(apiName, out string text))
            {
                ShowHelpEvent?.Invoke(text);

            }
        }

        /// <summary>
        /// 取庫名字
        /// </summary>
        /// <param name="input"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        protected bool TryGetLibName(string input, out string text)
        {
            text = string.Empty;

            if (!string.IsNullOrEmpty(input))
            {
                // Only the first segment before '.', '[', '(' or ',' is looked up, so "timer1.Q"
                // is resolved as "timer1".
                var name = input.Split('.', '[', '(', ',');

                ProgrammingApi api = null;
                Variable variable = null;
                DataType dut = null;

                // The lookups form one else-if chain. A name that matches an API but fails
                // IsStValidApi gets no text, because the variable and DUT checks are never
                // reached.
                if (libraryFunction?.ApiLibraryManager?.TryGetProgrammingApiByName(name[0], out api) == true)
                {
                    if (libraryFunction?.ApiCategoryManager?.IsStValidApi(name[0]) == true)
                    {
                        text = GetApiDescription(api);
                    }
                }
                else if (programmingProject?.TryGetVarInLocalAndGlobal
                                                    (LocalVarWorkSheet as LocalVarWorkSheet, name[0], out variable) == true)
                {
                    // For a local or global variable, the description is the string form of its
                    // data type.
                    text = variable.DataType.ToString();
                }
                else if (dutManager?.TryGetDut(name[0], out dut) == true)
                {
                    text = dut.ToString();
                }

                // True is returned only for a non-blank description.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 獲取function hint顯示的description.
        /// </summary>
        /// <param name="input">當前在滑鼠下面的文本檢索到的關鍵字</param>
        /// <param name="text">用於顯示到文本提示框中的內容</param>
        /// <returns>有檢查到內容</returns>
        private bool TryGetFunctionHintDescription(string input, out string text)
        {
            text = string.Empty;

            if (!string.IsNullOrEmpty(input))
            {
                // Unlike TryGetLibName, '@' also splits the name here. Lookups use the first
                // segment, but some branches pass the full input.
                var name = input.Split('.', '[', '(', ',', '@');

                ProgrammingApi api = null;
                Variable variable = null;
                DataType dut = null;
                POU sfcPou = null;
                POU func = null;

                //若點到api hint
                if (libraryFunction?.ApiLibraryManager?.TryGetProgrammingApiByName(name[0], out api) == true)
                {
                    //PLC中Function和FB名稱可以重複
                    //判斷是否是在FB中的st Code
                    bool isInFunctionAndValidApi = pouOrDut is POU && (pouOrDut as POU).PouType == PouType.FUNCTION_BLOCK;

                    if (TextEditorUtility.IsValidSTApi(name[0], libraryFunction, isInFunctionAndValidApi))
                    {
                        text = GetApiDescription(api);
                    }
                }
                //若點到內容為函數名稱
                else if (pouManager?.TryGetFuncPouByName(name[0], out func) == true)
                {
                    //若在自己所在的函數中，滑鼠點到函數名稱，則提示返回值的類型．否則顯示功能的描述
                    if (PouOrDut is POU && (PouOrDut as POU).Name?.Equals(func.Name) == true)
                    {
                        text = GetFunctionReturnDescription(func);
                    }
                    else
                    {
                        text = GetFunctionPouDescription(func, false);
                    }
                }
                //若點到內容為變數名稱
                else if (programmingProject?.TryGetVarInLocalAndGlobal
                                                    (LocalVarWorkSheet as LocalVarWorkSheet, name[0], out variable) == true)
                {
                    // The full input is passed rather than the first segment, so member paths such
                    // as "inst.x" keep their suffix.
                    text = GetVariableDescription(input, false);
                }
                //變數是DUT
                else if (dutManager?.TryGetDut(name[0], out dut) == true)
                {
                    text = GetEnumDefDescription(dut);
                }
                //若點到內容為SFC的POU名稱
                else if (pouManager?.TryGetProgramPouByName(name[0], out sfcPou) == true)
                {
                    text = GetSfcPouDescription(sfcPou);
                }
                //若游標在READ_REG或WRITE_REG參數上
                else if (AddressManager?.IsValidUserKeyinVarAddressInCode(NormalizeUtility.NormalizeIspAddress(input)) == true)
                {
                    text = GetRegisterDescription(NormalizeUtility.NormalizeIspAddress(input));
                }
                //派訊號時推測變數
                else if (AddressManager?.IsValidUserKeyinVarAddressInCode(NormalizeUtility.NormalizeIspAddress(name[0])) == true)
                {
                    text = GetRegisterDescription(NormalizeUtility.NormalizeIspAddress(name[0]));
                }

                // Each branch may still produce blank text, and a blank result counts as not
                // found.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 在POU中檢索所有符合的結果
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // A document that is not a POU returns an empty list.
            List<IFindResultInfo> resultInfos = new List<IFindResultInfo>();
            if (pouOrDut is POU)
            {
                POU pou = pouOrDut as POU;

                //POU可能會依據不同doc而有不同local variable的情況發生，要取TextEditor最新的local variable workSheet
                programmingProject?.UpdateLocalVarInfos(info, pou);

                //確定local var的檢索範圍
                resultInfos.AddRange(pou.FindAll(info));
            }

            return resultInfos;
        }



        protected override void AddVarToMonitorTableExecute()
        {
            // Uses the scanner-based lookup. The data tracer and data logger commands below take
            // the raw split-character text instead.
            if (TryGetSequentialVariableName(CurrentOffset, out string curText))
            {
                (VariableTableView?.DataContext as VariableTableViewModel)?.TryAddVarToMonitorTable(curText);
            }
        }

        protected override void AddVarToDataTracerExecute()
        {           
            string curText = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, sequentialVariableSplitChars);
            (VariableTableView?.DataContext as VariableTableViewModel)?.TryAddVarToDataTracer(curText);    
        }

        protected override void AddVarToDataLoggerExecute()
        {
            string curText = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, sequentialVariableSplitChars);
            (VariableTableView?.DataContext as VariableTableViewModel)?.TryAddVarToDataLogger(curText);
        }

        protected override void OnDispose()
        {
            // Events are detached before the bookmarks are cleared and before the base class
            // disposes.
            DetachAllEvents();
            ClearBookMarkAction();
            base.OnDispose();
        }

        public override string ToString()
        {
            // Formats as "STViewModel[EditorName] (ContentId)" for debugging and logs.
            return string.Format("{0}[{1}] ({2})", "STViewModel", this.EditorName, this.ContentId);
        }


        /// <summary>
        /// 在OnDispose中會調用這個，取消所有事件註冊並釋放資源
        /// </summary>
        private void DetachAllEvents()
        {
            // The add-symbol view is disposed first, then listeners are told of disposal through
            // RaiseOnDisposeEvent.
            addSymbolView?.Dispose();
            RaiseOnDisposeEvent();
            if (VariableTableView?.DataContext is VariableTableViewModel variableTableViewModel)
            {
                // The expanded handler is unhooked before the variable table view model is
                // disposed, so disposal cannot call back into this editor.
                variableTableViewModel.IsExpandedChangedEvent -= SetExpanded;
                variableTableViewModel.Dispose();
            }

            if (VariableTableView != null)
            {
                VariableTableView = null;
            }

            ((TextEditorView.TextArea.DefaultInputHandler.MouseSelection) as SelectionMouseHandler).TextAreaRightButtonDownEvent -= OnTextAreaRightButtonDown;
            // Each handler subscribed for this editor is removed, so the timer, the view and the
            // worksheet no longer keep it reachable.
            Closed -= STViewModel_Closed;
            preCompileTimer.Tick -= TimerTick;
            TextChanged -= OnTextChanged;

            IsCompletionWindowSHowEvent -= OnChangeCompletionWindowShow;
            TextChanged -= TextEditorView_TextChanged;
            (TextWorkSheet as INotifyPropertyChanged).PropertyChanged -= CodeWorkSheet_PropertyChanged;

            IsOnlineChanged -= BreakPointMainCommandChanged;
            IsDebugModeChanged -= BreakPointSubCommandsChanged;

            // Removes the handlers of the online text box generator.
            OnlineTextBoxGenerator_DetachEvent();

            // Both highlight rule collections are unhooked from OnHighlightingRegexChanged and
            // then disposed.
            if (globalVarWorkSheetHighlightRuleCollection != null)
            {
                globalVarWorkSheetHighlightRuleCollection.HighlightingRegexChanged -= OnHighlightingRegexChanged;
                globalVarWorkSheetHighlightRuleCollection.Dispose();
            }

            if (apiFunctionHighlightRule != null)
            {
                apiFunctionHighlightRule.HighlightingRegexChanged -= OnHighlightingRegexChanged;
                apiFunctionHighlightRule.Dispose();
            }

            PropertyChanged -= DocumentPanel_PropertyChanged;
            TextEditorView.TextArea.Caret.PositionChanged -= TextEditor_CaretPositionChanged;

            // The wizard's confirm handler is removed and its view model is disposed, when a
            // wizard was created.
            if (instructionWizard != null)
            {
                instructionWizard.Confirmed -= OninstructionWizardConfirmed;
                (instructionWizard.DataContext as InstructionWizardVM)?.Dispose();
            }

            //在globalVarTables內使用靜態類別註冊事件 需於關閉前取消註冊
            globalVarManager.GlobalVarWorkSheetList.CollectionChanged -= (addSymbolView.DataContext as AddSymbolViewModel).GlobalVarWorkSheetList_CollectionChanged;
            // The completion window reference and the text area's DataContext are cleared, so the
            // view no longer refers to this view model.
            completionWindow = null;
            TextEditorView.TextArea.DataContext = null;
        }

        #region IBatchReplaceable
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            List<IFindResultInfo> resultInfos = new List<IFindResultInfo>();

            // A null or empty batch list returns an empty result without touching the variable
            // table or the text.
            if (batchList == null || batchList.ToList().Count() == 0)
            {
                return resultInfos;
            }

            //處理GlobalVarWorksheet, 替換完節點  本體程式碼
            var tempInfos = (VariableTableView?.DataContext as VariableTableViewModel).BatchReplaceAll(info, batchList);
            if (tempInfos != null && tempInfos.Any())
            {
                resultInfos.AddRange(tempInfos);
            }


            //若有裝置類型不同表面方案，則批次註冊訊號以裝置類型為主
            var register = new BatchReplaceRegisterStrategy(AddressManager);
            // Register pairs are computed from the device's AddressManager and stored on info
            // before the text pass, which reads them from info.
            info.BatchRegisterPairs = register.GetRegisterPairs(batchList);

            //处理textDocument
            List<StToken> stTokens = stScanner.ScanAddVariableCandiate(TextWorkSheet.Text);

            // Exceptions from the text replacement reach the caller unchanged, and the results
            // gathered so far are not returned.
            try
            {
                tempInfos = BatchReplaceAllTokensInTextEditor(info, stTokens, true);
                if (tempInfos != null && tempInfos.Any())
                {
                    resultInfos.AddRange(tempInfos);
                }
            }
            catch
            {
                throw;
            }

            // Returns the variable table results followed by the text results.
            return resultInfos;
        }
        #endregion
    }
}
