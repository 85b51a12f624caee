/*
 * Provides the structured-text editor's custom highlighting for global variables and API
 * functions, creates and wires up the AvalonEdit view, and drives the context-menu commands such
 * as go to definition, register usage, cross reference and the instruction wizard. Each edit or
 * change in completion-window visibility goes through ExecutePreCompiler: it clears the text marks
 * and restarts a 1000 ms timer, and the timer's tick refreshes the online format cache on the UI
 * thread. Each right-click first sets every menu flag to false. It then reads the word at the
 * caret and recomputes each flag from that word. The matching Execute methods read the word at the
 * caret again instead of using the words read at the right-click. Highlighting rules that change
 * their regex trigger a full TextView redraw through the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Caliburn.Micro;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.TextEditor.OnLine;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;
// using ICSharpCode.AvalonEdit.Search;
using PelreLin.DranoVel.Programming.TextEditor.Colorizer;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
// using Res = PelreLin.DranoVel.Core.String.Res;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public sealed partial class STViewModel :
        TextEditorVM,
        IDiff,
        IPouEditor,
        IVarEditor,
        PelreLin.DranoVel.Communication.MonitorAdaptor.IObserver,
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
        #region [..UserDefine]

        /// <summary>
        /// Builds the global-variable highlighting rule and hands it to
        /// GlobalVarWorkSheetHighlightRuleCollection. It passes the view's line transformers and
        /// the rule by ref, together with the font family and OnHighlightingRegexChanged as the
        /// redraw callback. The rule starts with an empty regex.
        /// </summary>
        private void Init_GlobalVarWorkSheetHighlightRuleCollection()
        {
            // 获取设置
            var settings = ProgrammingSettingOption.Instance();

            // These defaults apply only when ProgrammingSettingOption.Instance() returns null. A
            // monospaced default keeps string-delimiter characters aligned.
            var fontColor = System.Windows.Media.Colors.Purple;
            // 设置默认字体为非比例字体, 以确保字符串包围字符准确对齐(Fixed #6318).
            var fontFamily = new System.Windows.Media.FontFamily("Courier New");
            var fontStyle = System.Windows.FontStyles.Normal;
            var fontWeight = System.Windows.FontWeights.Normal;

            // With settings present, the colour comes from a fixed slot of TextEditorColors and
            // the family from TextFontFamily. Style and weight are both derived from the single
            // GlobalVarFontStyle value.
            if (settings != null)
            {
                fontColor = ColorUtility.ToMediaColor(settings.TextEditorColors[45]);
                fontFamily = settings.TextFontFamily;
                fontStyle = FontUtility.ToFontStyle(settings.GlobalVarFontStyle);
                fontWeight = FontUtility.ToFontWeight(settings.GlobalVarFontStyle);
            }

            // IgnoreCase and CultureInvariant make matches case-insensitive regardless of UI
            // culture. ExplicitCapture stops unnamed groups from capturing.
            var globalVarRule = new HighlightingRule
            {
                Color = new HighlightingColor
                {
                    Name = "GlobalVarColor",
                    Foreground = new SimpleHighlightingBrush(fontColor),
                    FontStyle = fontStyle,
                    FontWeight = fontWeight,
                }, 
                Regex = new Regex(string.Empty,
                                  RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture |
                                  RegexOptions.CultureInvariant),
            };

            // The collection is read into a local so it can be passed by ref to the constructor
            // below.
            var lineTransformers = TextEditorView.TextArea.TextView.LineTransformers;

            globalVarWorkSheetHighlightRuleCollection = new GlobalVarWorkSheetHighlightRuleCollection(
                this,
                globalVarManager,
                LocalVarWorkSheet as LocalVarWorkSheet,
                ref lineTransformers,
                ref globalVarRule,
                fontFamily,
                OnHighlightingRegexChanged);
        }

        /// <summary>
        /// Same pattern as the global-variable rule, but with the API colour slot and ApiFontStyle.
        /// isFB defaults to true and is forwarded unchanged to ApiFunctionHighlightRule.
        /// </summary>
        private void Init_ApiFunctionHighlightRule(bool isFB = true)
        {
            // 获取设置
            var settings = ProgrammingSettingOption.Instance();

            var fontColor = System.Windows.Media.Colors.Blue;
            // 设置默认字体为非比例字体, 以确保字符串包围字符准确对齐(Fixed #6318).
            var fontFamily = new System.Windows.Media.FontFamily("Courier New");
            var fontStyle = System.Windows.FontStyles.Normal;
            var fontWeight = System.Windows.FontWeights.Normal;

            if (settings != null)
            {
                fontColor = ColorUtility.ToMediaColor(settings.TextEditorColors[39]);
                fontFamily = settings.TextFontFamily;
                fontStyle = FontUtility.ToFontStyle(settings.ApiFontStyle);
                fontWeight = FontUtility.ToFontWeight(settings.ApiFontStyle);
            }

            var apiFunctionRule = new HighlightingRule
            {
                Color = new HighlightingColor
                {
                    Name = "ApiFunctionColor",
                    Foreground = new SimpleHighlightingBrush(fontColor),
                    FontStyle = fontStyle,
                    FontWeight = fontWeight,
                },
                Regex = new Regex(
                    string.Empty,
                    RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant
                )
            };

            var lineTransformers = TextEditorView.TextArea.TextView.LineTransformers;
            // The rule is stored in a field and its HighlightingRegexChanged event is routed to
            // the shared redraw handler. A later regex change then repaints the visible text.
            apiFunctionHighlightRule = new ApiFunctionHighlightRule(libraryFunction, pouManager, apiFunctionRule, isFB);
            apiFunctionHighlightRule.HighlightingRegexChanged += OnHighlightingRegexChanged; 
            // The colorizer is appended after any existing transformers. It uses a SolidColorBrush
            // built from the same colour as the rule, plus the same font settings.
            lineTransformers.Add(new ApiFunctionColorizer(this, apiFunctionHighlightRule, new SolidColorBrush(fontColor))
            {
                FontFamily = fontFamily,
                FontStyle = fontStyle,
                FontWeight = fontWeight,
            });
        }

        /// <summary>
        /// Schedules TextView.Redraw through BeginInvoke on the application dispatcher at Normal
        /// priority, so it runs on the UI thread even when the regex change is raised from another
        /// thread. The caller does not wait for the repaint.
        /// </summary>
        private void OnHighlightingRegexChanged()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                TextEditorView.TextArea.TextView.Redraw();
            }));
        }
        #endregion [..UserDefine]

        /// <summary>
        /// Any non-null showLeftDiff, true or false, yields a TextEditorEx with diff marks enabled.
        /// Only null yields the plain AvalonEdit editor with bookmarks. Both show line numbers.
        /// </summary>
        protected override ICSharpCode.AvalonEdit.TextEditor CreateTextEditorView(bool? showLeftDiff)
        {
            if (showLeftDiff != null)
            {
                return new TextEditorEx()
                {
                    ShowLineNumbers = true,
                    EnableDiffmark = true
                };
            }
            else
            {
                return new ICSharpCode.AvalonEdit.TextEditor
                {
                    ShowLineNumbers = true,
                    EnableBookmark = true
                };
            }
        }

        protected override void Init_TextEditor(bool? showLeftDiff)
        {
            // The base setup runs before the highlighting definition, settings and handlers below
            // are attached to the view.
            base.Init_TextEditor(showLeftDiff);

            // One "Struct Text" definition instance is shared by the main, peek and print views.
            // AvalonEdit's GetDefinition returns null when no definition of that name is
            // registered.
            var hightLightDefinition = HighlightingManager.Instance.GetDefinition("Struct Text");
            TextEditorView.SyntaxHighlighting = peekView.SyntaxHighlighting = printView.SyntaxHighlighting = hightLightDefinition;

            // Settings are loaded only when the singleton instance exists; otherwise the view
            // keeps its current appearance.
            if (ProgrammingSettingOption.Instance() != null)
            {
                LoadProgrammingSettingOption(ProgrammingSettingOption.Instance());
            }

            foldingStrategy = new STFoldingStrategy();
            // The right-button event used for the context menu is exposed by
            // SelectionMouseHandler, so the default mouse-selection handler is cast to that type
            // before subscribing.
            var mouseSelection = TextEditorView.TextArea.DefaultInputHandler.MouseSelection as ICSharpCode.AvalonEdit.Editing.SelectionMouseHandler;
            mouseSelection.TextAreaRightButtonDownEvent += OnTextAreaRightButtonDown;
            // 预编译时间绑定定时Timer
            preCompileTimer.Tick += TimerTick;
        }

        /// <summary>
        /// isViewLoaded flips to true on the first call, so later calls skip the whole body. This
        /// keeps TextChanged and the other handlers from being subscribed twice.
        /// </summary>
        public override void View_Loaded()
        {
            if (!isViewLoaded)
            {
                isViewLoaded = !isViewLoaded;
                TextChanged += OnTextChanged;
                IsCompletionWindowSHowEvent += OnChangeCompletionWindowShow;
                // The search logic is bound to the current PouId when the view loads and allows FB
                // invokers to be shown.
                searchLogic = new StructTextSearchLogic(intelliSenseFunction, PouId) { CanShowFbInvoker = true };
                targetTypes = GetElementaryTypes();

                // When the variable table may be shown, its view model's expansion changes are
                // forwarded to SetExpanded and the table starts expanded. Otherwise
                // HideVariableTableEvent is raised, if anyone subscribed.
                if (CanShowVariableTable)
                {
                    if (((FrameworkElement)VariableTableView)?.DataContext is VariableTableViewModel vm)
                    {
                        vm.IsExpandedChangedEvent += SetExpanded;
                        vm.IsExpanded = true;
                    }
                }
                else
                {
                    HideVariableTableEvent?.Invoke();
                }

                // The toolbar is hidden by giving it zero height rather than removing it.
                if (!CanShowToolBar)
                {
                    ToolBarHeight = 0;
                    HideCommonFunctionsEvent?.Invoke();
                }

                // isFunction is true only when the edited object is a POU of type FUNCTION. A DUT,
                // a null object or any other POU type gives false.
                bool isFunction = (pouOrDut as POU)?.PouType == PouType.FUNCTION;
                InitCustomizedHighlightRule(isFunction);

                TextEditorView.Focus();
            }
        }

        /// <summary>
        /// The debug and online-edit toolbars follow their Show settings only while online and
        /// debuggable, and are forced hidden otherwise. The selection is cleared when entering that
        /// state.
        /// </summary>
        protected override void OnLineChanged()
        {
            if (IsOnline && IsEditorDebugable)
            {
                ClearSelection();
                DebugToolbarVisible = ShowDebugToolbar;
                OnlineEditToolbarVisible = SHowOnlineEditToolbar;
            }
            else
            {
                DebugToolbarVisible = false;
                OnlineEditToolbarVisible = false;
            }
            // The status is cached here before the change is raised. OnParse and
            // UpdateInvokeFbInstanceEnabled read this cached value.
            onLineStatus = GetOnlineStatus();
            RaiseOnlineChanged();
        }

        /// <summary>
        /// 获得结构文本的基本类型列表
        /// </summary>
        /// <returns></returns>
        private IEnumerable<BaseType> GetElementaryTypes()
        {
            // The list holds a single entry, the BOOL elementary type.
            List<BaseType> types = new List<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL)
            };
            return types;
        }

        /// <summary>
        /// Text edits use the current completion-window state; the handler below uses the value
        /// passed by the event.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            ExecutePreCompiler(IsCompletionWindowShow);
        }

        private void OnChangeCompletionWindowShow(bool isCompletionWindowShow)
        {
            ExecutePreCompiler(isCompletionWindowShow);
        }

        /// <summary>
        /// While a completion window is open the timer is stopped, so no refresh runs under the
        /// popup. Otherwise the interval is set to 1000 ms and the timer started. In both cases all
        /// existing text marks are removed.
        /// </summary>
        private void ExecutePreCompiler(bool isCompletionWindowShow)
        {
            if (isCompletionWindowShow)
            {
                preCompileTimer.Stop();
            }
            else
            {
                preCompileTimer.Interval = TimeSpan.FromMilliseconds(1000);
                preCompileTimer.Start();
            }
            RemoveAllTextMarks();
        }

        /// <summary>
        /// The timer is stopped only when layoutManager is set. With a null layoutManager the timer
        /// stays running and the check repeats on every tick. DispatchHelper marshals the cache
        /// refresh onto the UI thread.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            if (layoutManager != null)
            {
                preCompileTimer.Stop();
                DispatchHelper.Invoke((System.Action)UpdateTexboxGeneratorFormatCache);
            }
        }

        /// <summary>
        /// Passes the editor's current text and edited object to OnParse.
        /// </summary>
        public void ParseAndShowError()
        {
            OnParse(TextEditorView.Text, pouOrDut);
        }

        /// <summary>
        /// Parsing happens only in OFFLINE or EDIT mode. All text markers are removed first, using
        /// a predicate that matches every marker, and then the worksheet text is scanned for
        /// instance tokens.
        /// </summary>
        public void OnParse(string text, object PouOrDut)
        {
            if (onLineStatus == ONLINE_MODE.OFFLINE || onLineStatus == ONLINE_MODE.EDIT)
            {
                var textSourcew = TextWorkSheet.Text;
                textMarkerService.RemoveAll(m => true);
                stScanner.ScanInstanceToken(textSourcew);
            }
        }

        /// <summary>
        /// A squiggle is drawn only when Offset + Length is strictly below the text length. For a
        /// 20-character text, an error at offset 15 with length 4 ends at 19 and is drawn; with
        /// length 5 it ends at 20 and is not drawn. Every error, drawn or not, still goes to the
        /// handler with the device ID and to the error list.
        /// </summary>
        protected override void AddErrorItems(IEnumerable<ErrorMessage> errorList)
        {
            // Error Message
            foreach (var errorMessage in errorList)
            {
                var squigglyEndOffset = errorMessage.Offset + errorMessage.Length;
                if (squigglyEndOffset < TextWorkSheet.Text.Length)
                {
                    AddSquigglyTextMark(errorMessage.Offset, errorMessage.Length);
                }
            }

            foreach (var errorItem in errorList)
            {
                OnInvokeHandleErrorMessage(errorItem, deviceInfoObject.ID);
            }
            errorListManager.AddRange(errorList);
        }
        #region [..UpdateBitting]

        /// <summary>
        /// 重新初始化传送器(带入Offset,避免点击操作时出锚点问题)
        /// </summary>
        private void ResetTexboxGenerator()
        {
            // Skipped when there is no online generator or a completion window is open. The caret
            // offset is saved because the offline and online re-initialisation runs in between.
            // The offset is then restored, and the view scrolls to its line when that line is
            // above zero.
            if (onlineTextBoxGenerator != null && !IsCompletionWindowShow)
            {
                var offset = Caret.Offset;
                InitialOffline();
                InitialOnline();
                Caret.Offset = offset;
                if (Caret?.Line > 0)
                {
                    TextEditorView.ScrollToLine(Caret.Line);
                }
            }
        }

        /// <summary>
        /// 刷技TEXTBOX GENERATOR的FORMAT CACHE
        /// </summary>
        public void UpdateTexboxGeneratorFormatCache()
        {
            // isUiUpdating is true for the whole block, including when an open completion window
            // skips the work. On a refresh, the online addresses are taken from the worksheet text
            // and the format cache is updated. The view is then redrawn so the new formats show,
            // and the visible list is updated last.
            if (onlineTextBoxGenerator != null && IsEditorMonitorable)
            {
                isUiUpdating = true;
                if (!IsCompletionWindowShow)
                {
                    var test = GetOnLineAddress(TextWorkSheet.Text);
                    onlineTextBoxGenerator.UpdateFormatCache(test);
                    TextEditorView.TextArea.TextView.Redraw();
                    UpdateVisibleList();
                }
                isUiUpdating = false;
            }
        }
        #endregion [..UpdateBitting]

        #region [..RightCLick]

        /// <summary>
        /// Every flag is first reset to false so no value from an earlier click survives. Each
        /// Update method below then sets its own flag, and UpdateAddVarToMonitorTableEnabled covers
        /// the data tracer and data logger flags too.
        /// </summary>
        protected override void OnTextAreaRightButtonDown()
        {
            AddSymbolEnabled = false;
            InvokeFbInstanceEnabled = false;
            GoToVariableTableEnabled = false;
            GoToRegisterUsageEnabled = false;
            GoToDefinitionEnabled = false;
            InvokeHelpEnabled = false;
            InvokeInstructionWizardEnabled = false;
            CrossReferenceEnabled = false;
            AddVarToMonitorTableEnabled = false;
            AddVarToDataTracerEnabled = false;
            AddVarToDataLoggerEnabled = false;

            string varName = string.Empty;
            string sequentialVarName = string.Empty;

            // Inside a comment both names stay empty, so each Update method receives an empty
            // string.
            if (!IsComment(TextEditorView, CurrentOffset, 0))
            {
                // The single name extends in both directions from the caret up to
                // singleVariableSplitChars. The sequential name, used for register usage and the
                // monitor table, comes from TryGetSequentialVariableName.
                varName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, singleVariableSplitChars);
                TryGetSequentialVariableName(CurrentOffset, out sequentialVarName);
            }

            UpdateAddSymbolEnabled(varName);
            UpdateInvokeFbInstanceEnabled(varName);
            UpdateGoToVariableTableEnabled(varName);
            UpdateGoToRegisterUsageEnabled(sequentialVarName);
            UpdateGoToDefinitionEnabled(varName);
            UpdateInvokeInstructionWizardEnabled(varName);
            UpdateInvokeHelpEnabled(varName);
            UpdateCrossReferenceEnabled(varName);
            UpdateAddVarToMonitorTableEnabled(sequentialVarName);

            // The high-speed-counter menu item is added or removed per click from the word and the
            // device's product type, which may be null.
            HighSpeedCounterOperator.AddOrRemoveHIghSpeedCounterMenuItem(varName, DeviceInfoObject?.ProductType);
        }

        /// <summary>
        /// Adding a symbol is allowed only for a valid identifier that is none of the following: an
        /// address, an API name, a fixed completion entry, or an existing local or global variable.
        /// It also must not be the POU's own name (case-insensitive), a method of this FUNCTION
        /// POU, an enum name or a prohibited symbol. For example, a new name "Motor1" passes, while
        /// "motor1" in a POU named Motor1 does not.
        /// </summary>
        private void UpdateAddSymbolEnabled(string varName)
        {
            if (IdentifierPattern.IsValidMultiLangIdentifier(varName)
                && !AddressManager.IsValidAddress(varName)
                && !LibraryFunction.ApiLibraryManager.IsApiExist(varName)
                && !FixedCompletionData.Any(x => x.Text == varName)
                && !CheckLocalVariableNameDuplicated(varName)
                && !globalVarManager.CheckNameDuplicated(varName))
            {
                // 不为本POU名称, 也不为本POU的方法名称
                if (!((pouOrDut as POU)?.Name?.Equals(varName, StringComparison.InvariantCultureIgnoreCase) == true
                      || ((pouOrDut as POU)?.PouType == PouType.FUNCTION && (pouOrDut as POU)?.MethodManager?.IsMethodExist(varName) == true)))
                {
                    // Bug 2814 - 添加变量组的名称到禁用符号,不允许添加.
                    if (!varNameChecker.IsVarNameEqualEnumName(varName) && !varNameChecker.IsExistProhibitSymbol(varName))
                    {
                        AddSymbolEnabled = true;
                        return;
                    }
                }
            }
            AddSymbolEnabled = false;
        }

        private void UpdateInvokeFbInstanceEnabled(string varName)
        {
            if (PouOrDut is POU pou)
            {
                // Online, an FB instance can be invoked from a PROGRAM only when it is the active
                // POU.
                if (onLineStatus != ONLINE_MODE.OFFLINE && pou.PouType == PouType.PROGRAM && !IsActivePou)
                {
                    InvokeFbInstanceEnabled = false;
                    return;
                }

                // The word must be a local or global variable whose data type is a valid derived
                // type. If that type names an FB POU, invoking is allowed unless the FB is a
                // library POU or locked. If it names neither an FB nor a DUT, invoking is allowed.
                // A DUT-typed variable falls through to false.
                if (programmingProject.TryGetVarInLocalAndGlobal(VarWorkSheet as LocalVarWorkSheet, varName, out Variable var)
                    && programmingProject.IsDerivedTypeValid(var.DataType.ToString()))
                {
                    POU fbPou = null;
                    if (programmingProject.TryGetFbPouByName((var.DataType as DerivedType)?.Name, out fbPou))
                    {
                        InvokeFbInstanceEnabled = !(fbPou.IsDeltaLib || fbPou.ForeverLock);
                        return;
                    }
                    else if (!programmingProject.IsDutExist(var.DataType.ToString()))
                    {
                        InvokeFbInstanceEnabled = true;
                        return;
                    }
                }
            }

            InvokeFbInstanceEnabled = false;
        }

        /// <summary>
        /// Enabled only for a valid identifier that is not an address, API or fixed completion
        /// entry and that exists in the local or global worksheet.
        /// </summary>
        private void UpdateGoToVariableTableEnabled(string varName)
        {
            if (IdentifierPattern.IsValidMultiLangIdentifier(varName)
                && !AddressManager.IsValidAddress(varName)
                && !LibraryFunction.ApiLibraryManager.IsApiExist(varName)
                && !FixedCompletionData.Any(x => x.Text == varName)
                && TryGetVarInLocalAndGlobalWorksheet(varName, out Variable var))
            {
                GoToVariableTableEnabled = true;
            }
            else
            {
                GoToVariableTableEnabled = false;
            }
        }

        /// <summary>
        /// When editing an FB instance, register usage is looked up under the instance name;
        /// otherwise it uses the POU name. A null VarAddressManager leaves the flag false.
        /// </summary>
        private void UpdateGoToRegisterUsageEnabled(string searchcStr)
        {
            string parentName = IsFBInstance ? FbInstance.Name : (pouOrDut as POU)?.Name;
            if (VarAddressManager?.TryGetRegisterUsageAddress(parentName, searchcStr, out string targetAddress) == true)
            {
                GoToRegisterUsageEnabled = true;
            }
            else
            {
                GoToRegisterUsageEnabled = false;
            }
        }

        /// <summary>
        /// The sequential word is read again at the caret instead of reusing the one from the
        /// right-click. The view opens only if an address resolves.
        /// </summary>
        protected override void GoToRegisterUsageExecute()
        {
            string targetAddress = string.Empty;
            string searchcStr = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, sequentialVariableSplitChars);
            string parentName = IsFBInstance ? FbInstance.Name : (pouOrDut as POU)?.Name;
            
            if (VarAddressManager?.TryGetRegisterUsageAddress(parentName, searchcStr, out targetAddress) == true)
            {
                this.AddressManager.OpenRegisterUsageView(targetAddress);
            }
        }

        /// <summary>
        /// Checked in order: a function or FB POU other than the current one enables the command
        /// unless it is a library POU or locked. Failing that, a visible DUT other than the current
        /// one enables it unless it is a system default or hidden. A POU matching the current name
        /// skips the DUT check and goes to the method check, where a method being edited is
        /// replaced by its owner.
        /// </summary>
        private void UpdateGoToDefinitionEnabled(string varName)
        {
            // 1. 尝试在Variable Table正确定义中搜索,查找成功并且POU不是自身的调用.
            // 2. 尝试在PouManager中定义中搜索,查找成功并且POU不是自身的调用.
            if (TryGetFunctionOrFbPou(varName, out POU retPou))
            {
                if ((PouOrDut as POU)?.Name?.Equals(retPou.Name) != true)
                {
                    GoToDefinitionEnabled = !(retPou.IsDeltaLib || retPou.ForeverLock);
                    return;
                }
            }
            else if (TryGetVisibleDut(varName, out DataType dut) && (PouOrDut as DataType)?.Name?.Equals(dut.Name) != true && !dut.IsSystemDefault && !dut.IsHidden)
            {
                GoToDefinitionEnabled = true;
                return;
            }
            retPou = PouOrDut as POU;
            // 如果是方法自身,则转换调用方法所属的POU.
            if (retPou is Method)
            {
                retPou = retPou.MethodOwner;
            }

            // Variable是方法名称并且自身是函数.
            if (retPou?.PouType == PouType.FUNCTION && retPou?.MethodManager?.IsMethodExist(varName) == true)
            {
                GoToDefinitionEnabled = true;
                return;
            }

            GoToDefinitionEnabled = false;
        }

        /// <summary>
        /// Cross reference is offered only for variables in the local or global worksheet. POU, DUT
        /// and API names leave it disabled.
        /// </summary>
        private void UpdateCrossReferenceEnabled(string varName)
        {
            // Bug #5761, Function #5763
            // 查找对象为VariableWorkSheet下的Variable.
            if (TryGetVarInLocalAndGlobalWorksheet(varName, out Variable var))
            {
                CrossReferenceEnabled = true;
            }
            else
            {
                CrossReferenceEnabled = false;
            }
        }

        /// <summary>
        /// Each of the three flags is true only when the variable-table view model exists and
        /// accepts the sequential name. A missing view model gives false for all three.
        /// </summary>
        private void UpdateAddVarToMonitorTableEnabled(string sequentialVarName)
        {
            var vm = ((FrameworkElement)VariableTableView)?.DataContext as VariableTableViewModel;
            AddVarToMonitorTableEnabled = vm?.CanAddVarToMonitorTable(sequentialVarName) == true;
            AddVarToDataTracerEnabled = vm?.CanAddVarToDataTracer(sequentialVarName) == true;
            AddVarToDataLoggerEnabled = vm?.CanAddVarToDataLogger(sequentialVarName) == true;
        }

        /// <summary>
        /// Try to Find Function Or Fb Pou.
        /// </summary>
        /// <param name="functionOrFbVarName">Function POU Name Or Variable Table Variable's Name</param>
        /// <param name="pou">Function Or Fb Pou Return if find, null if not find.</param>
        /// <returns>查找成功返回true,失败返回false.</returns>
        private bool TryGetFunctionOrFbPou(string functionOrFbVarName, out POU pou)
        {
            // A variable name is replaced by its data type's name, which is null when the type is
            // not a DerivedType. The FB lookup in the project runs before the function lookup in
            // pouManager.
            pou = null;
            // "Is VariableTable Variable?" - Yes, Update the functionOrFbVarName(POU name) by variableTable variable.
            if (TryGetVarInLocalAndGlobalWorksheet(functionOrFbVarName, out Variable var))
            {
                functionOrFbVarName = (var.DataType as DerivedType)?.Name;
            }

            if (programmingProject?.TryGetFbPouByName(functionOrFbVarName, out pou) == true)
            {
                return true;
            }
            else if (pouManager?.TryGetFuncPouByName(functionOrFbVarName, out pou) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Try to Get Visible Dut.
        /// </summary>
        /// <param name="enumOrVarName">Enum Dut Name Or Variable Table Variable's Name</param>
        /// <param name="dut">Find result</param>
        /// <returns>true: Find successful. false: Find failed.</returns>
        private bool TryGetVisibleDut(string enumOrVarName, out DataType dut)
        {
            // Resolves a variable name to its derived type name in the same way. A hidden DUT
            // counts as not found even when dutManager has it.
            dut = null;
            // "Is VariableTable Variable?" - Yes, Update the dutName(data type name) by variableTable variable.
            string dutName = enumOrVarName;
            if (TryGetVarInLocalAndGlobalWorksheet(enumOrVarName, out Variable var))
            {
                dutName = (var.DataType as DerivedType)?.Name;
            }

            if (dutManager?.TryGetDut(dutName, out dut) == true && !dut.IsHidden)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过解析行号的偏移量获取实际的POS的矩阵
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public string[] GetPosDescriptionByProgramLocation(ProgramLocation location)
        {
            // location.MainLocation is used as AvalonEdit's 1-based line number. The result holds
            // one element, the full text of that line without its line break.
            var line = TextEditorView.Document.GetLineByNumber(location.MainLocation);
            if (line != null)
            {
                var lineText = TextEditorView.Document.GetText(line.Offset, line.Length);
                return new[] { lineText };
            }
            return null;
        }
        protected override void GoToDefinitionExecute()
        {
            // Raises the POU event when a function or FB is found, else the DUT event.
            // Independently of those results, if the current POU or a method's owner is a FUNCTION
            // with a method named after the word, the method definition event is raised too.
            string searchcStr = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, singleVariableSplitChars);
            if (TryGetFunctionOrFbPou(searchcStr, out POU retFunctionOrFbPou))
            {
                if (retFunctionOrFbPou != null)
                {
                    this.GoToPouDefinitionEvent?.Invoke(retFunctionOrFbPou);
                }
            }
            else if (TryGetVisibleDut(searchcStr, out DataType dut) && dut != null)
            {
                this.GoToDutDefinitionEvent?.Invoke(dut);
            }
            //Method GotDefinition.
            retFunctionOrFbPou = PouOrDut as POU;
            if (retFunctionOrFbPou is Method)
            {
                retFunctionOrFbPou = retFunctionOrFbPou.MethodOwner;
            }

            if (retFunctionOrFbPou?.PouType == PouType.FUNCTION)
            {
                Method method = null;
                if (retFunctionOrFbPou?.MethodManager?.TryGetMethodByName(searchcStr, out method) == true)
                {
                    this.GoToPouDefinitionEvent?.Invoke(method);
                }
            }
        }

        /// <summary>
        /// The local worksheet is checked first, so a name defined both locally and globally is
        /// searched as Local. A word that is neither raises no event.
        /// </summary>
        protected override void CrossReferenceExecute()
        {
            string searchcStr = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, singleVariableSplitChars);
            Variable var;
            IFindReplaceInfo findReplaceInfo = null;

            // 查找对象为VariableWorkSheet下的Variable.
            if (TryGetVarInLocalWorksheet(searchcStr, out var))
            {
                findReplaceInfo = FindAllReferenceUtility.GetFindAllReferenceInfo(searchcStr, FindAllReferenceType.Local);
            }
            else if (TryGetVarInGlobalWorksheet(searchcStr, out var))
            {
                findReplaceInfo = FindAllReferenceUtility.GetFindAllReferenceInfo(searchcStr, FindAllReferenceType.Global);
            }

            if (findReplaceInfo != null)
            {
                this.FindAllReferenceEvent?.Invoke(findReplaceInfo);
            }
        }

        private void UpdateInvokeHelpEnabled(string apiName)
        {
            bool isFunction = (pouOrDut as POU)?.PouType == PouType.FUNCTION;
            // Help is offered when the word is a valid ST API for this context. The FUNCTION flag
            // is passed because validity depends on whether the POU is a function.
            if (TextEditorUtility.IsValidSTApi(apiName, libraryFunction, isFunction))
            {
                InvokeHelpEnabled = true;
            }
            else
            {
                InvokeHelpEnabled = false;
            }
        }

        private void UpdateInvokeInstructionWizardEnabled(string apiName)
        {
             // Enabled only when a wizard manager exists and the editor allows invoking it.
             if (InstructionWizardManager != null 
                && CanInvokeInstructionWizardExecute())
            {
                InvokeInstructionWizardEnabled = true;
            }
            else
            {
                InvokeInstructionWizardEnabled = false;
            }
        }

        private bool CanInvokeInstructionWizardExecute()
        {
            // For inline ST the owning POU's read-only state decides; otherwise the editor's own
            // IsReadOnly does. Online edit mode blocks it in both cases.
            if (IsInlineST && (InlineSTOwner as POU) is POU inlineSTPou)
            {
                return (!inlineSTPou.IsReadOnly) && !IsOnlineEditMode;
            }
            else
            {
                return !IsReadOnly && !IsOnlineEditMode;
            }
        }

        public override void OnInvokeInstructionWizard()
        {
            // An online device gets a warning box. A read-only editor returns silently.
            if (deviceInfoObject?.IsOnline == true)
            {
                var warningMessage = UIFrameworkManager.LanguageManager.GetString("PRG_W_Online_Cannot_Invoke_InstructionWizard");
                PopupWarningMsgBox(warningMessage);
                return;
            }

            if (IsReadOnly)
            {
                return;
            }
            if (InstructionWizardManager != null)
            {
                // The wizard is prepared and shown with empty initial text. The instructionWizard
                // field is cleared after ShowWindow returns, so the next call prepares it again.
                SetInstructionWizard();

                var view = InstructionWizard;
                var vm = InstructionWizard?.DataContext as InstructionWizardVM;
                if (view != null
                    && vm != null)
                {
                    var newIwText = string.Empty;
                    view.ShowWindow(newIwText);
                    instructionWizard = null;
                }
            }
        }

        /// <summary>
        /// Returns the flag computed at the last right-click rather than re-evaluating the current
        /// state.
        /// </summary>
        public override bool CanInvokeInstructionWizard()
        {
            return InvokeInstructionWizardEnabled;
        }
        #endregion [..RightCLick]
    }
}
