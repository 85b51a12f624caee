/*
 * Manages the editor panels for the actions and transitions of SFC program units: it builds ST, LD
 * or IL editor views on demand, keeps them in a cache keyed by the element's GlobalId, docks them
 * through the layout manager and moves the caret to a place taken from a program location or an
 * error message. The name-based entry points and the plain open methods turn away forever-locked
 * POUs, then open the editor only if a related POU view already exists or the password prompts in
 * checkPassword succeed. The constructor subscribes to the program POU list, the device info
 * object and the breakpoint collection, and Dispose(true) removes those same three handlers. A
 * list of tuples caches breakpoint description strings by language and location. That list is
 * emptied whenever IsDebugMode changes and loses an entry when its breakpoint is removed. The
 * class also shows the modal dialogs for element properties and for adding an action or a
 * transition.
 */
#region References

using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.UI.Module.Pou;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Core;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Runtime.CompilerServices;
#endregion

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public partial class SfcElementViewManager : IErrorMessageHandler, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool); every later Dispose call returns at once, so the three event
        /// handlers are removed at most once.
        /// </summary>
        bool _isDisposed;
        /// <summary>
        /// Tooltip callback written through the GetNodeLayerName property.
        /// OpenEditorAtProgramLocation, ErrorMessageClick and the two OnOpen…Editor methods pass
        /// its current value into the OnProgrammingEditor overloads, and the tooltip lambdas call
        /// it with ?.Invoke, so a null callback gives a null tooltip.
        /// </summary>
        Func<Guid, object> getNodeLayerName;
        /// <summary>
        /// Each entry holds the owning POU's language, the breakpoint location and the description
        /// strings. LD entries hold two strings, alias then description; ST entries hold whatever
        /// array the ST view model returned. Lookups scan the list and take the first match.
        /// </summary>
        List<Tuple<ProgrammingLanguage, ProgramLocation, string[]>> breakPointDescriptionCache;
       
        /// <summary>
        /// Copied into each ST view model only when the view is built, so changing it later does
        /// not reach editors that are already cached.
        /// </summary>
        public bool CanShowNamespaceIntelliSense { get; set; }
        /// <summary>
        /// Write-only: it only replaces the stored callback. Tooltips already set on open editors
        /// captured the value passed to them at the time and keep using it.
        /// </summary>
        public Func<Guid, Object> GetNodeLayerName
        {
            set 
            {
                this.getNodeLayerName = value;
            }
        }

        /// <summary>
        /// These three delegates are copied into each new ST editor's variable table view model
        /// when the editor is built; reassigning them later affects only editors built afterwards.
        /// </summary>
        public Action<List<VariableModel>> AddVariableToMonitorTableDelegate { get; set; }
        public Action<List<VariableModel>> AddVariableToDataTracerDelegate { get; set; }
        public Action<List<VariableModel>> AddVariableToDataLoggerDelegate { get; set; }

        /// <summary>
        /// Maps an action's or transition's GlobalId to its editor view. GetProgrammingEditor adds
        /// entries, and the view model's Closed handler removes them.
        /// </summary>
        PelreLin.DranoVel.Programming.UI.Utility.Function.ViewCacheSystem viewCache = new PelreLin.DranoVel.Programming.UI.Utility.Function.ViewCacheSystem();

        /// <summary>
        /// Source of the project, the managers and the device info used throughout; the constructor
        /// dereferences it, so it must not be null.
        /// </summary>
        ProgrammingProjectFunction programmingFunction;

        /// <summary>
        /// Stored by AppendMotionFunction.
        /// </summary>
        MotionProject motionProject;

        AddressFunction addressFunction;
        LibraryFunction libraryFunction;
        InstructionWizardManager instructionWizardManager;
        IntelliSenseFunction intelliSenseFunction;

        /// <summary>
        /// Holds the project password, the program ID and the once-logged-in flags that
        /// checkPassword reads and sets, so a correct entry is remembered across calls.
        /// </summary>
        private PelreLin.DranoVel.Security.Models.PlcSecurityData securityData;

        /// <summary>
        /// Stores the collaborators and subscribes three handlers. Until Dispose is called, those
        /// event sources hold references to this instance.
        /// </summary>
        public SfcElementViewManager(ProgrammingProjectFunction programmingFunction, AddressFunction addressFunction,
            PelreLin.DranoVel.Security.Models.PlcSecurityData securityData, LibraryFunction libraryFunction, IntelliSenseFunction intelliSenseFunction, InstructionWizardManager instructionWizardManager)
        {
            this.programmingFunction = programmingFunction;
            this.addressFunction = addressFunction;
            this.securityData = securityData;
            this.libraryFunction = libraryFunction;
            this.intelliSenseFunction = intelliSenseFunction;
            this.instructionWizardManager = instructionWizardManager;

            // Removing a program POU closes the cached editors of its actions and transitions (see
            // PouCollectionChanged).
            this.programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged += PouCollectionChanged;
            // Used to clear the breakpoint description cache when IsDebugMode changes.
            this.programmingFunction.DeviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
            // Used to drop the cached description of a removed breakpoint.
            this.programmingFunction.DeviceInfoObject.BreakPointCollection.SourceItems.CollectionChanged += BreakPointCollection_CollectionChanged;
            // Created after the subscriptions; the handlers that read it check for null or only
            // run on later events.
            breakPointDescriptionCache = new List<Tuple<ProgrammingLanguage, ProgramLocation, string[]>>();
        }

        /// <summary>
        /// The finalizer passes false, so it only marks the object disposed and leaves the event
        /// subscriptions of other managed objects alone.
        /// </summary>
        ~SfcElementViewManager()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// With disposing true it detaches the constructor's three handlers. The POU list is looked
        /// up again through GetProgramPouList, so the removal takes effect only if that call
        /// returns the collection that was subscribed.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged -= PouCollectionChanged;
                programmingFunction.DeviceInfoObject.PropertyChanged -= DeviceInfoObject_PropertyChanged;
                programmingFunction.DeviceInfoObject.BreakPointCollection.SourceItems.CollectionChanged -= BreakPointCollection_CollectionChanged;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Shows a modal properties dialog for a transition, centred on the main window with a
        /// fixed size. ShowDialog blocks until the dialog's view model raises Confirmed or Cancel
        /// and the window closes.
        /// </summary>
        public virtual void OnPopupTransPropertiesView(Transition transition)
        {
            TransPropertiesView window = new TransPropertiesView();
            PopupWindowView view = new PopupWindowView();
            view.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");
            view.CustomContent = window;
            view.ResizeMode = System.Windows.ResizeMode.NoResize;
            view.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.ShowIcon = false;

            TransPropertiesViewModel viewModel = new TransPropertiesViewModel(transition, programmingFunction.ProgrammingProject,
                programmingFunction.KeyWordManager, programmingFunction.DeviceInfoObject);

            window.DataContext = viewModel;
            // Either outcome closes the window; what is applied to the transition is decided
            // inside the view model.
            viewModel.Confirmed += (s, e) => { view.Close(); };
            viewModel.Cancel += (s, e) => { view.Close(); };
            // Key presses anywhere in the window go to the view model's OnKeyDown.
            view.KeyDown += (s, args) => { viewModel.OnKeyDown(args); };

            view.ShowDialog();
        }
        /// <summary>
        /// Same modal dialog as OnPopupTransPropertiesView, bound to an ActionPropertiesViewModel
        /// for the given action.
        /// </summary>
        public virtual void OnPopupActionPropertiesView(SfcAction action)
        {
            ActionPropertiesView window = new ActionPropertiesView();
            PopupWindowView view = new PopupWindowView();

            view.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");
            view.CustomContent = window;
            view.ResizeMode = System.Windows.ResizeMode.NoResize;
            view.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.ShowIcon = false;

            ActionPropertiesViewModel viewModel = new ActionPropertiesViewModel(action, programmingFunction.ProgrammingProject,
                programmingFunction.KeyWordManager, programmingFunction.DeviceInfoObject);

            window.DataContext = viewModel;
            viewModel.Confirmed += (s, e) => { view.Close(); };
            viewModel.Cancel += (s, e) => { view.Close(); };
            view.KeyDown += (s, args) => { viewModel.OnKeyDown(args); };

            view.ShowDialog();
        }

        /// <summary>
        /// Empties the view cache, so the next GetProgrammingEditor call for any element builds a
        /// new view instead of reusing one.
        /// </summary>
        public void CloseAllView()
        {
            viewCache.ClearCache();
        }

        /// <summary>
        /// Builds the one-line text for a breakpoint location. It returns "" unless the POU is
        /// found by SourceName and a related view of it exists, the member resolves to an action or
        /// a transition, and the element's language is LD or ST with usable description data.
        /// </summary>
        public string GetPosDescriptionByProgramLocation(ProgramLocation location)
        {
            POU pou;
            if (programmingFunction.ProgrammingProject.PouManager.TryGetPouByName(location.SourceName, out pou) && CheckSfcViewExist(pou))
            {
                SfcAction action;
                Transition transition;
                UserControl v;
                ProgrammingLanguage language;
                // Actions are tried before transitions, so an action and a transition with the
                // same name resolve to the action.
                if (pou.ActionManager.TryGetActionByName(location.MemberName, out action))
                {
                    // GetProgrammingEditor creates and caches a view when none exists, so asking
                    // for a description can leave a new, undocked editor in the cache.
                    v = GetProgrammingEditor(action);
                    language = action.CodeLanguage;
                }
                else if (pou.TransitionManager.TryGetTransitionByName(location.MemberName, out transition))
                {
                    v = GetProgrammingEditor(transition);
                    language = transition.CodeLanguage;
                }
                else
                {
                    return "";
                }
                // The branch follows the element's language, while the cache key below uses the
                // owning POU's language, so cached entries of one POU are told apart by location.
                if (language == ProgrammingLanguage.LD)
                {
                    string exculdeBlockAlia = "";
                    string description = "";
                    LadderViewModel vm = v.DataContext as LadderViewModel;
                    string[] itemContent;
                    // A cache hit skips the view model entirely, so a description stays as it was
                    // first built until the cache is cleared or the breakpoint is removed.
                    if (TryGetBreakPointDescriptionCache(pou.CodeLanguage, location, out itemContent))
                    {
                        // Only a two-string entry is read; any other length leaves both alias and
                        // description as "".
                        if (itemContent.Length == 2)
                        {
                            exculdeBlockAlia = itemContent[0];
                            description = itemContent[1];
                        }
                    }
                    else if (vm != null)
                    {
                        // The view model returns the description and writes the block alias
                        // through the ref argument.
                        description = vm.GetPosDescriptionByProgramLocation(location.MainLocation, location.SubLocation, ref exculdeBlockAlia);
                        // Stored as alias first, then description; the reads at 208 and 209 depend
                        // on this order.
                        AddToBreakPointDescriptionCache(pou.CodeLanguage, location, new string[]{exculdeBlockAlia,description });
                    }
                    // In this case the text shows the alias and InlineBlockSequence instead of the
                    // description. For example, MainLocation 0, alias A and sequence 2 give "(1, A
                    // 2) A". The network number is printed 1-based.
                    if (exculdeBlockAlia == ProgrammingSettingOption.Instance().InlineBlockAlias) //表示该行不显示指令块
                        return " " + pou.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network")
                            + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (location.MainLocation + 1).ToString() + ", " + exculdeBlockAlia + " " + location.InlineBlockSequence.ToString() + ") " + exculdeBlockAlia;

                    // Example: POU P1, MainLocation 2, description X and alias A give " P1
                    // <network>/<element> (3, X) A", where the bracketed parts are the localized
                    // strings.
                    return " " + pou.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network")
                        + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (location.MainLocation + 1).ToString() + ", " + description + ") " + exculdeBlockAlia;

                }
                else if (language == ProgrammingLanguage.ST)
                {
                    STViewModel vm = v.DataContext as STViewModel;
                    string[] lineContent;
                    // On a cache miss with no ST view model, lineContent keeps the null set by
                    // TryGetBreakPointDescriptionCache and the method returns "".
                    if (!TryGetBreakPointDescriptionCache(pou.CodeLanguage, location, out lineContent) && vm != null)
                    {
                        // The array from the view model is cached even if empty, so an empty
                        // result is not recomputed later.
                        lineContent = vm.GetPosDescriptionByProgramLocation(location);
                        AddToBreakPointDescriptionCache(pou.CodeLanguage, location, lineContent);
                    }
                    // Only the first string is used; a null or empty array falls through to "".
                    if (lineContent != null && lineContent.Length > 0)
                    {
                        // Unlike the LD text, the line number is printed as MainLocation without
                        // adding 1; for example, P1 at MainLocation 7 gives " P1 <line> (7) <first
                        // string>".
                        return " " + pou.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Line") + " (" + location.MainLocation.ToString() + ") " + lineContent[0];
                    }
                }

            }
            return "";
        }
        /// <summary>
        /// Opens the action or transition editor named by the location and writes the docking
        /// result into location.IsSuccess. Parameter positions, an empty MemberName, an unknown
        /// POU, a forever-locked POU, a failed password check or an unknown member all return
        /// without touching IsSuccess.
        /// </summary>
        public void OpenEditorAtProgramLocation(ProgramLocation location)
        {
            if (location.Position == Position.Parameter)
            {
                return;
            }
            if (String.IsNullOrEmpty(location.MemberName))
            {
                return;
            }
            POU owner;
            if (programmingFunction.ProgrammingProject.PouManager.TryGetPouByName(location.SourceName, out owner))
            {
                // Checked here as well as in checkPassword, because an existing related view would
                // otherwise let a locked POU through.
                if (owner.ForeverLock)
                {
                    return;
                }
                // Short-circuit: when a related view is already open, checkPassword is not called
                // and no dialog appears; otherwise up to three modal prompts can show.
                if (CheckSfcViewExist(owner) || checkPassword(owner))
                {
                    SfcAction action;
                    if (owner.ActionManager.TryGetActionByName(location.MemberName, out action))
                    {
                        // The field callback is passed, so the tooltip uses the value set through
                        // GetNodeLayerName at this moment.
                        location.IsSuccess = OnProgrammingEditor(action, getNodeLayerName, location);
                    }
                    else
                    {
                        Transition transition;
                        if (owner.TransitionManager.TryGetTransitionByName(location.MemberName, out transition))
                        {
                            location.IsSuccess = OnProgrammingEditor(transition, getNodeLayerName, location);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles LD and ST only; any other language opens nothing and returns false. The steps
        /// are: get the cached or new editor, set up its view model, dock it, then move to the
        /// location. The result is what AddDocumentPanel returned.
        /// </summary>
        public bool OnProgrammingEditor(Transition transition, Func<Guid, Object> getNodeLayerName, ProgramLocation location)
        {
            bool result = false;
            switch (transition.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    {

                        UserControl view = GetProgrammingEditor(transition);
                        LadderViewModel vm = view.DataContext as LadderViewModel;

                        // The goto flag and IsRunGotoposition are set before the panel is docked,
                        // and GotoPosition runs only after docking.
                        vm.SetGotoPositionFlag(true, HandlerSource.InstructionJumpMenu);
                        vm.ParentObject = transition.Owner;
                        vm.IsRunGotoposition = true;

                        // The lambda captures the callback parameter and the transition and is run
                        // each time a tooltip is asked for, so it reflects the transition's
                        // current GlobalId owner data at that time.
                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(transition.GlobalId);
                        };
                        result = UIFrameworkManager.LayoutManager.AddDocumentPanel(view);


                        // For transitions the start location is fixed at -1 and the text offset
                        // and length at 0; the action overload passes the location's values
                        // instead.
                        vm.GotoPosition(location.MainLocation, location.SubLocation, -1, 0, 0, string.Empty, location.IsJumpToBreakPoint);


                        break;
                    }


                case ProgrammingLanguage.ST:
                    {
                        UserControl view = GetProgrammingEditor(transition);
                        STViewModel vm = view.DataContext as STViewModel;

                        vm.ParentObject = transition.Owner;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(transition.GlobalId);
                        };
                        result = UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                        // ST jumps use the location's MainLocation as the line together with its
                        // text offset and length.
                        vm.JumpToText(location.MainLocation, location.TextOffset, location.TextLength);



                        break;
                    }
            }
            return result;
        }
        public void OnProgrammingEditor(Transition transition, Func<Guid, Object> getNodeLayerName, ErrorMessage error)
        {
            switch (transition.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    {
                        UserControl view = GetProgrammingEditor(transition);
                        LadderViewModel vm = view.DataContext as LadderViewModel;

                        vm.SetGotoPositionFlag(true, HandlerSource.InstructionJumpMenu);
                        vm.ParentObject = transition.Owner;
                        vm.IsRunGotoposition = true;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(transition.GlobalId);
                        };
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                        // Clamped so that a negative network number never reaches GotoPosition.
                        int network = error.Net ?? 0;
                        if (network < 0)
                            network = 0;
                        int line = error.Line == null ? 0 : error.Line.Value, column = error.Offset ?? 0, length = error.Length ?? 0;

                        // The error's Guid goes where the location overloads pass SubLocation.
                        vm.GotoPosition(network, error.Guid, line, column, length, "");
                        break;
                    }
                case ProgrammingLanguage.ST:
                    {
                        UserControl view = GetProgrammingEditor(transition);
                        STViewModel vm = view.DataContext as STViewModel;
                        vm.ParentObject = transition.Owner;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(transition.GlobalId);
                        };
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                        // The ST jump length falls back to the view model's line length when the
                        // error has none (see JumpToTextForSTErrorMessage).
                        JumpToTextForSTErrorMessage(error, vm);
                        break;
                    }
            }
        }

        /// <summary>
        /// Error variant for actions. On the LD path an error matched by CheckErrorCode is handed
        /// to ErrorCodeFunction and the usual setup below is skipped; the ST path has no such
        /// check.
        /// </summary>
        public void OnProgrammingEditor(SfcAction action, Func<Guid, Object> getNodeLayerName, ErrorMessage error)
        {
            switch (action.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    {
                        // Must run before GetProgrammingEditor, because ErrorCodeFunction opens
                        // and docks the view itself.
                        if (CheckErrorCode(error))
                        {
                            ErrorCodeFunction(error, action, error.Guid);
                            return;
                        }

                        UserControl view = GetProgrammingEditor(action);
                        LadderViewModel vm = view.DataContext as LadderViewModel;

                        vm.SetGotoPositionFlag(true, HandlerSource.InstructionJumpMenu);
                        vm.ParentObject = action.Owner;
                        vm.IsRunGotoposition = true;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(action.GlobalId);
                        };
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                        // Same clamping as the transition variant: a null or negative Net becomes
                        // network 0.
                        int network = error.Net ?? 0;
                        if (network < 0)
                            network = 0;
                        int line = error.Line == null ? 0 : error.Line.Value, column = error.Offset ?? 0, length = error.Length ?? 0;

                        // The caret moves only after the panel has been added to the layout.
                        vm.GotoPosition(network, error.Guid, line, column, length, "");
                        break;
                    }
                case ProgrammingLanguage.ST:
                    {

                        UserControl view = GetProgrammingEditor(action);
                        STViewModel vm = view.DataContext as STViewModel;
                        vm.ParentObject = action.Owner;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(action.GlobalId);
                        };
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                        JumpToTextForSTErrorMessage(error, vm);
                        break;
                    }
            }
        }

        /// <summary>
        /// Location variant for actions. It returns AddDocumentPanel's result for LD or ST and
        /// false for any other language.
        /// </summary>
        public bool OnProgrammingEditor(SfcAction action, Func<Guid, Object> getNodeLayerName, ProgramLocation location)
        {
            bool result = false;
            switch (action.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    {

                        UserControl view = GetProgrammingEditor(action);
                        LadderViewModel vm = view.DataContext as LadderViewModel;

                        vm.SetGotoPositionFlag(true, HandlerSource.InstructionJumpMenu);
                        vm.ParentObject = action.Owner;
                        vm.IsRunGotoposition = true;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(action.GlobalId);
                        };
                        result = UIFrameworkManager.LayoutManager.AddDocumentPanel(view);
                        // A null StartLocation becomes 0; for example, StartLocation null with
                        // TextOffset 3 and TextLength 4 calls GotoPosition(main, sub, 0, 3, 4, …).
                        int startLocation = location.StartLocation == null ? 0 : location.StartLocation.Value;
                        vm.GotoPosition(location.MainLocation, location.SubLocation, startLocation, location.TextOffset, location.TextLength, string.Empty, location.IsJumpToBreakPoint);
                        break;
                    }
                case ProgrammingLanguage.ST:
                    {
                        UserControl view = GetProgrammingEditor(action);
                        STViewModel vm = view.DataContext as STViewModel;

                        vm.ParentObject = action.Owner;

                        vm.GetToolTip = () =>
                        {
                            return getNodeLayerName?.Invoke(action.GlobalId);
                        };
                        result = UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                        // Same ST jump as the transition variant: line MainLocation, with the
                        // location's offset and length.
                        vm.JumpToText(location.MainLocation, location.TextOffset, location.TextLength);

                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// IErrorMessageHandler entry point; it only forwards to ErrorMessageClick.
        /// </summary>
        public void HandleErrorMessage(ErrorMessage error)
        {
            ErrorMessageClick(error);
        }

        /// <summary>
        /// Resolves error.Source to a POU and error.Member to an action first, then to a
        /// transition, with the same lock and password gate as OpenEditorAtProgramLocation. There
        /// is no Position or empty-member check here; an unknown member simply opens nothing.
        /// </summary>
        private void ErrorMessageClick(ErrorMessage error)
        {

            POU pou;
            if (programmingFunction.ProgrammingProject.PouManager.TryGetPouByName(error.Source, out pou))
            {
                if (pou.ForeverLock)
                {
                    return;
                }
                if (CheckSfcViewExist(pou) || checkPassword(pou))
                {
                    SfcAction action;
                    if (pou.ActionManager.TryGetActionByName(error.Member, out action))
                    {
                        OnProgrammingEditor(action, getNodeLayerName, error);
                    }
                    else
                    {
                        Transition transition;
                        if (pou.TransitionManager.TryGetTransitionByName(error.Member, out transition))
                        {
                            OnProgrammingEditor(transition, getNodeLayerName, error);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Public handler for an action collection. On Remove it calls Close on the cached editor
        /// of each removed action; the cache entry goes away only when that view model raises
        /// Closed, through the handler attached in GetProgrammingEditor. Other collection actions
        /// are ignored.
        /// </summary>
        public void ActionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Every removed item is cast to SfcAction, so the collection must hold only
                // actions.
                foreach (SfcAction item in e.OldItems)
                {
                    UserControl view = null;
                    if (viewCache.CheckIsInCache(item.GlobalId, out view))
                    {
                        (view.DataContext as DocumentPanelViewModel).Close();
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否满足错误条件，如果满足则匹配
        /// </summary>
        public bool CheckErrorCode(ErrorMessage errorMessage)
        {
            // True only when ErrorCode equals that one code by string equality; any other code,
            // null included, gives false.
            bool isContinue = false;//判断是否出现指定错误，如果出现设置为true

            if (errorMessage.ErrorCode == "0500.0232")//错误号匹配
            {
                isContinue = true;
            }

            return isContinue;
        }
        /// <summary>
        /// 对出现的错误进行处理
        /// </summary>
        public void ErrorCodeFunction(ErrorMessage errorMessage, SfcAction sfcAction, Guid blockId)
        {
            // The compared code must stay the same as the one in CheckErrorCode, or errors routed
            // here would do nothing.
            if (errorMessage.ErrorCode == "0500.0232")//无线圈错误时处理
            {
                //先切换到对应的视图，显示错误所在的NW，错误为无线圈错误
                UserControl view = GetProgrammingEditor(sfcAction);
                LadderViewModel vm = view.DataContext as LadderViewModel;

                // Docked first so that the deferred call below acts on a panel that is already in
                // the layout.
                UIFrameworkManager.LayoutManager.AddDocumentPanel(view);

                // A null or negative Net becomes network 0.
                int network = errorMessage.Net ?? 0;
                if (network < 0)
                    network = 0;
                // BeginInvoke at Loaded priority defers the jump until the dispatcher has handled
                // higher-priority work such as layout of the newly docked panel; this method
                // returns before the jump runs.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                {
                    vm.GotoNetworkNoOutputLine(network, blockId);
                }));
            }
        }
        /// <summary>
        /// Transition version of ActionCollectionChanged: on Remove it closes each removed
        /// transition's cached editor, and every removed item is cast to Transition.
        /// </summary>
        public void TransitionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Transition item in e.OldItems)
                {
                    UserControl view = null;
                    if (viewCache.CheckIsInCache(item.GlobalId, out view))
                    {
                        (view.DataContext as DocumentPanelViewModel).Close();
                    }
                }
            }
        }

        /// <summary>
        /// Plain open of an action editor with no caret move, behind the same forever-lock and
        /// password gate. The view model is used as a DeviceDocumentPanelViewModel, the base type
        /// GetProgrammingEditor also relies on.
        /// </summary>
        public void OnProgrammingEditor(SfcAction action, Func<Guid, Object> getNodeLayerName)
        {
            if (action.Owner.ForeverLock)
            {
                return;
            }
            // An existing related view skips the password prompts; otherwise checkPassword
            // decides.
            if (CheckSfcViewExist(action.Owner) || checkPassword(action.Owner))
            {
                UserControl view = GetProgrammingEditor(action);
                DeviceDocumentPanelViewModel vm = view.DataContext as DeviceDocumentPanelViewModel;
                // ParentObject is set again here even though GetProgrammingEditor already set it,
                // so a cached view is re-parented to the current owner.
                vm.ParentObject = action.Owner;
                vm.GetToolTip = () =>
                {
                    return getNodeLayerName?.Invoke(action.GlobalId);
                };
                // Docking a view that came from the cache reuses the same panel object instead of
                // building a second one.
                UIFrameworkManager.LayoutManager.AddDocumentPanel(view);
            }
        }
        /// <summary>
        /// Transition version of the plain open; same gate, setup and docking.
        /// </summary>
        public void OnProgrammingEditor(Transition transition, Func<Guid, Object> getNodeLayerName)
        {
            if (transition.Owner.ForeverLock)
            {
                return;
            }
            if (CheckSfcViewExist(transition.Owner) || checkPassword(transition.Owner))
            {
                UserControl view = GetProgrammingEditor(transition);
                DeviceDocumentPanelViewModel vm = view.DataContext as DeviceDocumentPanelViewModel;
                vm.ParentObject = transition.Owner;
                vm.GetToolTip = () =>
                {
                    return getNodeLayerName?.Invoke(transition.GlobalId);
                };
                UIFrameworkManager.LayoutManager.AddDocumentPanel(view);
            }
        }

        /// <summary>
        /// Shows the modal add-action dialog for an SFC POU. The view model gets null as its edit
        /// action name, and the action it reports through AddAction is not handed back to the
        /// caller; AddAction and Cancel only close the window.
        /// </summary>
        public void OnPopupNewActionView(POU sfcPOU, Func<Guid, Object> getNodeLayerName)
        {
            NewActionTransView window = new NewActionTransView();
            PopupWindowView view = new PopupWindowView();

            view.Title = UIFrameworkManager.LanguageManager.GetString("PRG_Addaction");
            view.CustomContent = window;
            view.ResizeMode = System.Windows.ResizeMode.NoResize;
            view.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.ShowIcon = false;

            NewActionViewModel viewModel = new NewActionViewModel(sfcPOU, programmingFunction.ProgrammingProject.ProgrammingFactory, programmingFunction.PouOptionManager, programmingFunction.KeyWordManager, null);

            window.DataContext = viewModel;

            viewModel.AddAction += (p) =>
            {
                view.Close();
            };
            viewModel.Cancel += (s, e) => { view.Close(); };
            view.KeyDown += (s, args) => { viewModel.OnKeyDown(args); };

            view.ShowDialog();
        }
        /// <summary>
        /// Add-action dialog whose outcome is written into args. The caller reads NewActionName,
        /// newAction and ActionInfo after ShowDialog returns; on Cancel those fields are left as
        /// they were.
        /// </summary>
        public void OnPopupNewActionView(POU sfcPOU, AddActionEventArgs args)
        {
            NewActionTransView window = new NewActionTransView();
            PopupWindowView view = new PopupWindowView();

            view.Title = UIFrameworkManager.LanguageManager.GetString("PRG_Addaction");
            view.CustomContent = window;
            view.ResizeMode = System.Windows.ResizeMode.NoResize;
            view.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.ShowIcon = false;

            // args.EditActionName is passed where the other overload passes null.
            NewActionViewModel viewModel = new NewActionViewModel(sfcPOU, programmingFunction.ProgrammingProject.ProgrammingFactory, programmingFunction.PouOptionManager, programmingFunction.KeyWordManager, args.EditActionName);//用于操作步的时候可以显示编辑动作
            // The qualifier display follows args.IsGetQualifier, the same flag that decides the
            // AddActionInfo subscription below.
            viewModel.IsShowActionQualify = args.IsGetQualifier;
            window.DataContext = viewModel;

            //用于编辑动作功能捕获新添加的Action的QQ显示场景，如果不编辑不需要捕获不需要修改
            if (args.IsGetQualifier)
            {
                viewModel.AddActionInfo += (p) =>
                {
                    args.ActionInfo = p;
                };
            }

            // Both the name and the action object are copied into args before the window closes.
            viewModel.AddAction += (p) =>
            {
                args.NewActionName = p.Name;
                args.newAction = p;
                view.Close();
            };
            viewModel.Cancel += (s, e) => { view.Close(); };
            view.KeyDown += (s, arg) => { viewModel.OnKeyDown(arg); };

            view.ShowDialog();
        }
        /// <summary>
        /// 打开编辑器
        /// </summary>
        /// <param name="sfcAction"></param>
        public void OnOpenAcitonEditor(SfcAction sfcAction)
        {
            // Uses the stored tooltip callback, so the tooltip follows whatever was last set
            // through GetNodeLayerName.
            OnProgrammingEditor(sfcAction, getNodeLayerName);
        }
        /// <summary>
        /// Transition counterpart of the add-action dialog: it passes null as the edit name, and
        /// AddTransition or Cancel only close the window.
        /// </summary>
        public void OnPopupNewTransitionView(POU sfcPOU, Func<Guid, Object> getNodeLayerName)
        {
            NewActionTransView window = new NewActionTransView();
            PopupWindowView view = new PopupWindowView();

            view.Title = UIFrameworkManager.LanguageManager.GetString("PRG_AddTransition");
            view.CustomContent = window;
            view.ResizeMode = System.Windows.ResizeMode.NoResize;
            view.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.ShowIcon = false;

            NewTransitionVeiwModel viewModel = new NewTransitionVeiwModel(sfcPOU, programmingFunction.ProgrammingProject.ProgrammingFactory, programmingFunction.PouOptionManager, programmingFunction.KeyWordManager, null);

            window.DataContext = viewModel;
            viewModel.AddTransition += (p) =>
            {
                view.Close();
            };
            viewModel.Cancel += (s, e) => { view.Close(); };
            view.KeyDown += (s, args) => { viewModel.OnKeyDown(args); };

            view.ShowDialog();
        }
        /// <summary>
        /// 打开编辑器
        /// </summary>
        /// <param name="transition"></param>
        public void OnOpenTransitionEditor(Transition transition)
        {
            // Like OnOpenAcitonEditor, it passes the stored callback to the gated plain open.
            OnProgrammingEditor(transition, getNodeLayerName);
        }

        /// <summary>
        /// True only while an editor for the id is in the cache; the view found by the lookup is
        /// discarded.
        /// </summary>
        public bool CheckIsViewExisted(Guid id)
        {
            UserControl view = null;
            return viewCache.CheckIsInCache(id, out view);
        }

        /// <summary>
        /// Returns the cached editor for the transition, or builds one by language. A new view gets
        /// its Closed-to-cache-removal handler, its editable object, its ids and its device info,
        /// and is then cached. Because setup happens only on creation, the Closed handler is
        /// attached once per view.
        /// </summary>
        UserControl GetProgrammingEditor(Transition transition)
        {
            UserControl view = null;
            if (viewCache.CheckIsInCache(transition.GlobalId, out view))
            {
                return view;
            }
            // Only LD, ST and IL have a builder here, and each one returns a view whose
            // DataContext is used as a DeviceDocumentPanelViewModel below.
            switch (transition.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    view = GetLadderView(transition);
                    break;
                case ProgrammingLanguage.ST:
                    view = GetStView(transition);
                    break;
                case ProgrammingLanguage.IL:
                    view = GetIlView(transition);
                    break;
            }

            DeviceDocumentPanelViewModel vm = view.DataContext as DeviceDocumentPanelViewModel;
            // Ties the cache entry to the panel's life; without it a closed editor would keep
            // being returned for this GlobalId.
            vm.Closed += (s, e) => { viewCache.RemoveFromCache(transition.GlobalId); };
            vm.EditableObject = transition;
            // ContentId is the transition's GlobalId, the same key used for the cache.
            vm.ContentId = transition.GlobalId;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            vm.ParentObject = transition.Owner;

            // The view is added only after its view model is fully set up.
            viewCache.AddIntoCache(transition.GlobalId, view);

            return view;
        }
        /// <summary>
        /// Action counterpart of the transition GetProgrammingEditor: cache lookup by GlobalId,
        /// build by LD, ST or IL, then set up the view model and cache the view.
        /// </summary>
        UserControl GetProgrammingEditor(SfcAction action)
        {
            UserControl view = null;
            if (viewCache.CheckIsInCache(action.GlobalId, out view))
            {
                return view;
            }
            switch (action.CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    view = GetLadderView(action);
                    break;
                case ProgrammingLanguage.ST:
                    view = GetStView(action);
                    break;
                case ProgrammingLanguage.IL:
                    view = GetIlView(action);
                    break;
            }

            DeviceDocumentPanelViewModel vm = view.DataContext as DeviceDocumentPanelViewModel;
            // Removes the cache entry when the panel closes, so the next request builds a fresh
            // editor.
            vm.Closed += (s, e) => { viewCache.RemoveFromCache(action.GlobalId); };
            vm.EditableObject = action;
            vm.ContentId = action.GlobalId;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            vm.ParentObject = action.Owner;
            


            // Cached under the action's GlobalId, the key that ActionCollectionChanged and
            // PouCollectionChanged look up.
            viewCache.AddIntoCache(action.GlobalId, view);

            return view;

        }
        /// <summary>
        /// Opens the editor of an FB instance reached from a path. The full path is the prefix, a
        /// dot and the instance name; for example, prefix "P.S" and instance "fb1" give "P.S.fb1".
        /// When a view is returned, its FBInstancePrefix is set to that full path.
        /// </summary>
        void OnTraceIntoFBInstancebyPathHandler(string FBInstancePrefixPath, string FBname, string FBinstanceName)
        {
            string FBInstancePath = FBInstancePrefixPath + "." + FBinstanceName;
            FbInstance fbInstance;
            // The bool result is ignored; the null check on the out value decides whether to go
            // on.
            programmingFunction.ProgrammingProject.FbInstanceManager.TryGetFbInstanceByPath(FBInstancePath, out fbInstance);
            if (fbInstance != null)
            {
                UserControl view = programmingFunction.FbInstanceViewManager.OnProgrammingEditorInfo(fbInstance, FBname);
                if (view != null)
                {
                    SyncFBInstancePrefix(view, FBInstancePath);
                }
            }
        }

        /// <summary>
        /// Looks up the FB POU by name and opens its editor through the POU view manager; an
        /// unknown name does nothing.
        /// </summary>
        void OnTraceIntoFBHandler(string FBname)
        {
            POU fbPou;
            programmingFunction.ProgrammingProject.TryGetFbPouByName(FBname, out fbPou);
            if (fbPou != null)
            {
                programmingFunction.PouViewManager.OnProgrammingEditor(fbPou);
            }
        }
        /// <summary>
        /// Same lookup-and-open as OnTraceIntoFBHandler, but for function POUs.
        /// </summary>
        protected void OnTraceIntoFnHandler(string FNname)
        {
            POU fnPou;
            programmingFunction.ProgrammingProject.TryGetFuncPouByName(FNname, out fnPou);
            if (fnPou != null)
            {
                programmingFunction.PouViewManager.OnProgrammingEditor(fnPou);
            }
        }
        /// <summary>
        /// The view's DataContext is used as an IPouEditor to set the prefix.
        /// </summary>
        void SyncFBInstancePrefix(UserControl view, string FBInstancePrefix)
        {
            (view.DataContext as IPouEditor).FBInstancePrefix = FBInstancePrefix;
        }

        /// <summary>
        /// Only sets the ContentId; the rest of the setup is done by GetProgrammingEditor.
        /// </summary>
        UserControl GetIlView(SfcAction action)
        {
            ILView view = new ILView();
            (view.DataContext as ILViewModel).ContentId = action.GlobalId;
            return view;
        }

        /// <summary>
        /// Builds a separate ST editor for inline code; every other language returns null. The view
        /// is neither cached nor docked here. It edits a temporary PROGRAM POU named after the
        /// interface's variable worksheet, with an empty ST worksheet and the given interface.
        /// </summary>
        public UserControl GetInlineView(ProgrammingLanguage codeLanguage, PouInterface pouInterface, SfcAction action, bool isReadOnly = false)
        {
            UserControl view = null;
            switch (codeLanguage)
            {
                case ProgrammingLanguage.ST:
                    string fakePouName = pouInterface.GetVarWorkSheet().Name;
                    POU fakePou = new POU(fakePouName, PouType.PROGRAM, new Body(new STWorkSheet()), pouInterface);
                    POU oriPou = null;
                    // "== true" turns a null from the null-conditional chain into false, so a
                    // missing project or POU just skips the id copy.
                    if (this.programmingFunction?.ProgrammingProject?.TryGetPouByName(fakePouName, out oriPou) == true)
                    {
                        // Copying the GlobalId of the project POU with the same name makes the
                        // inline editor's ContentId match that POU.
                        fakePou.GlobalId = oriPou.GlobalId;
                    }
                    // GetStView still takes the action for the element name, owner, local
                    // variables and events, while the id and worksheet come from the temporary
                    // POU.
                    view = GetStView(action, fakePou);
                    (view as STView).IsInlineEditor = true;
                    (view as STView).CanDrop = false;
                    // Inline settings are applied after GetStView returns, so they override that
                    // method's defaults for this view.
                    STViewModel vm = view.DataContext as STViewModel;
                    vm.CanShowVariableTable = false;
                    vm.IsInlineST = true;
                    vm.IsReadOnly = isReadOnly;
                    // The SetRegisterManager instance is fetched from the Caliburn.Micro IoC
                    // container on each call.
                    vm.SetRegisterPaneEvent += Caliburn.Micro.IoC.Get<SetRegisterManager>().OnSetRegisterPane;
                    break;
                case ProgrammingLanguage.LD:
                    break;
                case ProgrammingLanguage.SFC:
                    break;
                case ProgrammingLanguage.CFC:
                    break;
                case ProgrammingLanguage.IL:
                    break;
                case ProgrammingLanguage.FBD:
                    break;
                default:
                    break;
            }
            return view;
        }

        /// <summary>
        /// Builds an ST editor for an action. With inlinePou null it edits the action's worksheet
        /// under the action's GlobalId; otherwise it edits the inline POU's worksheet under that
        /// POU's id. The steps are: set up the view model, create the symbol view and the variable
        /// table, copy the delegates, attach events, then sync online state and breakpoints.
        /// </summary>
        UserControl GetStView(SfcAction action, POU inlinePou = null)
        {
            STView view = new STView(programmingFunction.KeyWordManager);
            STViewModel vm = view.DataContext as STViewModel;
            vm.CanShowNamespaceIntelliSense = CanShowNamespaceIntelliSense;
            vm.CanShowVariableTable = false;
            if (inlinePou == null)
            {
                vm.ContentId = action.GlobalId;
                // The "as" cast leaves TextWorkSheet null when the action's worksheet is not a
                // text worksheet.
                vm.TextWorkSheet = action?.CodeWorkSheet as TextWorkSheet;
            }
            else
            {
                vm.ContentId = inlinePou.GlobalId;
                vm.TextWorkSheet = inlinePou.CodeWorkSheet as TextWorkSheet;
            }
            vm.IsSfcElement = true;
            // The action's name is used even for inline views.
            vm.SfcElementName = action.Name;
            vm.IsAction = true;
            vm.PouOrDut = action.Owner;
            // The local variable sheet comes from the owning POU's interface; any null along that
            // chain leaves it null.
            vm.LocalVarWorkSheet = action?.Owner?.PouInterface?.GetVarWorkSheet();
            vm.ParentObject = action.Owner;
            if (action?.Owner?.PouInterface != null)
            {
                // The duplicate check is bound to the owning POU and is set only when that POU has
                // an interface.
                vm.CheckLocalVariableNameDuplicated = new Predicate<string>(action.Owner.CheckVarNameDuplicated);
            }
            vm.ProgrammingProject = programmingFunction.ProgrammingProject;
            vm.ProjectReader = programmingFunction.ProgrammingProjectFileReader;
            vm.ProjectNotifyCenter = programmingFunction.ProjectNotifyCenter;
            vm.IntelliSenseFunction = intelliSenseFunction;
            vm.LibraryFunction = libraryFunction;
            vm.AddressManager = addressFunction.AddressManager;
            vm.AddressCommentManager = addressFunction.AddressCommentManager;
            vm.VarAddressManager = programmingFunction.VarAddressManager;
            vm.LibraryFunction = libraryFunction;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;

            // The add-symbol view is created for the owning POU and fed the project's managers and
            // parsers.
            vm.AddSymbolView = AddSymbolViewFactory.Create(
            programmingFunction.VariableOptionManager//变量、动作、宏相关配置选项类
            , programmingFunction.ProgrammingProject.PouManager//备选的POU对象集合
            , programmingFunction.ProgrammingProject.DutManager//备选的DUT对象集合
            , addressFunction.AddressManager//地址对象管理类
            , action.Owner//POU对象
            , programmingFunction.VarTypeChecker//类型检测器
            , programmingFunction.KeyWordManager
            , programmingFunction.ProgrammingProject.GlobalVarManager
            , programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser
            , programmingFunction.ProgrammingProject.LibraryManager
            , programmingFunction.ProgrammingProject
            , programmingFunction.VarAddressManager
            , null
            );

            // A variable table is built for the owning POU and handed to the view model, even
            // though CanShowVariableTable was set to false above.
            VariableTableView variableTableView = VariableTableViewFactory.Create(programmingFunction.IsLibraryProject, programmingFunction.VariableOptionManager,//变量、动作、宏相关配置选项类
                programmingFunction.ProgrammingProject.PouManager,//备选的POU对象集合
                programmingFunction.ProgrammingProject.DutManager,//备选的DUT对象集合
                addressFunction.AddressManager,//地址对象管理类
                action.Owner,//POU对象
                programmingFunction.VarTypeChecker,//类型检测器
                programmingFunction.ProgrammingProjectFileReader.VariableReader,//变量读取/写入类
                programmingFunction.KeyWordManager,
                programmingFunction.DeviceInfoObject,
                programmingFunction.ProgrammingProject.GlobalVarManager,//全局变量管理类
                programmingFunction.CsvImportManager, //csv导入管理类
                programmingFunction.ProjectNotifyCenter,//文件通知
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser, //类型解析类
                programmingFunction.ProgrammingProject.LibraryManager, //库管理类
                programmingFunction.ProgrammingProject,
                programmingFunction.AllocationUnitList,
                programmingFunction.VarAddressManager,//解析变量地址的类实例
                programmingFunction.ProgrammingProject.VarSubCmtManager //变量及子项注解管理
            );
            vm.VariableTableView = variableTableView;

            var stVariableTableVM = variableTableView.DataContext as VariableTableViewModel;
            // Copied at build time, so later changes to this manager's delegates do not reach this
            // table.
            stVariableTableVM.AddVariableToMonitorTableDelegate = AddVariableToMonitorTableDelegate;
            stVariableTableVM.AddVariableToDataTracerDelegate = AddVariableToDataTracerDelegate;
            stVariableTableVM.AddVariableToDataLoggerDelegate = AddVariableToDataLoggerDelegate;

            vm.InstructionWizardManager = instructionWizardManager;
            // The high-speed counter dialog comes from the extra tool manager for each new editor.
            vm.HighSpeedCounterOperator.HighSpeedCounterDialog = programmingFunction.ExtraToolManager.GetHighSpeedCounterDialog();

            //-- Attach Events to ViewModel
            StViewModel_AttachEvents(vm, action);

            // Help requests pass the library name on to the library manager.
            vm.ShowHelpEvent += (libName) =>
            {
                libraryFunction.ProgrammingLibraryManager.ShowHelp(libName);
            };

            if (vm != null)
            {
                // Online status is synced before breakpoints are reloaded and debug icons are set.
                vm.SyncOnlineStatus();
            }
            vm?.ReloadBreakPointAndSetDebugIcon();
            return view;

        }


        /// <summary>
        /// Registers the view model as a monitor observer, subscribes it to the owning POU's
        /// PropertyChanged and the action's NameChanged, and routes its navigation events to the
        /// other view managers. Every subscription here has a matching removal in
        /// StViewModel_DetachEvents, run from OnDisposedEvent, so a new subscription needs its
        /// removal added there too.
        /// </summary>
        void StViewModel_AttachEvents(STViewModel vm, SfcAction action)
        {
            vm?.DeviceInfoObject?.MonitorAdaptor?.RegisterObserver(vm);
            (vm.PouOrDut as POU).PropertyChanged += vm.PouOrDut_PropertyChanged;
            // Renaming the action notifies the open editor through this handler.
            action.NameChanged += vm.SfcElement_NameChanged;
            vm.InvokeFbPouViewEvent += programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
            vm.InvokeFbInstanceViewEvent += programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
            vm.GoToGlobalVariableTableEvent += programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent += programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToPouDefinitionEvent += programmingFunction.PouViewManager.OnProgrammingEditor;
            // DutViewManager may be null; attach and detach both check it, so the pair stays
            // balanced.
            if (programmingFunction?.DutViewManager != null)
                vm.GoToDutDefinitionEvent += programmingFunction.DutViewManager.OnOpenDutEditor;
            // The lambda captures this view model and action, so detaching undoes exactly the
            // subscriptions made for them.
            vm.OnDisposedEvent += () => { StViewModel_DetachEvents(vm, action); };
        }
        /// <summary>
        /// Reverses StViewModel_AttachEvents for the same view model and action, including the
        /// null-guarded DUT subscription.
        /// </summary>
        void StViewModel_DetachEvents(STViewModel vm, SfcAction action)
        {
            vm?.DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(vm);
            (vm.PouOrDut as POU).PropertyChanged -= vm.PouOrDut_PropertyChanged;
            action.NameChanged -= vm.SfcElement_NameChanged;
            vm.InvokeFbPouViewEvent -= programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
            vm.InvokeFbInstanceViewEvent -= programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
            vm.GoToGlobalVariableTableEvent -= programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent -= programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToPouDefinitionEvent -= programmingFunction.PouViewManager.OnProgrammingEditor;
            if (programmingFunction?.DutViewManager != null)
                vm.GoToDutDefinitionEvent -= programmingFunction.DutViewManager.OnOpenDutEditor;
        }

        /// <summary>
        /// Transition counterpart of the action GetIlView: it sets only the ContentId.
        /// </summary>
        UserControl GetIlView(Transition transition)
        {
            ILView view = new ILView();
            (view.DataContext as ILViewModel).ContentId = transition.GlobalId;
            return view;
        }
        /// <summary>
        /// Transition version of GetStView without the inline case: the id and worksheet always
        /// come from the transition, and it sets IsTransition instead of IsAction. There is no
        /// ShowHelpEvent subscription here.
        /// </summary>
        UserControl GetStView(Transition transition)
        {
            STView view = new STView(programmingFunction.KeyWordManager);
            STViewModel vm = view.DataContext as STViewModel;
            vm.CanShowNamespaceIntelliSense = CanShowNamespaceIntelliSense;
            vm.CanShowVariableTable = false;
            vm.ContentId = transition.GlobalId;
            // The "as" cast leaves the worksheet null when the transition's code is not a text
            // worksheet.
            vm.TextWorkSheet = transition.CodeWorkSheet as TextWorkSheet;
            vm.IsSfcElement = true;
            vm.SfcElementName = transition.Name;
            vm.IsTransition = true;
            vm.PouOrDut = transition.Owner;
            vm.LocalVarWorkSheet = transition?.Owner?.PouInterface?.GetVarWorkSheet();
            vm.ParentObject = transition.Owner;
            if (transition?.Owner?.PouInterface != null)
            {
                // The duplicate check is bound to the owning POU and set only when that POU has an
                // interface.
                vm.CheckLocalVariableNameDuplicated = new Predicate<string>(transition.Owner.CheckVarNameDuplicated);
            }
            vm.ProgrammingProject = programmingFunction.ProgrammingProject;
            vm.ProjectReader = programmingFunction.ProgrammingProjectFileReader;
            vm.ProjectNotifyCenter = programmingFunction.ProjectNotifyCenter;
            vm.IntelliSenseFunction = intelliSenseFunction;
            vm.AddressManager = addressFunction.AddressManager;
            vm.AddressCommentManager = addressFunction.AddressCommentManager;
            vm.VarAddressManager = programmingFunction.VarAddressManager;
            vm.LibraryFunction = libraryFunction;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;

            vm.AddSymbolView = AddSymbolViewFactory.Create(
            programmingFunction.VariableOptionManager//变量、动作、宏相关配置选项类
            , programmingFunction.ProgrammingProject.PouManager//备选的POU对象集合
            , programmingFunction.ProgrammingProject.DutManager//备选的DUT对象集合
            , addressFunction.AddressManager//地址对象管理类
            , transition.Owner//POU对象
            , programmingFunction.VarTypeChecker//类型检测器
            , programmingFunction.KeyWordManager
            , programmingFunction.ProgrammingProject.GlobalVarManager
            , programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser
            , programmingFunction.ProgrammingProject.LibraryManager
            , programmingFunction.ProgrammingProject
            , programmingFunction.VarAddressManager
            , null
            );

            VariableTableView variableTableView = VariableTableViewFactory.Create(programmingFunction.IsLibraryProject, programmingFunction.VariableOptionManager,//变量、动作、宏相关配置选项类
                programmingFunction.ProgrammingProject.PouManager,//备选的POU对象集合
                programmingFunction.ProgrammingProject.DutManager,//备选的DUT对象集合
                addressFunction.AddressManager,//地址对象管理类
                transition.Owner,//POU对象
                programmingFunction.VarTypeChecker,//类型检测器
                programmingFunction.ProgrammingProjectFileReader.VariableReader,//变量读取/写入类
                programmingFunction.KeyWordManager,
                programmingFunction.DeviceInfoObject,
                programmingFunction.ProgrammingProject.GlobalVarManager,//全局变量管理类
                programmingFunction.CsvImportManager, //csv导入管理类
                programmingFunction.ProjectNotifyCenter,//文件通知
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser, //类型解析类
                programmingFunction.ProgrammingProject.LibraryManager, //库管理类
                programmingFunction.ProgrammingProject,
                programmingFunction.AllocationUnitList,
                programmingFunction.VarAddressManager,//解析变量地址的类实例
                programmingFunction.ProgrammingProject.VarSubCmtManager //变量及子项注解管理
            );
            vm.VariableTableView = variableTableView;

            var stVariableTableVM = variableTableView.DataContext as VariableTableViewModel;
            // Copied once when the editor is built, as for actions.
            stVariableTableVM.AddVariableToMonitorTableDelegate = AddVariableToMonitorTableDelegate;
            stVariableTableVM.AddVariableToDataTracerDelegate = AddVariableToDataTracerDelegate;
            stVariableTableVM.AddVariableToDataLoggerDelegate = AddVariableToDataLoggerDelegate;

            vm.InstructionWizardManager = instructionWizardManager;
            vm.HighSpeedCounterOperator.HighSpeedCounterDialog = programmingFunction.ExtraToolManager.GetHighSpeedCounterDialog();

            //-- Attach Events to ViewModel
            StViewModel_AttachEvents(vm, transition);

            // Online status is synced before the breakpoint reload, the same order as for actions.
            if (vm != null)
            {
                vm.SyncOnlineStatus();
            }

            vm?.ReloadBreakPointAndSetDebugIcon();

            return view;

        }
        /// <summary>
        /// Transition counterpart of the action attach; any subscription added here needs its
        /// removal in the transition StViewModel_DetachEvents.
        /// </summary>
        void StViewModel_AttachEvents(STViewModel vm, Transition transition)
        {
            vm?.DeviceInfoObject?.MonitorAdaptor?.RegisterObserver(vm);
            (vm.PouOrDut as POU).PropertyChanged += vm.PouOrDut_PropertyChanged;
            // Renaming the transition notifies the open editor through this handler.
            transition.NameChanged += vm.SfcElement_NameChanged;
            vm.InvokeFbPouViewEvent += programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
            vm.InvokeFbInstanceViewEvent += programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
            vm.GoToGlobalVariableTableEvent += programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent += programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToPouDefinitionEvent += programmingFunction.PouViewManager.OnProgrammingEditor;
            if (programmingFunction?.DutViewManager != null)
                vm.GoToDutDefinitionEvent += programmingFunction.DutViewManager.OnOpenDutEditor;
            // Detaching is tied to the view model's disposal, not to the panel closing.
            vm.OnDisposedEvent += () => { StViewModel_DetachEvents(vm, transition); };
        }
        /// <summary>
        /// Reverses StViewModel_AttachEvents for the same view model and transition.
        /// </summary>
        void StViewModel_DetachEvents(STViewModel vm, Transition transition)
        {
            vm?.DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(vm);
            (vm.PouOrDut as POU).PropertyChanged -= vm.PouOrDut_PropertyChanged;
            transition.NameChanged -= vm.SfcElement_NameChanged;
            vm.InvokeFbPouViewEvent -= programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
            vm.InvokeFbInstanceViewEvent -= programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
            vm.GoToGlobalVariableTableEvent -= programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
            vm.GoToLocalVariableTableEvent -= programmingFunction.PouViewManager.OpenEditorAtVariableTableRow;
            vm.GoToPouDefinitionEvent -= programmingFunction.PouViewManager.OnProgrammingEditor;
            if (programmingFunction?.DutViewManager != null)
                vm.GoToDutDefinitionEvent -= programmingFunction.DutViewManager.OnOpenDutEditor;
        }

        /// <summary>
        /// On Remove, for each removed POU whose language is SFC, it calls Close on the cached
        /// editor of every action and transition in it. The cache entries go away through the
        /// Closed handlers, and non-SFC POUs are skipped.
        /// </summary>
        private void PouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {
                    if (item.CodeLanguage == ProgrammingLanguage.SFC)
                    {
                        UserControl view = null;
                        // view is reused across both loops; each CheckIsInCache call overwrites it
                        // before it is read.
                        foreach (SfcAction action in item.ActionManager.ActionList)
                        {
                            if (viewCache.CheckIsInCache(action.GlobalId, out view))
                            {
                                (view.DataContext as DocumentPanelViewModel).Close();
                            }
                        }
                        foreach (Transition transition in item.TransitionManager.TransitionList)
                        {
                            if (viewCache.CheckIsInCache(transition.GlobalId, out view))
                            {
                                (view.DataContext as DocumentPanelViewModel).Close();
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Returns false at once for a forever-locked POU. Otherwise it can show up to three modal
        /// prompts in order: project password, program ID and POU password. A prompt closed without
        /// OK makes the result false and skips the later prompts. The first two are skipped once
        /// their login-once flags are set; the POU prompt has no such flag and appears on every
        /// call.
        /// </summary>
        bool checkPassword(POU pou)
        {
            if (pou.ForeverLock)
                return false;
            bool isOpeningEditor = true;
            // Shown only when a project password exists and has not yet been entered in this
            // session.
            if (securityData.HasProjectPassword && !securityData.IsProjectLoginOnce)
            {

                PasswordDialogView view = new PasswordDialogView();

                // The allowed length range for the project password comes from the "SEC_Pwd"
                // security entry.
                var min = securityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
                var max = securityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;

                PasswordDialogViewModel vm = new PasswordDialogViewModel(min, max);
                view.DataContext = vm;
                PopupWindowView dialog = new PopupWindowView();
                dialog.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
                dialog.CustomContent = view;
                dialog.SizeToContent = SizeToContent.WidthAndHeight;
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowIcon = false;
                dialog.ResizeMode = ResizeMode.NoResize;

                // The entered text is accepted when CompareTo returns 0 against the stored project
                // password.
                vm.ValidatePassword = (pw => pw.CompareTo(securityData.ProjectPassword) == 0);
                // The view model closes the dialog through this delegate.
                vm.Closed = dialog.Close;

                // The Closed handler runs before ShowDialog returns, so isOpeningEditor is already
                // up to date when the next check reads it.
                dialog.Closed += (s, e) =>
                {
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        // Setting this flag makes later calls skip the project password prompt.
                        securityData.IsProjectLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };
                dialog.ShowDialog();
            }

            // The isOpeningEditor check means that cancelling the project password prompt also
            // skips the program ID prompt.
            if (isOpeningEditor && securityData.HasProgramId && !securityData.IsProgramIdLoginOnce)
            {
                PasswordDialogView view = new PasswordDialogView();
                // The length range for the program ID comes from the "SEC_Id" security entry.
                var min = securityData.SecurityInfos["SEC_Id"].PasswordMinLength;
                var max = securityData.SecurityInfos["SEC_Id"].PasswordMaxLength;
                PasswordDialogViewModel vm = new PasswordDialogViewModel(min, max);
                view.DataContext = vm;
                PopupWindowView dialog = new PopupWindowView();
                dialog.Title = UIFrameworkManager.LanguageManager.GetString("SEC_ProgramId");
                dialog.CustomContent = view;
                dialog.SizeToContent = SizeToContent.WidthAndHeight;
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowIcon = false;
                dialog.ResizeMode = ResizeMode.NoResize;

                vm.ValidatePassword = (pw => pw.CompareTo(securityData.ProgramId) == 0);
                vm.Closed = dialog.Close;

                dialog.Closed += (s, e) =>
                {
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        // Setting this flag makes later calls skip the program ID prompt.
                        securityData.IsProgramIdLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };
                dialog.ShowDialog();
            }

            // The POU password prompt runs only if both earlier stages passed or were skipped.
            if (isOpeningEditor && pou.SecurityInfo.HasPassword)
            {
                PasswordDialogView view = new PasswordDialogView();

                // The POU password has fixed length bounds of 4 and 16, not bounds taken from
                // SecurityInfos.
                PasswordDialogViewModel vm = new PasswordDialogViewModel(4, 16);
                view.DataContext = vm;
                PopupWindowView dialog = new PopupWindowView();
                dialog.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PouPwd");
                dialog.CustomContent = view;
                // The width is fixed at 300 and only the height sizes to the content.
                dialog.Width = 300;
                dialog.SizeToContent = SizeToContent.Height;
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowIcon = false;
                dialog.ResizeMode = ResizeMode.NoResize;

                vm.ValidatePassword = (pw => pw.CompareTo(pou.SecurityInfo.Password) == 0);
                vm.Closed = dialog.Close;

                dialog.Closed += (s, e) =>
                {
                    // No login-once flag is set on success, so this prompt comes back each time
                    // the POU is opened without a related view.
                    if (vm.DialogResult != MessageBoxResult.OK)
                    {
                        isOpeningEditor = false;
                    }

                };
                dialog.ShowDialog();
            }

            return isOpeningEditor;
        }

        /// <summary>
        /// True when the POU view manager reports a related view for the POU; callers use it to
        /// skip the password prompts.
        /// </summary>
        private bool CheckSfcViewExist(POU owner)
        {
            return programmingFunction.PouViewManager.CheckRelatedViewExist(owner);
        }
        private static void JumpToTextForSTErrorMessage(ErrorMessage error, STViewModel vm)
        {
            var length = error.Length ?? vm.GetLength(error.Line ?? 0);
            vm.JumpToText(error.Line ?? 0, error.Offset ?? 0, length);
        }
        
        /// <summary>
        /// Any change of IsDebugMode, into or out of debug mode, clears the whole description
        /// cache, so descriptions are rebuilt from the views afterwards.
        /// </summary>
        private void DeviceInfoObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsDebugMode"))
            {
                ClearBreakPointDescriptionCache();
            }
        }

        /// <summary>
        /// Handles only Remove. For each removed breakpoint it deletes the first cache entry whose
        /// location matches by IsSameDebugLoction, whatever its language; other collection actions
        /// leave the cache alone.
        /// </summary>
        private void BreakPointCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (BreakPointItem item in e.OldItems)
                {
                    var find = breakPointDescriptionCache.FirstOrDefault(x => x.Item2.IsSameDebugLoction(item.ProgramLocation));
                    if(find != null)
                    {
                        breakPointDescriptionCache.Remove(find);
                    }
                }
            }
        }

        /// <summary>
        /// The null-conditional call makes clearing a no-op while the list is null.
        /// </summary>
        private void ClearBreakPointDescriptionCache()
        {
            breakPointDescriptionCache?.Clear();
        }

        /// <summary>
        /// Appends without checking for duplicates; GetPosDescriptionByProgramLocation adds only
        /// after a lookup has missed. The params form accepts either separate strings or one array.
        /// </summary>
        private void AddToBreakPointDescriptionCache(ProgrammingLanguage type , ProgramLocation location, params string[] descriptionCache)
        {
            breakPointDescriptionCache.Add(new Tuple<ProgrammingLanguage, ProgramLocation, string[]>(type, location, descriptionCache));
        }

        /// <summary>
        /// Scans in insertion order and returns the first entry matching both the language and
        /// IsSameDebugLoction. Null entries and null locations are skipped by the null-conditional
        /// checks. On a miss, or when the list is null or empty, the out value is null and the
        /// result is false.
        /// </summary>
        private bool TryGetBreakPointDescriptionCache(ProgrammingLanguage type , ProgramLocation location, out string[] descriptionCache)
        {
            descriptionCache = null;
            if (breakPointDescriptionCache != null && breakPointDescriptionCache.Count > 0)
            {
                foreach (var item in breakPointDescriptionCache)
                {
                    if (item?.Item1 == type && item?.Item2?.IsSameDebugLoction(location) == true)
                    {
                        descriptionCache = item.Item3;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the motion project, replacing any earlier one.
        /// </summary>
        public void AppendMotionFunction(MotionProject motionProject)
        {
            this.motionProject = motionProject;
        }
    }
}
