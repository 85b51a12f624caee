/*
 * Provides the ladder editor's add-symbol flow for block instances and exposes the many events
 * through which the editor asks its host about variables, POUs, addresses, comments and enums.
 * OnCheckAddSymbolForFbInstance checks lookup events to decide whether the variable already
 * exists. If it does not, it pre-fills an add-symbol dialog, maps the requested data type and
 * scope, and shows the dialog modally near the ladder canvas. Closures attached to the dialog's
 * Confirmed and Cancel events carry the outcome back. The confirmation flag is stored in
 * isAddSymbolHandling, which OnIsAddSymbolHandlingHandler reads once and clears. Nearly every
 * event is paired with a count property that reports how many handlers are attached.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using System.Windows;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;

using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;

using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using V = PelreLin.DranoVel.Tag;

using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.IntelliSense;
using System.IO;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
        /// <summary>
        /// Returns the variable the user confirmed in the dialog, or default (null) when no dialog
        /// is shown, the user cancels, or the confirmed item is not a V.Variable.
        /// isCancelToAddSymbol is overwritten on every call, not only when the dialog opens, so any
        /// value the caller passed in is discarded.
        /// </summary>
        public V.Variable OnCheckAddSymbolForFbInstance(string varName, V.Type.BaseType type, string referenceName, string blockName, ref bool isCancelToAddSymbol) {
            var addVar = default(V.Variable);
            var isAddSymbol = false;
            // The dialog reports its result only through events, so these locals are captured by
            // lambdas and read after ShowDialog returns. isAddSymbol becomes true on any
            // confirmation, even when NewItem is not a Variable and addVar stays null.
            ItemChangedEventHandler onConfirmedEventhandle = (s, e) => {
                addVar = e.NewItem as V.Variable;
                isAddSymbol = true;
            };
            var isCancel = false;
            // Set only when the dialog raises Cancel; closing the dialog without either event
            // leaves both flags false.
            EventHandler onCancelledEventHandler = (s, e) => {
                isCancel = true;
            };
            // For an empty name, only the window factory is called here: no handlers are attached
            // and nothing is shown from this method, so the call returns null with both flags
            // false.
            if (varName == "") {
                AddSymbolViewFactory.CreateDXWindow(addSymbolView, LocalVarWorkSheet as VarWorkSheet);
            } else {
                // The whole lookup-and-dialog path runs only when a handler is attached to the
                // local-and-global lookup event; with no subscriber the method falls through and
                // returns null.
                if (this.OnGraphicLangTryGetVarInLocalAndGlobalEvent != null) {
                    V.Variable tempVar;
                    // tempVar from this lookup is overwritten by the next call and its return is
                    // not tested, so only the source lookup below decides whether the dialog
                    // opens.
                    this.OnGraphicLangTryGetVarInLocalAndGlobalEvent(this.localVarWorkSheet, varName, out tempVar);
                    // With no subscriber, the ?. yields null and ?? turns it into false, so the
                    // dialog opens. It opens whenever the variable is not found for this POU by
                    // name; a found variable skips the dialog and returns null.
                    if (!(this.OnGraphicLangTryGetVarWithSourceEvent?.Invoke(POUName, varName, out tempVar) ?? false)) {
                        var addSymbolWindowView = AddSymbolViewFactory.CreateDXWindow(addSymbolView, LocalVarWorkSheet as VarWorkSheet);

                        // The view model is reached by casting the window's CustomContent to
                        // AddSymbolView and its DataContext to AddSymbolViewModel; the outcome is
                        // read through this view model's events.
                        var vm = (addSymbolWindowView.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel;
                        // initVariable is filled only the first time, with a deep copy of the
                        // dialog's variable taken before InitialDefaultValue runs; later calls
                        // keep that first snapshot.
                        if (initVariable == null)
                            initVariable = vm.VariableModel.Variable.DeepCopy();
                        // Defaults are reset before the handlers are attached and before the name
                        // and type below are written, so the values set below are not overwritten
                        // by the reset.
                        vm.InitialDefaultValue();
                        vm.Confirmed += onConfirmedEventhandle;
                        vm.Cancel += onCancelledEventHandler;
                        POU fbPou;
                        // Decides whether referenceName, the referenced block, names an FB POU;
                        // this chooses both the default-name prefix and how the type is set.
                        var isFB = OnGraphicLangTryGetFbPouByNameHandler(referenceName, out fbPou);
                        if (isFB) {
                            // Placeholder names are replaced by a generated name. For example,
                            // varName equal to FB_DEFAULT_STR or UNKNOWN_STR becomes
                            // GetDefaultVarName(DEFAULT_FB_INSTANCE_PREFIX); any other name is
                            // kept as typed.
                            if (varName == string.Empty || varName == GraphicProgCommon.FB_DEFAULT_STR || varName == GraphicProgCommon.UNKNOWN_STR) {
                                vm.VariableModel.Variable.Name = vm.GetDefaultVarName(GraphicProgCommon.DEFAULT_FB_INSTANCE_PREFIX);
                            } else {
                                vm.VariableModel.Variable.Name = varName;
                            }
                        } else {
                            // Same rule for non-FB references, but with FC_DEFAULT_STR as the
                            // placeholder and DEFAULT_SYMBOL_PREFIX for the generated name.
                            if (varName == string.Empty || varName == GraphicProgCommon.FC_DEFAULT_STR || varName == GraphicProgCommon.UNKNOWN_STR) {
                                vm.VariableModel.Variable.Name = vm.GetDefaultVarName(GraphicProgCommon.DEFAULT_SYMBOL_PREFIX);
                            } else {
                                vm.VariableModel.Variable.Name = varName;
                            }
                        }
                        // Scope defaults to Local and changes to VAR_TEMP only in the timer and
                        // counter mappings below, when the edited POU is itself an FB.
                        V.VarScope varClass = V.VarScope.Local;
                        if (isFB) {
                            // For an FB reference the type is set by name through
                            // VariableModel.Type; the type parameter is ignored and VariableClass
                            // is not written on this path.
                            vm.VariableModel.Type = referenceName;
                        } else {
                            POU tempPou;
                            // This lookup is about pouName, the POU being edited, not the
                            // referenced block. Inside an FB, struct types are turned into
                            // instance types kept in VAR_TEMP.
                            if (OnGraphicLangTryGetFbPouByNameHandler(pouName, out tempPou)) {
                                if (type is ElementaryType) {
                                    ElementaryDataType eleType = (type as ElementaryType).DataType;
                                    // Example: a TimerStruct requested inside an FB becomes TIMER
                                    // with scope VAR_TEMP. Other elementary types, and
                                    // non-elementary types, pass through unchanged with scope
                                    // Local.
                                    if (eleType == ElementaryDataType.TimerStruct) {
                                        type = new ElementaryType(ElementaryDataType.TIMER);
                                        varClass = V.VarScope.VAR_TEMP;
                                    } else if (eleType == ElementaryDataType.CounterStruct) {
                                        // Counter structs become CTUD only for block name "DCNT";
                                        // any other block name, or a null or empty one, gives
                                        // COUNTER. All three counter cases use VAR_TEMP.
                                        if (!string.IsNullOrEmpty(blockName)) {
                                            if (blockName == "DCNT") {
                                                type = new ElementaryType(ElementaryDataType.CTUD);
                                                varClass = V.VarScope.VAR_TEMP;
                                            } else {
                                                type = new ElementaryType(ElementaryDataType.COUNTER);
                                                varClass = V.VarScope.VAR_TEMP;
                                            }
                                        } else {
                                            type = new ElementaryType(ElementaryDataType.COUNTER);
                                            varClass = V.VarScope.VAR_TEMP;
                                        }
                                    }
                                }
                            } else {
                                // Outside an FB, the mapping runs the other way and the scope
                                // stays Local: STEP becomes BOOL, TIMER becomes TimerStruct, and
                                // both COUNTER and CTUD become CounterStruct.
                                if (type is ElementaryType) {
                                    ElementaryDataType eleType = (type as ElementaryType).DataType;
                                    if (eleType == ElementaryDataType.STEP) {
                                        type = new ElementaryType(ElementaryDataType.BOOL);
                                    } else if (eleType == ElementaryDataType.TIMER) {
                                        type = new ElementaryType(ElementaryDataType.TimerStruct);
                                    } else if (eleType == ElementaryDataType.COUNTER) {
                                        type = new ElementaryType(ElementaryDataType.CounterStruct);
                                    } else if (eleType == ElementaryDataType.CTUD) {
                                        type = new ElementaryType(ElementaryDataType.CounterStruct);
                                    }
                                }
                            }
                            vm.VariableModel.Variable.VariableClass = varClass;
                            // DeepCopy is stored instead of the type object itself, which may be
                            // the caller's argument, so the dialog holds its own type instance.
                            vm.VariableModel.Variable.DataType = type.DeepCopy();
                        }
                        // The finally block detaches both handlers even if positioning or
                        // ShowDialog throws, so a later Confirmed or Cancel on the same view model
                        // cannot write into this call's captured locals.
                        try {
                            // Manual startup makes the window use the Left and Top set below; if
                            // no canvas view is found, they are left as they are.
                            addSymbolWindowView.WindowStartupLocation = WindowStartupLocation.Manual;
                            // Each as and ?. step yields null if the editor view is not a
                            // FrameworkElement, its DataContext is not a LadderEditorVM, or its
                            // canvas view is not a LadderCanvasView; positioning is then skipped.
                            var ladderCanvasView = ((LadderEditorView as FrameworkElement)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView;
                            if (ladderCanvasView != null) {
                                // The best offset is computed from the add-symbol view's current
                                // ActualWidth and ActualHeight, then converted to a screen-level
                                // position by GetPosition.
                                var showPos = ladderCanvasView.GetBestPosOffset(addSymbolView.ActualWidth, addSymbolView.ActualHeight);
                                var canvasPosition = ladderCanvasView.GetPosition(showPos.X, showPos.Y);
                                // Negative coordinates are clamped to zero on each axis
                                // separately. For example, (-15, 40) becomes (0, 40) and (-3, -8)
                                // becomes (0, 0).
                                if (canvasPosition.X < 0) {
                                    canvasPosition.X = 0;
                                }
                                if (canvasPosition.Y < 0) {
                                    canvasPosition.Y = 0;
                                }
                               
                                addSymbolWindowView.Left = canvasPosition.X;
                                addSymbolWindowView.Top = canvasPosition.Y;

                            }
                            // Blocks until the dialog closes. The Confirmed and Cancel handlers
                            // fire during this call, which is why the flags can be read right
                            // after it.
                            addSymbolWindowView.ShowDialog();
                        } finally {
                            vm.Confirmed -= onConfirmedEventhandle;
                            vm.Cancel -= onCancelledEventHandler;
                        }
                    }
                }

            }
            // The confirmation flag is stored on the instance so OnIsAddSymbolHandlingHandler can
            // report it after this method returns.
            isAddSymbolHandling = isAddSymbol;
            isCancelToAddSymbol = isCancel;
            return addVar;
        }
        /// <summary>
        /// Read-and-reset: returns true once after a confirmed add, then false on every later call
        /// until OnCheckAddSymbolForFbInstance records another confirmation.
        /// </summary>
        private bool OnIsAddSymbolHandlingHandler() {
            var result = isAddSymbolHandling;
            isAddSymbolHandling = false;
            return result;
        }

        /// <summary>
        /// 添加符号用的命令
        /// </summary>
        public ICommand AddSymbolCommand {
            get {
                // The command is created on the first get and cached in addSymbolCommand, so every
                // later get returns the same instance.
                return addSymbolCommand ?? (addSymbolCommand = DelegateCommandFactory.Create((Action)AddSymbolExecute, (Func<bool>)CanAddSymbolExecute));
            }
        }

        /// <summary>
        /// The parameterless command action always passes the fixed literal name "testInputVarName"
        /// to the overload below.
        /// </summary>
        private void AddSymbolExecute() {
            var testInputVarName = "testInputVarName";
            AddSymbolExecute(testInputVarName);
        }

        /// <summary>
        /// Writes the name into the view model behind addSymbolWindow.Content and then shows that
        /// window modally. This path does not use the factory-created window or the Confirmed and
        /// Cancel handlers from OnCheckAddSymbolForFbInstance.
        /// </summary>
        private void AddSymbolExecute(string varName) {
            ((addSymbolWindow.Content as AddSymbolView).DataContext as AddSymbolViewModel).VariableModel.Variable.Name = varName;
            addSymbolWindow.ShowDialog();
        }

        /// <summary>
        /// Always returns true, so the command is never disabled.
        /// </summary>
        private bool CanAddSymbolExecute() {
            return true;
        }

        public ProjectEventObject ProjectEventObject {
            get;
            set;
        }

        /// <summary>
        /// With a Func event that has several handlers, invoking it returns the result of the last
        /// handler in the invocation list; it is only declared here.
        /// </summary>
        public event Func<string, string> GetVaildNameWithoutDuplicate;

        public event Func<string, bool> IsValidObjectName;

        /// <summary>
        /// Assigns only when the value changes. No change notification is raised, so bound views
        /// are not told about a new id.
        /// </summary>
        public virtual Guid GlobalId {
            get {
                return globalId;
            }
            set {
                if (globalId != value) {
                    globalId = value;

                }
            }
        }
        /// <summary>
        /// pouName, the backing field of POUName, is also read directly by
        /// OnCheckAddSymbolForFbInstance for the FB lookup and by the FBInstancePrefix fallback.
        /// </summary>
        public virtual string POUName {
            get {
                return pouName;
            }
            set {
                if (pouName != value) {
                    pouName = value;
                }
            }
        }
        public PouType POUType { get; set; }

        public ILdEditorOption Option { get; set; }

        public bool IsFbInstance {
            get {
                return isFbInstance;
            }
            set {
                if (isFbInstance != value) {
                    isFbInstance = value;
                }
            }
        }

        public virtual string MemberName {
            get {
                return memberName;
            }
            set {
                if (memberName != value) {
                    memberName = value;
                }
            }
        }

        public bool IsPouMember {
            get {
                return isPouMember;
            }
            set {
                if (isPouMember != value) {
                    isPouMember = value;
                }
            }
        }

        /// <summary>
        /// An empty prefix falls back to pouName on read and is stored. For example, with prefix ""
        /// and pouName "Main", the getter returns "Main" and keeps it, even if POUName changes
        /// later. A null prefix is not treated as empty and is returned as null.
        /// </summary>
        public virtual string FBInstancePrefix {
            get {
                if (fbInstancePrefix == string.Empty) {
                    fbInstancePrefix = pouName;
                }
                return fbInstancePrefix;
            }
            set {
                if (fbInstancePrefix != value) {
                    fbInstancePrefix = value;
                }
            }
        }
        public event Action<object> clickEventTrigger;

        /// <summary>
        /// Returns 0 with no subscribers, otherwise the number of delegates in the invocation list;
        /// two attached handlers give 2. Each count property below follows this pattern for its own
        /// event.
        /// </summary>
        public int clickEventTriggerCount {
            get {
                if (clickEventTrigger == null)
                    return 0;
                return clickEventTrigger.GetInvocationList().Length;
            }
        }

        public event Action<object> keydownEventTrigger;

        public int keydownEventTriggerCount {
            get {
                if (keydownEventTrigger == null)
                    return 0;
                return keydownEventTrigger.GetInvocationList().Length;
            }
        }
        /// <summary>
        /// Plain pass-through with no change check; every assignment replaces the manager,
        /// including with null.
        /// </summary>
        public UndoableActionManager UndoableActionManager {
            get {
                return undoableActionManager;
            }
            set {
                undoableActionManager = value;
            }
        }

        /// <summary>
        /// This is a delegate property, not an event, so assigning it replaces any earlier function
        /// instead of adding to it.
        /// </summary>
        public Func<string, bool> GetIsReadOnlyWithMonitorable { get; set; }

        ////////////////////////////////////////////////////////
        //
        //Ladder专用部分
        //
        ////////////////////////////////////////////////////////
        #region GraphicLangEvents
        //////////////////////////////
        //Graphic Operation Related Event





        #region OnGraphicLangTryGetVarAddressAndTypeWithSourceAndVarNameEvent
        public event TryGetVarAddressAndTypeWithSourceAndVarNameHandler OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent;
        /// <summary>
        /// Raising a C# event field directly with no subscribers throws NullReferenceException, so
        /// a count of zero tells a caller that nothing is attached to raise.
        /// </summary>
        public int TryGetVarAddressAndTypeWithSourceAndVarNameCount {
            get {
                if (OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent == null)
                    return 0;
                return OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent.GetInvocationList().Length;
            }
        }
        #endregion



        #region OnGraphicLangTryGetVarInLocalAndGlobalEvent
        /// <summary>
        /// OnCheckAddSymbolForFbInstance reads this event as a gate: with no subscriber, its
        /// lookup-and-dialog path is skipped entirely.
        /// </summary>
        public event GraphicLangTryGetVarInLocalAndGlobalHandler OnGraphicLangTryGetVarInLocalAndGlobalEvent;

        public int GraphicLangTryGetVarInLocalAndGlobalCount {
            get {
                if (OnGraphicLangTryGetVarInLocalAndGlobalEvent == null)
                    return 0;
                return OnGraphicLangTryGetVarInLocalAndGlobalEvent.GetInvocationList().Length;
            }
        }

        #endregion

        #region OnGraphicLangTryGetVarInGlobalEvent
        public event GraphicLangTryGetVarInGlobalHandler OnGraphicLangTryGetVarInGlobalEvent;

        public int GraphicLangTryGetVarInGlobalCount {
            get {
                if (OnGraphicLangTryGetVarInGlobalEvent == null)
                    return 0;
                return OnGraphicLangTryGetVarInGlobalEvent.GetInvocationList().Length;
            }
        }

        #endregion
        #region OnGraphicLangTryGetVarWithSourceEvent
        /// <summary>
        /// OnCheckAddSymbolForFbInstance uses this event's boolean result to decide whether the
        /// add-symbol dialog opens; a missing subscriber counts as not found.
        /// </summary>
        public event GraphicLangTryGetVarWithSourceHandler OnGraphicLangTryGetVarWithSourceEvent;

        public int OnGraphicLangTryGetVarWithSourceEventCount {
            get {
                if (OnGraphicLangTryGetVarWithSourceEvent == null)
                    return 0;
                return OnGraphicLangTryGetVarWithSourceEvent.GetInvocationList().Length;
            }
        }
        #endregion

        #region OnGraphicLangTryGetAxisVariableByNameEvent
      /// <summary>
      /// Declared here without being raised in this code. Like the neighbouring events, it only
      /// reports its subscriber count.
      /// </summary>
      public event GraphicLangTryGetAxisVariableByNameHandler OnGraphicLangTryGetAxisVariableByNameEvent;
      public int GraphicLangTryGetAxisVariableByNameEventCount {
         get {
            if (OnGraphicLangTryGetAxisVariableByNameEvent == null)
               return 0;
            return OnGraphicLangTryGetAxisVariableByNameEvent.GetInvocationList().Length;
         }
      }


      #endregion
      #region OnGraphicLangTryGetFbPouByNameEvent
      public event GraphicLangTryGetFbPouByNameHandler OnGraphicLangTryGetFbPouByNameEvent;

      public int GraphicLangTryGetFbPouByNameCount {
         get {
            if (OnGraphicLangTryGetFbPouByNameEvent == null)
               return 0;
            return OnGraphicLangTryGetFbPouByNameEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangTryGetFbMethodByNameEvent
      public event GraphicLangTryGetFbMethodByNameHandler OnGraphicLangTryGetFbMethodByNameEvent;

      public int GraphicLangTryGetFbMethodByNameCount {
         get {
            if (OnGraphicLangTryGetFbMethodByNameEvent == null)
               return 0;
            return OnGraphicLangTryGetFbMethodByNameEvent.GetInvocationList().Length;
         }
      }

      #endregion
      #region OnGraphicLangTryGetFunctionPouByNameEvent
      public event GraphicLangTryGetFunctionPouByNameHandler OnGraphicLangTryGetFunctionPouByNameEvent;

      public int GraphicLangTryGetFunctionPouByNameCount {
         get {
            if (OnGraphicLangTryGetFunctionPouByNameEvent == null)
               return 0;
            return OnGraphicLangTryGetFunctionPouByNameEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region OnGraphicLangAddPouEvent
      public event OnGraphicLangAddPouHandler OnGraphicLangAddPouEvent;

      public int GraphicLangAddPouEventCount {
         get {
            if (OnGraphicLangAddPouEvent == null)
               return 0;
            return OnGraphicLangAddPouEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region OnGraphicLangIsPouExistEvent
      public event GraphicLangIsPouExistHandler OnGraphicLangIsPouExistEvent;

      public int GraphicLangIsPouExistEventCount {
         get {
            if (OnGraphicLangIsPouExistEvent == null)
               return 0;
            return OnGraphicLangIsPouExistEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region use event to get method
      /// <summary>
      /// The compare-command events in this region return their answers through their handler types
      /// rather than through methods on this class; each keeps the same zero-or-invocation-list
      /// count.
      /// </summary>
      public event GraphicLangTryGetCompareCommandByNameHandler OnGraphicLangTryGetCompareCommandByNameEvent;
      public int GraphicLangTryGetCompareCommandByNameCount {
         get {
            if (OnGraphicLangTryGetCompareCommandByNameEvent == null)
               return 0;
            return OnGraphicLangTryGetCompareCommandByNameEvent.GetInvocationList().Length;
         }
      }
      public event GraphicLangTryGetCompareCommandByInstructionHandler OnGraphicLangTryGetCompareCommandByInstructionEvent;
      public int GraphicLangTryGetCompareCommandByInstructionCount {
         get {
            if (OnGraphicLangTryGetCompareCommandByInstructionEvent == null)
               return 0;
            return OnGraphicLangTryGetCompareCommandByInstructionEvent.GetInvocationList().Length;
         }
      }
      public event GraphicLangIsProgramCompareCommandHandler OnGraphicLangIsProgramCompareCommandEvent;
      public int GraphicLangIsProgramCompareCommandEventCount {
         get {
            if (OnGraphicLangIsProgramCompareCommandEvent == null)
               return 0;
            return OnGraphicLangIsProgramCompareCommandEvent.GetInvocationList().Length;
         }
      }
      public event GraphicLangIsFBCompareCommandHandler OnGraphicLangIsFBCompareCommandEvent;
      public int GraphicLangIsFBCompareCommandEventCount {
         get {
            if (OnGraphicLangIsFBCompareCommandEvent == null)
               return 0;
            return OnGraphicLangIsFBCompareCommandEvent.GetInvocationList().Length;
         }
      }
      public event GraphicLangTryGetCompareInstructionByInstructionNameHandler OnGraphicLangTryGetCompareInstructionByInstructionNameEvent;
      public int GraphicLangTryGetCompareInstructionByInstructionNameEventCount {
         get {
            if (OnGraphicLangTryGetCompareInstructionByInstructionNameEvent == null)
               return 0;
            return OnGraphicLangTryGetCompareInstructionByInstructionNameEvent.GetInvocationList().Length;
         }
      }
      /// <summary>
      /// The count is computed fresh on every read from the current invocation list, so it reflects
      /// handlers added or removed since the last read.
      /// </summary>
      public event GraphicLangGenerateContactTypeLogicOperationListHandler OnGraphicLangGenerateContactTypeLogicOperationListEvent;
      public int GraphicLangGenerateContactTypeLogicOperationListEventCount {
         get {
            if (OnGraphicLangGenerateContactTypeLogicOperationListEvent == null)
               return 0;
            return OnGraphicLangGenerateContactTypeLogicOperationListEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region OnGraphicLangIsVarInOutBaseTypeExistEvent
      public event GraphicLangIsVarInOutBaseTypeExistHandler OnGraphicLangIsVarInOutBaseTypeExistEvent;
      public int GraphicLangIsVarInOutBaseTypeExistEventCount {
         get {
            if (OnGraphicLangIsVarInOutBaseTypeExistEvent == null)
               return 0;
            return OnGraphicLangIsVarInOutBaseTypeExistEvent.GetInvocationList().Length;
         }
      }
      #endregion


      #region OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent
      /// <summary>
      /// The address lookups here and in the next region follow the same pairing; a count of zero
      /// means any lookup through them has no handler to answer.
      /// </summary>
      public event GraphicLangTryGetVarAddressInLocalAndGlobalScopeHandler OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent;
      public int GraphicLangTryGetVarAddressInLocalAndGlobalScopeEventCount {
         get {
            if (OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent == null)
               return 0;
            return OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent
      public event GraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeHandler OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent;
      public int GraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEventCount {
         get {
            if (OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent == null)
               return 0;
            return OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region OnSetEditorModeEvent
      public event SetEditorModeHandler OnSetEditorModeEvent;
      public int SetEditorModeEventCount {
         get {
            if (OnSetEditorModeEvent == null)
               return 0;
            return OnSetEditorModeEvent.GetInvocationList().Length;
         }
      }


   
      #endregion

      #region OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent
      public event GraphicLangTryGetVarInLocalAndGlobalByAddressHandler OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent;
      public int GraphicLangTryGetVarInLocalAndGlobalByAddressEventCount {
         get {
            if (OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent == null)
               return 0;
            return OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent.GetInvocationList().Length;
         }
      }
      #endregion


      #region OnGraphicLangTryGetVarConverterEvent
      /// <summary>
      /// The count property name repeats the On prefix of the event, unlike most neighbours; the
      /// value follows the same rule.
      /// </summary>
      public event GraphicLangTryGetVarConverterHandler OnGraphicLangTryGetVarConverterEvent;
      public int OnGraphicLangTryGetVarConverterEventCount {
         get {
            if (OnGraphicLangTryGetVarConverterEvent == null)
               return 0;
            return OnGraphicLangTryGetVarConverterEvent.GetInvocationList().Length;
         }
      }
   
      #endregion

      #region OnGraphicLangIsValidUserKeyinVarAddressEvent
      /// <summary>
      /// The validation events from here to the data-type check each pair with a count that is 0
      /// when unsubscribed and otherwise the number of attached delegates.
      /// </summary>
      public event GraphicLangIsValidUserKeyinVarAddressHandler OnGraphicLangIsValidUserKeyinVarAddressEvent;
      public int GraphicLangIsValidUserKeyinVarAddressEventCount {
         get {
            if (OnGraphicLangIsValidUserKeyinVarAddressEvent == null)
               return 0;
            return OnGraphicLangIsValidUserKeyinVarAddressEvent.GetInvocationList().Length;
         }
      }

      #endregion
      #region OnGraphicLangIsMonitorableAddressEvent
      public event GraphicLangIsMonitorableAddressHandler OnGraphicLangIsMonitorableAddressEvent;
      public int GraphicLangIsMonitorableAddressEventCount {
         get {
            if (OnGraphicLangIsMonitorableAddressEvent == null)
               return 0;
            return OnGraphicLangIsMonitorableAddressEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangIsValidUserKeyinVarAddressInTagEvent
      public event GraphicLangIsValidUserKeyinVarAddressInTagHandler OnGraphicLangIsValidUserKeyinVarAddressInTagEvent;
      public int GraphicLangIsValidUserKeyinVarAddressInTagEventCount {
         get {
            if (OnGraphicLangIsValidUserKeyinVarAddressInTagEvent == null)
               return 0;
            return OnGraphicLangIsValidUserKeyinVarAddressInTagEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangCanAddressBeForceOnAndOffEvent
      public event GraphicLangCanAddressBeForceOnAndOffHandler OnGraphicLangCanAddressBeForceOnAndOffEvent;
      public int GraphicLangCanAddressBeForceOnAndOffEventCount {
         get {
            if (OnGraphicLangCanAddressBeForceOnAndOffEvent == null)
               return 0;
            return OnGraphicLangCanAddressBeForceOnAndOffEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangCanAddressBeTriggerEvent
      public event GraphicLangCanAddressBeTriggerHandler OnGraphicLangCanAddressBeTriggerEvent;
      public int GraphicLangCanAddressBeTriggerEventCount {
         get {
            if (OnGraphicLangCanAddressBeTriggerEvent == null)
               return 0;
            return OnGraphicLangCanAddressBeTriggerEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangIsValidDataTypeAddressEvent
      public event GraphicLangIsValidDataTypeAddressHandler OnGraphicLangIsValidDataTypeAddressEvent;
      public int OnGraphicLangIsValidDataTypeAddressEventCount {
         get {
            // Uses ?. and ?? instead of an if; it returns the same result as the null-check form
            // used elsewhere, 0 with no subscribers.
            return OnGraphicLangIsValidDataTypeAddressEvent?.GetInvocationList().Length ?? 0;
         }
      }
   
      #endregion
      #region OnGraphicLangTryGetCommentByAddressEvent
      /// <summary>
      /// The comment events, get, set and availability, are independent fields; subscribing to one
      /// does not change the counts of the others.
      /// </summary>
      public event GraphicLangTryGetCommentByAddressHandler OnGraphicLangTryGetCommentByAddressEvent;
      public int GraphicLangTryGetCommentByAddressEventCount {
         get {
            if (OnGraphicLangTryGetCommentByAddressEvent == null)
               return 0;
            return OnGraphicLangTryGetCommentByAddressEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangTrySetCommentEvent
      public event GraphicLangTrySetCommentHandler OnGraphicLangTrySetCommentEvent;
      public int GraphicLangTrySetCommentEventCount {
         get {
            if (OnGraphicLangTrySetCommentEvent == null)
               return 0;
            return OnGraphicLangTrySetCommentEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangIsCommentAvailableEvent
      public event GraphicLangIsCommentAvailableHandler OnGraphicLangIsCommentAvailableEvent;
      public int GraphicLangIsCommentAvailableEventCount {
         get {
            if (OnGraphicLangIsCommentAvailableEvent == null)
               return 0;
            return OnGraphicLangIsCommentAvailableEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region OnGraphicLangGetEnumDefinedEvent
      /// <summary>
      /// The enum events in this group each keep their own subscriber count; no code here links
      /// them to the lookup events above.
      /// </summary>
      public event GraphicLangGetEnumDefinedHandler OnGraphicLangGetEnumDefinedEvent;
      public int GraphicLangGetEnumDefinedEventCount {
         get {
            if (OnGraphicLangGetEnumDefinedEvent == null)
               return 0;
            return OnGraphicLangGetEnumDefinedEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangGetEnumValueEvent
      public event GraphicLangGetEnumValueHandler OnGraphicLangGetEnumValueEvent;
      public int GraphicLangGetEnumValueEventCount {
         get {
            if (OnGraphicLangGetEnumValueEvent == null)
               return 0;
            return OnGraphicLangGetEnumValueEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnGraphicLangIsEnumDefinedEvent
      public event GraphicLangIsEnumDefinedHandler OnGraphicLangIsEnumDefinedEvent;
      public int GraphicLangIsEnumDefinedEventCount {
         get {
            if (OnGraphicLangIsEnumDefinedEvent == null)
               return 0;
            return OnGraphicLangIsEnumDefinedEvent.GetInvocationList().Length;
         }
      }
      #endregion






      #region OnGraphicLangShowMarkDownHelpEvent
      /// <summary>
      /// A plain Action&lt;string&gt; event, so its handlers return nothing and its count has the
      /// same meaning as the others.
      /// </summary>
      public event Action<string> OnGraphicLangShowMarkDownHelpEvent;
      public int GraphicLangShowMarkDownHelpEventCount {
         get {
            if (OnGraphicLangShowMarkDownHelpEvent == null)
               return 0;
            return OnGraphicLangShowMarkDownHelpEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #region OnIsFirstViewLoadedEvent
      public event IsFirstViewLoadedHandler OnIsFirstViewLoadedEvent;
      public int IsFirstViewLoadedEventCount {
         get {
            if (OnIsFirstViewLoadedEvent == null)
               return 0;
            return OnIsFirstViewLoadedEvent.GetInvocationList().Length;
         }
      }
      #endregion
      #endregion


      #region GoToGlobalVariableTableEvent
      /// <summary>
      /// The navigation events pass a worksheet or POU together with a string; each count reports
      /// its own subscribers in the same way.
      /// </summary>
      public event Action<GlobalVarWorkSheet, string> GoToGlobalVariableTableEvent;
      public int GoToGlobalVariableTableEventCount {
         get {
            if (GoToGlobalVariableTableEvent == null)
               return 0;
            return GoToGlobalVariableTableEvent.GetInvocationList().Length;
         }
      }
      #endregion

      #region GoToLocalVariableTableEvent
      public event Action<POU, string> GoToLocalVariableTableEvent;
      public int GoToLocalVariableTableEventCount {
         get {
            if (GoToLocalVariableTableEvent == null)
               return 0;
            return GoToLocalVariableTableEvent.GetInvocationList().Length;
         }
      }
      #endregion


      #region IsExpandedChangedEvent
      /// <summary>
      /// Unlike the events above, this event has no count property.
      /// </summary>
      public event Action<bool> IsExpandedChangedEvent;
      #endregion

      public bool IsRunGotoposition {
         get;
         set;
      }

      /// <summary>
      /// The getter creates an empty ProgramLocation on demand, so it never returns null; after
      /// setting null, the next read yields a new empty location.
      /// </summary>
      public ProgramLocation ErrPosition {
         get {
            if (errPosition == null)
               errPosition = new ProgramLocation();
            return errPosition;
         }
         set {
            if (this.errPosition != value) {
               // errPosition is set to null and then immediately to the new value; other code only
               // sees the final assignment.
               this.errPosition = null;
               this.errPosition = value;
            }
         }
      }

      /// <summary>
      /// Auto-property with no side effects; nothing in this code reads it.
      /// </summary>
      public bool IsLibraryMode {
         get;
         set;
      }

      #region 变量

      /// <summary>
      /// Returns null when Project is null, because the ?. operator stops the access at a missing
      /// project.
      /// </summary>
      public VarSubCmtManager VarSubCmtManager { get { return this.Project?.VarSubCmtManager; } }

      #endregion
   }
}
