/*
 * Code-behind for a step in the graph editor: a name editor and an action grid bound to a
 * StepViewModel. The view model drives the view through events subscribed in the constructor
 * (focus requests, column refits, position queries, focus moves), and CloseView unsubscribes them.
 * Drag handlers accept action records from other steps, tree nodes naming existing actions, and
 * variables of derived or array type, and pass each one to view model methods. A record drag from
 * the grid is wrapped in an undo transaction that opens in Tableview_StartRecordDrag and closes in
 * Tableview_CompleteRecordDragDrop.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using PelreLin.DranoVel.Core.DragDrop;
    using PelreLin.DranoVel.Handler;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
    using PelreLin.DranoVel.Programming.UI.Utility;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;

    public partial class StepView : UserControl, ISFCGraphView, IRendering
    {
        /// <summary>
        /// Row index of the previously selected action, recorded before a focus request changes the
        /// selection; -1 means none.
        /// </summary>
        private int preRowHandle = -1;
        /// <summary>
        /// Null until the view-model constructor runs and again after CloseView.
        /// </summary>
        private StepViewModel viewmodel;
        /// <summary>
        /// Blocks nested UpdateColumnsWidth calls while a refit is running.
        /// </summary>
        private bool updateflag = false;

        public StepView()
        {
            // AllowInfiniteGridSize is a static setting on the DevExpress grid base class, so it
            // applies to every grid in the process, not only this one.
            DataControlBase.AllowInfiniteGridSize = true;

            this.InitializeComponent();
            // The converter has to be created after InitializeComponent, because it is given the
            // StepName editor as its owner and then formats that editor's displayed text.
            TextEditEllipsisConverter converter = new TextEditEllipsisConverter();
            converter.OwnerEdit = this.StepName;
            this.StepName.DisplayTextConverter = converter;
            // GotFocus is a routed event, so focus entering any child of this view also triggers
            // the layout pass.
            this.GotFocus += this.SelectEventHandler;
        }
        public StepView(StepViewModel vm)
            : this()
        {
            // View and model are linked in both directions: the view model is the DataContext, and
            // the view model holds this view through Content.
            this.DataContext = vm;
            this.viewmodel = vm;
            this.viewmodel.Content = this;
            // The view model calls back into the view through these events. Each subscription is
            // removed again in CloseView.
            this.viewmodel.ModelSetFocusItemEvent += this.Viewmodel_ModelSetFocusItemEvent;

            this.viewmodel.GetAcitonItemUIPosition += this.GetActionItemUIPosition;
            this.viewmodel.UpdateColumnsWidth += this.UpdateColumnsWidth;
            this.viewmodel.SetButtonLostFocus += this.Viewmodel_SetButtonLostFocus;
            this.viewmodel.EnterLeaveEvent += this.Viewmodel_EnterLeaveEvent;

            UIFrameworkManager.LanguageManager.LanguageChanged += new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler;
        }

        private void Viewmodel_EnterLeaveEvent()
        {
            Keyboard.Focus(this.TextPanel);
        }

        public void SelectEventHandler(object sender, RoutedEventArgs e)
        {
            (sender as StepView).UpdateLayout();
        }

        /// <summary>
        /// Runs the view model's document-changed layout handling after a language change. Does
        /// nothing once CloseView has cleared the view model.
        /// </summary>
        public void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.viewmodel?.Layout_CurrentDocumentChanged(sender, e);
        }

        /// <summary>
        /// Moves focus back one element only when the add-action button holds it, so that the
        /// button gives up focus. Focus on any other element is left alone.
        /// </summary>
        private void Viewmodel_SetButtonLostFocus()
        {
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Previous);
            if (Keyboard.FocusedElement is UIElement elementWithFocusInitially && elementWithFocusInitially.Equals(this.BtnAddAction))
            {
                elementWithFocusInitially.MoveFocus(request);
            }
        }

        /// <summary>
        /// Undoes everything the constructor wired up: every handler is removed and both the
        /// view-model and DataContext references are cleared. It reads viewmodel, so it has to run
        /// while that field is still set.
        /// </summary>
        public void CloseView()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler;
            this.viewmodel.EnterLeaveEvent -= this.Viewmodel_EnterLeaveEvent;
            this.viewmodel.ModelSetFocusItemEvent -= this.Viewmodel_ModelSetFocusItemEvent;
            this.viewmodel.GetAcitonItemUIPosition -= this.GetActionItemUIPosition;
            this.viewmodel.UpdateColumnsWidth -= this.UpdateColumnsWidth;
            this.viewmodel.SetButtonLostFocus -= this.Viewmodel_SetButtonLostFocus;
            this.GotFocus -= this.SelectEventHandler;
            this.viewmodel = null;
            this.DataContext = null;
        }

        public void SelectAll()
        {
            // Posted at Background priority so that focus and selection are applied after pending
            // layout and input work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
            new Action(() =>
            {
                this.StepName.Focus();
                this.StepName.SelectAll();
            }));
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            // Draws this control's own content into the supplied drawing context through the base
            // OnRender.
            base.OnRender(drawingContext);
        }

        #region SetActionEditorFocus
        /// <summary>
        /// Acts only when the item is the last action in the list. It looks up the cell in the last
        /// row and current column (with three actions, row handle 2), then, at Background priority,
        /// focuses that cell's inner TextEdit and then the cell itself. An item that is not in the
        /// list, or is not the last one, is ignored.
        /// </summary>
        public void SetActionEditorLostFocus(ActionAdapterItem item)
        {
            if (item != null)
            {
                ActionAdapterItem aItem = item;
                if (this.viewmodel.ActionItems.IndexOf(aItem) > -1)
                {
                    if (aItem == this.viewmodel.ActionItems.Last<ActionAdapterItem>())
                    {
                        FrameworkElement elementCell = this.Tableview.GetCellElementByRowHandleAndColumn(this.viewmodel.ActionItems.Count - 1, this.actionGrid.CurrentColumn);
                        if (elementCell != null)
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            new Action(() =>
                            {
                                try
                                {
                                    // Expects the cell to be a LightweightCellEditor whose first
                                    // visual child is the TextEdit. Any exception is written to
                                    // the console and rethrown on the dispatcher.
                                    DependencyObject child = VisualTreeHelper.GetChild(elementCell as LightweightCellEditor, 0);
                                    (child as TextEdit)?.Focus();
                                    (child as TextEdit)?.Focus();
                                    elementCell.Focus();
                                    Keyboard.Focus(elementCell);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex);
                                    throw;
                                }
                            }));
                        }
                    }
                }
            }
        }
        #endregion
        #region SetFocusItem

        /// <summary>
        /// Handles focus requests from the view model. When the item is this step, it focuses the
        /// name editor and selects either the first match of searchText or the whole name. When the
        /// item is one of this step's actions, it expands the step, focuses that row in the
        /// ActionName column and can open the editor. Items from other steps are ignored.
        /// </summary>
        private void Viewmodel_ModelSetFocusItemEvent(ISFCCommon item, string searchText, bool isEnter = false, bool IsGotoPosition = false)
        {
            if (item.Equals(this.viewmodel))
            {
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Example: for the name "Step_Fill" and the search "Fill", IndexOf gives 5, so
                    // characters 5 to 8 are selected. A null name, or no match (-1), leaves focus
                    // unchanged.
                    int? startIndex = this.StepName.Text?.IndexOf(searchText);
                    int len = searchText.Length;
                    if (startIndex.HasValue && startIndex.Value != -1)
                    {
                        // Focus and selection are posted to the dispatcher, so they are applied
                        // after the current handler has returned.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.StepName.Focus();
                            this.StepName.Select(startIndex.Value, len);
                        }));
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.StepName.Focus();
                        this.StepName.SelectAll();
                    }));
                }
            }
            else if (item is ActionAdapterItem)
            {
                ActionAdapterItem aItem = item as ActionAdapterItem;
                int index = this.viewmodel.ActionItems.IndexOf(aItem);
                if (index > -1)
                {
                    // Saves the old selection's index before SelectRow is changed. The index is -1
                    // when the current selection is not in the list.
                    this.preRowHandle = this.viewmodel.ActionItems.IndexOf(this.viewmodel.SelectRow);
                    if (!this.viewmodel.IsExpand)
                    {
                        this.viewmodel.IsExpand = true;
                    }
                    this.viewmodel.ActionFocus();
                    this.viewmodel.SelectRow = aItem;
                    // If no column is named ActionName, CurrentColumn becomes null.
                    GridColumn column = this.actionGrid.Columns.OfType<GridColumn>().FirstOrDefault(columns => columns.Name == "ActionName");
                    this.actionGrid.CurrentColumn = column;
                    this.Tableview.FocusedRowHandle = index;
                    FrameworkElement elementCell = this.Tableview.GetCellElementByRowHandleAndColumn(index, this.actionGrid.CurrentColumn);
                    this.viewmodel.OnLostFocus();
                    // The editor is opened only when the cell is not already a
                    // LightweightCellEditor. A null cell also passes this test.
                    if (isEnter && !(elementCell is LightweightCellEditor))
                    {
                        this.Tableview.ShowEditor();
                    }

                    if (IsGotoPosition)
                    {
                        // Waits for pending work at Background priority, then puts keyboard focus
                        // into the cell's TextEdit and opens the editor. A cell that is not a
                        // LightweightCellEditor, or has no visual children, is skipped. Exceptions
                        // are logged and rethrown.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                         new Action(() =>
                         {
                             try
                             {
                                 LightweightCellEditor editor = elementCell as LightweightCellEditor;
                                 if (editor != null && VisualTreeHelper.GetChildrenCount(editor) > 0)
                                 {
                                     DependencyObject child = VisualTreeHelper.GetChild(editor, 0);
                                     if (child != null && child is TextEdit)
                                     {
                                         Keyboard.Focus(child as TextEdit);
                                         (child as TextEdit).Focus();
                                         this.Tableview.ShowEditor();
                                     }
                                 }
                             }
                             catch (Exception ex)
                             {
                                 Console.WriteLine(ex);
                                 throw;
                             }
                         }));
                    }
                }
            }
        }

        #endregion
        #region Function

        /// <summary>
        /// Sizes the grid columns to their content once the table view has loaded.
        /// </summary>
        private void Tableview_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TableView).BestFitColumns();
        }

        private void Tableview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // The Qualifiers and Time columns cannot be edited inline: opening an editor for them
            // is cancelled and the event is marked handled.
            if (e.Column.FieldName == "Qualifiers" || e.Column.FieldName == "Time")
            {
                e.Handled = true;
                e.Cancel = true;
            }
        }

        #region BestFit
        /// <summary>
        /// Refits the column widths when the view model asks. When called off the UI thread, it
        /// posts itself to the dispatcher and returns; on the UI thread it runs BestFitColumns
        /// directly. updateflag is cleared before returning, so it blocks only nested calls and
        /// never the call that was posted.
        /// </summary>
        private void UpdateColumnsWidth()
        {
            if (!this.updateflag)
            {
                this.updateflag = true;
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        this.UpdateColumnsWidth();
                    });
                }
                else
                {
                    this.Tableview.BestFitColumns();
                }
                this.updateflag = false;
            }
        }
        #endregion

        private void Tableview_DragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            // In online mode every record drag over the grid is refused.
            if (this.viewmodel.IsOnlineMode)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }
            // Accepts, as a move, action records that come from outside this grid. Other drags are
            // left unhandled.
            if (e.IsFromOutside && typeof(ActionAdapterItem).IsAssignableFrom(e.GetRecordType()))
            {
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Decides the drop effect over the step body. The effect starts as None, and the event is
        /// always marked handled.
        /// </summary>
        private void StepBody_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            if (this.viewmodel == null || this.viewmodel.IsOnlineMode)
            {
                e.Handled = true;
                return;
            }

            try
            {
                if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
                {
                    RecordDragDropData dropData = (RecordDragDropData)e.Data.GetData(typeof(RecordDragDropData));
                    // Records are scanned in order. The first action record ends the scan, and a
                    // tree node ends it only when the view model reports that its content id is an
                    // existing action.
                    if (dropData != null && dropData.Records != null && ((object[])dropData.Records).Count() > 0)
                    {
                        foreach (var record in (object[])dropData.Records)
                        {
                            if (record is ActionAdapterItem == true)
                            {
                                // Dropping actions back onto the step that already owns them is
                                // refused.
                                if ((record as ActionAdapterItem).ParentObject.Equals(this.viewmodel))
                                {
                                    e.Effects = DragDropEffects.None;
                                    break;
                                }
                                e.Effects = DragDropEffects.Move;
                                break;
                            }
                            else if (record is TreeNodeItem&&this.viewmodel.OnCheckActionExist((Guid)(record as TreeNodeItem).ContentId))
                            {
                                e.Effects = DragDropEffects.Move;
                                break;
                            }
                        }
                    }
                }
                else if (e.Data.GetDataPresent("Variable"))
                {
                    var dragObject = e.Data.GetData("Variable");
                    if (dragObject != null)
                    {
                        var data = (dragObject as DragDropObject).Data;
                        // A drag without device info is refused. CheckDeviceIsSameHandler decides
                        // whether the variable's device matches this step's device.
                        var deviceInfo = data["DeviceInfo"] as DeviceInfoObject;
                        bool isSameDevice = false;
                        if (deviceInfo != null)
                        {
                            isSameDevice = this.viewmodel.CheckDeviceIsSameHandler(deviceInfo);
                        }
                        if (isSameDevice)
                        {
                            var lstVariable = data["Variable"] as List<Variable>;
                            foreach (var variable in lstVariable)
                            {
                                object baseType = null;
                                // Any derived-type variable makes the drop a move at once.
                                if (variable.DataType is DerivedType)
                                {
                                    e.Effects = DragDropEffects.Move;
                                    break;
                                }

                                if (variable.DataType is ArrayType arrayType)
                                {
                                    baseType = arrayType.BaseType;
                                }

                                if (baseType != null)
                                {
                                    // Array base types are compared by their ToString text, and
                                    // only arrays of STEP are accepted.
                                    if (baseType.ToString().Equals("STEP"))
                                    {
                                        e.Effects = DragDropEffects.Move;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the drag data is logged, and the effect keeps whatever
                // value it had reached.
                System.Console.WriteLine(ex.ToString());
            }
            e.Handled = true;
        }

        /// <summary>
        /// Applies a drop. With record data, each action record is added to this step and each tree
        /// node is added by its content id. Without record data, variables of derived type rename
        /// the step, and the first array variable renames it and stops the loop. For variables [A
        /// derived, B derived], the step ends up named B.
        /// </summary>
        private void StepBody_Drop(object sender, DragEventArgs e)
        {
            RecordDragDropData dropData = (RecordDragDropData)e.Data.GetData(typeof(RecordDragDropData));
            if (dropData != null)
            {
                if (dropData.Records != null && ((object[])dropData.Records).Count() > 0)
                {
                    foreach (var record in (object[])dropData.Records)
                    {
                        if (record is ActionAdapterItem == true)
                        {
                            var data = record as ActionAdapterItem;
                            this.viewmodel.AddActionItem(data, false);
                            // Tableview_CompleteRecordDragDrop on the source grid checks for this
                            // Move effect before it removes the record from its old step.
                            e.Effects = DragDropEffects.Move;
                        }
                        else if (record is TreeNodeItem)
                        {
                            var data = record as TreeNodeItem;
                            this.viewmodel.TreeDragDropAddAction((Guid)data.ContentId);
                            e.Effects = DragDropEffects.None;
                        }
                    }
                    e.Handled = true;
                }
            }
            else
            {
                if (e.Data.GetDataPresent("Variable"))
                {
                    var dragObject = e.Data.GetData("Variable");
                    var data = (dragObject as DragDropObject).Data;
                    var lstVariable = data["Variable"] as List<Variable>;

                    if (lstVariable != null)
                    {
                        foreach (var variable in lstVariable)
                        {
                            if (variable!=null)
                            {
                                if (variable.DataType is DerivedType)
                                {
                                    this.viewmodel.SetName(variable.Name, true);
                                    // Focusable is turned on so that Keyboard.Focus can put focus
                                    // on the view itself.
                                    this.Focusable = true;
                                    Keyboard.Focus(this);
                                    e.Effects = DragDropEffects.None;
                                    e.Handled = true;
                                }
                                else if (variable.DataType is ArrayType)
                                {
                                    this.viewmodel.SetName(variable.Name, true);
                                    this.Focusable = true;
                                    Keyboard.Focus(this);
                                    e.Handled = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Tableview_StartRecordDrag(object sender, StartRecordDragEventArgs e)
        {
            // A drag is blocked when there is no view model, an editor is active, the view is in
            // online mode, or a double click has just happened. The double-click flag is cleared
            // when it blocks a drag.
            if (this.viewmodel == null)
            {
                e.AllowDrag = false;
                e.Handled = true;
                return;
            }

            if (this.Tableview.ActiveEditor != null || this.viewmodel.IsActiveEditor || this.viewmodel.IsOnlineMode)
            {
                e.AllowDrag = false;
                e.Handled = true;
                return;
            }

            if (this.viewmodel.IsRaiseDoubleClick)
            {
                this.viewmodel.IsRaiseDoubleClick = false;
                e.AllowDrag = false;
                e.Handled = true;
                return;
            }

            // Opens the undo transaction that Tableview_CompleteRecordDragDrop closes with false.
            this.viewmodel.OnUndoManagerTransaction(true);
        }

        /// <summary>
        /// Answers a view-model query by writing the item's position into the object passed in. The
        /// left edge is the action grid border's canvas left, and the top is its canvas top plus
        /// the row height times the row index. Example: a border at (10, 40), rows 20 high and
        /// index 3 give (10, 100). Without a row element the offset is 0. For an item not in the
        /// list, Position is not set.
        /// </summary>
        private void GetActionItemUIPosition(ActionItemUIPosition Acitonitem)
        {
            int index = this.viewmodel.ActionItems.IndexOf(Acitonitem.item);
            if (index > -1)
            {
                var left = Canvas.GetLeft(this.actionGridBorder);
                var top = Canvas.GetTop(this.actionGridBorder);
                FrameworkElement celEle = this.Tableview.GetRowElementByRowHandle(index);
                double itemHight = 0;
                if (celEle != null)
                {
                    itemHight = celEle.ActualHeight * index;
                }

                Acitonitem.Position = new Point(left, top + itemHight);
            }
        }

        private void Tableview_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
        {
            if (this.viewmodel == null)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            // After a move out of a grid whose DataContext is a step, each moved action is removed
            // from that source step, and the effect is then reset to None.
            if (e.Effects == DragDropEffects.Move)
            {
                if (e.Source is TableView)
                {
                    var sourceView = e.Source as TableView;
                    if ((sourceView.DataContext is StepViewModel) == true)
                    {
                        var step = sourceView.DataContext as StepViewModel;
                        foreach (var record in (object[])e.Records)
                        {
                            if (record is ActionAdapterItem == true)
                            {
                                step.RemoveActionItem(record as ActionAdapterItem);
                            }
                        }
                    }
                }
                e.Effects = DragDropEffects.None;
            }
            this.viewmodel.OnUndoManagerTransaction(false);
        }

        /// <summary>
        /// Marks the grid's own record drop as handled with effect None, so the grid does not
        /// insert the records itself.
        /// </summary>
        private void Tableview_DropRecord(object sender, DropRecordEventArgs e)
        {
            var data = e.Data.GetData(typeof(RecordDragDropData));
            var dda = e.Data.GetData("RecordDragDropData");
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void Tableview_ShownEditor(object sender, EditorEventArgs e)
        {
        }

        #endregion
        #region FocusFunction

        private void Action_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void Action_LostFocus(object sender, RoutedEventArgs e)
        {
            // Console trace only; focus handling is unchanged.
            Console.WriteLine("Action_LostFocus");
        }

        private void Action_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Console.WriteLine("Action_LostKeyboardFocus");
        }

        #endregion
    }
}
