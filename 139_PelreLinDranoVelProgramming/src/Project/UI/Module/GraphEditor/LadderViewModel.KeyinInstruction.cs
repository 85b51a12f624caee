/*
 * Implements typed ("key-in") instruction entry for the ladder editor. KeyinInstruction gets a
 * dialog filled with the selected block's instruction text, connects the dialog view model's
 * wizard, cancel and add events back to this class, and shows it. CancelKeyinInstruction detaches
 * those handlers, disposes the view model and hides the window. OnAddInstructionHandler parses a
 * complete instruction string without the dialog, may paste a referenced function-block POU into
 * the device, and then adds the instruction. FindInstructionHandler opens the instruction wizard
 * with the parsed tokens. The shared state is immediateHitType and the KeyinInstructionDialog
 * window.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static PelreLin.DranoVel.Programming.Library.Function.LibraryFunction;
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;
using DataFormats = System.Windows.DataFormats;
using DataTemplate = System.Windows.DataTemplate;
using DragEventArgs = System.Windows.DragEventArgs;
using Image = System.Windows.Controls.Image;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using TextBlock = System.Windows.Controls.TextBlock;
using UIElement = System.Windows.UIElement;
using ONLINE_MODE = PelreLin.DranoVel.Programming.Model.ProgrammingDef.ONLINE_MODE;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
        #region IShowToolBox 成員

        #region 指令精靈

        #region 鍵入指令

        #region CancelKeyinInstruction

        /// <summary>
        /// Tears down one use of the key-in dialog. sender is expected to be the dialog's
        /// KeyinInstructionViewModel, because its members are used directly after the cast. The
        /// window is only hidden at the end, not closed.
        /// </summary>
        public void CancelKeyinInstruction(DXWindow d, object sender)
        {
            KeyinInstructionViewModel vm = sender as KeyinInstructionViewModel;
            // The IntelliSense popup is hidden first, while the dialog content it is attached to
            // is still intact.
            OnHideKeyinIntelliSensePopup(this.intelliSenseKeyinWindow, d.Content as UIElement);
            // Clearing LibraryFunction and EditRules drops the view model's references to this
            // editor's library and rules before it is disposed.
            vm.LibraryFunction = null;
            vm.EditRules = null;
            // Each handler subscribed for this editor is removed before disposal. Removing a
            // method-group delegate that is not subscribed leaves a C# event unchanged, so these
            // lines are harmless after a partial setup.
            vm.OnGraphicLangTryGetFbPouByNameEvent -= OnGraphicLangTryGetFbPouByNameHandler;
            vm.OnGraphicLangTryGetFunctionPouByNameEvent -= OnGraphicLangTryGetFunctionPouByNameHandler;
            vm.OnGraphicLangTryGetCompareCommandByInstructionEvent -= new GraphicLangTryGetCompareCommandByInstructionHandler(OnGraphicLangTryGetCompareCommandByInstructionHandler);
            vm.OnGraphicLangTryGetCompareCommandByNameEvent -= new GraphicLangTryGetCompareCommandByNameHandler(OnGraphicLangTryGetCompareCommandByNameHandler);
            vm.OnTryGetCompareInstructionByInstructionNameEvent -= new GraphicLangTryGetCompareInstructionByInstructionNameHandler(OnTryGetCompareInstructionByInstructionNameHandler);
            vm.OnIsValidObjectNameEvent -= new IsValidObjectNameHandler(OnIsValidObjectNameHandler);
            vm.OnGetOnlineModeEvent -= new GetOnlineModeHandler(OnGetOnlineModeHandler);
            vm.OnTryGetVarInLocalAndGlobalEvent -= new TryGetVarInLocalAndGlobalHandler(OnTryGetVarInLocalAndGlobalHandler);
            vm.OnGraphicLangIsValidUserKeyinVarAddressEvent -= OnGraphicLangIsValidUserKeyinVarAddressHandler;
            vm.OnGetPOUtypeEvent -= OnGetPOUTypeHandler;
            // This handler belongs to the Option object, not to this class, so the same Option
            // instance must be used here.
            vm.OnIsToolExistedEvent -= this.Option.OnIsToolExisted;
            vm.OnSetDialogTopmostEvent -= OnSetDialogTopmostHandler;
            // Dispose runs only after every event link back to this editor has been cut.
            vm.Dispose();

            // The same monitorable-address handler is removed from four sources: the two
            // singletons and the InstructionUtility and InstructionUIUtility members. Each removal
            // is guarded so it runs only when that source still reports at least one subscriber.
            if (InstructionUtil.Instance().IsMonitorableAddressEventCount > 0)
            {
                InstructionUtil.Instance().OnIsMonitorableAddressEvent -= new IsMonitorableAddressHandler(OnGraphicLangIsMonitorableAddressHandler);
            }
            if (InstructionUIUtil.Instance().IsMonitorableAddressEventCount > 0)
            {
                InstructionUIUtil.Instance().OnIsMonitorableAddressEvent -= new IsMonitorableAddressHandler(OnGraphicLangIsMonitorableAddressHandler);
            }

            if (InstructionUtility.IsMonitorableAddressEventCount > 0)
            {
                InstructionUtility.OnIsMonitorableAddressEvent -= new IsMonitorableAddressHandler(OnGraphicLangIsMonitorableAddressHandler);
            }
            if (InstructionUIUtility.IsMonitorableAddressEventCount > 0)
            {
                InstructionUIUtility.OnIsMonitorableAddressEvent -= new IsMonitorableAddressHandler(OnGraphicLangIsMonitorableAddressHandler);
            }


            // The IntelliSense key-in events are unbound from both the key-in view and the
            // IntelliSense box, because both were bound to this editor.
            UnBindingIntelliSenseKeyinEvent(this.KeyinInstructionView);
            this.UnBindingIntelliSenseKeyinEvent(this.intelliSenseKeyinBox);
            (d as Window)?.Hide();
        }
        #endregion

        #region KeyinInstruction

        /// <summary>
        /// Entry point when the user starts typing on a ladder object. It does nothing in force,
        /// modify or single-monitor online modes, or when the canvas is read-only.
        /// </summary>
        public void KeyinInstruction(
            long objID,
            HIT_TYPE hitType,
            KeyEventArgs e)
        {
            // This is stored in a field, not captured as a local, because the lambdas below are
            // attached only once per view model. They read this.immediateHitType, so a reused
            // dialog acts on the latest key-in's hit type and not the first one.
            this.immediateHitType = hitType;

            string showNetworkData = String.Empty;

            // Each step of this cast chain is null-tolerant. If any link is missing, vm is null,
            // isReadOnlyMode stays false, and showNetworkData becomes null.
            var ladderEditView = this.LadderEditorView as LadderEditorView;
            var ladderEditVm = ladderEditView?.DataContext as LadderEditorVM;
            var ladderCanvasView = ladderEditVm?.LadderCanvasView as LadderCanvasView;
            var vm = ladderCanvasView?.DataContext as LadderCanvasVM;
            var isReadOnlyMode = false;

            // Comparing with true turns a null result (no canvas view model) into false.
            isReadOnlyMode = vm?.IsReadOnlyMode() == true;
            if (this.OnlineMode == ONLINE_MODE.FORCE_MODE
                || this.OnlineMode == ONLINE_MODE.MODIFY_MODE
                || this.OnlineMode == ONLINE_MODE.SINGLE_MONITOR_MODE
                || isReadOnlyMode)
            {
                return;
            }

            // An open online boolean editor is closed so that it does not sit under the key-in
            // dialog.
            if (vm?.IsShowActiveOnlineBooleanEditor() == true)
            {
                vm?.HideActiveOnlineEditors();
            }

            string[] keys = null;
            // Only API objects supply IL-code parameter keys. For every other object type, keys
            // stays null.
            if (Model.Utilities.GetObjectType(hitType) == OBJECT_TYPE.API)
            {
                keys = this.GetAPIIlcodeParameters(objID, hitType);
            }
            // The dialog is filled with the current instruction text of the block with this ID.
            // For example, typing on an existing block lets the user edit its text instead of
            // starting empty.
            showNetworkData = vm?.GetNetworkBlockInstruction(objID, keys);

            DXWindow window = this.GetKeyinInstructionDialog(e, showNetworkData);

            var view = window?.Content as KeyinInstructionView;
            var vm2 = view?.DataContext as KeyinInstructionViewModel;

            // Closing (not Closed) is routed to KeyinInstructionDialog_Closed, so the dialog is
            // disposed when the user dismisses it with the window frame.
            this.KeyinInstructionDialog.Closing += KeyinInstructionDialog_Closed;
            this.BindingKeyinInstruction(vm2);
            // The subscriber counts are checked so that each lambda is attached only once to a
            // view-model instance that may be reused across key-ins.
            if (vm2 != null && vm2.ShowInstructionWizardEventCount == 0)
            {
                vm2.ShowInstructionWizardEvent += (sender, instruction, type, parseString) => this.ShowInstructionEditor(this.KeyinInstructionDialog, sender, this.immediateHitType, instruction, type, parseString);
            }
            if (vm2 != null && vm2.CancelCount == 0)
            {
                // Cancel first detaches and hides through CancelKeyinInstruction, then disposes
                // the dialog, in that order.
                vm2.Cancel += (sender) =>
                {
                    this.CancelKeyinInstruction(this.KeyinInstructionDialog, sender);
                    DisposeKeyinInstructionDialog();
                };
            }
            if (vm2 != null && vm2.AddInstructionCount == 0)
            {
                // Add inserts the instruction with the dialog's parsed data and the stored hit
                // type, then disposes the dialog.
                vm2.AddInstruction += (sender, instruction, type, blockInfo, isOrBlock, parseString, instanceName, codeLanguage) =>
                {
                    this.AddKeyinInstruction(this.KeyinInstructionDialog, sender, this.immediateHitType, instruction, type, blockInfo, isOrBlock, parseString, instanceName, codeLanguage);
                    DisposeKeyinInstructionDialog();
                };
            }

            if (this.KeyinInstructionDialog != null)
            {
                this.KeyinInstructionDialog.ShowIcon = false;
            }

            // Topmost is set only when the dialog is not currently hidden. A hidden dialog is made
            // non-topmost so that it does not stay above other windows.
            if (this.KeyinInstructionDialog?.Visibility == Visibility.Hidden)
            {
                if (this.KeyinInstructionDialog != null) 
                    this.KeyinInstructionDialog.Topmost = false;
            }
            else
            {
                if (this.KeyinInstructionDialog != null) this.KeyinInstructionDialog.Topmost = true;
            }

            // Focusing is queued on the dispatcher instead of done now. It runs once the window
            // below is shown and pumping messages, including inside ShowDialog's nested loop.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new Action(() =>
            {
                view?.FocusEditor();
            }));

            // An already-loaded dialog is shown modelessly again. A new one is shown with
            // ShowDialog, which blocks this method until the dialog closes.
            if (this.KeyinInstructionDialog.IsLoaded)
            {
                this.KeyinInstructionDialog?.Show();
            }
            else
            {
                this.KeyinInstructionDialog?.ShowDialog();
            }
        }

        /// <summary>
        /// The CancelEventArgs are not changed, so the close goes ahead after the dialog is
        /// disposed.
        /// </summary>
        private void KeyinInstructionDialog_Closed(object sender, CancelEventArgs e)
        {
            DisposeKeyinInstructionDialog();
        }


        #endregion

        #region ShowInstructionEditor

        /// <summary>
        /// Opens the instruction wizard for a typed box instruction. While the device is online,
        /// only a localized warning is shown and nothing else happens.
        /// </summary>
        public void ShowInstructionEditor(DXWindow d, object sender, HIT_TYPE currentHitType, string instruction, INSTRUCTION_TYPE type, string[] parseString)
        {
            if (this.DeviceInfoObject != null && this.DeviceInfoObject.IsOnline)
            {
                ILanguageManager manager = UIFrameworkManager.LanguageManager;
                MessageBoxService.Show(manager.GetString("PRG_W_Online_Cannot_Invoke_InstructionWizard"), manager.GetString("BOP_Warning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            switch (type)
            {
                // Only these four box types open the wizard. Every other instruction type is
                // ignored here.
                case INSTRUCTION_TYPE.INS_INC_BOX:
                case INSTRUCTION_TYPE.INS_DEC_BOX:
                case INSTRUCTION_TYPE.INS_C_BOX:
                case INSTRUCTION_TYPE.INS_BOX:
                    // NormalizeRegisters takes the token array by ref, so it may replace the array
                    // passed on to the wizard.
                    this.NormalizeRegisters(ref parseString);
                    // The key-in dialog stops being topmost so that the wizard window can appear
                    // above it.
                    if (this.KeyinInstructionDialog != null) 
                        this.KeyinInstructionDialog.Topmost = false;
                    this.FindInstructionHandler(currentHitType, instruction, type, parseString);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region CancelKeyinInstruction

        /// <summary>
        /// When isHandle is true and no dialog exists, the method returns without fetching one.
        /// Otherwise the dialog is obtained with an empty key event and empty text, and it is
        /// cancelled through its own view model.
        /// </summary>
        public void CancelKeyinInstruction(bool isHandle)
        {
            if(isHandle && this.KeyinInstructionDialog == null) 
            { 
                return;
            }

            DXWindow window = this.GetKeyinInstructionDialog(null,"");

            KeyinInstructionViewModel vm = (window?.Content as KeyinInstructionView)?.DataContext as KeyinInstructionViewModel;
            CancelKeyinInstruction(window, vm);
        }

        #endregion

        #region AddKeyinInstruction

        /// <summary>
        /// Convenience overload for callers that have only the parsed instruction. It supplies the
        /// current dialog and the stored immediateHitType.
        /// </summary>
        public void AddKeyinInstruction(object sender, string instruction, INSTRUCTION_TYPE type = INSTRUCTION_TYPE.UNKNOWN, BlockInfo blockInfo = null, bool isOrBlock = false, string[] parseString = null, string instanceName = "", ProgrammingLanguage codeLanguage = ProgrammingLanguage.LD)
        {
            this.AddKeyinInstruction(this.KeyinInstructionDialog, sender, this.immediateHitType, instruction, type, blockInfo, isOrBlock, parseString, instanceName, codeLanguage);
        }

        /// <summary>
        /// Adds an instruction from a complete text line without user interaction in the dialog. It
        /// returns true only if the final add succeeds.
        /// </summary>
        public bool OnAddInstructionHandler(string output)
        {
            bool isSuccess = false;
            
            ((Window)this.KeyinInstructionDialog)?.Hide();

            // These two handlers are subscribed only for the length of this call. Assigning null
            // at the end removes every subscriber of the two events, not only these.
            this.GraphicLangTryGetFbPouByNameEvent += OnGraphicLangTryGetFbPouByNameHandler;

            this.GraphicLangTryGetCompareCommandByInstructionEvent += OnGraphicLangTryGetCompareCommandByInstructionHandler;

            // Tokens are split on single spaces. For example, "MOV D0 D1" becomes three tokens,
            // and parseString gets four slots, the last one left null.
            string[] stringArray = output.Split(' ');
            string[] parseString = new string[stringArray.Length + 1];
            stringArray.CopyTo(parseString, 0);
            if (stringArray.Length > 0)
            {
                string instruction = String.Empty;
                INSTRUCTION_TYPE instructionType = 0;
                PelreLin.DranoVel.Programming.Model.BlockInfo blockInfo;
                bool isOrBlock = false;
                string instanceName = String.Empty;
                ProgrammingLanguage codeLanguage = ProgrammingLanguage.LD;
                
                // ParseInstruction fills the instruction name, type, block info, OR-block flag,
                // instance name and language through its ref and out parameters. It uses the
                // lookup handlers passed in to resolve POUs and compare commands.
                this.KeyinInstructionViewModel.ParseInstruction(
                                                                ref instruction,
                                                                ref instructionType,
                                                                out blockInfo,
                                                                ref isOrBlock,
                                                                ref instanceName,
                                                                ref parseString,
                                                                ref codeLanguage,
                                                                OnGraphicLangTryGetFbPouByNameHandler, 
                                                                OnGraphicLangTryGetFunctionPouByNameHandler,                                                              
                                                                OnGraphicLangTryGetCompareCommandByInstructionHandler,
                                                                OnGraphicLangTryGetCompareCommandByNameHandler,
                                                                OnTryGetCompareInstructionByInstructionNameHandler,
                                                                OnGetPOUTypeHandler,
                                                                this.Option.OnIsToolExisted,
                                                                this.InstructionUtility,
                                                                this.LibraryFunction,
                                                                this.InstructionUIUtility);

                // The hit type is read from the editor view model at this moment, not from
                // immediateHitType.
                HIT_TYPE currentHitType = (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM)).GetCurrentHitType();

                POU resultPou = null;
                // A POU is pasted only when the first token is the name of a function-block POU.
                if (this.ProjectEventObject.TryGetFbPouByName(stringArray[0], out resultPou))
                {
                    POU getFbPouByNameResult = null;
                    // With no subscriber, each check falls back to false, meaning "does not
                    // exist".
                    bool graphicLangIsPouExistEvent = this.OnGraphicLangIsPouExistEvent?.Invoke(resultPou.GlobalId) ?? false;
                    bool graphicLangTryGetFbPouByNameEvent = this.OnGraphicLangTryGetFbPouByNameEvent?.Invoke(resultPou.Name, out getFbPouByNameResult) ?? false;
                    // Inside a function block, adding an FB instance is refused with a warning
                    // unless the FB allows calling other FBs. In that case the method returns
                    // false at once.
                    if (this.OnIsFunctionBlockHandler() && !this.OnFbCanInvokeFbHandler())
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_FB_IN_FB"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }

                    // The POU is pasted into the device only when neither check finds it, and only
                    // if the canvas reports the INIT_POU_PATTERN tool.
                    if (!graphicLangIsPouExistEvent && !graphicLangTryGetFbPouByNameEvent)
                    {
                        LadderCanvasView ladderCanvasView = (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView);
                        LadderCanvasVM m_LadderVM = ladderCanvasView.DataContext as LadderCanvasVM;
                        if (m_LadderVM.OnIsToolExisted(LDToolPattern.INIT_POU_PATTERN))
                        {
                            // POUs that the library manager knows by this name are pasted as
                            // library items: locked permanently and not renamable.
                            if (this.LibraryFunction.ProgrammingLibraryManager.IsSyvoNiaItemExist(resultPou.Name))
                            {
                                resultPou.IsDeltaLib = true;
                                resultPou.ForeverLock = true;
                                resultPou.IsEnableRename = false;
                            }
                            this.ProjectEventObject.PouPasteOperation(resultPou, m_LadderVM.DeviceInfoObject, true, String.Empty);
                        }
                    }
                }

                // The raw space-split tokens are passed here, not the parseString array filled by
                // ParseInstruction.
                isSuccess = this.AddKeyinInstruction(this.KeyinInstructionDialog, null, currentHitType, instruction,
                    instructionType, blockInfo, isOrBlock, stringArray, instanceName, codeLanguage);
            }

            this.GraphicLangTryGetFbPouByNameEvent = null;

            this.GraphicLangTryGetCompareCommandByInstructionEvent = null;
            return isSuccess;
        }

        #endregion

        #region FindInstructionHandler

        /// <summary>
        /// Builds the instruction wizard and shows it prefilled with the tokens joined back into
        /// one line.
        /// </summary>
        public void FindInstructionHandler(HIT_TYPE hitType = HIT_TYPE.HT_UNKNOWN, string instruction = "", INSTRUCTION_TYPE type = INSTRUCTION_TYPE.INS_NO_BOX, string[] parseString = null, long targetBlockID = 0, string instName = "")
        {
            this.SetInstructionWizard();
            PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard.InstructionWizardView currentInstructionWizard = this.InstructionWizard;
            // The wizard is shown only when its DataContext is an InstructionWizardVM.
            if (currentInstructionWizard != null && currentInstructionWizard.DataContext is InstructionWizardVM vm)
            {
                string str = string.Empty;
                if (parseString != null)
                {
                    // Each token is followed by a space, and the final space is then removed. For
                    // example, ["MOV","D0","D1"] gives "MOV D0 D1 ", then "MOV D0 D1". A null
                    // token adds only its space.
                    foreach (string s in parseString)
                    {
                        str += s + " ";
                    }
                    str = str.Remove(str.Length - 1);
                }

                currentInstructionWizard.ShowWindow(str);
                // The instructionWizard field is cleared once the wizard has been shown. The local
                // currentInstructionWizard held the reference used above.
                instructionWizard = null;
            }
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
