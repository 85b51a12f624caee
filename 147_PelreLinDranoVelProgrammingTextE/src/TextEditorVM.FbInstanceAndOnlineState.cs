/*
 * Extends the editor's keyword highlighting with library API names, parses array-access text such
 * as "arr[1,2]" against declared bounds, jumps from the variable under the caret to its function
 * block definition or instance, and mirrors the device's online, debug and online-edit state into
 * bindable properties. Assigning DeviceInfoObject subscribes DeviceInfoObject_PropertyChanged, and
 * that handler or SyncOnlineStatus stores the result of GetOnlineStatus in the shared onLineStatus
 * field. GetOnlineStatus queues SetEditorStatus through InvokeHelper when the mode differs from
 * the stored one. SetEditorStatus then derives CanStartDebugMode, OnlineEditStartEnabled and
 * OnlineEditEnabled. InvokeFbInstanceExecute reads the same onLineStatus field to choose between
 * opening the POU definition and opening the live instance.
 */
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Localization;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using System.IO;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel, IFindReplace, IDebugFunction, IOnlineEditFunction
    {
        #region Protected Method

        /// <summary>
        /// Finds the main-rule-set rule whose color is named "Keywords" and returns false, leaving
        /// def untouched, when there is none. Otherwise it adds every API accepted by IsValidSTApi,
        /// sorted by name, to the rule's keyword list. It then rebuilds the rule's regex from that
        /// list, reusing the original RegexOptions so case sensitivity is kept.
        /// </summary>
        protected bool TryAddApiToKeywordsHighlightingRule(ref IHighlightingDefinition def)
        {
            var pou = this.pouOrDut as POU;
            // A DUT or any non-POU counts as not a function block, so IsValidSTApi is asked with
            // false.
            bool isFunctionBlock = pou != null && pou.PouType == PouType.FUNCTION_BLOCK;
            var highlightRule = def.MainRuleSet.Rules.FirstOrDefault(x => x.Color.Name == "Keywords");
            if (highlightRule != null)
            {
                RegexOptions regOptions = highlightRule.Regex.Options;
                List<string> keywords = highlightRule.Keywords;
                // If the library function, its manager or its list is null, no APIs are added, but
                // the regex is still rebuilt from the existing keywords.
                var apiList = libraryFunction?.ApiLibraryManager?.ApiList?.OrderBy(api => api.Name);
                if (apiList != null)
                {
                    foreach (ProgrammingApi api in apiList)
                    {
                        if (TextEditorUtility.IsValidSTApi(api.Name, libraryFunction, isFunctionBlock))
                        {
                            keywords.Add(api.Name);
                        }
                    }
                }
                var keywordPattern = this.getKeywordsPattern(keywords);
                highlightRule.Regex = new Regex(keywordPattern, regOptions);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joins the words into one capture group of alternatives, escaping each with Regex.Escape.
        /// A \b is put only on a side whose end character is a letter or digit, so symbol keywords
        /// still match next to other symbols. Example: ["IF", ":="] gives "(\bIF\b|:=)". Each word
        /// must be non-empty because its first and last characters are read; a null or empty list
        /// yields an empty string.
        /// </summary>
        protected string getKeywordsPattern(List<string> keywords)
        {
            if (keywords?.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append('(');
                int i = 0;
                foreach (string word in keywords)
                {
                    // The post-increment puts a '|' before every word except the first.
                    if ((i++) > 0) sb.Append('|');
                    if (char.IsLetterOrDigit(word[0])) sb.Append("\\b");
                    sb.Append(Regex.Escape(word));
                    if (char.IsLetterOrDigit(word[word.Length - 1])) sb.Append("\\b");
                }
                sb.Append(')');
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first variable in src whose name and indexes pass IsValidArrayString; a null
        /// src or no match gives false with arrayTypeVar null.
        /// </summary>
        protected bool TryGetArrayTypeVariable(string varName, IEnumerable<Variable> src, out Variable arrayTypeVar)
        {
            arrayTypeVar = null;
            if (src != null)
            {
                foreach (var var in src)
                {
                    string arrayName;
                    List<int> indexes;
                    if (IsValidArrayString(varName, var, out arrayName, out indexes))
                    {
                        arrayTypeVar = var;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// check data type
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="arrayVar"></param>
        /// <param name="arrayName"></param>
        /// <param name="indexes"></param>
        /// <returns></returns>
        protected bool IsValidArrayString(string varName, Variable arrayVar, out string arrayName, out List<int> indexes)
        {
            // Succeeds only for a variable of ArrayType whose name matches the text before '['
            // ignoring case, with exactly one index per dimension and each index within that
            // dimension's Lower..Upper inclusive. Example: "buf[2,3]" against BUF with dimensions
            // 0..9 and 1..3 passes; "buf[2]" fails on the count, and "buf[2,4]" fails on the
            // bound.
            arrayName = string.Empty;
            indexes = null;
            if (arrayVar?.DataType is ArrayType)
            {
                var dims = (arrayVar.DataType as ArrayType)?.DimensionList;
                if (TryGetArrayVarName(varName, out arrayName, out indexes))
                {
                    // The name comparison uses the invariant culture, so "Buf" and "BUF" are
                    // treated as the same variable.
                    if (!(arrayName?.Equals(arrayVar.Name, StringComparison.InvariantCultureIgnoreCase) == true))
                    {
                        return false;
                    }

                    // When the counts differ, control falls through to the final return false.
                    if (indexes.Count() == dims.Count())
                    {
                        for (int i = 0; i < dims.Count(); i++)
                        {
                            if (indexes.ElementAt(i) < dims.ElementAt(i).Lower || indexes.ElementAt(i) > dims.ElementAt(i).Upper)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts text with exactly one '[' followed later by exactly one ']', a non-empty name
        /// before '[', and comma-separated integers between them. Example: "arr[1, -2]" gives name
        /// "arr" and indexes [1, -2]. "a[b[1]]", "[1]", "a[]" and "a[1,,2]" are rejected. On a
        /// false return, indexes may still hold the values parsed before the failing part.
        /// </summary>
        protected bool TryGetArrayVarName(string varName, out string arrayName, out List<int> indexes)
        {
            arrayName = string.Empty;
            indexes = new List<int>();
            if (varName != null)
            {
                int leftSB = varName.Count(x => x.Equals('['));
                int rightSB = varName.Count(x => x.Equals(']'));
                int indexL = varName.IndexOf("[");
                int indexR = varName.IndexOf("]");
                // With one bracket of each kind, indexL < indexR rules out text like "a]1[".
                if (leftSB == 1 && rightSB == 1 && indexL < indexR && TryGetArrayName(varName, out arrayName))
                {
                    string indexStr = varName.Substring(indexL + 1, indexR - indexL - 1);
                    if (!string.IsNullOrEmpty(indexStr))
                    {
                        var indexList = indexStr.TrimAllSpace().Split(',').AsEnumerable();
                        if (indexList.Any())
                        {
                            int index;
                            foreach (var i in indexList)
                            {
                                // int.TryParse tolerates surrounding whitespace and a sign, so "
                                // -1 " is accepted, but any non-numeric part such as a constant
                                // name rejects the whole string.
                                if (int.TryParse(i, out index))
                                {
                                    indexes.Add(index);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            if (indexes.Any())
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Takes everything before the first '[' without trimming, so "arr [1]" yields "arr ",
        /// which later fails the name comparison. A '[' at position 0 or no '[' at all returns
        /// false.
        /// </summary>
        protected bool TryGetArrayName(string varName, out string arrayName)
        {
            arrayName = string.Empty;
            if (varName != null)
            {
                int index = varName.IndexOf('[');
                if (index > 0)
                {
                    arrayName = varName.Remove(index);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any left click in the editor dismisses an open completion popup; marking the event
        /// handled stops later handlers on the route from seeing it.
        /// </summary>
        protected void TextEditor_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            CloseIntelliSenseWindowIfOpen();
            e.Handled = true;
        }


        protected void CloseIntelliSenseWindowIfOpen()
        {
            if (IsCompletionWindowShow)
            {
                completionWindow?.Close();
            }
        }

        #region Debug Mode & Online Edit
        /// <summary>
        /// This is the only condition checked by CanInvokeFbInstanceExecute. It is a plain
        /// auto-property and raises no change notification.
        /// </summary>
        public bool InvokeFbInstanceEnabled { get; set; }

        public ICommand InvokeFbInstanceCommand
        {
            get
            {
                // Created on first access and cached, so every binding shares one command
                // instance.
                return invokeFbInstanceCommand ?? (invokeFbInstanceCommand = DelegateCommandFactory.Create(InvokeFbInstanceExecute, CanInvokeFbInstanceExecute));
            }
        }

        protected bool CanInvokeFbInstanceExecute()
        {
            return InvokeFbInstanceEnabled;
        }

        protected void InvokeFbInstanceExecute()
        {
            // Reads the word around the caret via GetTextbyTwowardUntilStopChar and keeps only the
            // part before the first '.', '[', '(' or ','. For example, "timer1.Q" gives "timer1"
            // and "arr[2].x" gives "arr".
            var content = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            var varName = content.Split('.', '[', '(', ',')[0];
            // Offline and online-edit modes open the function block's definition; monitor and
            // debug modes open the running instance. Any other status does nothing.
            if (onLineStatus == ONLINE_MODE.OFFLINE || onLineStatus == ONLINE_MODE.EDIT)
            {
                OnInvokeFbPouView(varName);
            }
            else if (onLineStatus == ONLINE_MODE.MONITOR || onLineStatus == ONLINE_MODE.DEBUG)
            {
                OnInvokeFbInstanceView(varName);
            }
        }

        private void OnInvokeFbPouView(string varName)
        {
            POU fbPou;
            if (TryGetFbPouByVariableName(varName, out fbPou))
            {
                var programLocation = new ProgramLocation(fbPou.Name, string.Empty, 0, Guid.Empty);
                InvokeFbPouViewEvent?.Invoke(programLocation);
            }
        }

        private void OnInvokeFbInstanceView(string varName)
        {
            FbInstance fbInstance;
            if (TryGetFbInstanceByVariableName(varName, out fbInstance))
            {
                var pl = GetFbInstanceProgramLocation(0, fbInstance.FbPou);
                InvokeFbInstanceViewEvent?.Invoke(fbInstance, pl);
            }
        }

        private bool TryGetFbPouByVariableName(string varName, out POU fbPou)
        {
            fbPou = null;


            // The local worksheet is null when the edited object is not a POU. The lookup then
            // relies on TryGetVarInLocalAndGlobal handling a null local sheet.
            var localVarSheet = (this.pouOrDut as POU)?.PouInterface?.GetVarWorkSheet() as LocalVarWorkSheet;
            Variable variable = null;
            if (programmingProject.TryGetVarInLocalAndGlobal(localVarSheet, varName, out variable))
            {
                // Only variables whose type is an FB-derived type count; the FB POU is then looked
                // up by that type's name.
                if (programmingProject.IsFbDerivedType(variable.DataType))
                {
                    string fbName = (variable.DataType as DerivedType)?.Name;
                    if (!string.IsNullOrEmpty(fbName) && programmingProject.TryGetFbPouByName(fbName, out fbPou))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool TryGetFbInstanceByVariableName(string varName, out FbInstance fbInstance)
        {
            fbInstance = null;
            var localVarSheet = (this.pouOrDut as POU)?.PouInterface?.GetVarWorkSheet() as LocalVarWorkSheet;
            Variable variable = null;
            if (programmingProject.TryGetVarInLocalAndGlobal(localVarSheet, varName, out variable))
            {
                string fullVarName = string.Empty;


                // The instance path prefix depends on where the variable lives. A global worksheet
                // gives "Sheet.var", an editor showing an FB instance gives "EditorName.var", and
                // any other case uses the variable's own worksheet name. Example: "t1" in global
                // sheet "GVL" becomes "GVL.t1".
                string varWsName = variable.VarWorkSheetName;

                // A null globalVarManager is treated as "not a global sheet", so the lookup falls
                // through to the local branches.
                if (globalVarManager?.IsVarWorkSheetExist(varWsName) ?? false)
                    fullVarName = varWsName + "." + varName;
                else
                if (IsFBInstance)
                    fullVarName = EditorName + "." + varName;
                else
                    fullVarName = varWsName + "." + varName;




                // The match uses string.Equals, which is ordinal and case-sensitive, and takes the
                // first instance whose FullInstancePath is exactly the built path.
                fbInstance = programmingProject.FbInstanceManager.FbInstanceList.FirstOrDefault(x => x.FullInstancePath.Equals(fullVarName));
                if (fbInstance != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The step name is filled only when this editor is an SFC element, and the namespace is
        /// copied only when the POU uses namespaces.
        /// </summary>
        private ProgramLocation GetFbInstanceProgramLocation(int lineNum, POU fbPou)
        {
            string sfcStepName = string.Empty;
            if (this.IsSfcElement)
            {
                sfcStepName = this.SfcElementName;
            }
            ProgramLocation pl = new ProgramLocation(fbPou.Name, sfcStepName, lineNum, Guid.Empty);
            if (fbPou.IsUsedNameSpace)
            {
                pl.NameSpace = fbPou.NameSpace;
            }
            return pl;
        }

        /// <summary>
        /// Raised by RaiseOnlineChanged with this editor as sender and empty event arguments.
        /// </summary>
        public event EventHandler IsOnlineChanged;

        public event EventHandler IsDebugModeChanged;

        public event Action<bool> IsContinueRunChanged;

        public event Action StartDebugEvent;

        public event Action StopDebugEvent;

        public event Action StartContinueRunEvent;

        public event Action StopContinueRunEvent;

        public event Action ClearAllBreakPointEvent;

        public event Action NextBreakPointEvent;

        public event Action<ProgramLocation> AddBreakPointEvent;

        public event Action<ProgramLocation> DeleteBreakPointEvent;

        public event Action StepIntoBreakPointEvent;

        public event Action StepOverBreakPointEvent;

        public event Action StepOutBreakPointEvent;

        public event Action GoToCurrentStepEvent;

        public event Action ReloadBreakPointEvent;

        #endregion

        #region Online Management
        /// <summary>
        /// Assigned from deviceInfoObject.OnlineEditFunction when events are attached, and reset to
        /// null when they are detached.
        /// </summary>
        public IOnlineEditManager onlineEditManager { get; set; }

        /// <summary>
        /// Affects the instance path built in TryGetFbInstanceByVariableName, and in
        /// SetEditorStatus it forces OnlineEditStartEnabled off for function blocks.
        /// </summary>
        public bool IsFBInstance { get; set; }

        public DeviceInfoObject DeviceInfoObject
        {
            get { return deviceInfoObject; }
            set
            {
                // Reassigning the same object does nothing. Otherwise the old object's handler is
                // removed before the switch so it stops updating this editor. Assigning null
                // detaches and leaves onlineEditManager null, because attach checks for null.
                if (deviceInfoObject != value)
                {
                    if (deviceInfoObject != null)
                    {
                        DeviceInfoObject_DetachEvents();
                    }
                    deviceInfoObject = value;
                    DeviceInfoObject_AttachEvents();
                }
            }
        }

        public bool IsActivePou
        {
            get
            {
                bool isActive = false;
                if (this.ParentObject != null)
                {
                    // Asks the task manager whether the parent object's name, or this editor's
                    // name when there is no parent, is compiled. A missing project or task manager
                    // yields false.
                    isActive = programmingProject?.TaskManager?.IsPouBeCompiled(this.ParentObject.Name) ?? false;
                }
                else
                {
                    isActive = programmingProject?.TaskManager?.IsPouBeCompiled(EditorName) ?? false;

                }
                return isActive;
            }
        }

        public bool IsOnline
        {
            get { return GetProperty(() => IsOnline); }
            // The framework's SetProperty is given OnLineChanged as its change callback.
            set { SetProperty(() => IsOnline, value, () => OnLineChanged()); }
        }

        public ONLINE_MODE OnLineStatus
        {
            get
            {
                // Exposes the cached mode, which is refreshed by assigning the result of
                // GetOnlineStatus.
                return onLineStatus;
            }
        }

        /// <summary>
        /// 是否為Debug模式。
        /// </summary>
        public bool IsDebugMode
        {
            get { return GetProperty(() => IsDebugMode); }
            set { SetProperty(() => IsDebugMode, value, () => DebugModeChanged()); }
        }

        /// <summary>
        /// 是否為繼續執行模式。
        /// </summary>
        public bool IsContinueRun
        {
            get { return GetProperty(() => IsContinueRun); }
            set { SetProperty(() => IsContinueRun, value, () => ContinueRunChanged()); }
        }

        public ImageSource ContinueRunIcon
        {
            get { return GetProperty(() => ContinueRunIcon); }
            // Changing the icon runs the same ContinueRunChanged callback as changing
            // IsContinueRun.
            set { SetProperty(() => ContinueRunIcon, value, () => ContinueRunChanged()); }
        }

        /// <summary>
        /// 允許執行在線狀態下作離線編輯的指令。
        /// </summary>
        /// <value><c>true</c> if [online edit enabled]; otherwise, <c>false</c>.</value>
        public bool OnlineEditStartEnabled
        {
            get { return GetProperty(() => OnlineEditStartEnabled); }
            set { SetProperty(() => OnlineEditStartEnabled, value); }
        }

        public IEnumerable<string> VisibleList
        {
            get { return GetProperty(() => VisibleList); }
            set { SetProperty(() => VisibleList, value); }
        }

        /// <summary>
        /// 編輯器內的BreakPoint集合列表。
        /// </summary>
        public ObservableCollection<DocumentLine> BreakPointLines
        {
            get
            {
                // Read from the view on every access, so TextEditorView and its TextArea must
                // already exist.
                return TextEditorView.TextArea.TextView.BreakPointLines;
            }
        }

        /// <summary>
        /// 是否為線上編輯模式。
        /// </summary>
        public bool IsOnlineEditMode
        {
            get { return GetProperty(() => IsOnlineEditMode); }
            set { SetProperty(() => IsOnlineEditMode, value,() => OnlineEditModeChanged()); }
        }
        protected void OnlineEditModeChanged()
        {
            // The tooltip refresh goes through InvokeHelper and is skipped entirely when
            // InvokeHelper.IsSupported is false.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(op =>
                {
                    SetOnlineEditTooltip();
                }, null);
            }
        }

        public bool IsOnlineEditTarget
        {
            get { return GetProperty(() => IsOnlineEditTarget); }
            set { SetProperty(() => IsOnlineEditTarget, value); }
        }

        protected bool CheckOnlineEditTarget()
        {
            // True only in EDIT mode with device info present. An empty OnlineEditTarget accepts
            // any editor; otherwise the name must equal EditorName exactly and case-sensitively,
            // so "main" does not match "Main".
            if (deviceInfoObject != null && onLineStatus == ONLINE_MODE.EDIT)
            {
                if (string.IsNullOrEmpty(deviceInfoObject.OnlineEditTarget))
                {
                    return true;
                }
                return deviceInfoObject.OnlineEditTarget.Equals(EditorName);
            }
            return false;
        }

        public bool CanStartDebugMode
        {
            get { return GetProperty(() => CanStartDebugMode); }
            set { SetProperty(() => CanStartDebugMode, value); }
        }


        public IEnumerable<ICommandModel> DebugToolBarCommands
        {
            get
            {
                // Builds a new list on every read, so bindings get fresh command objects from the
                // breakpoint collection.
                return GetDebugToolBarCommands();
            }
        }

        public IEnumerable<ICommandModel> OnlineEditToolBarCommands
        {
            get
            {
                return GetOnlineEditToolBarCommands();
            }
        }

        public BreakPointCollection BreakPointCollection
        {
            get
            {
                // Null while no device info is assigned, which leaves the debug toolbar command
                // list empty.
                return DeviceInfoObject?.BreakPointCollection;
            }
        }

        public bool OnlineEditEnabled
        {
            get { return GetProperty(() => OnlineEditEnabled); }
            set { SetProperty(() => OnlineEditEnabled, value); }
        }

        public bool DebugToolbarVisible
        {
            get { return GetProperty(() => DebugToolbarVisible); }
            set { SetProperty(() => DebugToolbarVisible, value); }
        }

        public bool OnlineEditToolbarVisible
        {
            get { return GetProperty(() => OnlineEditToolbarVisible); }
            set { SetProperty(() => OnlineEditToolbarVisible, value); }
        }

        public bool Debug_StopContinueRunEnabled
        {
            get
            {
                return GetProperty(() => Debug_StopContinueRunEnabled);
            }
            set
            {
                // Changing this flag makes WPF re-query CanExecute on all commands.
                SetProperty(() => Debug_StopContinueRunEnabled, value, () => OnDebugChanged());
            }
        }
        protected void RaiseOnlineChanged()
        {
            IsOnlineChanged?.Invoke(this, EventArgs.Empty);
        }
        private void OnDebugChanged()
        {
            // The re-query runs through the application dispatcher, so Application.Current must
            // exist when the flag changes.
            Application.Current.Dispatcher.Invoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
        }
        #endregion

        #endregion

        #region Public Method
        /// <summary>
        /// 取得 Debug 模式下的命令集。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ICommandModel> GetDebugToolBarCommands()
        {
            // An empty list is returned while there is no breakpoint collection.
            List<ICommandModel> commands = new List<ICommandModel>();
            if (BreakPointCollection != null)
            {
                commands.AddRange(BreakPointCollection.CreateDebugToolBarCommands());
            }
            return commands;
        }

        /// <summary>
        /// 取得離線執行模式下的命令集。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ICommandModel> GetOnlineEditToolBarCommands()
        {
            List<ICommandModel> result = new List<ICommandModel>();
            // The start command is created once and reused, while the download command is fetched
            // again from the framework command manager on every call.
            if (onlineEditStartCommand == null)
            {
                onlineEditStartCommand = new OnlineEditStartCommand();
            }
            var downLoadOnlineEditContentCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadOnlineEditContentCommand));
            result.Add(onlineEditStartCommand);
            result.Add(downLoadOnlineEditContentCommand);
            return result;
        }

        public void DeviceInfoObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty property name is ignored entirely. For any other name, even one not
            // listed, the online status is recomputed and ContextMenuCommands is re-raised so the
            // menu reflects the current mode.
            if (!string.IsNullOrEmpty(e?.PropertyName))
            {
                string propertyName = e.PropertyName;

                switch (propertyName)
                {
                    case "IsOnline":
                        {
                            // Copies the device flag before running onlineAction, so the callback
                            // sees the updated IsOnline.
                            IsOnline = deviceInfoObject.IsOnline;
                            onlineAction?.Invoke();
                            break;
                        }
                    case "OnlineEditTarget":
                        {
                            OnlineEditTargetChanged();
                            break;
                        }
                    case "IsOnlineEditMode":
                        {
                            EnterOrLeaveOnlineEdit();
                            break;
                        }
                    case "IsRun":
                        {
                            if (InvokeHelper.IsSupported)
                            {
                                InvokeHelper.Invoke(op =>
                                {
                                    SetEditorStatus();
                                }, null);
                            }
                            break;
                        }
                    case "CanNotEdit":
                        {
                            // Editors of library FB POUs, or editors owned by one, ignore
                            // CanNotEdit changes and keep their current editor status.
                            if (!LanguageEditorUtility.IsLibFbPou(this.pouOrDut as POU) && !IsOwnerPouLibFb())
                            {
                                if (InvokeHelper.IsSupported)
                                {
                                    InvokeHelper.Invoke(op =>
                                    {
                                        SetEditorStatus();
                                    }, null);
                                }
                            }
                            break;
                        }
                }
                onLineStatus = GetOnlineStatus();
                RaisePropertyChanged("ContextMenuCommands");
            }
        }

        /// <summary>
        /// Returns false here; derived editors can override it.
        /// </summary>
        public virtual bool IsOwnerPouLibFb()
        {
            return false;
        }

        protected virtual void DeviceInfoObject_AttachEvents()
        {
            if (deviceInfoObject != null)
            {
                deviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
                onlineEditManager = deviceInfoObject.OnlineEditFunction;
            }
        }

        protected virtual void DeviceInfoObject_DetachEvents()
        {
            if (deviceInfoObject != null)
            {
                deviceInfoObject.PropertyChanged -= DeviceInfoObject_PropertyChanged;
                onlineEditManager = null;
            }
        }

        /// <summary>
        /// 同步更新所有與OnLine有關的狀態。
        /// </summary>
        public virtual void SyncOnlineStatus()
        {
            // Copies the device flags, refreshes OnlineEditEnabled from the manager, and
            // recomputes the mode. With no device info, only OnlineEditEnabled and the mode
            // change, and the mode becomes OFFLINE.
            if (deviceInfoObject != null)
            {
                IsOnline = deviceInfoObject.IsOnline;
                IsDebugMode = deviceInfoObject.IsDebugMode;
                IsOnlineEditMode = deviceInfoObject.IsOnlineEditMode;
            }
            OnlineEditEnabled = onlineEditManager?.CanStartOnlineChanged ?? false;
            onLineStatus = GetOnlineStatus();
            RaisePropertyChanged("ContextMenuCommands");
        }

        /// <summary>
        /// 取得目前編輯的狀態屬於 OFFLINE/MONITOR/DEBUG/EDIT 哪一種。
        /// </summary>
        /// <returns>ONLINE_MODE.</returns>
        protected ONLINE_MODE GetOnlineStatus()
        {
            // The mode is OFFLINE unless the device is online. Debug takes precedence over online
            // edit, which takes precedence over monitor. For example, online with both debug and
            // edit flags set gives DEBUG.
            ONLINE_MODE status = ONLINE_MODE.OFFLINE;
            var orgStatus = onLineStatus;
            if (deviceInfoObject != null && deviceInfoObject.IsOnline)
            {
                if (deviceInfoObject.IsDebugMode)
                {
                    status = ONLINE_MODE.DEBUG;
                }
                else if (deviceInfoObject.IsOnlineEditMode)
                {
                    status = ONLINE_MODE.EDIT;
                }
                else
                {
                    status = ONLINE_MODE.MONITOR;
                }
            }
            // The editor refresh is queued only when the mode differs from the stored field. The
            // field itself is not updated here, so callers must assign the return value.
            if (orgStatus != status)
            {
                if (InvokeHelper.IsSupported)
                {
                    InvokeHelper.Invoke(op =>
                    {
                        SetEditorStatus();
                    }, null);
                }
            }

            // As a side effect, this also copies the device's three flags into the bindable
            // properties, which runs their change callbacks.
            if (deviceInfoObject != null)
            {
                IsOnline = deviceInfoObject.IsOnline;
                IsDebugMode = deviceInfoObject.IsDebugMode;
                IsOnlineEditMode = deviceInfoObject.IsOnlineEditMode;
            }

            return status;
        }

        protected virtual void SetEditorStatus()
        {
            // Function blocks are always treated as active. A PROGRAM counts only when its task
            // compiles it, and every other kind gets both flags turned off.
            bool isFunctionBlock = (this.pouOrDut as POU)?.PouType == PouType.FUNCTION_BLOCK;
            bool isActivePOU = ((this.pouOrDut as POU)?.PouType == PouType.PROGRAM && IsActivePou)
                             || isFunctionBlock;
            if (isActivePOU)
            { 
                switch (onLineStatus)
                {
                    case ONLINE_MODE.MONITOR:
                        {
                            // In MONITOR mode, debugging and online editing may start only when
                            // the device is both running and monitorable.
                            if (deviceInfoObject.IsRun && deviceInfoObject.IsMonitorable)
                            {
                                CanStartDebugMode = true;
                                OnlineEditStartEnabled = true;
                            }
                            else
                            {
                                CanStartDebugMode = false;
                                OnlineEditStartEnabled = false;
                            }
                            break;
                        }
                    case ONLINE_MODE.DEBUG:
                        {
                            CanStartDebugMode = true;
                            OnlineEditStartEnabled = false;
                            // Entering DEBUG enables the breakpoint margin so breakpoints can be
                            // toggled.
                            DebugModeToEnableBreakPointLeftMargin();     
                            break;
                        }
                    case ONLINE_MODE.EDIT:
                        {
                            // While already in EDIT mode, debugging stays off and online edit
                            // start follows only the monitorable flag.
                            if (deviceInfoObject.IsMonitorable)
                            {
                                CanStartDebugMode = false;
                                OnlineEditStartEnabled = true;
                            }
                            else
                            {
                                CanStartDebugMode = false;
                                OnlineEditStartEnabled = false;
                            }
                            break;
                        }
                    default:
                        {
                            CanStartDebugMode = false;
                            OnlineEditStartEnabled = false;
                            break;
                        }
                }
            }
            else
            {
                CanStartDebugMode = false;
                OnlineEditStartEnabled = false;
            }

            // An FB shown as an instance can never start online editing, whatever the mode allowed
            // above.
            if (isFunctionBlock && IsFBInstance)
            {
                OnlineEditStartEnabled = false;
            }

            // The read-only state is refreshed after the flags, and OnlineEditEnabled is re-read
            // from the manager, defaulting to false when there is none.
            SetReadOnlyStatus();
            OnlineEditEnabled = onlineEditManager?.CanStartOnlineChanged ?? false;
        }
        #endregion
    }
}
