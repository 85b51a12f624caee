/*
 * Runs the keyboard instruction-entry completion popup for a ladder editor view model, and
 * declares the fields that other parts of the partial class use. The instruction entry view raises
 * events (update, move, page, confirm, cancel, hide, exists, pin-type queries), and the handlers
 * here answer them using one lazily built list box hosted in one borderless popup window. Each
 * content update shows or hides that window depending on whether the list box accepts the new
 * text. Closing the window detaches the list box's events and clears both fields, so the next
 * update builds a fresh box and window. Pin type queries are answered by trying, in a fixed order,
 * logic commands, library APIs, function block POUs, function POUs and compare commands.
 */
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.ToolboxManager ;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using PelreLin.DranoVel.Localization;

using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The view model for the LadderView
    /// </summary>
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable,
        IPouEditor, IVarEditor, IPreCheck,
        ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference,
        IObserver, ISetRegisterable, IDebugable,
        IGraphicLangAddressUsages,IApiToolBoxFunction
    {
#region "Intelli-Sense KeyIn"
        #region Trigger Event Definition

        /// <summary>
        /// Popup hosting the completion list; created on the first update after a reset and set
        /// back to null when the window closes, so its lifetime tracks intelliSenseKeyinBox.
        /// </summary>
        private DevExpress.Xpf.Core.DXWindow intelliSenseKeyinWindow;
        /// <summary>
        /// Completion list shown in the popup; null until the owning POU is found by this
        /// document's ContentId, and reset to null by the box-level unbinding.
        /// </summary>
        private IntelliSenseListBox intelliSenseKeyinBox;

        /// <summary>
        /// Adapter with the signature the instruction view's update event expects; it passes on the
        /// area, types, text and search mode, but not the sender or the timer flag.
        /// </summary>
        private void OnUpdateKeyinIntelliSenseContent(object sender, Rect edtArea, List<BaseType> types, string inputText, SearchLogicType searchLogicType = SearchLogicType.BeginWith, bool needExtendSearchTimerCounter = false)
        {
            OnUpdateKeyinIntelliSenseContent(edtArea, types, inputText, searchLogicType);
        }

        /// <summary>
        /// Returns the popup window after updating it: the box is built once, the window is built
        /// once, and each call decides show or hide from the result of SetString. If the POU lookup
        /// fails, the box stays null, SetString is skipped through the null-conditional, and the
        /// popup is hidden.
        /// </summary>
        private DevExpress.Xpf.Core.DXWindow OnUpdateKeyinIntelliSenseContent(Rect edtArea, List<BaseType> types, string inputText, SearchLogicType searchLogicType = SearchLogicType.BeginWith)
        {
            if (intelliSenseKeyinBox == null)
            {
                POU pou = null;
                // The list box needs the POU's GlobalId, which is why the box is only built when
                // the project behind the variable table view resolves ContentId to a POU.
                if (((this.VariableTableView as VariableTableView)?.DataContext as VariableTableViewModel)?.Project?.TryGetPouByGlobalId(this.ContentId, out pou) == true)
                {
                    intelliSenseKeyinBox = new IntelliSenseListBox(inputText, types, this.IntelliSenseFunction, pou.GlobalId, searchLogicType);
                    LadderEditorVM ldEditVm = (this.LadderEditorView as System.Windows.Controls.UserControl)?.DataContext as LadderEditorVM;
                    // Compare commands are listed only when the ladder editor reports that the
                    // compare tool exists; a missing editor view model gives false.
                    intelliSenseKeyinBox.CanShowLogicCompareCommandList = ldEditVm?.OnIsToolExisted(LDToolPattern.CompareComman) ?? false;
                    intelliSenseKeyinBox.CanShowLogicCommandList = true;
                    // Events are wired only when a new box is created here, so each box gets one
                    // subscription to its selection events.
                    BindingIntelliSenseKeyinEvent(intelliSenseKeyinBox);
                }
            }
            // Rect.Empty means the caller gave no position, so a default anchor is computed; a
            // real rectangle is used as given.
            if (edtArea == System.Windows.Rect.Empty)
            {
                edtArea = GetIntellisenseKeyinCoordinate();
            }

            if (intelliSenseKeyinWindow == null)
            {
                // The window may be created with a null box as its content when the POU lookup
                // failed above; Closing is hooked so that closing the window tears down the box
                // state.
                intelliSenseKeyinWindow = CreateKeyinIntellisenseListBox(intelliSenseKeyinBox, edtArea);
                intelliSenseKeyinWindow.Closing += IntelliSenseKeyinWindow_Closing;
            }
            // SetString returning false (for example, nothing to list) hides the popup instead of
            // closing it, so the box and window are reused on the next keystroke.
            if (intelliSenseKeyinBox?.SetString(inputText, types, searchLogicType) ?? false)
            {
                OnShowKeyinIntelliSensePopup(intelliSenseKeyinWindow, edtArea, intelliSenseKeyinBox);
            }
            else
            {
                OnHideKeyinIntelliSensePopup(intelliSenseKeyinWindow, intelliSenseKeyinBox);
            }
            return intelliSenseKeyinWindow;
        }

        /// <summary>
        /// Closing the window by any route (cancel, no selection, user close) goes through here,
        /// which hides, detaches box events and clears both fields.
        /// </summary>
        private void IntelliSenseKeyinWindow_Closing(object sender, CancelEventArgs e)
        {
            UnBindingIntelliSenseKeyinEvent(intelliSenseKeyinBox);
        }

        /// <summary>
        /// Builds a chrome-less, non-resizable popup whose manual startup location puts it at the
        /// top-left of the editing area, with the initial size taken from that area.
        /// </summary>
        private DevExpress.Xpf.Core.DXWindow CreateKeyinIntellisenseListBox(IntelliSenseListBox lstBox, Rect edtArea)
        {
            return new PopupWindowView()
            {
                WindowStyle = WindowStyle.None,
                Content = lstBox,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = edtArea.Left,
                Top = edtArea.Top,
                Width = edtArea.Width,
                Height = edtArea.Height
            };
        }

        /// <summary>
        /// Subscribes the box's selection events every time, but subscribes each instruction view
        /// event only when its counter is zero. This keeps a box rebuilt after a close from adding
        /// a second handler to the same view. The view's events are not removed by the box-level
        /// unbinding, so they survive across box rebuilds.
        /// </summary>
        private void BindingIntelliSenseKeyinEvent(IntelliSenseListBox intelliSenseKeyinBox)
        {
            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.VariableSelected += KeyinInstructionSelected;
                intelliSenseKeyinBox.NoItemSelected += NoKeyinItemSelected;
                if (this.KeyinInstructionView.GetInstructionPinTypesEventCount == 0)
                {
                    this.KeyinInstructionView.OnGetInstructionPinTypesEvent += new GetInstructionPinTypesHandler(OnGetInstructionPinTypesHandler);
                }
                if (this.KeyinInstructionView.UpdateIntelliSenseContentCount == 0)
                {
                    this.KeyinInstructionView.OnUpdateIntelliSenseContentEvent += new UpdateIntelliSenseContentHandler(OnUpdateKeyinIntelliSenseContent);
                }
                if (this.KeyinInstructionView.MoveToNextIntelliSenseItemCount == 0)
                {
                    this.KeyinInstructionView.OnMoveToNextIntelliSenseItemEvent += new MoveToNextIntelliSenseItemHandler(OnMoveToNextKeyinIntelliSenseItem);
                }
                if (this.KeyinInstructionView.MoveToPreviousIntelliSenseItemCount == 0)
                {
                    this.KeyinInstructionView.OnMoveToPreviousIntelliSenseItemEvent += new MoveToPreviousIntelliSenseItemHandler(OnMoveToPreviousKeyinIntelliSenseItem);
                }
                if (this.KeyinInstructionView.PageUpIntelliSenseCount == 0)
                {
                    this.KeyinInstructionView.OnPageUpIntelliSenseEvent += new PageUpIntelliSenseItemHandler(OnPageUpKeyinIntelliSense);
                }
                if (this.KeyinInstructionView.PageDownIntelliSenseCount == 0)
                {
                    this.KeyinInstructionView.OnPageDownIntelliSenseEvent += new PageDownIntelliSenseItemHandler(OnPageDownKeyinIntelliSense);
                }
                if (this.KeyinInstructionView.ConfirmIntelliSenseContentCount == 0)
                {
                    this.KeyinInstructionView.OnConfirmIntelliSenseContentEvent += new ConfirmIntelliSenseContentHandler(OnConfirmKeyinIntelliSenseContent);
                }
                if (this.KeyinInstructionView.CancelIntelliSenseContentCount == 0)
                {
                    this.KeyinInstructionView.OnCancelIntelliSenseContentEvent += new CancelIntelliSenseContentHandler(OnCancelKeyinIntelliSenseContent);
                }
                if (this.KeyinInstructionView.HideIntelliSensePopupCount == 0)
                {
                    this.KeyinInstructionView.OnHideIntelliSensePopupEvent += new CancelIntelliSenseContentHandler(OnHideKeyinIntelliSensePopup);
                }
                if (this.KeyinInstructionView.IsIntelliSenseContentExistEventCount == 0)
                {
                    this.KeyinInstructionView.OnIsIntelliSenseContentExistEvent += new IsIntelliSenseContentExistHandler(OnIsKeyinIntelliSenseContentExist);
                }
            }
        }
        /// <summary>
        /// Returns true whenever the instruction is a key in Option.LogicCmdToTypes, even if no
        /// type is added. A type is appended to types[0] only for pin 1 and only when the mapped
        /// type is not null. types must already contain at least one inner list.
        /// </summary>
        private bool OnTryGetLogicCommandHandler(string instruction, int pinIdx, ref List<List<BaseType>> types)
        {
            bool ret = false;
            if (Option.LogicCmdToTypes.ContainsKey(instruction))
            {
                var logicCmd = Option.LogicCmdToTypes[instruction];
                if (logicCmd != null && pinIdx == 1)
                {
                    types[0].Add(logicCmd);
                }
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Fills types[0] and objType for one pin of an instruction, trying sources in order and
        /// stopping at the first that recognises the name. objType is set as soon as a source
        /// matches, even if the pin index is out of range and the method returns false.
        /// </summary>
        private bool OnGetInstructionPinTypesHandler(string instruction, int pinIdx, ref List<List<BaseType>> types, ref OBJECT_TYPE objType)
        {
            bool ret = false;
            POU fbPou = null;
            POU funPou = null;
            ProgrammingApi api = null;
            int retCount = 0;
            List<string> addrType = new List<string>();
            bool qualifiedType = false;

            // Logic commands are checked first, so a name present in LogicCmdToTypes is never
            // looked up as an API, POU or compare command.
            if (OnTryGetLogicCommandHandler(instruction, pinIdx, ref types))
            {
                objType = OBJECT_TYPE.LOGIC_COMMAND;
                ret = true;
            }
            else if (LibraryFunction != null && LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(instruction, out api))
            {
                objType = OBJECT_TYPE.API;
                // For APIs, the pin name is the space-separated token of IlCode at pinIdx. For
                // example, with IlCode "X A B" and pinIdx 2 the pin name is "B". If there are too
                // few tokens the method returns false.
                string[] token = api.IlCode.Split(' ');
                if (token.Length > pinIdx)
                {
                    var pinName = token[pinIdx];
                    foreach (var arg in api.InputVariableList)
                    {
                        if (pinName == arg.Name)
                        {
                            // Unlike the other branches, an API match replaces types[0] with the
                            // argument's accepted type list instead of appending to it.
                            types[0] = arg.AcceptVarTypeList;
                            ret = true;
                            break;
                        }
                    }
                    // Output variables are searched only when no input variable carries the pin
                    // name, so an input wins if both lists use the same name.
                    if (!ret)
                    {
                        foreach (var arg in api.OutputVariableList)
                        {
                            if (pinName == arg.Name)
                            {
                                types[0] = arg.AcceptVarTypeList;
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            else if (OnGraphicLangTryGetFbPouByNameHandler(instruction, out fbPou))
            {
                objType = OBJECT_TYPE.FUNCTIONAL_BLOCK;
                var fbVarWs = fbPou.GetVarWorkSheet();
                // Function block pins start at index 2, so pin p maps to worksheet entry p-2. The
                // Count >= p-1 test keeps that index inside the list. For example, pinIdx 3 reads
                // entry 1 and needs at least 2 entries.
                if (fbVarWs.VariableWorkSheet != null && pinIdx >= 2 && fbVarWs.VariableWorkSheet.Count >= pinIdx - 1)
                {
                    types[0].Add(fbVarWs.VariableWorkSheet[pinIdx - 2].DataType);
                    ret = true;
                }
            }
            else if (OnGraphicLangTryGetFunctionPouByNameHandler(instruction, out funPou))
            {
                objType = OBJECT_TYPE.FUNCTION;
                var funVarWs = funPou.GetVarWorkSheet();
                // Function pins map pin p to worksheet entry p-1, guarded by Count >= p. For
                // example, pinIdx 1 reads entry 0 and needs at least one entry.
                if (funVarWs.VariableWorkSheet != null && funVarWs.VariableWorkSheet.Count >= pinIdx)
                {
                    types[0].Add(funVarWs.VariableWorkSheet[pinIdx - 1].DataType);
                    ret = true;
                }
            }
            else if (OnGraphicLangTryGetCompareCommandByNameEvent != null && OnGraphicLangTryGetCompareCommandByNameEvent(instruction, ref retCount, ref addrType, ref types, ref qualifiedType) && pinIdx <= retCount)
            {
                objType = OBJECT_TYPE.COMPARE;
                ret = true;
            }

            return ret;
        }
        /// <summary>
        /// Moves the selection down one item, then gives focus back to the instruction view so
        /// typing continues there while the popup list changes.
        /// </summary>
        private void OnMoveToNextKeyinIntelliSenseItem()
        {
            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.OnNext();
            }
            if (this.KeyinInstructionView != null)
            {
                this.KeyinInstructionView.Focus();
            }
        }

        /// <summary>
        /// Moves the selection up one item and returns focus to the instruction view, the same as
        /// the down handler.
        /// </summary>
        private void OnMoveToPreviousKeyinIntelliSenseItem()
        {
            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.OnPrevious();
            }
            if (this.KeyinInstructionView != null)
            {
                this.KeyinInstructionView.Focus();
            }
        }

        /// <summary>
        /// Pages the list up and returns focus to the instruction view.
        /// </summary>
        private void OnPageUpKeyinIntelliSense()
        {
            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.OnPageUp();
            }
            if (this.KeyinInstructionView != null)
            {
                this.KeyinInstructionView.Focus();
            }
        }

        /// <summary>
        /// Pages the list down and returns focus to the instruction view.
        /// </summary>
        private void OnPageDownKeyinIntelliSense()
        {
            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.OnPageDown();
            }
            if (this.KeyinInstructionView != null)
            {
                this.KeyinInstructionView.Focus();
            }
        }

        /// <summary>
        /// Hides the popup before confirming, so the window is already hidden when the box's
        /// confirm runs. Nothing happens when no box exists.
        /// </summary>
        private void OnConfirmKeyinIntelliSenseContent()
        {
            if (intelliSenseKeyinBox != null)
            {
                OnHideKeyinIntelliSensePopup(intelliSenseKeyinWindow, intelliSenseKeyinBox);
                intelliSenseKeyinBox.OnConfirm();
            }
        }

        /// <summary>
        /// Closing, rather than hiding, fires the Closing handler, which discards the box and
        /// window so the next update starts fresh.
        /// </summary>
        private void OnCancelKeyinIntelliSenseContent()
        {
            if (intelliSenseKeyinWindow != null)
            {
                intelliSenseKeyinWindow.Close();
            }
        }

        /// <summary>
        /// Moves and resizes the window only when a real area is given; Rect.Empty keeps its last
        /// position. The box is also made Visible, which OnIsKeyinIntelliSenseContentExist relies
        /// on.
        /// </summary>
        private void OnShowKeyinIntelliSensePopup(DevExpress.Xpf.Core.DXWindow intelliSenseWindow, Rect edtArea, IntelliSenseListBox intelliSenseKeyinBox)
        {
            if (intelliSenseWindow != null)
            {
                if (edtArea != System.Windows.Rect.Empty)
                {
                    intelliSenseWindow.Left = edtArea.X;
                    intelliSenseWindow.Top = edtArea.Y;
                    intelliSenseWindow.Width = edtArea.Width;
                    intelliSenseWindow.Height = edtArea.Height;
                }
                intelliSenseWindow.Show();
            }

            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Parameterless form used as the instruction view's hide-popup handler and by the box
        /// teardown; it acts on the current fields.
        /// </summary>
        private void OnHideKeyinIntelliSensePopup()
        {
            OnHideKeyinIntelliSensePopup(intelliSenseKeyinWindow, intelliSenseKeyinBox);
        }

        /// <summary>
        /// Hides without closing, so the window and box stay alive for reuse. Setting the box to
        /// Hidden is what makes the content-exists query report false.
        /// </summary>
        private void OnHideKeyinIntelliSensePopup(DevExpress.Xpf.Core.DXWindow intelliSenseWindow, UIElement intelliSenseKeyinBox)
        {
            if (intelliSenseWindow != null)
            {
                intelliSenseWindow.Hide();
            }

            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reports content only when a box exists and is not Hidden; a Visible or Collapsed box
        /// both count as existing.
        /// </summary>
        private bool OnIsKeyinIntelliSenseContentExist()
        {
            if (intelliSenseKeyinBox != null && intelliSenseKeyinBox.Visibility == Visibility.Hidden)
            {
                return false;
            }
            else if (intelliSenseKeyinBox == null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Property Definition

        /// <summary>
        /// Removes this view model's handlers from the given instruction view, touching only events
        /// whose counters are above zero. Removal works because delegates built from the same
        /// instance method compare equal.
        /// </summary>
        private void UnBindingIntelliSenseKeyinEvent(KeyinInstructionView keyinInstructionView)
        {
            if (keyinInstructionView != null)
            {
                if (keyinInstructionView.GetInstructionPinTypesEventCount > 0)
                {
                    keyinInstructionView.OnGetInstructionPinTypesEvent -= new GetInstructionPinTypesHandler(OnGetInstructionPinTypesHandler);
                }
                if (keyinInstructionView.UpdateIntelliSenseContentCount > 0)
                {
                    keyinInstructionView.OnUpdateIntelliSenseContentEvent -= new UpdateIntelliSenseContentHandler(OnUpdateKeyinIntelliSenseContent);
                }
                if (keyinInstructionView.MoveToNextIntelliSenseItemCount > 0)
                {
                    keyinInstructionView.OnMoveToNextIntelliSenseItemEvent -= new MoveToNextIntelliSenseItemHandler(OnMoveToNextKeyinIntelliSenseItem);
                }
                if (keyinInstructionView.MoveToPreviousIntelliSenseItemCount > 0)
                {
                    keyinInstructionView.OnMoveToPreviousIntelliSenseItemEvent -= new MoveToPreviousIntelliSenseItemHandler(OnMoveToPreviousKeyinIntelliSenseItem);
                }
                if (keyinInstructionView.PageUpIntelliSenseCount > 0)
                {
                    keyinInstructionView.OnPageUpIntelliSenseEvent -= new PageUpIntelliSenseItemHandler(OnPageUpKeyinIntelliSense);
                }
                if (keyinInstructionView.PageDownIntelliSenseCount > 0)
                {
                    keyinInstructionView.OnPageDownIntelliSenseEvent -= new PageDownIntelliSenseItemHandler(OnPageDownKeyinIntelliSense);
                }
                if (keyinInstructionView.ConfirmIntelliSenseContentCount > 0)
                {
                    keyinInstructionView.OnConfirmIntelliSenseContentEvent -= new ConfirmIntelliSenseContentHandler(OnConfirmKeyinIntelliSenseContent);
                }
                if (keyinInstructionView.CancelIntelliSenseContentCount > 0)
                {
                    keyinInstructionView.OnCancelIntelliSenseContentEvent -= new CancelIntelliSenseContentHandler(OnCancelKeyinIntelliSenseContent);
                }
                if (keyinInstructionView.HideIntelliSensePopupCount > 0)
                {
                    keyinInstructionView.OnHideIntelliSensePopupEvent -= new CancelIntelliSenseContentHandler(OnHideKeyinIntelliSensePopup);
                }
                if (keyinInstructionView.IsIntelliSenseContentExistEventCount > 0)
                {
                    keyinInstructionView.OnIsIntelliSenseContentExistEvent -= new IsIntelliSenseContentExistHandler(OnIsKeyinIntelliSenseContentExist);
                }
            }
        }

        /// <summary>
        /// Hides first, because OnHideKeyinIntelliSensePopup reads the fields this method then
        /// clears. The parameter shadows the field, so this.intelliSenseKeyinBox is what resets the
        /// stored box. Afterwards the next update rebuilds both the box and the window.
        /// </summary>
        private void UnBindingIntelliSenseKeyinEvent(IntelliSenseListBox intelliSenseKeyinBox)
        {
            OnHideKeyinIntelliSensePopup();

            if (intelliSenseKeyinBox != null)
            {
                intelliSenseKeyinBox.VariableSelected -= KeyinInstructionSelected;
                intelliSenseKeyinBox.NoItemSelected -= NoKeyinItemSelected;
                this.intelliSenseKeyinBox = null;
            }
            if (intelliSenseKeyinWindow != null)
            {
                // Only the reference is dropped; this path runs from the window's Closing handler,
                // so the window itself is already closing.
                intelliSenseKeyinWindow = null;
            }
        }

        private KeyinInstructionViewModel keyinInstructionViewModel = null;
        /// <summary>
        /// Lazily creates the entry view model on first read, copying deviceInfoObject at that
        /// moment. Later changes to deviceInfoObject are not pushed into an existing instance, and
        /// a value assigned through the setter replaces it.
        /// </summary>
        public KeyinInstructionViewModel KeyinInstructionViewModel
        {
            get
            {
                if (keyinInstructionViewModel == null)
                {
                    keyinInstructionViewModel = new KeyinInstructionViewModel(null, "", false)
                    {
                        DeviceInfoObject = deviceInfoObject
                    };
                }
                return keyinInstructionViewModel;
            }
            set
            {
                keyinInstructionViewModel = value;
            }
        }

        public DevExpress.Xpf.Core.DXWindow KeyinInstructionDialog { get; set; }

        /// <summary>
        /// Derived from the dialog's content each time; null when there is no dialog or its content
        /// is some other type.
        /// </summary>
        public KeyinInstructionView KeyinInstructionView
        {
            get
            {
                return (KeyinInstructionDialog?.Content as KeyinInstructionView);
            }
        }

        #endregion

        #region Command

        #region Event define
        /// <summary>
        /// Hooks a KeyinInstructionViewModel to this editor's lookups. LibraryFunction and
        /// EditRules are reassigned on every call, but each event handler is added only when that
        /// event has no subscriber yet, so repeated calls do not stack handlers. A null sender does
        /// nothing.
        /// </summary>
        public void BindingKeyinInstruction(object sender)
        {
            if (sender == null)
                return;

            KeyinInstructionViewModel viewModel = null;
            viewModel = sender as KeyinInstructionViewModel;
            viewModel.LibraryFunction = this.LibraryFunction;
            viewModel.EditRules = Option.EditRules;

            if (viewModel.GraphicLangTryGetFbPouByNameCount == 0)
            {
                viewModel.OnGraphicLangTryGetFbPouByNameEvent += new GraphicLangTryGetFbPouByNameHandler(OnGraphicLangTryGetFbPouByNameHandler);
            }
            if (viewModel.GraphicLangTryGetFunctionPouByNameCount == 0)
            {
                viewModel.OnGraphicLangTryGetFunctionPouByNameEvent += new GraphicLangTryGetFunctionPouByNameHandler(OnGraphicLangTryGetFunctionPouByNameHandler);
            }
            if (viewModel.GraphicLangTryGetCompareCommandByInstructionCount == 0)
            {
                viewModel.OnGraphicLangTryGetCompareCommandByInstructionEvent += new GraphicLangTryGetCompareCommandByInstructionHandler(OnGraphicLangTryGetCompareCommandByInstructionHandler);
            }
            if (viewModel.GraphicLangTryGetCompareCommandByNameCount == 0)
            {
                viewModel.OnGraphicLangTryGetCompareCommandByNameEvent += new GraphicLangTryGetCompareCommandByNameHandler(OnGraphicLangTryGetCompareCommandByNameHandler);
            }
            if (viewModel.TryGetCompareInstructionByInstructionNameEventCount == 0)
            {
                viewModel.OnTryGetCompareInstructionByInstructionNameEvent += new GraphicLangTryGetCompareInstructionByInstructionNameHandler(OnTryGetCompareInstructionByInstructionNameHandler);
            }
            if (viewModel.IsValidObjectNameCount == 0)
            {
                viewModel.OnIsValidObjectNameEvent += new IsValidObjectNameHandler(OnIsValidObjectNameHandler);
            }
            if (viewModel.GetOnlineModeEventCount == 0)
            {
                viewModel.OnGetOnlineModeEvent += new GetOnlineModeHandler(OnGetOnlineModeHandler);
            }
            if (viewModel.TryGetVarInLocalAndGlobalCount == 0)
            {
                viewModel.OnTryGetVarInLocalAndGlobalEvent += new TryGetVarInLocalAndGlobalHandler(OnTryGetVarInLocalAndGlobalHandler);
            }
            if (viewModel.GraphicLangIsValidUserKeyinVarAddressEventCount == 0)
            {
                viewModel.OnGraphicLangIsValidUserKeyinVarAddressEvent += new GraphicLangIsValidUserKeyinVarAddressHandler(OnGraphicLangIsValidUserKeyinVarAddressHandler);
            }
            if (viewModel.GetPOUtypeEventCount == 0)
            {
                viewModel.OnGetPOUtypeEvent += OnGetPOUTypeHandler;
            }
            if (viewModel.IsToolExistedEventCount == 0)
            {
                viewModel.OnIsToolExistedEvent += this.Option.OnIsToolExisted;
            }
            if (viewModel.SetDialogTopmostEventCount == 0)
            {
                viewModel.OnSetDialogTopmostEvent += OnSetDialogTopmostHandler;
            }

            // InstructionUtil.Instance() is shared, and this instance subscribes only when no
            // handler is attached yet. If another subscriber was attached first, this editor's
            // handler is not added.
            if (InstructionUtil.Instance().IsMonitorableAddressEventCount == 0)
            {
                InstructionUtil.Instance().OnIsMonitorableAddressEvent += OnGraphicLangIsMonitorableAddressHandler;
            }
        }

        /// <summary>
        /// Raised by the list box when an item is chosen; the chosen text is written into the
        /// instruction view when one is open.
        /// </summary>
        private void KeyinInstructionSelected(string str)
        {
            if (this.KeyinInstructionView != null)
            {
                this.KeyinInstructionView.SetInstruction(str);
            }
        }
        
        /// <summary>
        /// Closing the window when the box reports no selection runs the Closing teardown, which
        /// discards the box and window.
        /// </summary>
        private void NoKeyinItemSelected()
        {
            intelliSenseKeyinWindow.Close();
        }
        
        #endregion
       

        #endregion
#endregion

        #region Event handler Function

        /// <summary>
        /// Holds a collection of Variable-Worksheets all used within the this LadderEditor
        /// </summary>
        private ObservableCollection<GlobalVarWorkSheet> globalVarWorkSheetList = null;
        /// <summary>
        /// Local variable worksheet paired with the global worksheet list above.
        /// </summary>
        private LocalVarWorkSheet localVarWorkSheet = null;
        /// <summary>
        /// Lookup of variable worksheets keyed by string.
        /// </summary>
        private Dictionary<string, VarWorkSheet> VarCollectionUsages = new Dictionary<string, VarWorkSheet>();

        private ProgrammingProject project = null;

        /// <summary>
        /// If this POU(Program/Function/FunctionBlock) is an instance of FunctionBlock
        /// </summary>
        private bool isFbInstance = false;

        /// <summary>
        /// If this POU(Program/Function/FunctionBlock) is member of a FunctionBlock
        /// </summary>
        private bool isPouMember = false;

        /// <summary>
        /// Lookup of POUs keyed by string.
        /// </summary>
        private Dictionary<string, POU> FBUsages = new Dictionary<string, POU>();

        /// <summary>
        /// DevExpressWindows/Show pop-up window when adding variables
        /// </summary>
        private DevExpress.Xpf.Core.DXWindow addSymbolWindow;

        /// <summary>
        /// Variable holding the initial variable value; used alongside isAddSymbolHandling for the
        /// add-symbol flow.
        /// </summary>
        private Variable initVariable = null;
        private bool isAddSymbolHandling = false;
        private VarNameChecker _varNameChecker;
        private System.Windows.Input.ICommand addSymbolCommand;
        private AddSymbolView addSymbolView;
        private InstructionWizardView instructionWizard = null;

        /// <summary>
        /// Starts as Guid.Empty until it is assigned.
        /// </summary>
        private Guid globalId = Guid.Empty;

        #endregion

        #region ITB interface

        private LibraryFunction libraryFunction = null;
        private IntelliSenseFunction intelliSenseFunction = null;
        private ProgrammingProject programmingProject = null;
        private PouManager pouManager = null;
        private DutManager dutManager = null;
        /// <summary>
        /// A separate field from intelliSenseKeyinBox, which is the list box used by the key-in
        /// popup.
        /// </summary>
        private IntelliSenseListBox intelliSenseListBox = null;

        #endregion

        #region Utility

        private System.Windows.Input.ICommand instructionWizardCommand;

        /// <summary>
        /// Holds a collection of ContextMenu-Commands all located within the EditorView within ContextMenu section
        /// </summary>
        private ObservableCollection<ICommandModel> contextMenuCommands = new ObservableCollection<ICommandModel>();

        /// <summary>
        /// Device information kept separately from deviceInfoObject.
        /// </summary>
        private DeviceInfoObject ReInitDeviceInfoObject = null;

        private ICommand expandVarTableCmd;

        private IBookMarkItem bookmarkParent = null;
        private BatchReplaceRegisterStrategy batchReplaceRegisterStrategy = null;

        /// <summary>
        /// Active object editor; null until one is set.
        /// </summary>
        private ObjEditorBase currActiveEditor = null;

        private UndoableActionManager undoableActionManager;

        
        /// <summary>
        /// For execution error/jump
        /// </summary>
        public ProgramLocation errPosition = null;
        /// <summary>
        /// While true, zoom events are suppressed so the diagram is not rescaled in the middle of
        /// an update.
        /// </summary>
        protected bool isUIUpdating = false; //locked to avoid zoom event while updating diagram
        #endregion    

        #region ISetRegisterable

        /// <summary>
        /// Action stored together with the online state fields in this section.
        /// </summary>
        protected Action onlineAction = null;

        /// <summary>
        /// Device information copied into the key-in view model when that view model is first
        /// created.
        /// </summary>
        protected DeviceInfoObject deviceInfoObject = null;
        //! SetRegister log
        private ProgramLocation prevDebugLocation = null;
        /// <summary>
        /// Created with the view model, so it is never null unless it is reassigned.
        /// </summary>
        public IOnlineEditManager onlineEditManager = new OnlineEditManager(); 
        /// <summary>
        /// Maps a string key to the list of objects stored for it.
        /// </summary>
        private Dictionary<string, List<IObject>> monitorDeviceList = new Dictionary<string, List<IObject>>();

        /// <summary>
        /// 是否在線上模式
        /// </summary>
        protected bool isOnline = false;
      
        private SetRegisterWrappedModel setRegisterWrappedModel = null;

        /// <summary>
        /// Read-only access to the wrapped set-register model; it is null until the field is
        /// assigned.
        /// </summary>
        public SetRegisterWrappedModel SetRegisterWrappedModel => setRegisterWrappedModel;

        /// <summary>
        /// Address usage list; null until it is filled.
        /// </summary>
        private List<IGraphicLangAddressUsageInfo> allRegisterUsageList = null;

        #endregion

        #region IToolBoxFunction

        /// <summary>
        /// Toolbox items for this editor; null until assigned.
        /// </summary>
        private List<ProgrammingToolboxItem> ToolboxItems;
        #endregion
   
    }
}
