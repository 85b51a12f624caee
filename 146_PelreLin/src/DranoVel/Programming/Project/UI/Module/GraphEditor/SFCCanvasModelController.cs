/*
 * Connects an SFC diagram control to its canvas view model. It handles keyboard navigation,
 * clipboard copy, cut and paste, delete, undo and redo, and selection, and it records model
 * changes through an UndoableActionManager. The constructor subscribes to control events, some
 * routed to view model handlers and some to this class, and UnRegister removes them during
 * Dispose. Delete, paste and multi-item moves are wrapped between UndoManagerCreateTransaction and
 * UndoManagerCommitTransaction. While a transaction or an undo/redo is running, newly generated
 * diagram items are collected in recordNewItems and selected afterwards. Copy writes the selected
 * graph objects as XML to the clipboard under a custom format, and Paste reads them back with
 * fresh ids and shifted positions.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCCanvasModelController : IDisposable
    {

        /// <summary>
        /// Read through the view model on every access, so it always reflects the current
        /// worksheet. Paste uses it to find GlobalId collisions with items already present.
        /// </summary>
        private IEnumerable<ISFCObject> CodeBody => canvasViewModel.SFCWorkSheet.CodeBody;
        private SFCCanvasViewModel canvasViewModel;
        private SFCDiagramControl diagramControl;
        private DiagramDataBindingBehavior dataBehavior;

        /// <summary>
        /// View models captured by the last non-editor copy. GetCloneItme serializes them, Paste
        /// uses them when the clipboard has no SFC data, and CanPaste treats a non-empty list as
        /// pasteable.
        /// </summary>
        private List<SFCItemViewModelBase> copyitem = new List<SFCItemViewModelBase>();
        private List<ISFCObject> copyList = new List<ISFCObject>();

        private SfcCodeReader codeReader = new SfcCodeReader();


        private bool IsActiveEditCopy;
        /// <summary>
        /// Must be assigned through UndoActionManager before any delete, paste or multi-item move
        /// runs. The constructor does not set it, and the transaction methods dereference it
        /// without a null check.
        /// </summary>
        private UndoableActionManager undoActionManager;

        public UndoableActionManager UndoActionManager {
            get { return undoActionManager; }
            set { undoActionManager = value; }
        }

        private TempNameController tempNameController;
        internal TempNameController TempNameController => tempNameController;

        internal bool IsInit { get; set; }
        internal bool IsFirstInitFinish { get; set; }
        /// <summary>
        /// Consumed once by RecordAndShowOnNewItems: the next non-empty batch of generated items is
        /// ignored and the flag is reset to false.
        /// </summary>
        internal bool IsInitCreateItem { get; set; }

        /// <summary>
        /// Snapshot of the diagram items being deleted, held only while DeleteSeleteItems records
        /// its actions, so that CheckLineViewModelIsRemoving can report lines in that set.
        /// </summary>
        private List<DiagramItem> deleteItemTemps = new List<DiagramItem>();

        private List<SFCItemViewModelBase> modelRemoveItems;
        /// <summary>
        /// Items pushed by RecordFromModelRemoveItem. DeleteSeleteItems clears the stack before its
        /// transaction and drains it after recording the selected items.
        /// </summary>
        private Stack<SFCItemViewModelBase> StackModelRemoveRecords;


        /// <summary>
        /// True only for the duration of UndoActionManager.Undo or Redo. While set,
        /// CheckLineViewModelIsRemoving answers true and generated items are deferred instead of
        /// selected at once.
        /// </summary>
        private bool isUndoRedoAction = false;
        /// <summary>
        /// True between UndoManagerCreateTransaction and UndoManagerCommitTransaction.
        /// DiagramControl_CustomItemDragResult commits only when this is set.
        /// </summary>
        private bool isUndoManagerCreateTrans;
        /// <summary>
        /// Set just around programmatic selection in SelectAll and OnSelectItems, then reset. It
        /// can only be seen as true from handlers that run synchronously inside those calls.
        /// </summary>
        private bool isModelSet = false;


        public bool IsModelSet { get { return isModelSet; } }
        public bool IsUndoManagerCreateTransition { get { return isUndoManagerCreateTrans; } private set { isUndoManagerCreateTrans = value; } }
        public bool IsUndoRedoAction { get { return isUndoRedoAction; } }
        public DiagramItem HoveredItem1 { get { return diagramControl.HoveredItem1; } }

        /// <summary>
        /// Diagram items generated while a transaction or undo/redo was active. UpdateSelectItems
        /// selects them and empties the list.
        /// </summary>
        List<DiagramItem> recordNewItems = new List<DiagramItem>();

        /// <summary>
        /// Wires the control's events to the view model's handlers and to this controller.
        /// UnRegister must remove the same handlers, or the control keeps both objects reachable.
        /// </summary>
        public SFCCanvasModelController(SFCCanvasViewModel canvasViewModel, SFCDiagramControl diagramControl, DiagramDataBindingBehavior dataBehavior)
        {
            this.canvasViewModel = canvasViewModel;
            this.diagramControl = diagramControl;
            this.dataBehavior = dataBehavior;

            this.diagramControl.ZoomFactorChanged += this.canvasViewModel.MainDiagramControl_ZoomFactorChanged;
            this.diagramControl.UpdateDragDropObject += this.canvasViewModel.MainDiagramControl_UpdateDragDropObject;
            this.diagramControl.SelectionChanged += this.canvasViewModel.MainDiagramControl_SelectionChanged;
            this.diagramControl.CheckTransitionExistEvent += this.canvasViewModel.MainDiagramControl_CheckTransitionExist;
            this.diagramControl.CheckDeviceIsSameEvent += this.canvasViewModel.MainDiagramControl_CheckIsSameDevice;

            this.diagramControl.BeforeItemsMoving += DiagramControl_BeforeItemsMoving;
            this.diagramControl.CustomItemDragResult += DiagramControl_CustomItemDragResult;

            this.diagramControl.PreviewMouseLeftButtonDown += DiagramControl_MouseLeftButtonDown;
            this.diagramControl.KeyDown += DiagramControl_PreviewKeyDown;
            this.diagramControl.KeyUp += DiagramControl_KeyUp;

            this.diagramControl.CheckIsOnlineMode += this.CheckIsOnlineMode;
            // The name controller receives this controller, so it must be created after the fields
            // it may use are set.
            tempNameController = new TempNameController(this);
            modelRemoveItems = new List<SFCItemViewModelBase>();
            StackModelRemoveRecords = new Stack<SFCItemViewModelBase>();
        }

        private void DiagramControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only logs the Return key. Edit handling happens in the key-down handler.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Console.WriteLine("DiagramControl_KeyUp ");
            }
        }

        /// <summary>
        /// Returns early without marking the event handled when the selected item, or the step
        /// owning a selected action row, has an active text editor. Arrow keys and Enter then stay
        /// with the editor.
        /// </summary>
        private void DiagramControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var selectVM = canvasViewModel.SelectSFCItem;
            if (selectVM is SFCItemViewModelBase)
            {
                if ((selectVM as SFCItemViewModelBase).IsActiveEditor)
                {
                    return;
                }
            }
            else if (selectVM is ActionAdapterItem)
            {
                if (selectVM.ParentObject != null
                    && selectVM.ParentObject is SFCItemViewModelBase
                    && (selectVM.ParentObject as SFCItemViewModelBase).IsActiveEditor)
                {
                    return;
                }
            }


            // Computed from the live modifier state, not from the event, because Alt combinations
            // arrive as Key.System.
            bool isAlt = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) == System.Windows.Input.ModifierKeys.Alt;

            Console.WriteLine(isAlt + " " + e.Key);
            switch (e.Key)
            {
                case System.Windows.Input.Key.Left:
                case System.Windows.Input.Key.Right:
                    SelectItemUseLeftRightKey(e.Key);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Up:
                case System.Windows.Input.Key.Down:
                    SelectItemUseUpDownKey(e.Key);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Return:
                    Console.WriteLine("DiagramControl_Keydown ");
                    SelectItemUseEnterToEdit();
                    e.Handled = true;
                    break;

                // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                // The call below passes Key.System, which makes SelectItemUseUpDownKey skip its
                // arrow branch and check the physical Alt and plus/minus keys instead.
                case System.Windows.Input.Key.System:
                    switch (e.SystemKey)
                    {
                        case System.Windows.Input.Key.OemPlus:
                        case System.Windows.Input.Key.Add:
                            {
                                if (!isAlt)
                                    break;
                                SelectItemUseUpDownKey(e.Key);
                                e.Handled = true;
                                break;
                            }
                        case System.Windows.Input.Key.OemMinus:
                        case System.Windows.Input.Key.Subtract:
                            {
                                if (!isAlt)
                                    break;
                                SelectItemUseUpDownKey(e.Key);
                                e.Handled = true;
                                break;
                            }
                    }
                    break;
            }
        }
        /// <summary>
        /// For an action row, the owning step is asked to focus editing on that row. Any other item
        /// focuses its own editor, with null as the row.
        /// </summary>
        private void SelectItemUseEnterToEdit()
        {
            if (canvasViewModel.SelectSFCItem != null)
            {
                var item = canvasViewModel.SelectSFCItem;
                if (item is ActionAdapterItem)
                {
                    (item.ParentObject as ISFCCommon).ModelSetFocusToEdit(item);
                }
                else
                {
                    item.ModelSetFocusToEdit(null);
                }
            }
        }
        /// <summary>
        /// Up and Down move through the view model's ordering for diagram items, and wrap within a
        /// step's action rows. With three rows, Up at index 0 gives -1, which wraps to 2, and Down
        /// at index 2 gives 3, which wraps to 0. With nothing selected, the first item is chosen.
        /// The result is assigned to SelectSFCItem even when it is null.
        /// </summary>
        private void SelectItemUseUpDownKey(System.Windows.Input.Key key)
        {
            if (key == System.Windows.Input.Key.Up || key == System.Windows.Input.Key.Down)
            {
                ISFCCommon nextitem = null;
                if (canvasViewModel.SelectSFCItem != null)
                {
                    var item = canvasViewModel.SelectSFCItem;
                    if (item is SFCItemViewModelBase)
                    {
                        if (key == System.Windows.Input.Key.Up)
                        {
                            nextitem = canvasViewModel.GetSortItemPreiousItem(item as SFCItemViewModelBase);
                        }
                        else if (key == System.Windows.Input.Key.Down)
                        {
                            nextitem = canvasViewModel.GetSortItemNextItem(item as SFCItemViewModelBase);
                        }
                    }
                    else if (item is ActionAdapterItem)
                    {
                        // Assumes that an action row's parent is a StepViewModel.
                        var step = item.ParentObject as StepViewModel;
                        int idx = step.ActionItems.IndexOf(item as ActionAdapterItem);
                        if (key == System.Windows.Input.Key.Up)
                        {
                            idx--;
                            if (idx < 0)
                            {
                                idx = step.ActionItems.Count - 1;
                            }
                        }
                        else if (key == System.Windows.Input.Key.Down)
                        {
                            idx++;
                            if (idx >= step.ActionItems.Count)
                            {
                                idx = 0;
                            }
                        }
                        nextitem = step.ActionItems[idx];
                    }
                }
                else
                {
                    nextitem = canvasViewModel.GetFirstItem();
                }

                if (nextitem != null)
                {
                    nextitem.ModelSetFocus();
                }

                canvasViewModel.SelectSFCItem = nextitem;
            }
            else if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightAlt))
                && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.OemPlus) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Add)))
            {
                // Reached through Key.System with Alt and plus held. Acts only in online mode and
                // only for a step or a jump. Both branches call the same SetOn.
                ISFCCommon item = canvasViewModel.SelectSFCItem;
                if (CheckIsOnlineMode() && item is StepViewModel)
                {
                    canvasViewModel.SetOn();
                }
                else if (CheckIsOnlineMode() && item is JumpViewModel)
                {
                    canvasViewModel.SetOn();
                }
            }
            else if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightAlt))
                && (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.OemMinus) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Subtract)))
            {
                // Same as the plus branch, but calls SetOff with Alt and minus held.
                ISFCCommon item = canvasViewModel.SelectSFCItem;
                if (CheckIsOnlineMode() && item is StepViewModel)
                {
                    canvasViewModel.SetOff();
                }
                else if (CheckIsOnlineMode() && item is JumpViewModel)
                {
                    canvasViewModel.SetOff();
                }
            }
        }
        /// <summary>
        /// Right moves from a step into its first action row, but only when the step has rows and
        /// no SelectRow. Left returns from an action row to its parent step. Right reads
        /// SelectItemVM, while Left reads SelectSFCItem.
        /// </summary>
        private void SelectItemUseLeftRightKey(System.Windows.Input.Key key)
        {
            if (key == System.Windows.Input.Key.Right)
            {
                if (canvasViewModel.SelectItemVM != null && canvasViewModel.SelectItemVM is StepViewModel)
                {
                    var step = canvasViewModel.SelectItemVM as StepViewModel;
                    if (step.ActionItems.Any() && step.SelectRow == null)
                    {
                        var actionitem = step.ActionItems.First();
                        canvasViewModel.SelectSFCItem = actionitem;
                        actionitem.ModelSetFocus();
                    }
                }
            }
            else if (key == System.Windows.Input.Key.Left)
            {
                if (canvasViewModel.SelectSFCItem != null && canvasViewModel.SelectSFCItem is ActionAdapterItem)
                {
                    if (canvasViewModel.SelectSFCItem.ParentObject != null)
                    {
                        (canvasViewModel.SelectSFCItem.ParentObject as StepViewModel).ModelSetFocus();
                    }
                }
            }
        }
        /// <summary>
        /// Subscribed to the preview event, so layout focus is reset before the control handles the
        /// press.
        /// </summary>
        private void DiagramControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            canvasViewModel.ResetLayoutFocus();
        }

        /// <summary>
        /// Commits only the transaction opened by DiagramControl_BeforeItemsMoving. Before the
        /// commit, it reroutes connectors of moved SFC items and refreshes point data of moved
        /// lines. A single-item drag opens no transaction, so nothing is committed here.
        /// </summary>
        private void DiagramControl_CustomItemDragResult(object sender, DiagramCustomItemDragResultEventArgs e)
        {
            if (isUndoManagerCreateTrans)
            {
                var selectconns = diagramControl.SelectedItems.Where(item => item.DataContext is SFCItemViewModelBase);
                // The selection is DiagramItems, so this calls the private DiagramItem overload,
                // not the view model one.
                UpdateConnectorLayout(selectconns);

                var selectlines = diagramControl.SelectedItems.Where(item => item.DataContext is LineViewModel);
                if (selectlines.Any())
                {
                    foreach (var item in selectlines)
                    {
                        var lvm = item.DataContext as LineViewModel;
                        lvm.UpdatePointData();
                    }
                }
                UndoManagerCommitTransaction();
            }
        }
        private void DiagramControl_BeforeItemsMoving(object sender, DiagramBeforeItemsMovingEventArgs e)
        {
            // Only a move of two or more items opens a transaction.
            if (diagramControl.SelectedItems.Count > 1)
            {
                UndoManagerCreateTransaction();
            }
        }

        private bool CheckIsOnlineMode()
        {
            return canvasViewModel.IsOnlineMode;
        }
        /// <summary>
        /// With an active text editor and at most one selected item, the text is deleted instead.
        /// Otherwise, deletions are recorded inside one transaction in this order: connector lines,
        /// then each item's link lines, bookmark and item, then anything pushed onto
        /// StackModelRemoveRecords during that recording.
        /// </summary>
        public void DeleteSeleteItems()
        {
            var selectVM = canvasViewModel.SelectItemVM;
            var selectItems = diagramControl.SelectedItems.ToList();
            if (selectVM != null && selectItems.Count <= 1)
            {
                if (selectVM.IsActiveEditor)
                {
                    selectVM.ItemTextEdit.Delete();
                    return;
                }
            }

            // Cleared before the transaction, so only removals recorded by this delete are drained
            // below.
            StackModelRemoveRecords.Clear();
            UndoManagerCreateTransaction();

            var selitem = canvasViewModel.FoundItem;
            var selcount = diagramControl.SelectedItems.Count;
            // An action row found with no diagram selection is removed from its step directly
            // rather than through recorded actions.
            if (selitem is ActionAdapterItem && selcount == 0)
            {
                if (selitem.ParentObject != null && selitem.ParentObject is StepViewModel)
                {
                    (selitem.ParentObject as StepViewModel).RemoveActionItem(selitem as ActionAdapterItem);
                }
            }
            else
            {
                // A copy, so the loops are unaffected if SelectedItems changes while actions are
                // recorded. It also lets CheckLineViewModelIsRemoving see lines in the set.
                deleteItemTemps = new List<DiagramItem>(diagramControl.SelectedItems.ToList());
                var connectoritems = deleteItemTemps.Where(item => item is DevExpress.Diagram.Core.IDiagramConnector);
                if (connectoritems.Any())
                {
                    foreach (var item in connectoritems.ToList())
                    {
                        var linedata = (item as FrameworkElement).DataContext as SFCLineSourceData;
                        UndoActionManager.RecordAction(new DelSFCLinkLineUndoableAction(this.canvasViewModel, linedata));
                    }
                }
                // Each non-connector item is expected to have an SFCItemViewModelBase as its
                // DataContext.
                var selectitems = deleteItemTemps.Where(item => item != null && !(item is DevExpress.Diagram.Core.IDiagramConnector));
                if (selectitems.Any())
                {
                    foreach (var item in selectitems.ToList())
                    {
                        var vm = (item as FrameworkElement).DataContext as SFCItemViewModelBase;
                        var linedatas = vm.GetAllLineSourceDatas();
                        if (linedatas.Any())
                        {
                            foreach (var data in linedatas.ToList())
                            {
                                UndoActionManager.RecordAction(new DelSFCLinkLineUndoableAction(this.canvasViewModel, data));
                            }
                        }


                        // Link lines are recorded before the bookmark and the item itself, so
                        // their removal comes first in the transaction.
                        this.UndoActionManager.RecordAction(new DelBookMarkItemUndoableAction(this.canvasViewModel, vm));
                        this.UndoActionManager.RecordAction(new DelSFCItemUndoableAction(this.canvasViewModel, vm));
                    }

                }

                // Emptied before the stack is drained, so CheckLineViewModelIsRemoving no longer
                // matches the snapshot from here on.
                deleteItemTemps.Clear();

                // Popped last-in first-out. Line view models also pass through
                // CheckLineViewModelState, which may reconnect their neighbours before the line
                // itself is recorded as deleted.
                while (StackModelRemoveRecords.Any())
                {
                    var vm = StackModelRemoveRecords.Pop();
                    if (vm is LineViewModel)
                    {
                        CheckLineViewModelState(vm as LineViewModel);
                    }
                    this.UndoActionManager.RecordAction(new DelBookMarkItemUndoableAction(this.canvasViewModel, vm));
                    this.UndoActionManager.RecordAction(new DelSFCItemUndoableAction(this.canvasViewModel, vm));
                }

            }
            UndoManagerCommitTransaction();
        }
        /// <summary>
        /// copyitem is cleared first, so a copy routed to a text editor leaves nothing for an
        /// internal paste. Otherwise the selected SFC view models are serialized, and the XML goes
        /// onto the clipboard as a stream under SFCCopyFormat.
        /// </summary>
        public void CopySeleteItems()
        {
            copyitem.Clear();

            var selectVM = canvasViewModel.SelectItemVM;
            var selectItems = diagramControl.SelectedItems;
            if (selectVM != null && selectItems.Count <= 1)
            {
                if (selectVM.IsActiveEditor)
                {
                    selectVM.ItemTextEdit.Copy();
                    return;
                }
            }

            var selitem = canvasViewModel.FoundItem;
            var selcount = diagramControl.SelectedItems.Count;
            // With no diagram selection and an action row found, a step in edit mode copies its
            // text instead.
            if (selitem is ActionAdapterItem && selcount == 0)
            {
                if (selitem.ParentObject != null && selitem.ParentObject is StepViewModel)
                {
                    var st = selitem.ParentObject as StepViewModel;
                    if (st.IsActiveEditor)
                    {
                        st.ItemTextEdit.Copy();
                        return;
                    }
                }
            }



            foreach (var item in selectItems)
            {
                if ((item as FrameworkElement).DataContext is SFCItemViewModelBase)
                {
                    copyitem.Add((item as FrameworkElement).DataContext as SFCItemViewModelBase);
                }
            }

            var myclone = GetCloneItme();
            if (myclone != null)
            {
                Stream ms = new MemoryStream();
                myclone.Save(ms);
                // Rewound so that a reader of the clipboard stream starts at the beginning of the
                // XML.
                ms.Position = 0;

                System.Windows.DataObject da = new System.Windows.DataObject();
                da.SetData(SFCCanvasViewModel.SFCCopyFormat, ms);
                System.Windows.Clipboard.SetDataObject(da);
            }
        }


        /// <summary>
        /// Unlike copy and delete, the editor check here ignores how many items are selected.
        /// Otherwise the cut is a copy followed by a delete, with the delete opening its own
        /// transaction.
        /// </summary>
        public void CutSeleteItems()
        {
            var selectVM = canvasViewModel.SelectItemVM;
            if (selectVM != null)
            {
                if (selectVM.IsActiveEditor)
                {
                    IsActiveEditCopy = true;
                    selectVM.ItemTextEdit.Cut();
                    return;
                }
            }

            CopySeleteItems();
            DeleteSeleteItems();
        }

        /// <summary>
        /// Reading the clipboard can throw while another process holds it. With retry 1 there are
        /// at most two immediate attempts, and the result is null if both fail.
        /// </summary>
        private System.Windows.IDataObject TryGetClipboardDataObject(int retry = 1)
        {
            System.Windows.IDataObject theDataObject = null;
            try
            {
                theDataObject = System.Windows.Clipboard.GetDataObject();
            }
            catch (Exception)
            {
                if (retry > 0)
                {
                    theDataObject = TryGetClipboardDataObject(retry -= 1);
                }
            }
            return theDataObject;            
        }
        /// <summary>
        /// The transaction is opened before either branch, so an editor paste is also committed as
        /// a transaction. With a selected view model that is not editing, nothing is pasted.
        /// Otherwise the XML comes from the clipboard's SFC format, or else from this controller's
        /// own copy.
        /// </summary>
        public void Paste()
        {
            UndoManagerCreateTransaction();

            var selectVM = canvasViewModel.SelectItemVM;
            if (selectVM != null)
            {
                if (selectVM.IsActiveEditor)
                {
                    selectVM.ItemTextEdit.Paste();
                }
            }
            else
            {
                XElement pasteelement = null;
                var iData = TryGetClipboardDataObject(1);
                if (iData != null)
                {
                    if (iData.GetDataPresent(SFCCanvasViewModel.SFCCopyFormat))
                    {
                        pasteelement = XElement.Load(iData.GetData(SFCCanvasViewModel.SFCCopyFormat) as Stream);
                    }
                    else
                    {
                        pasteelement = GetCloneItme();
                    }
                }
                else
                {
                    pasteelement = GetCloneItme();
                }
                
                // For each pasted object, links to objects outside the pasted set are dropped
                // first. If its GlobalId already exists in the worksheet, it gets a new Guid, and
                // links inside the set are rewritten to that Guid. Its position then moves by 50
                // on both axes, for example from (100, 200) to (150, 250).
                var newobject = codeReader.ReadSfcObject(pasteelement);
                foreach (var newitem in newobject.ToList())
                {
                    CheckAndRemoveLinkID(newobject, newitem);

                    if (CodeBody.Where(item => item.GlobalId.Equals(newitem.GlobalId)).Any())
                    {
                        // A pasted step whose id collides also loses its InitialStep flag.
                        if (newitem is GraphObject.SFC.Step && (newitem as GraphObject.SFC.Step).InitialStep)
                        {
                            (newitem as GraphObject.SFC.Step).InitialStep = false;
                        }
                        var oldid = newitem.GlobalId;
                        var newid = Guid.NewGuid();
                        newitem.GlobalId = newid;
                        ChangeLinkID(newobject, oldid, newid);
                    }

                    SetOffset(newitem, 50);
                }

                // Items are created before the connector lines built from the same objects.
                canvasViewModel.CreateItemFromSFCObject(newobject);
                canvasViewModel.CreateItemConnectorLine(newobject);
            }

            UndoManagerCommitTransaction();

        }

        /// <summary>
        /// With at most one selected item in text edit mode, the editor's text undo runs instead.
        /// Otherwise the flag marks the undo, so items generated during it are deferred and
        /// selected afterwards.
        /// </summary>
        public void Undo()
        {
            var selectVM = canvasViewModel.SelectItemVM;
            var selectItems = diagramControl.SelectedItems;
            if (selectVM != null && selectItems.Count <= 1)
            {
                if (selectVM.IsActiveEditor)
                {
                    selectVM.ItemTextEdit.Undo();
                    return;
                }
            }

            isUndoRedoAction = true;
            this.UndoActionManager?.Undo();
            isUndoRedoAction = false;

            UpdateSelectItems();
        }

        /// <summary>
        /// Unlike Undo, this never routes to a text editor.
        /// </summary>
        public void Redo()
        {
            isUndoRedoAction = true;
            this.UndoActionManager?.Redo();
            isUndoRedoAction = false;

            UpdateSelectItems();
        }


        public bool CanDeleteSeleteItems()
        {
            var selitem = canvasViewModel.FoundItem;
            var selcount = diagramControl.SelectedItems.Count;

            // A found action row with no diagram selection can always be deleted, which matches
            // the direct removal in DeleteSeleteItems.
            if (selitem is ActionAdapterItem && selcount == 0)
            {
                return true;
            }

            return DevExpress.Diagram.Core.Native.DiagramControlActions.CanDeleteSelectedItems(this.diagramControl);
        }

        public bool CanCopySeleteItems()
        {
            return CanCopyOrCut();
        }

        /// <summary>
        /// If the selection contains any SFCDiagramItem, DevExpress decides. Otherwise, copy or cut
        /// is allowed only for an action row whose parent step is in edit mode.
        /// </summary>
        private bool CanCopyOrCut()
        {
            var selectItems = diagramControl.SelectedItems;
            if (selectItems != null && selectItems.Any())
            {
                if (selectItems.Where(item => item is SFCDiagramItem).Select(item => item is SFCDiagramItem).Any())
                {
                    return DevExpress.Diagram.Core.Native.DiagramControlActions.CanCopySelectedItems(this.diagramControl);
                }
            }

            var selitem = canvasViewModel.FoundItem;
            if (selitem != null)
            {
                if (selitem is ActionAdapterItem)
                {
                    if (selitem.ParentObject is StepViewModel)
                    {
                        var step = selitem.ParentObject as StepViewModel;
                        if (step.IsActiveEditor)
                            return true;
                    }
                }
            }

            return false;           

        }

        /// <summary>
        /// With a selected view model, pasting is possible only into its active editor. Otherwise
        /// it needs SFC data on the clipboard, or a non-empty internal copy list.
        /// </summary>
        public bool CanPaste()
        {
            var selectVM = canvasViewModel.SelectItemVM;
            if (selectVM != null)
            {
                return selectVM.IsActiveEditor;
            }
            else
            {
                var iData = TryGetClipboardDataObject(1);
                if (iData != null)
                {
                    if (iData.GetDataPresent(SFCCanvasViewModel.SFCCopyFormat))
                    {
                        return true;
                    }
                }

                return copyitem.Count > 0;
            }
        }

        public bool CanCutSeleteItems()
        {
            return CanCopyOrCut();
        }

        public bool CanUndo()
        {

            // Throws if UndoActionManager has not been assigned.
            return UndoActionManager.CanUndo;
        }

        public bool CanRedo()
        {

            return UndoActionManager.CanRedo;
        }

        public void SelectAll()
        {
            // The flag marks the resulting selection change as programmatic for handlers that run
            // during SelectAll.
            isModelSet = true;
            diagramControl.SelectAll();
            isModelSet = false;
        }


        public bool CanSelectAll()
        {
            return diagramControl.Items.Count > 0;
        }

        /// <summary>
        /// Finds the diagram items whose DataContext equals each view model, gathers their incoming
        /// and outgoing connectors, and reroutes them together. A connector shared by two items is
        /// added twice.
        /// </summary>
        public void UpdateConnectorLayout(IEnumerable<SFCItemViewModelBase> items)
        {
            List<DiagramConnector> connectors = new List<DiagramConnector>();
            foreach (var item in items)
            {
                var refitems = diagramControl.Items.Where(i => i.DataContext.Equals(item));
                if (refitems.Any())
                {
                    foreach (var refitem in refitems)
                    {
                        connectors.AddRange(refitem.OutgoingConnectors.Concat(refitem.IncomingConnectors).Cast<DiagramConnector>());
                    }
                }
            }
            UpdateConnectorLayout(connectors);
        }

        internal void FocusDiagramControl()
        {
            diagramControl.Focus();
        }

        private void UpdateConnectorLayout(IEnumerable<DiagramItem> items)
        {
            List<DiagramConnector> connectors = new List<DiagramConnector>();
            if (items.Any())
            {
                foreach (var item in items)
                {
                    connectors.AddRange(item.OutgoingConnectors.Concat(item.IncomingConnectors).Cast<DiagramConnector>());
                }
            }
            UpdateConnectorLayout(connectors);

        }
        /// <summary>
        /// Rerouting is skipped when there is nothing to update.
        /// </summary>
        private void UpdateConnectorLayout(IEnumerable<DiagramConnector> connectors)
        {
            if (connectors.Any())
            {
                diagramControl.UpdateConnectorsRoute(connectors);
            }
        }


        /// <summary>
        /// Selects every diagram item bound to the view model. isShowAll asks for full
        /// two-dimensional scrolling even when a single item is selected.
        /// </summary>
        public void SetSelectItem(SFCItemViewModelBase item, bool isShowAll = false)
        {
            IEnumerable<DiagramItem> selectitems = diagramControl.Items.Where(data => data.DataContext.Equals(item));
            OnSelectItems(selectitems, isShowAll);
        }

        public void ClearSelectItem()
        {
            this.diagramControl.ClearSelection();
        }

        public int SelectedItemsCount()
        {
            return this.diagramControl.SelectedItems.Count;
        }

        public bool CheckNameDuplicated(string name)
        {
            return canvasViewModel.CheckNameDuplicated(name);
        }

        /// <summary>
        /// Reports true during undo/redo, for a line already pushed for removal, or for a line in
        /// the current delete snapshot. Otherwise false.
        /// </summary>
        public bool CheckLineViewModelIsRemoving(LineViewModel lineVM)
        {
            if (isUndoRedoAction)
            {
                return true;
            }
            if (StackModelRemoveRecords.Contains(lineVM))
            {
                return true;
            }

            if (deleteItemTemps.Any())
            {
                if (deleteItemTemps.Where(item => item.DataContext != null && item.DataContext.Equals(lineVM)).Any())
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Each item is pushed at most once, so DeleteSeleteItems records each removal only once.
        /// </summary>
        public void RecordFromModelRemoveItem(SFCItemViewModelBase removeitem)
        {
            if (!StackModelRemoveRecords.Contains(removeitem))
            {
                StackModelRemoveRecords.Push(removeitem);
            }


        }

        public void UndoManagerCreateTransaction()
        {
            // The flag is set before the manager call, so it is already true for anything that
            // runs inside CreateTransaction.
            isUndoManagerCreateTrans = true;
            this.undoActionManager.CreateTransaction();
        }

        public void UndoManagerCommitTransaction()
        {
            isUndoManagerCreateTrans = false;
            this.undoActionManager.CommitTransaction();
            // After the commit, items generated during the transaction are selected and brought
            // into view.
            UpdateSelectItems();
        }
       
        /// <summary>
        /// Decides what to do with a batch of generated items. The first non-empty batch after
        /// IsInitCreateItem is dropped. During a transaction or undo/redo, items are kept for later
        /// selection. Otherwise they are selected immediately.
        /// </summary>
        public void RecordAndShowOnNewItems(DiagramItemsGeneratedEventArgs e)
        {
            if (e.GeneratedItems.Any() && IsInitCreateItem)
            {
                IsInitCreateItem = false;
                return;
            }

            if (isUndoManagerCreateTrans|| isUndoRedoAction)
            {
                recordNewItems.AddRange(e.GeneratedItems);               
            }
            else
            {
                var selectitems = new List<DiagramItem>();
                selectitems.AddRange(e.GeneratedItems);
                OnSelectItems(selectitems);
            }
        }
        public void BeginInit()
        {
            dataBehavior.BeginInit();
        }

        public void EndInit()
        {
            dataBehavior.EndInit();
        }

        /// <summary>
        /// The source argument is not used.
        /// </summary>
        internal void Print(object source)
        {
            this.diagramControl.ShowPrintPreview();
        }

        private void UpdateLayout()
        {
            this.diagramControl.UpdateLayout();
        }
        /// <summary>
        /// Returns null when nothing was copied. Otherwise builds a "copyitem" root holding, in
        /// copy order, each view model's ISFCObject graph object, followed by a step's ActionBlock
        /// when it has one.
        /// </summary>
        private XElement GetCloneItme()
        {
            XElement myclone = null;
            if (copyitem.Count > 0)
            {

                List<ISFCObject> selecteditem = new List<ISFCObject>();
                foreach (var item in copyitem)
                {
                    if (item.GraphObject is ISFCObject)
                    {
                        selecteditem.Add(item.GraphObject as ISFCObject);
                    }

                    if (item is StepViewModel)
                    {
                        if ((item as StepViewModel).ActionBlock != null)
                        {
                            selecteditem.Add((item as StepViewModel).ActionBlock);
                        }
                    }

                }

                myclone = new XElement("copyitem");
                foreach (var i in selecteditem)
                {
                    i.AppendXml(myclone);
                }
            }
            return myclone;
        }

        /// <summary>
        /// Rewrites every reference to oldid in the pasted set, both single ConnectionIn links and
        /// entries in ConnectionInList. For example, when step A gets a new id, a transition whose
        /// ConnectionIn pointed to A now points to the new Guid.
        /// </summary>
        private void ChangeLinkID(IEnumerable<ISFCObject> obj, Guid oldid, Guid newid)
        {
            var searchobjects = obj.Where(item => {
                if (item is IConnectionPointIn)
                {
                    var con = (item as IConnectionPointIn).ConnectionIn;
                    if (con == null)
                    {
                        return false;
                    }
                    return con.GlobalId.Equals(oldid);

                }
                else if (item is IConnectionPointIns)
                {
                    foreach (var con in (item as IConnectionPointIns).ConnectionInList)
                    {
                        if (con?.GlobalId.Equals(oldid) == true)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });
            if (searchobjects.Any())
            {
                foreach (var item in searchobjects.ToList())
                {
                    if (item is IConnectionPointIn)
                    {
                        (item as IConnectionPointIn).ConnectionIn.GlobalId = newid;
                    }
                    else if (item is IConnectionPointIns)
                    {
                        var cons = (item as IConnectionPointIns).ConnectionInList;
                        foreach (var con in cons)
                        {
                            if (con.GlobalId.Equals(oldid))
                            {
                                con.GlobalId = newid;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only incoming links whose target is in the pasted set. List entries are removed
        /// while iterating over a ToList copy.
        /// </summary>
        private void CheckAndRemoveLinkID(IEnumerable<ISFCObject> obj, ISFCObject newitem)
        {
            if (newitem is IConnectionPointIn)
            {
                var con = (newitem as IConnectionPointIn).ConnectionIn;
                if (con != null)
                {
                    if (!obj.Where(item => item.GlobalId.Equals(con.GlobalId)).Any())
                    {
                        (newitem as IConnectionPointIn).ConnectionIn = null;
                    }
                }
            }
            else if (newitem is IConnectionPointIns)
            {
                var cons = (newitem as IConnectionPointIns).ConnectionInList;
                if (cons.Count > 0)
                {
                    foreach (var con in cons.ToList())
                    {
                        if (!obj.Where(item => item.GlobalId.Equals(con.GlobalId)).Any())
                        {
                            cons.Remove(con);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Replaces the position rather than mutating it, adding the offset to both X and Y.
        /// </summary>
        private void SetOffset(ISFCObject obj, int offset)
        {
            int x = obj.GraphPosition.X + offset;
            int y = obj.GraphPosition.Y + offset;
            obj.GraphPosition = new GraphObject.Element.Position(x, y);
        }
        /// <summary>
        /// When ItemCount is 1 and InOrOutLineID is not empty, deletion of both end connectors is
        /// recorded and their linked items are joined directly. For convergences the in/out
        /// connector's item becomes the target, and for divergences it becomes the source. Any
        /// other line type passes null items and index -1. When ItemCount is 1 with an empty id,
        /// only the last connector's link is removed.
        /// </summary>
        private void CheckLineViewModelState(LineViewModel lineVM)
        {
            if (!lineVM.InOrOutLineID.Equals(System.Guid.Empty) && lineVM.ItemCount == 1)
            {
                var inoutconn = lineVM.InOrOutConnector;
                var lastconn = lineVM.LastConnector;
                object newsource = null;
                object newtentarget = null;
                int newsourceindex = -1;
                int newtentargetindex = -1;
                if (lineVM.LineType == DiversionLineType.SelectionConvergence || lineVM.LineType == DiversionLineType.SimultaneousConvergence)
                {
                    newtentarget = inoutconn.LinkItem;
                    newtentargetindex = inoutconn.LinkItemIndex;

                    newsource = lastconn.LinkItem;
                    newsourceindex = lastconn.LinkItemIndex;
                }
                else if (lineVM.LineType == DiversionLineType.SelectionDivergence || lineVM.LineType == DiversionLineType.SimultaneousDivergence)
                {
                    newsource = inoutconn.LinkItem;
                    newsourceindex = inoutconn.LinkItemIndex;

                    newtentarget = lastconn.LinkItem;
                    newtentargetindex = lastconn.LinkItemIndex;
                }

                this.UndoActionManager.RecordAction(new DelSFCLinkLineUndoableAction(this.canvasViewModel, inoutconn.LinkSourceData));
                this.UndoActionManager.RecordAction(new DelSFCLinkLineUndoableAction(this.canvasViewModel, lastconn.LinkSourceData));
                canvasViewModel.CreateConnectObject(newsource, newtentarget, newsourceindex, newtentargetindex);

            }
            else if (lineVM.ItemCount == 1)
            {
                var lastconn = lineVM.LastConnector;
                this.UndoActionManager.RecordAction(new DelSFCLinkLineUndoableAction(this.canvasViewModel, lastconn.LinkSourceData));
            }
        }


        /// <summary>
        /// The item must be in the control's Items, otherwise First throws
        /// InvalidOperationException.
        /// </summary>
        public void OnSelectItem(DiagramItem item)
        {
            var founditems = diagramControl.Items.Where(data => data.Equals(item));
            diagramControl.SelectItem(founditems.First());
            diagramControl.BringSelectionIntoView(DevExpress.Diagram.Core.BringIntoViewMode.MinimalTwoDimensional);
        }

        private void UpdateSelectItems()
        {
            if (recordNewItems.Any())
            {
                OnSelectItems(recordNewItems);
                recordNewItems.Clear();
            }
        }


        /// <summary>
        /// Several items are brought into full two-dimensional view. A single item uses minimal
        /// scrolling unless isShowAll is set. A deferred query passed in, as from SetSelectItem, is
        /// re-evaluated by each Any, Count and SelectItems call.
        /// </summary>
        private void OnSelectItems(IEnumerable<DiagramItem> items, bool isShowAll = false)
        {
            if (items.Any())
            {
                isModelSet = true;
                diagramControl.SelectItems(items);
                if (items.Count() > 1)
                {
                    diagramControl.BringSelectionIntoView(DevExpress.Diagram.Core.BringIntoViewMode.TwoDimensional);
                }
                else
                {
                    if (isShowAll)
                    {
                        diagramControl.BringSelectionIntoView(DevExpress.Diagram.Core.BringIntoViewMode.TwoDimensional);
                    }
                    else
                    {
                        diagramControl.BringSelectionIntoView(DevExpress.Diagram.Core.BringIntoViewMode.MinimalTwoDimensional);
                    }
                }
                isModelSet = false;
            }
        }

        /// <summary>
        /// Removes the handlers added in the constructor, other than KeyUp.
        /// </summary>
        private void UnRegister()
        {
            this.diagramControl.ZoomFactorChanged -= this.canvasViewModel.MainDiagramControl_ZoomFactorChanged;
            this.diagramControl.UpdateDragDropObject -= this.canvasViewModel.MainDiagramControl_UpdateDragDropObject;
            this.diagramControl.SelectionChanged -= this.canvasViewModel.MainDiagramControl_SelectionChanged;
            this.diagramControl.CheckTransitionExistEvent -= this.canvasViewModel.MainDiagramControl_CheckTransitionExist;
            this.diagramControl.CheckDeviceIsSameEvent -= this.canvasViewModel.MainDiagramControl_CheckIsSameDevice;

            this.diagramControl.BeforeItemsMoving -= DiagramControl_BeforeItemsMoving;
            this.diagramControl.CustomItemDragResult -= DiagramControl_CustomItemDragResult;

            this.diagramControl.PreviewMouseLeftButtonDown -= DiagramControl_MouseLeftButtonDown;
            this.diagramControl.KeyDown -= DiagramControl_PreviewKeyDown;
            this.diagramControl.CheckIsOnlineMode -= this.CheckIsOnlineMode;
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Managed cleanup runs only when disposing is true. The finalizer path just marks the
        /// object disposed. After cleanup, the fields are null, so any later call into this
        /// controller throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    UnRegister();
                    tempNameController = null;
                    undoActionManager = null;
                    copyList.Clear();
                    copyList = null;
                    copyitem.Clear();
                    copyitem = null;
                    codeReader = null;
                    modelRemoveItems.Clear();
                    modelRemoveItems = null;
                    StackModelRemoveRecords.Clear();
                    StackModelRemoveRecords = null;


                    canvasViewModel = null;
                    diagramControl = null;
                }

                disposedValue = true;
            }
        }

        ~SFCCanvasModelController()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        [SuppressMessage("Warnings", "CA2213:可處置的欄位應該是可處置的", Justification = "<暫止>")]
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
            // Explicit disposal has already cleaned up, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Moves a drop point to the right of each existing item that contains it, checking items
        /// in the order the view model returns them. For example, point (100, 40) inside an item at
        /// X=200 with width 120 becomes (470, 40), since 100+200+120+50 = 470. If the new X exceeds
        /// 1000, X resets to 0 and Y becomes point.Y plus 150 per wrap, so 40 becomes 190 after the
        /// first wrap.
        /// </summary>
        internal System.Windows.Point CalculateNewPosition(System.Windows.Point point)
        {
            var result = point;
            var list = canvasViewModel.OnSortSFCItemXwithLine();
            int yoffset = 0;
            double basey = point.Y;
            foreach (var existitem in list)
            {
                if (existitem.CheckPointIsContain(result))
                {
                    // Built from the original point.X, not from the already moved result.
                    double x = point.X + existitem.Position.X + existitem.UIWidth + 50;
                    if (x > 1000)
                    {
                        yoffset += 1;
                        x = 0;
                        basey = point.Y + yoffset * 150;
                    }
                    result = new System.Windows.Point(x, basey);
                }
            }
            return result;
        }
    }
}
