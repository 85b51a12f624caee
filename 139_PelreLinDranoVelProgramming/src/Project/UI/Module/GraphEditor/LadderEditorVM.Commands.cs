using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The editor view model's commands as the ladder view model and the editor view call them: each works on
    /// the ladder canvas view model behind LadderCanvasView (or on the function models built in the constructor).
    /// </summary>
    public partial class LadderEditorVM
    {
        LadderCanvasVM CanvasVM => (LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;

        public bool IsTransition { get; set; }
        public bool IsAction { get; set; }
        public string TransitionName { get; set; }
        public bool EditFuncVisible { get; set; } = true;
        public bool IsDecimalPlaceEditorFocused { get; set; }
        public bool IsZoomEditorFocused { get; set; }
        public object FocusView { get; set; }
        public PouType POUType { get; set; }
        public int DecimalPlace { get; set; }
        public bool IsProgrammingOverwrite { get; set; }
        public Guid GlobalId { get; set; }
        public string PouName { get; set; }
        public string MemberName { get; set; }
        public bool IsFbInstance { get; set; }
        public ILdEditorOption Option { get; set; }

        public event UpdateToolButtonsEnableStateHandler OnUpdateToolButtonsEnableStateEvent;
        public int UpdateToolButtonsEnableStateEventCount => OnUpdateToolButtonsEnableStateEvent?.GetInvocationList().Length ?? 0;
        public event InsertLogicCommandHandler OnInsertLogicCommandEvent;
        public int OnInsertLogicCommandEventCount => OnInsertLogicCommandEvent?.GetInvocationList().Length ?? 0;
        public event GraphicLangTryGetCompareCommandByInstructionHandler OnGraphicLangTryGetCompareCommandByInstructionEvent;
        public int OnGraphicLangTryGetCompareCommandByInstructionEventCount => OnGraphicLangTryGetCompareCommandByInstructionEvent?.GetInvocationList().Length ?? 0;

        public void Initialization(Guid globalId, string pouName, string memberName, PouType pouType, bool isFbInstance, ILdEditorOption option)
        {
            POUType = pouType;
            IsFunctionBlock = pouType == PouType.FUNCTION_BLOCK;
            GlobalId = globalId;
            PouName = pouName;
            MemberName = memberName;
            IsFbInstance = isFbInstance;
            Option = option;
        }

        public bool OnIsToolExisted(LDToolPattern tool) => CanvasVM?.OnIsToolExisted(tool) ?? false;
        public bool IsNetworkExist() => CanvasVM?.IsNetworkExist() ?? false;
        public bool IsShowBookmarks() => CanvasVM?.IsShowBookmarks() ?? false;
        public bool IsShowActiveInlineEditor() => CanvasVM?.IsShowActiveInlineEditor() ?? false;
        public int CurrentNetworkIndex() => CanvasVM?.CurrentNetworkIndex() ?? 0;
        public HIT_TYPE GetCurrentHitType() => CanvasVM?.GetCurrentHitType() ?? HIT_TYPE.HT_NONE;
        public bool IsOutLinkBlock(OBJECT_TYPE type) => CanvasVM?.IsOutLinkBlock(type) ?? false;
        public bool IsProgrammingOverwriteMode() => IsProgrammingOverwrite;
        public void OnToggleProgrammingEditMode() => IsProgrammingOverwrite = !IsProgrammingOverwrite;
        /// <summary>The inline ST editor types over (or inserts) as the programming mode says.</summary>
        public void UpdateInlineStOverstrikeMode()
        {
            if (CanvasVM?.InlineSTView is PelreLin.DranoVel.Programming.TextEditor.View.STView view)
                view.OverstrikeMode = IsProgrammingOverwrite;
        }
        public void OnFocus() => CanvasVM?.OnFocus();
        public bool OnIsTransitionHandler() => IsTransition;
        public bool OnFbCanInvokeFbHandler() => true;

        public void OnClearAllBookmark() => CanvasVM?.OnClearAllBookmark();
        public bool OnToggleBookmark() => CanvasVM?.OnToggleBookmark() ?? false;
        public bool OnToggleBookmark(long networkID) => CanvasVM?.OnToggleBookmark(networkID) ?? false;
        public void OnShowHideBookmarks() => CanvasVM?.OnShowHideBookmarks();
        public void OnEnableBookmark() => CanvasVM?.OnEnableBookmark();
        public void OnDisableBookmark(long networkID = 0) => CanvasVM?.OnDisableBookmark(networkID);
        public bool OnMoveToBookmark(int networkNumber) => CanvasVM?.OnMoveToBookmark(networkNumber) ?? false;

        public bool FindNext(IFindReplaceInfo info) => CanvasVM?.FindNext(info) ?? false;
        public bool Replace(IFindReplaceInfo info) => CanvasVM?.Replace(info) ?? false;
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info) => CanvasVM?.ReplaceAll(info);
        public ICommandHandler GetCommandHandler(CommandViewModel command) => CanvasVM?.GetCommandHandler(command);

        public bool OnExecuteLadderDirectionKey(KeyEventArgs e) => CanvasVM?.OnExecuteLadderDirectionKey(e) ?? false;
        public void UpdateOnlineStatus(ProgrammingDef.ONLINE_MODE mode, bool isViewLoaded = false)
        {
            OnlineMode = mode;
            CanvasVM?.UpdateOnlineStatus(mode, isViewLoaded);
            OnUpdateToolButtonsEnableStateEvent?.Invoke();
        }

        public bool OnInsertBlock(BlockInfo info, HIT_TYPE hitType, INSTRUCTION_TYPE type, long targetBlockID = 0)
            => CanvasVM?.InsertBlock(info, hitType, type, targetBlockID) ?? false;
        public void OnInsertAPIBlock(ProgrammingApi api, HIT_TYPE hitType, long targetBlockID = 0) => CanvasVM?.InsertAPIBlock(api);
        public bool OnInsertBlock(ProgrammingApi api) => CanvasVM?.InsertAPIBlock(api) ?? false;
        public bool OnInsertInlineBlock(BlockInfo info, HIT_TYPE hitType) => CanvasVM?.InsertInlineBlock(info, hitType) ?? false;
        public void OnUpdateBlock(long networkID, long blockID, ProgrammingApi api) => CanvasVM?.OnUpdateBlock(networkID, blockID, api);
        public void OnUpdateBlock(long networkID, long blockID, PelreLin.DranoVel.Programming.Project.Type.POU pou, BlockInfo blkInfo, bool isSetValue = true, bool isCalcuateCanvas = true) => CanvasVM?.OnUpdateBlock(networkID, blockID, pou, blkInfo, isSetValue, isCalcuateCanvas);

        public void ShowAllowedDraggingArrow(OBJECT_TYPE commandType, INSERT_DIRECTION direction = 0)
            => (LadderCanvasView as LadderCanvasView)?.ShowAllowedDraggingArrow(commandType, direction);
        public void HideAllDraggingArrow(bool isLeaveDragging = false)
            => (LadderCanvasView as LadderCanvasView)?.HideAllDraggingArrow(isLeaveDragging);

        public bool PrintDocument(object sender)
        {
            LdGraphicFunction.OnPrint();
            return true;
        }

        public void InitialPrintingDiagramControl() => LdGraphicFunction.InitialPrintingDiagramControl();
            /// <summary>
        /// Inserts the keyed-in instruction (InstructionPattern's names: contacts, coils, triggers, jump) with
        /// its operand at the hit position. False when the canvas is missing, the instruction is not one of these
        /// or the canvas refuses the element (a coil where only a contact may stand).
        /// </summary>
        public bool OnInsertCommand(string instruction, HIT_TYPE hitType, string operand, long targetBlockID = 0)
        {
            var vm = CanvasVM;
            if (vm == null || instruction == null) return false;
            string v = operand ?? "";
            string i = instruction.ToUpperInvariant();
            bool Is(params string[] names) => Array.IndexOf(names, i) >= 0;
            if (Is(InstructionPattern.CONTACT_OPEN, InstructionPattern.CONTACT_OPEN_ALIAS1, InstructionPattern.CONTACT_OPEN_ALIAS2)) vm.OnContactA(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.CONTACT_CLOSE, InstructionPattern.CONTACT_CLOSE_ALIAS1, InstructionPattern.CONTACT_CLOSE_ALIAS2)) vm.OnContactB(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.CONTACT_ASCEND, InstructionPattern.CONTACT_ASCEND_ALIAS1, InstructionPattern.CONTACT_ASCEND_ALIAS2, InstructionPattern.CONTACT_ASCEND_ALIAS3, InstructionPattern.CONTACT_ASCEND_ALIAS4)) vm.OnContactP(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.CONTACT_DESCEND, InstructionPattern.CONTACT_DESCEND_ALIAS1, InstructionPattern.CONTACT_DESCEND_ALIAS2, InstructionPattern.CONTACT_DESCEND_ALIAS3, InstructionPattern.CONTACT_DESCEND_ALIAS4, InstructionPattern.CONTACT_DESCEND_ALIAS5)) vm.OnContactN(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.CONTACT_ASCEND_NOT, InstructionPattern.CONTACT_ASCEND_NOT_ALIAS2)) vm.OnContactInverseP(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.CONTACT_DESCEND_NOT, InstructionPattern.CONTACT_DESCEND_NOT_ALIAS2)) vm.OnContactInverseN(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.COIL_OUT, InstructionPattern.COIL_OUT_ABBR)) return vm.OnCoil(v, hitType, false, targetBlockID);
            else if (Is(InstructionPattern.COIL_SET, InstructionPattern.COIL_SET_ABBR)) return vm.OnCoilSet(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.COIL_RST, InstructionPattern.COIL_RST_ABBR)) return vm.OnCoilReset(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.TRIGGER_ASCEND)) vm.OnTriggerR(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.TRIGGER_DESCEND)) vm.OnTriggerF(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.TRIGGER_NOT)) vm.OnTriggerNot(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.FB_TRIGGER_ASCEND)) vm.OnTriggerFbR(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.FB_TRIGGER_DESCEND)) vm.OnTriggerFbF(v, hitType, targetBlockID);
            else if (Is(InstructionPattern.JUMP)) return vm.OnJump(v, hitType, targetBlockID);
            else return false;
            return true;
        }

        /// <summary>In overwrite mode the instruction replaces the element at the active position.</summary>
        public bool OnOverwriteCommand(string instruction, string operand) => OnInsertCommand(instruction, GetCurrentHitType(), operand);
        public bool OnOverwriteBlock(BlockInfo info, INSTRUCTION_TYPE type) => OnInsertBlock(info, GetCurrentHitType(), type);
        public void HideIntellisensePopup(System.Windows.Controls.Control control) => (LadderCanvasView as LadderCanvasView)?.HideIntellisensePopup(control);
        public void ShowIntellisensePopup(Rect edtArea, System.Windows.Controls.Control control) => (LadderCanvasView as LadderCanvasView)?.ShowIntellisensePopup(edtArea, control);

        public void EnableStopContinueRunStatus(bool enable) => LdDebugFunction.Debug_StopContinueRunEnabled = enable;

        /// <summary>Where a tool dragged from the toolbar (named by its tooltip) is inserted: the direction its function model holds.</summary>
        public INSERT_DIRECTION GetInsertDirection(string toolName)
        {
            if (toolName == LdContactFunction.TootipContact?.ToString()) return LdContactFunction.GetInsertDirection();
            if (toolName == LdBlockFunction.TootipInsertBlock?.ToString()) return LdBlockFunction.GetInsertDirection();
            return INSERT_DIRECTION.UNKNOWN;
        }

        /// <summary>The object type whose allowed drop positions are shown while the tool is dragged.</summary>
        public OBJECT_TYPE GetDraggingCommandType(string toolName)
        {
            if (toolName == LdContactFunction.TootipContact?.ToString()) return OBJECT_TYPE.OBJECT_CONTACT;
            if (toolName == LdBlockFunction.TootipInsertBlock?.ToString()) return OBJECT_TYPE.OBJECT_API_BLOCK;
            return OBJECT_TYPE.OBJECT_NULL;
        }

        static bool Matches(KeyGesture g, KeyEventArgs e) => g != null && g.Matches(null, e);

        /// <summary>The editor-wide shortcuts (networks, comments, symbol mode, labels, debugging).</summary>
        public bool IsCommonHotKey(KeyEventArgs e)
            => Matches(LadderEditorKeyGesture.AddNetworkUnder, e) || Matches(LadderEditorKeyGesture.AddNetworkAbove, e)
               || Matches(LadderEditorKeyGesture.ShowHideAllNWComment, e) || Matches(LadderEditorKeyGesture.ShowHideDeviceComment, e)
               || Matches(LadderEditorKeyGesture.SymbolAddressOption, e) || Matches(LadderEditorKeyGesture.ToggleSelectedNetworks, e)
               || Matches(LadderEditorKeyGesture.ToggleAllNetworks, e) || Matches(LadderEditorKeyGesture.AddLabel, e)
               || Matches(LadderEditorKeyGesture.StartDebug, e) || Matches(LadderEditorKeyGesture.SetBreakpoint, e)
               || Matches(LadderEditorKeyGesture.ClearBreakpoint, e);

        /// <summary>The shortcuts of the ladder tool buttons (contact, jump, vertical line, trigger, compare, block).</summary>
        public bool IsLadderToolButtonKey(KeyEventArgs e)
            => Matches(LadderEditorKeyGesture.ContactOption, e) || Matches(LadderEditorKeyGesture.JumpOption, e)
               || Matches(LadderEditorKeyGesture.VerticalLineOption, e) || Matches(LadderEditorKeyGesture.TriggerOption, e)
               || Matches(LadderEditorKeyGesture.CompareOption, e) || Matches(LadderEditorKeyGesture.InsertBlockOption, e);

        /// <summary>Runs the tool button whose shortcut was pressed; true when one ran.</summary>
        public bool OnExecuteLadderToolButtonKey(KeyEventArgs e)
        {
            if (Matches(LadderEditorKeyGesture.ContactOption, e)) LdContactFunction.OnContactOption();
            else if (Matches(LadderEditorKeyGesture.JumpOption, e)) LdJumpFunction.OnJumpOption();
            else if (Matches(LadderEditorKeyGesture.VerticalLineOption, e)) LdVerticalLineFunction.OnVerticalLineOption();
            else if (Matches(LadderEditorKeyGesture.TriggerOption, e)) LdTriggerFunction.OnTriggerOption();
            else if (Matches(LadderEditorKeyGesture.CompareOption, e)) LdCommandFunction.OnCompareOption();
            else if (Matches(LadderEditorKeyGesture.InsertBlockOption, e)) LdBlockFunction.OnToolbarBlockOption();
            else return false;
            e.Handled = true;
            return true;
        }

        /// <summary>A transition's ladder starts with its output (the transition coil) in place.</summary>
        public void TryInitializeTransition()
        {
            if (IsTransition) CanvasVM?.InitTransitionOutput();
        }

        /// <summary>Adds the transition output coil named after the transition.</summary>
        public void AddTransitionOutput(string name)
        {
            TransitionName = name;
            CanvasVM?.OnTransitionOutput(name);
        }

        /// <summary>The tool buttons a transition hides (coil, jump, block, ...) follow IsTransition when the view refreshes them.</summary>
        public void TransitionToolBarSetting() => OnUpdateToolButtonsEnableStateEvent?.Invoke();
    }
}
