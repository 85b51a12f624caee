/*
 * Code-behind for a WPF user control that shows a variable table in a DevExpress grid and connects
 * the grid to a VariableTableViewModel that the control creates for itself. Requests flow two
 * ways. The view model raises events (print, select all, begin or end a data update, focus a cell,
 * open an editor, clear sorting), and this code turns them into grid calls. Grid events (cell
 * validation, showing and hiding editors, clipboard, drag, header clicks, keys) are checked here
 * or forwarded to view-model commands. Several bool and column fields carry state from one handler
 * to another, for example Tab flags set on key down and used when the editor hides. Many follow-up
 * steps are posted through the dispatcher so they run after the grid has finished its current
 * update. Dispose detaches the constructor's print, focus and select-all subscriptions and
 * disposes the view model.
 */
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Caliburn.Micro;
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.Utility.SortingMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Grid;
using ArrayType = PelreLin.DranoVel.Tag.Type.ArrayType;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// VariableTableView.xaml 的互動邏輯
    /// </summary>
    public partial class VariableTableView : UserControl, IPreCheck, IDisposable
    {
        //保存當前選中的VariableModel
        private VariableModel currentRow;

        //下拉按鈕的訊息
        private bool dataTypeDropdownButtonInfoFlag;

        //Flag to determine whether a double click was performed.
        private bool doubleClickFlag;

        /// <summary>
        /// Holds the name of the row being edited. Nama_PART_Editor_Validate captures it from the
        /// row's Variable before the new text is applied.
        /// </summary>
        private string oldCorrectValue = string.Empty;

        //Determines whether the TAB and SHIFT TAB button was pressed and released.
        private bool isTabShiftKeyDown;
        /// <summary>
        /// Set by grid_PreviewKeyDown only while an editor is open. The dispatched move in
        /// Gridview_HiddenEditor clears it, so one Tab press is acted on once. isTabShiftKeyDown
        /// follows the same rule for Shift+Tab.
        /// </summary>
        private bool isTabKeyDown;

        //Button得Focus狀態
        private bool buttonFocusFlag;

        /// <summary>
        /// The column under the last mouse press on a data cell, or null. Gridview_PreviewMouseDown
        /// sets it. Gridview_ShowingEditor drops it when an editor opens in a different column.
        /// Gridview_HiddenEditor uses it to return focus to the clicked column after an editor
        /// closes.
        /// </summary>
        private GridColumnBase currentMouseDownColumn;
        /// <summary>
        /// Re-entrancy guard for grid_SelectionChanged. That handler rebuilds SelectedItems, which
        /// raises the same event again, and while this is true the nested calls return at once.
        /// </summary>
        private bool isLock;

        public VariableTableView()
        {
            // Must run first so that the named XAML elements (grid, Gridview, Address,
            // searchcontrol) exist before any handler below can touch them.
            this.InitializeComponent();

            // Subscribed before DataContext is assigned, so the assignment two lines down already
            // passes through VariableTableView_DataContextChanged and wires the view model's
            // focus, refresh and sort events.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.VariableTableView_DataContextChanged);

            // The control owns its view model. PreCheckObject hands the view model this control as
            // its IPreCheck, which exposes PreCompileHandler.
            this.DataContext = new VariableTableViewModel();
            var dataContext = this.DataContext as VariableTableViewModel;
            dataContext.PreCheckObject = this;

            VariableTableViewModel viewModel = this.DataContext as VariableTableViewModel;
            // Dispose removes these four subscriptions in the same set.
            viewModel.PrintPreviewEvent += this.OnPrintPreview;
            viewModel.PrintEvent += this.OnPrint;
            viewModel.FocusTableViewEvent += this.OnFocusTableView;
            viewModel.SelectAllEvent += this.OnSelectAll;

            // Ctrl+X is bound at control level to the view model's CutCommand, so it works
            // wherever focus sits inside the control.
            this.InputBindings.Add(new KeyBinding(viewModel.CutCommand, new KeyGesture(Key.X, ModifierKeys.Control)));

            // These two events bracket bulk changes. Each BeginUpdate must be matched by an
            // EndUpdate, or the grid stays suspended and stops redrawing.
            viewModel.BeginUpdateEvent += this.OnBeginUpdateHandler;
            viewModel.EndUpdateEvent += this.OnEndUpdateHandler;

            // Focus is taken on Loaded rather than in the constructor because the grid cannot
            // receive focus before it is in the visual tree.
            this.Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Once the table is shown, it takes the keyboard focus, so the table's keys work at once.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.FocusVariableTableView();
        }

        public void FocusVariableTableView()
        {
            // Focus is posted to the dispatcher at Send priority. It runs before other queued
            // work, but only after the current handler has returned.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Send,
                new Action(() => { this.Gridview.Focus(); }));
        }

        public bool PreCompileHandler()
        {
            // Refocuses the grid and then always returns true, so this pre-check itself never
            // reports a failure.
            this.FocusVariableTableView();
            return true;
        }

        public void Dispose()
        {
            // Works on whatever view model DataContext holds when Dispose is called. That is the
            // one created in the constructor unless DataContext was replaced later.
            VariableTableViewModel viewModel = this.DataContext as VariableTableViewModel;
            viewModel.PrintPreviewEvent -= this.OnPrintPreview;
            viewModel.PrintEvent -= this.OnPrint;
            viewModel.FocusTableViewEvent -= this.OnFocusTableView;
            viewModel.SelectAllEvent -= this.OnSelectAll;

            viewModel.Dispose();
        }

        /// <summary>
        /// Null whenever DataContext is not a VariableTableViewModel. Handlers below dereference it
        /// without a check.
        /// </summary>
        public VariableTableViewModel ViewModel
        {
            get { return this.DataContext as VariableTableViewModel; }
        }

        /// <summary>
        /// The global id of the POU whose variables the table shows; null for a table of no POU.
        /// </summary>
        public object GetCurrentPouId()
        {
            // Also null when DataContext holds no VariableTableViewModel, because both member
            // accesses are null-conditional.
            return this.ViewModel?.GetPOU?.GlobalId;
        }

        private void OnPrintPreview()
        {
            // The localized table title is looked up once and passed as both the document name and
            // the caption of the preview dialog.
            string reportHeader = UIFrameworkManager.LanguageManager.GetString("PRG_SET_VARIABLE_TABLE"); //"Variable Table";

            this.Gridview.ShowPrintPreviewDialog(Application.Current.MainWindow, reportHeader, reportHeader);
        }

        private void OnPrint()
        {
            this.Gridview.Print();
        }

        private void OnFocusTableView(object sender, EventArgs e)
        {
            var tableView = this.grid.View;
        }

        private void OnSelectAll()
        {
            // Selects every row in the grid; it does not select text inside an editor.
            this.grid.SelectAll();
        }

        private void OnBeginUpdateHandler(object sender, EventArgs e)
        {
            // Suspends grid refreshes until OnEndUpdateHandler calls EndDataUpdate, so many row
            // changes redraw once.
            this.grid.BeginDataUpdate();
        }

        private void OnEndUpdateHandler(object sender, EventArgs e)
        {
            this.grid.EndDataUpdate();
        }

        private void RefreshRow(int row)
        {
            // Used as the RefreshAddress handler. The int the view model passes is treated as a
            // grid row handle, not a list index.
            this.grid.RefreshRow(row);
        }

        private void GridView_CopyingToClipboard(object sender, CopyingToClipboardEventArgs e)
        {
            // Copy goes through the view model's CopyCommand. The grid's own clipboard copy is
            // always suppressed by Handled = true, even when the command cannot run.
            if (this.ViewModel.CopyCommand.CanExecute(null))
            {
                this.ViewModel.CopyCommand.Execute(null);
            }

            e.Handled = true;
        }

        private void GridView_PastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
            // Same pattern as copying: paste runs only through PasteCommand, and the grid's
            // built-in paste never runs.
            if (this.ViewModel.PasteCommand.CanExecute(null))
            {
                this.ViewModel.PasteCommand.Execute(null);
            }

            e.Handled = true;
        }

        private void VariableTableView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            object odlValue = e.OldValue;
            object newValue = e.NewValue;
            // The seven view-model events are moved from the old context to the new one. The is
            // checks also reject null, so clearing or setting a non-VariableTableViewModel context
            // only unhooks the old one.
            if (odlValue != null && odlValue is VariableTableViewModel)
            {
                (odlValue as VariableTableViewModel).SetFocusCell -= this.VariableTableView_SetFocusCell;
                (odlValue as VariableTableViewModel).DataTypeChanged -= this.VariableTableView_DataTypeChanged;
                (odlValue as VariableTableViewModel).SetAddressCursor -= this.VariableTableView_SetAddressCursor;
                (odlValue as VariableTableViewModel).RefreshAddressFunction -= this.RefreshAddressFunction;
                (odlValue as VariableTableViewModel).RefreshAddress -= this.RefreshRow;
                (odlValue as VariableTableViewModel).NameEditorFocused -= this.FocusOnNameEditor;
                (odlValue as VariableTableViewModel).ClearAllColumnSorted -= this.VariableTableView_ClearAllColumnSorted;
            }

            // Each handler here pairs with a removal above. A new event added to one list must be
            // added to the other, or handlers pile up on old view models.
            if (newValue != null && newValue is VariableTableViewModel)
            {
                (newValue as VariableTableViewModel).SetFocusCell += this.VariableTableView_SetFocusCell;
                (newValue as VariableTableViewModel).DataTypeChanged += this.VariableTableView_DataTypeChanged;
                (newValue as VariableTableViewModel).SetAddressCursor += this.VariableTableView_SetAddressCursor;
                (newValue as VariableTableViewModel).RefreshAddressFunction += this.RefreshAddressFunction;
                (newValue as VariableTableViewModel).RefreshAddress += this.RefreshRow;
                (newValue as VariableTableViewModel).NameEditorFocused += this.FocusOnNameEditor;
                (newValue as VariableTableViewModel).ClearAllColumnSorted += this.VariableTableView_ClearAllColumnSorted;
            }
        }

        private void VariableTableView_DataTypeChanged(object sender, ItemChangedEventArgs e)
        {
            // The event item is cast to Variable. A different item type becomes null, and IndexOf
            // then finds no row.
            SetDataTypeCellForInput(e.Item as Variable);
        }

        /// <summary>
        /// 註冊的DataType事件
        /// </summary>
        /// <param name="variable"></param>
        public void SetDataTypeCellForInput(Variable variable)
        {
            // The position in the worksheet's list is turned into a grid row handle further down.
            // When the grid is sorted, that handle is not equal to the list index.
            int index = this.ViewModel.CurrentVarWorkSheet.VariableWorkSheet.IndexOf(variable);
            ((GridControl)this.grid).RefreshRow(index);
            // Makes the column at index 2 current before the row is focused, so the editor opened
            // below belongs to that column.
            this.grid.CurrentColumn = ((GridControl)this.grid).Columns[2];
            TableView tblView = ((GridControl)this.grid).View as TableView;
            tblView.FocusedRowHandle = ((GridControl)this.grid).GetRowHandleByListIndex(index);

            // ShowEditor is posted at Background priority so it runs after the grid has applied
            // the new focused row and column and redrawn the row.
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    tblView.ShowEditor();
                }),
                System.Windows.Threading.DispatcherPriority.Background);
        }

        private void VariableTableView_SetFocusCell(object sender, ItemChangedEventArgs e)
        {
            // With no visible rows there is no cell to focus, so the request is dropped.
            if (this.grid.VisibleRowCount == 0)
            {
                return;
            }

            // The event item carries a column Name. FirstOrDefault leaves CurrentColumn null when
            // no column has that name, while the row focus still moves.
            int index = this.ViewModel.Variables.IndexOf(this.ViewModel.SelectRow);
            string name = (string)e.Item;
            this.grid.CurrentColumn = this.grid.Columns.Where(columns => columns.Name == name).FirstOrDefault();
            this.Gridview.FocusedRowHandle = ((GridControl)this.grid).GetRowHandleByListIndex(index);
        }

        /// <summary>
        /// Datatable變數分類的button點擊
        /// </summary>
        private void Variable_Class_Button_Click(object sender, RoutedEventArgs e)
        {
            //Warning(W276):該控制項已經被佈署為不可編輯,以防止資料遺失。
            if (this.ViewModel.CanNotEdit == false)
            {
                //SHIFT第一次點選會先變成選中狀態
                if (!this.doubleClickFlag)
                {
                    // The first click on the scope button only arms the flag. The menu opens on a
                    // second click while the flag is still set. grid_CurrentColumnChanged,
                    // grid_SelectedItemChanged and grid_SelectionChanged clear the flag, so moving
                    // to another cell or row starts the count again.
                    this.doubleClickFlag = !this.doubleClickFlag;
                    return;
                }

                // Each accepted click builds a fresh ContextMenu. Button_MouseRightButtonDown
                // removes it again, so a right click never shows the last scope menu.
                Button button = sender as Button;

                //使用ContextMenu來呈現PopupMenu
                button.ContextMenu = new ContextMenu
                {
                    PlacementTarget = sender as Button,
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                    IsOpen = true
                };

                // Enter closes the menu through ContextMenu_KeyDown. Closing it in other ways
                // leaves this subscription on the menu object.
                button.ContextMenu.KeyDown += this.ContextMenu_KeyDown;

                //Add Title
                button.ContextMenu.Items.Add(new MenuItem()
                {
                    Header = UIFrameworkManager.LanguageManager.GetString("PRG_SCOPE"),
                    IsEnabled = false
                });

                // The disabled title is Items[0], so scope i sits at Items[i + 1]. The bindings
                // below rely on that offset.
                if (this.ViewModel.VarScopeList.Count() > 0)
                {
                    for (int i = 0; i < this.ViewModel.VarScopeList.Count(); i++)
                    {
                        // Every scope item routes its click through Variable_Class_Click, which
                        // makes the grid show the row's new value. All scope items are also put
                        // into the group VarScopeGroup.
                        MenuItem item = new MenuItem()
                        {
                            Header = this.ViewModel.VarScopeList.ElementAt(i),
                            IsCheckable = true,
                            StaysOpenOnClick = false
                        };

                        // With a single scope there is nothing to choose, so that lone item is
                        // shown disabled.
                        if (this.ViewModel.VarScopeList.Count() == 1)
                        {
                            item.IsEnabled = false;
                        }

                        item.Click += this.Variable_Class_Click;

                        button.ContextMenu.Items.Add(item);
                        // The bindings have no Source and resolve against the menu's data context,
                        // taken from the button. RowData.Row reaches the row's VariableModel from
                        // the DevExpress cell data. A scope outside these six branches gets no
                        // binding and stays a plain checkable item.
                        if (this.ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_GLOBAL)
                        {
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarIsChecked")
                                });
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarIsCheckable")
                                });
                        }
                        else if (this.ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_INPUT)
                        {
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarInputIsChecked")
                                });
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarInputIsCheckable")
                                });
                        }
                        else if (this.ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_OUTPUT)
                        {
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarOutputIsChecked")
                                });
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarOutputIsCheckable")
                                });
                        }
                        else if (this.ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_IN_OUT)
                        {
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarInOutIsChecked")
                                });
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarInOutIsCheckable")
                                });
                        }
                        else if (this.ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_EXTERNAL)
                        {
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarExternalIsChecked")
                                });
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarExternalIsCheckable")
                                });
                        }
                        else if (this.ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_TEMP)
                        {
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarTempIsChecked")
                                });
                            ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.VarTempIsCheckable")
                                });
                        }

                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetGroupName("VarScopeGroup");
                    }
                }

                // The qualifier block is left out for EIP, OPC UA and C global worksheets. For
                // those the menu holds only scopes.
                if (this.ViewModel.VarQualifierList.Count() > 0 &&
                    (!(this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet)) &&
                    (!(this.ViewModel.CurrentVarWorkSheet is OpcuaGlobalVarWorkSheet)) &&
                    (!(this.ViewModel.CurrentVarWorkSheet is CGlobalVarWorkSheet)))
                {
                    // The separator and the Flags title add two more items. Qualifier i is
                    // therefore at Items[scope count + i + 3]. With three scopes: title at 0,
                    // scopes at 1 to 3, separator at 4, title at 5, first qualifier at 6 = 3 + 0 +
                    // 3. The formula also holds when the scope list is empty, because the Scope
                    // title is still added.
                    button.ContextMenu.Items.Add(new Separator());
                    button.ContextMenu.Items.Add(new MenuItem()
                    {
                        Header = UIFrameworkManager.LanguageManager.GetString("PRG_FLAGS"),
                        IsEnabled = false
                    });

                    // Qualifier items use the same click handler as scope items. Only RETAIN,
                    // STATIC and CONSTANT get IsChecked bindings.
                    for (int i = 0; i < this.ViewModel.VarQualifierList.Count(); i++)
                    {
                        MenuItem item = new MenuItem()
                        {
                            Header = this.ViewModel.VarQualifierList.ElementAt(i),
                            IsCheckable = true,
                            StaysOpenOnClick = false
                        };
                        item.Click += this.Variable_Class_Click;
                        button.ContextMenu.Items.Add(item);
                        // RETAIN checking follows RetainIsChecked on the row. For a derived type
                        // named STEP (compared case-insensitively) the item is disabled.
                        if (this.ViewModel.VarQualifierList.ElementAt(i) == VarQualifier.RETAIN)
                        {
                            ((sender as Button).ContextMenu.Items[this.ViewModel.VarScopeList.Count() +
                                i + 3] as MenuItem).SetBinding(
                                MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.RetainIsChecked")
                                });
                            //資料型別為Step時，不允許勾選Retain，若原先已勾選Retain但資料型別變更為Step時，則將Retain改為不允許勾選(灰色狀態)
                            if (this.ViewModel.SelectRow.Variable.DataType is DerivedType &&
                                (this.ViewModel.SelectRow.Variable.DataType as DerivedType).Name.ToUpper().Equals("STEP"))
                            {
                                ((sender as Button).ContextMenu.Items[this.ViewModel.VarScopeList.Count() + i + 3] as MenuItem).IsEnabled = false;
                                // A STEP variable that already has IsRetain set keeps the item
                                // enabled, so its retain flag can still be cleared from the menu.
                                if (this.ViewModel.SelectRow.Variable.IsRetain)
                                {
                                    ((sender as Button).ContextMenu.Items[this.ViewModel.VarScopeList.Count() + i + 3] as MenuItem).IsEnabled = true;
                                }
                            }
                        }
                        else if (this.ViewModel.VarQualifierList.ElementAt(i) == VarQualifier.STATIC)
                        {
                            ((sender as Button).ContextMenu.Items[this.ViewModel.VarScopeList.Count() +
                                i + 3] as MenuItem).SetBinding(
                            MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.StaticIsChecked")
                                });
                        }
                        else if (this.ViewModel.VarQualifierList.ElementAt(i) == VarQualifier.CONSTANT)
                        {
                            ((sender as Button).ContextMenu.Items[this.ViewModel.VarScopeList.Count() +
                                i + 3] as MenuItem).SetBinding(
                                MenuItem.IsCheckedProperty,
                                new Binding()
                                {
                                    Path = new PropertyPath("RowData.Row.ConstantIsChecked")
                                });
                        }
                    }
                }
            }
        }

        private void ContextMenu_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter closes the menu and unhooks this handler from that menu. Other keys are left
            // to the menu's own handling.
            if (e.Key == Key.Return)
            {
                (sender as ContextMenu).IsOpen = false;
                (sender as ContextMenu).KeyDown -= this.ContextMenu_KeyDown;
            }
        }

        private void Button_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Button).ContextMenu = null;
            // Handled stops the grid from also reacting to the right press.
            e.Handled = true;
        }

        /// <summary>
        /// 變數名稱的檢查
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "單元休止符實作")]
        private void Nama_PART_Editor_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // The row is found by walking up from the editor element, not from a row handle in the
            // event args. This handler never sets IsValid, so it cannot reject a name.
            int rowHandle = this.grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            currentRow = this.grid.GetRow(rowHandle) as VariableModel;

            if (currentRow != null)
            {
                // The name read here is still the stored one, because validation runs before the
                // edited value is written back.
                oldCorrectValue = currentRow.Variable.Name;
            }
        }

        [Obsolete]
        private void Name_Validate(object sender, GridCellValidationEventArgs e)
        {
        }

        /// <summary>
        /// Address 檢查
        /// </summary>
        private void Address_Validate(object sender, GridCellValidationEventArgs e)
        {
            // A non-string value becomes null and is handled like an empty address.
            string addressText = e.Value as string;
            currentRow = this.grid.GetRow(e.RowHandle) as VariableModel;

            string productType = this.ViewModel.VariableDeviceInfoObject.ProductType;
            string productSeries = this.ViewModel.VariableDeviceInfoObject.ProductSeries;
            var _fw_platform = DeviceOption.GetFwPlatform(productType, productSeries);

            // Checks for a non-empty address run in this order: position syntax, format, device
            // range, data-type match, 16-bit alignment, then the C-table range.
            if (!string.IsNullOrEmpty(addressText) && currentRow != null)
            {
                // Warning(W207):The address you have assigned is outside the device range.
                // Warning(W271) The address you have assigned is outside the Retain device range.
                // Warning(W87) The address format is incorrect."
                // Warning(W458):Data type and address mismatch.
                // Warning(W270):The assigned address is not aligned at 16 bit.
                string msgStr = null;

                bool variableIsRetain = currentRow.Variable.IsRetain;
                // For a retained variable the address manager is switched to retain ranges before
                // the checks that take variableIsRetain.
                if (variableIsRetain)
                {
                    this.ViewModel.AddressManager.AssignRetainRange();
                }

                // This is the only check that returns at once. An address that HasAtPos accepts is
                // rejected as a format error, and no later check runs.
                if (this.ViewModel.AddressManager.HasAtPos(addressText, out _))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_ERROR_ADDRESS_FORMAT");
                    e.Handled = true;

                    return;
                }

                // Device range is tested only when the format passes. The retain flag picks
                // between the normal and the retain version of each message.
                if (!this.ViewModel.AddressManager.IsValidUserKeyinVarAddressInTag(addressText, variableIsRetain))
                {
                    msgStr = UIFrameworkManager.LanguageManager.GetString(!variableIsRetain
                        ? "PRG_VAR_ERROR_ADDRESS_FORMAT"
                        : "PRG_E_Var_RetainedAddressIsNotValid");
                }
                else if (this.ViewModel.AddressManager.IsDeviceOutOfRange(
                    addressText,
                    currentRow.Variable.DataType,
                    variableIsRetain))
                {
                    msgStr = UIFrameworkManager.LanguageManager.GetString(!variableIsRetain
                        ? "PRG_E_CHK_OUT_OF_DEVICE_RANGE"
                        : "PRG_E_CHK_OUT_OF_RETAIN_DEVICE_RANGE");
                }

                // Failures do not return here. A later failing check overwrites ErrorContent, so
                // the last failed rule's message is shown. For example, an address both out of
                // range and not 16-bit aligned reports the alignment message.
                if (msgStr != null)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = msgStr;
                    e.Handled = true;
                }

                // Checked even when a format or range error is already set, with the same
                // ErrorType.
                if (!this.ViewModel.VarTypeChecker.IsValidDataTypeAddressInVarTable(currentRow.Variable.DataType, addressText, this.ViewModel.CurrentVarWorkSheet))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DATA_TYPE_AND_ADDRESS_MISMATCH");
                    e.Handled = true;
                }

                if (!this.ViewModel.VarTypeChecker.IsValidAlign16BitAddress(currentRow.Variable.DataType, addressText, this.ViewModel.CurrentVarWorkSheet))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_WRONG_ADDR_NOT_ALIGNED_16");
                    e.Handled = true;
                }

                // The C-table range test runs only if every earlier check passed. Otherwise it
                // returns and keeps the earlier error.
                if (this.ViewModel.CurrentVarWorkSheet is CGlobalVarWorkSheet)
                {
                    if (!e.IsValid)
                    {
                        return;
                    }
                    bool isMatchTableRange = false;
                    var tempCurrentVarWorkSheet = this.ViewModel.CurrentVarWorkSheet as CGlobalVarWorkSheet;
                    // Only the first entry of RangeCollection gives the bounds, and both bounds
                    // are inclusive.
                    int lowerBoundIndex = tempCurrentVarWorkSheet.CDataExchangeAddressInfo.RangeCollection[0].LowerBound;
                    int upperBoundIndex = tempCurrentVarWorkSheet.CDataExchangeAddressInfo.RangeCollection[0].UpperBound;
                    // The first character is removed after trimming, and everything from the last
                    // dot onward is then cut off. For example, "A120.5" becomes "120.5" and then
                    // "120", which parses to 120. A one-character address leaves an empty string,
                    // which does not parse.
                    string addressTextTemp = addressText?.Trim()?.Remove(0, 1) ?? string.Empty;
                    int addressInt = -1;
                    if (addressTextTemp is not null && addressTextTemp.Contains('.'))
                    {
                        addressTextTemp = addressTextTemp.Remove(addressTextTemp.LastIndexOf('.'));
                    }

                    // A parse failure leaves isMatchTableRange false, so non-numeric text is also
                    // reported as outside the allowed range.
                    if (int.TryParse(addressTextTemp, out addressInt) && addressInt >= lowerBoundIndex && addressInt <= upperBoundIndex)
                    {
                        isMatchTableRange = true;
                    }
                    if (!isMatchTableRange)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_CDataExchange_DenyRange");
                        e.Handled = true;
                    }
                }
            }
            else if (string.IsNullOrEmpty(addressText) && this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet)
            {
                // 在Import EDS進來的TAG資料強制導入DC Table, 會略過Address檢查的程序
                if (this.ViewModel.ImportSearchTagManager != null &&
                    this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet)
                {
                    // An empty address is accepted on an EIP sheet while ImportSearchTagManager is
                    // set. On other sheet types an empty address is never checked at all.
                    return;
                }

                // Without the XYW tag option an EIP tag must have an address. A null flag value
                // also counts as not enabled here.
                if (this.ViewModel.AddressManager.HasEIP_TAG_XYWEnable != true)
                {
                    // Warning(W448):Pls assign a TAG address.
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_E_Var_MustAssignAddress");
                    e.Handled = true;
                }
            }
        }

        private void Gridview_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held, the selection is not empty and no
            // cell is being edited.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                List<Variable> dragVariableList = new List<Variable>();
                if (this.ViewModel.SelectRows.Count > 0 && this.Gridview.IsEditing == false)
                {
                    foreach (VariableModel var in this.ViewModel.SelectRows)
                    {
                        dragVariableList.Add(var.Variable);
                    }

                    if (dragVariableList != null && dragVariableList.Count > 0)
                    {
                        // Only presses that land on text or a border can start it. Column edges,
                        // scroll bars and empty data area are excluded by hit test, so resizing
                        // and scrolling still work.
                        if ((e.OriginalSource as TextBlock is TextBlock) || (e.OriginalSource as Border is Border))
                        {
                            string hitTestString = (((GridControl)this.grid).View as TableView).CalcHitInfo(e.OriginalSource as DependencyObject).HitTest.ToString();
                            if (!hitTestString.Equals("ColumnEdge") && !hitTestString.Equals("VerticalScrollBar") && !hitTestString.Equals("HorizontalScrollBar") && !hitTestString.Equals("DataArea"))
                            {
                                // Variables can be dragged out only while the device is offline or
                                // in online-edit mode.
                                if (this.ViewModel.DeviceInfoObject.IsOnline == false || this.ViewModel.DeviceInfoObject.IsOnlineEditMode == true)
                                {
                                    // The payload holds the device info and the list of Variables
                                    // under fixed keys, wrapped in a DataObject of format
                                    // "Variable". Drop targets read it by those names.
                                    var c = new DragDropObject();

                                    c.Add("DeviceInfo", this.ViewModel.DeviceInfoObject);
                                    c.Add("Variable", dragVariableList);

                                    DataObject dragData = new DataObject("Variable", c);
                                    // DoDragDrop blocks until the drop ends. Handled is set only
                                    // when some target accepted it.
                                    if (DragDrop.DoDragDrop(this.Gridview, dragData, DragDropEffects.All) != DragDropEffects.None)
                                    {
                                        e.Handled = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Gridview_DragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            // Rows dropped onto this grid are refused, so records cannot be moved or reordered by
            // dragging inside the table.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void Gridview_DropRecord(object sender, DropRecordEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void Gridview_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
        {
            e.Handled = true;
        }

        private void Gridview_StartRecordDrag(object sender, StartRecordDragEventArgs e)
        {
            // No record drag while an editor is open, so text selection by mouse inside a cell is
            // not turned into a drag.
            if (this.Gridview.ActiveEditor != null)
            {
                e.AllowDrag = false;
                e.Handled = true;
                return;
            }

            int? rowHandle = (((GridControl)this.grid)?.View as TableView)?.CalcHitInfo(e.OriginalSource as DependencyObject)?.RowHandle;
            // Negative handles mark positions that are not data rows and are refused. A null
            // handle, when there is no hit info, does not match this pattern, so that drag is
            // allowed.
            if (rowHandle is < 0)
            {
                e.AllowDrag = false;
                e.Handled = true;
            }
        }

        private void Gridview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            // grid_CurrentColumnChanged sets this flag on entering the VariableClass column. The
            // next editor request is cancelled once and the flag is cleared. The remaining rules
            // below still run.
            if (this.buttonFocusFlag)
            {
                this.buttonFocusFlag = false;
                e.Cancel = true;
            }

            object data = e.Source.DataControl.GetRow(e.RowHandle);

            Variable variable = (data as VariableModel).Variable;
            string productType = this.ViewModel.VariableDeviceInfoObject.ProductType;
            string productSeries = this.ViewModel.VariableDeviceInfoObject.ProductSeries;
            var _fw_platform = DeviceOption.GetFwPlatform(productType, productSeries);
            // isOpus is true only for the TestFW platform. Several rules below treat aliased EIP
            // variables on that platform as read-only.
            bool isOpus = (_fw_platform == DeviceOption.E_FW_PLATFORM.TestFW);
            // Every rule below can only set Cancel and never clears it, so any one matching rule
            // blocks editing.
            if (e.Column.Name == "DataType")
            {
                if (isOpus && (this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet) && !string.IsNullOrEmpty(variable.AliasFor))
                {
                    e.Cancel = true;
                }
            }

            if (e.Column.Name == "InitialValue")
            {
                // An array whose base type is derived has no editable initial value. Arrays of
                // other base types fall through to the later rules.
                ArrayType dataTypeArray = variable.DataType as ArrayType;
                if (dataTypeArray != null)
                {
                    if (dataTypeArray.BaseType is DerivedType)
                    {
                        e.Cancel = true;
                    }
                }
                else if (variable.DataType is DerivedType)
                {
                    if (isOpus)
                    {
                        // On the TestFW platform a derived-type cell leaves the method here. The
                        // EIP, FB, enabled and CanNotEdit rules below are then not applied to that
                        // cell.
                        return;
                    }

                    e.Cancel = true;
                }

                if ((this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet) == true)
                {
                    e.Cancel = true;
                }

                if (this.ViewModel.IsFB)
                {
                    // In a function block, VAR_IN_OUT never takes an initial value. VAR_INPUT
                    // takes one only when the option manager allows it.
                    if ((variable.VariableClass == VarScope.VAR_INPUT && !this.ViewModel.VariableOptionManager.CanKeyInInitialValueInVarInput) || (variable.VariableClass == VarScope.VAR_IN_OUT))
                    {
                        e.Cancel = true;
                    }
                }

                if (!((data as VariableModel).InitialValueIsEnabled) == true)
                {
                    e.Cancel = true;
                }

                if (isOpus && (this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet) && !string.IsNullOrEmpty(variable.AliasFor))
                {
                    e.Cancel = true;
                }
            }

            if (e.Column.Name == "Address")
            {
                // Address is locked when the row disables it, or for an aliased EIP variable on
                // the TestFW platform.
                if (((data as VariableModel).AddressIsEnabled == false) ||
                    (isOpus && (this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet) && !string.IsNullOrEmpty(variable.AliasFor)))
                {
                    e.Cancel = true;
                }
            }

            // CanNotEdit locks every column, after the column-specific rules.
            if (this.ViewModel.CanNotEdit == true)
            {
                e.Cancel = true;
            }
            // An editor opening in another column than the one pressed means the press no longer
            // decides focus, so Gridview_HiddenEditor must not jump back to it.
            if (currentMouseDownColumn is not null && e.Column.Name != currentMouseDownColumn.Name)
            {
                currentMouseDownColumn = null;
            }
        }

        private void Gridview_ShownEditor(object sender, EditorEventArgs e)
        {
            // The VariableClass button editor is not reported to the view model as the active
            // editor, and IsEditing stays as it was.
            if (e.Column.Name != "VariableClass")
            {
                this.ViewModel.ActiveEditor = this.Gridview.ActiveEditor;
                this.ViewModel.IsEditing = true;
            }

            // Popup handlers are removed before they are added, so an editor instance shown again
            // does not get the same handler twice.
            if (e.Column.Name == "Comment")
            {
                MemoEdit memoEdit = e.Editor as MemoEdit;
                if (memoEdit != null)
                {
                    ((PopupBaseEdit)memoEdit).PopupOpened -= Memo_PopupOpened;
                    ((PopupBaseEdit)memoEdit).PopupOpened += Memo_PopupOpened;
                    ((PopupBaseEdit)memoEdit).PopupClosed -= Memo_PopupClosed;
                    ((PopupBaseEdit)memoEdit).PopupClosed += Memo_PopupClosed;
                }
            }
        }

        private void Gridview_HiddenEditor(object sender, EditorEventArgs e)
        {
            // ButtonInfo_Click sets this flag. The next hide then skips all refocusing, and the
            // flag is cleared at the end of this method.
            if (this.dataTypeDropdownButtonInfoFlag == false)
            {
                if (!(e.Editor is ComboBoxEdit))
                {
                    // Moving to Address and refreshing the row makes the grid redraw the edited
                    // row, as Variable_Class_Click notes. The real target column is set later
                    // through the dispatcher, after the grid has finished hiding the editor.
                    var originalColumn = this.grid.CurrentColumn;
                    this.grid.CurrentColumn = this.Address;
                    this.grid.RefreshRow(this.Gridview.FocusedRowHandle);
                    // Priority of the target column: Shift+Tab goes to the previous cell, Tab to
                    // the next cell, a remembered mouse column to that column, and otherwise back
                    // to the original column.
                    if (this.isTabShiftKeyDown)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.MoveToPreCell(originalColumn);
                                    this.isTabShiftKeyDown = false;
                                }));
                    }
                    else if (this.isTabKeyDown)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.MoveToNextCell(originalColumn);
                                    this.isTabKeyDown = false;
                                }));
                    }
                    else if (this.currentMouseDownColumn is not null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.grid.CurrentColumn = this.currentMouseDownColumn;
                                }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.grid.CurrentColumn = originalColumn;
                                }));
                    }
                }
                else if (e.Editor is ComboBoxEdit)
                {
                    // Same sequence as the non-combo branch. The combo branch also resets the view
                    // model's IsComboBoxChanged afterwards.
                    var originalColumn = this.grid.CurrentColumn;
                    this.grid.CurrentColumn = this.Address;
                    this.grid.RefreshRow(this.Gridview.FocusedRowHandle);
                    if (this.isTabShiftKeyDown)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.MoveToPreCell(originalColumn);
                                    this.isTabShiftKeyDown = false;
                                }));
                    }
                    else if (this.isTabKeyDown)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.MoveToNextCell(originalColumn);
                                    this.isTabKeyDown = false;
                                }));
                    }
                    else if (this.currentMouseDownColumn is not null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.grid.CurrentColumn = this.currentMouseDownColumn;
                                }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    this.grid.CurrentColumn = originalColumn;
                                }));
                    }

                    this.ViewModel.IsComboBoxChanged = false;
                }
            }

            // Reset on every hide, including the skipped case, so IsEditing never stays true after
            // an editor closes.
            this.ViewModel.IsEditing = false;
            this.dataTypeDropdownButtonInfoFlag = false;
        }

        private void Name_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Escape held while the Name editor loses focus raises a Name change on the Variable,
            // so the cell re-reads the stored name. Focus is then cleared. The is true pattern
            // also covers a null keyboard device.
            if (e.KeyboardDevice?.IsKeyDown(Key.Escape) is true)
            {
                int rowHandle = this.grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                currentRow = this.grid.GetRow(rowHandle) as VariableModel;

                currentRow.Variable.RaiseProperty("Name");
                Keyboard.ClearFocus();
            }
        }

        private void Gridview_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Re-enabled on every left release. Gridview_ColumnHeaderClick may have turned it off
            // for an empty column.
            this.ViewModel.AllowSorting = true;
            //sorting after clear all sorted in drag drop
            TableViewHitInfo hitInfo = (((GridControl)this.grid).View as TableView).CalcHitInfo(e.OriginalSource as DependencyObject);
            // Header clicks cycle ascending, descending, none. The clear to None is posted so it
            // runs after the grid has handled this click. Without that the grid would only toggle
            // between the two directions.
            if (hitInfo.HitTest.ToString().Equals("ColumnHeader"))
            {
                //clear after sorted
                if (((GridControl)this.grid).Columns[hitInfo.Column.FieldName].SortOrder == DevExpress.Data.ColumnSortOrder.Descending)
                {
                    this.ViewModel.AnyColumnSorted = false;
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            ((GridControl)this.grid).Columns[hitInfo.Column.FieldName].SortOrder = DevExpress.Data.ColumnSortOrder.None;
                        }));
                    return;
                }
                else
                {
                    this.ViewModel.AnyColumnSorted = true;
                    //sorted first time
                }
            }
        }

        /// <summary>
        /// 新增變數列
        /// </summary>
        private void Gridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double click on empty data area adds a row. Double clicks on cells are left
            // to the cell editors.
            if (((sender as TableView).Grid.View as TableView).CalcHitInfo(e.OriginalSource as DependencyObject).HitTest == TableViewHitTest.DataArea)
            {
                VariableTableViewModel viewModel = this.DataContext as VariableTableViewModel;
                if (viewModel.AddCommand.CanExecute(null))
                {
                    // IsAddVarDblClkFlg is true only for the duration of Execute. This lets
                    // AddCommand see that the add came from a double click.
                    viewModel.IsAddVarDblClkFlg = true;
                    viewModel.AddCommand.Execute(null);
                    viewModel.IsAddVarDblClkFlg = false;
                }
            }
        }

        //vieable_address的檢查與排序
        private void Gridview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            // In non-FB tables, sorting on Address, InitialValue or Comment is refused while no
            // row has a value in that column. AllowSorting stays false until the next left button
            // release.
            if (!this.ViewModel.IsFB)
            {
                if (e.Column.FieldName == "Address")
                {
                    if (!this.ViewModel.Variables.Where(var =>
                            !string.IsNullOrEmpty(var.Address)).Any())
                    {
                        this.ViewModel.AllowSorting = false;
                        e.Handled = true;
                        return;
                    }
                }
                else if (e.Column.FieldName == "RowData.Row.InitialValue")
                {
                    if (!this.ViewModel.Variables.Where(var =>
                            !string.IsNullOrEmpty(var.InitialValue.ToString())).Any())
                    {
                        this.ViewModel.AllowSorting = false;
                        e.Handled = true;
                        return;
                    }
                }
                else if (e.Column.FieldName == "RowData.Row.Comment")
                {
                    if (!this.ViewModel.Variables.Where(var =>
                            !string.IsNullOrEmpty(var.Comment)).Any())
                    {
                        this.ViewModel.AllowSorting = false;
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 往返直接上一個cell沒有經過兩次點選。
        /// 若上一個cell資料為Variable class dropdwon button，單次點選後會出現Dropdown選項，可能會對使用者造成疑惑
        /// </summary>
        /// <param name="originalColumn"></param>
        private void MoveToPreCell(GridColumnBase originalColumn)
        {
            // Position is taken from the view model's Variables list. Index 0 counts as the first
            // row, where backing out of the first column cannot change rows.
            if (this.ViewModel.Variables.IndexOf(this.grid.SelectedItem as VariableModel) != 0)
            {
                // C# remainder keeps the sign of the dividend, so this is -1 only from column 0.
                // For example, (0 - 1) % 8 = -1 moves to the previous row, and the line below then
                // wraps to (0 - 1 + 8) % 8 = 7, the last visible column.
                if ((((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) - 1) % (((GridControl)this.grid).Columns.Count - 1) == -1)
                {
                    this.Gridview.MovePrevRow();
                    this.grid.SelectedItem = this.grid.CurrentItem;
                }

                // The modulus is Count - 1 because the last column (GlobalId) is hidden and must
                // never be reached. With nine columns, going back from Name (1) gives 8 % 8 = 0,
                // which is VariableClass.
                this.grid.CurrentColumn = ((GridControl)this.grid).Columns[
                    (((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) - 1 + ((GridControl)this.grid).Columns.Count - 1) %
                    (((GridControl)this.grid).Columns.Count - 1)];
            }
            else
            {
                // On the first row, Shift+Tab from column 0 stays put. Otherwise it steps one
                // column left, and the remainder is the plain index minus one.
                if ((((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) - 1) % (((GridControl)this.grid).Columns.Count - 1) ==
                    -1)
                {
                    this.grid.CurrentColumn = originalColumn;
                }
                else
                {
                    this.grid.CurrentColumn = ((GridControl)this.grid).Columns[
                        (((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) - 1) %
                        (((GridControl)this.grid).Columns.Count - 1)];
                }
            }
        }

        private void MoveToNextCell(GridColumnBase originalColumn)
        {
            // Any row but the last may wrap to the next row.
            if (this.ViewModel.Variables.IndexOf(this.grid.SelectedItem as VariableModel) < this.ViewModel.Variables.Count - 1)
            {
                // True only from the last visible column. With nine columns, from index 7, (7 + 1)
                // % 8 = 0, so the row advances and the column wraps to 0.
                if ((((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) + 1) % (((GridControl)this.grid).Columns.Count - 1) == 0)
                {
                    this.Gridview.MoveNextRow();
                    this.grid.SelectedItem = this.grid.CurrentItem;
                }

                var currentColumn = ((GridControl)this.grid).Columns[
                    (((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) + 1) %
                    (((GridControl)this.grid).Columns.Count - 1)];
                var currentItem = this.grid.SelectedItem as VariableModel;
                // Tab skips Address in FB tables or when disabled. It skips InitialValue for
                // derived types, EIP sheets and FB VAR_INPUT or VAR_IN_OUT. The recursion steps on
                // from the skipped column and may wrap rows again. It reads SelectedItem after any
                // row move above.
                if ((currentColumn.Name == "Address" && (this.ViewModel.IsFB || currentItem.AddressIsEnabled == false)) ||
                    currentColumn.Name == "InitialValue" && (
                        currentItem.Variable.DataType is DerivedType ||
                        this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet ||
                        this.ViewModel.IsFB &&
                        (currentItem.Variable.VariableClass == VarScope.VAR_INPUT || currentItem.Variable.VariableClass == VarScope.VAR_IN_OUT)))
                {
                    this.MoveToNextCell(currentColumn);
                    return;
                }

                this.grid.CurrentColumn = ((GridControl)this.grid).Columns[
                    (((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) + 1) %
                    (((GridControl)this.grid).Columns.Count - 1)];
            }
            else
            {
                // On the last row, Tab from the last visible column stays put instead of wrapping.
                if ((((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) + 1) % (((GridControl)this.grid).Columns.Count - 1) ==
                    0)
                {
                    this.grid.CurrentColumn = originalColumn;
                }
                else
                {
                    var currentColumn = ((GridControl)this.grid).Columns[
                        (((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) + 1) %
                        (((GridControl)this.grid).Columns.Count - 1)];
                    var currentItem = this.grid.SelectedItem as VariableModel;
                    // Same skip rules as above, applied on the last row.
                    if ((currentColumn.Name == "Address" &&
                         (this.ViewModel.IsFB || currentItem.AddressIsEnabled == false)) ||
                        currentColumn.Name == "InitialValue" && (
                            currentItem.Variable.DataType is DerivedType ||
                            this.ViewModel.CurrentVarWorkSheet is EipGlobalVarWorkSheet ||
                            this.ViewModel.IsFB &&
                            (currentItem.Variable.VariableClass == VarScope.VAR_INPUT ||
                             currentItem.Variable.VariableClass == VarScope.VAR_IN_OUT)))
                    {
                        this.MoveToNextCell(currentColumn);
                        return;
                    }

                    this.grid.CurrentColumn = ((GridControl)this.grid).Columns[
                        (((GridControl)this.grid).Columns.IndexOf(originalColumn as GridColumn) + 1) %
                        (((GridControl)this.grid).Columns.Count - 1)];
                }
            }
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void Address_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only a TextEdit that is both the source and the original source triggers the
            // refresh. Focus moving between parts inside the editor does not.
            if (e.OriginalSource is TextEdit && e.Source is TextEdit)
            {
                this.grid.RefreshRow(this.Gridview.FocusedRowHandle);
            }
        }

        /// <summary>
        /// 變數種類的類別選擇
        /// </summary>
        private void Variable_Class_Click(object sender, RoutedEventArgs e)
        {
            //如果不先focus在另外一個column上，會不顯示是否變更.
            var currentColumn = this.grid.CurrentColumn;
            this.grid.CurrentColumn = this.Address;
            this.grid.RefreshRow(this.Gridview.FocusedRowHandle);
            // Posted so the focused row is refreshed before the original column is restored.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    this.grid.CurrentColumn = currentColumn;
                }));
        }

        private void Name_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (sender as TextEdit).SelectAll();
        }

        private void Address_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (sender as TextEdit).SelectAll();
        }

        private void InitialValue_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (sender as TextEdit).SelectAll();
        }

        /// <summary>
        /// 註冊的Address事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VariableTableView_SetAddressCursor(object sender, ItemChangedEventArgs e)
        {
            // The event item is cast to VariableModel. SetAddressCellForInput then reads its
            // Variable, so the item must be a VariableModel.
            SetAddressCellForInput(e.Item as VariableModel);
        }

        /// <summary>
        /// 註冊的Address事件
        /// </summary>
        /// <param name="variableModel"></param>
        public void SetAddressCellForInput(VariableModel variableModel)
        {
            // Same steps as SetDataTypeCellForInput, but with the column at index 3 and without
            // refreshing the row first.
            int index = this.ViewModel.CurrentVarWorkSheet.VariableWorkSheet.IndexOf(variableModel.Variable);
            this.grid.CurrentColumn = ((GridControl)this.grid).Columns[3];
            TableView tblView = ((GridControl)this.grid).View as TableView;
            tblView.FocusedRowHandle = ((GridControl)this.grid).GetRowHandleByListIndex(index);
            // Posted at Background priority so the editor opens after the new focus has been
            // applied.
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    tblView.ShowEditor();
                }),
                System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 因驗證出錯時彈跳MessageBox.Show會導致變數名稱的TextBox索取焦點。造成參數ID值為0
        /// 且variableModel無法被設為新值（Value有讀到新值，但設定值時會被當初儲存的值蓋掉）
        /// </summary>
        private void Name_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Keyboard.ClearFocus();
        }

        private void Address_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same focus clearing as Name_PreviewMouseDown, for the Address editor.
            Keyboard.ClearFocus();
        }

        /// <summary>
        /// 快捷鍵功能
        /// </summary>
        private void grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            GridControl grid = sender as GridControl;
            //為了解決箭頭被CELL吃掉的功能，EDIT在CELL被點中時前面加入游標左右鍵的功能
            if (e.Key == Key.Right)
            {
                // Fires only when the whole text is selected, meaning the selection length equals
                // the text length. For "abc" all selected, 3 equals 3 and the selection collapses
                // to the start. A null EditValue compares against null and never matches. The key
                // is not marked handled, so it still reaches the editor.
                if (this.Gridview.ActiveEditor != null && this.Gridview.ActiveEditor is TextEdit &&
                    (this.Gridview.ActiveEditor as TextEdit).SelectedText.Length == ((this.Gridview.ActiveEditor as TextEdit).EditValue == null
                        ? (int?)null
                        : (int?)(this.Gridview.ActiveEditor as TextEdit).EditValue.ToString().Length))
                {
                    (this.Gridview.ActiveEditor as TextEdit).Select(0, 0);
                    return;
                }
            }
            else if (e.Key == Key.Left)
            {
                // The mirror case for Left: with all text selected, the caret is put at the end of
                // the text before the key goes on to the editor.
                if (this.Gridview.ActiveEditor != null && this.Gridview.ActiveEditor is TextEdit &&
                    (this.Gridview.ActiveEditor as TextEdit).SelectedText.Length == ((this.Gridview.ActiveEditor as TextEdit).EditValue == null
                        ? (int?)null
                        : (int?)(this.Gridview.ActiveEditor as TextEdit).EditValue.ToString().Length))
                {
                    (this.Gridview.ActiveEditor as TextEdit).Select(
                        (this.Gridview.ActiveEditor as TextEdit).SelectedText.Length,
                        0);
                    return;
                }
            }
            else if (e.Key == Key.Tab)
            {
                // With an editor open, the flag is set before CloseEditor. Gridview_HiddenEditor,
                // raised by that close, then moves to the previous or next cell. With no editor
                // open, Tab is left to the grid.
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    //shift+tab key down
                    if (this.Gridview.ActiveEditor != null)
                    {
                        this.isTabShiftKeyDown = true;
                        this.Gridview.CloseEditor();
                    }

                    return;
                }

                if (this.Gridview.ActiveEditor != null)
                {
                    this.isTabKeyDown = true;
                    this.Gridview.CloseEditor();
                }

                return;
            }
            else
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        if (e.Key == Key.T)
                        {
                            if (((BaseColumn)grid.CurrentColumn).Name == "DataType" && this.ViewModel.CanNotEdit == false)
                            {
                                this.ViewModel.OnDataTypeView(grid.CurrentItem);
                                e.Handled = true;
                                return;
                            }
                        }
                        else if (e.Key == Key.A)
                        {
                            if (((BaseColumn)grid.CurrentColumn).Name == "Address" && this.ViewModel.CanNotEdit == false)
                            {
                                this.ViewModel.OnIspAddressReferenceView(grid.CurrentItem);
                                e.Handled = true;
                                return;
                            }
                        }
                        else if (e.Key == Key.I)
                        {
                            if (((BaseColumn)grid.CurrentColumn).Name == "InitialValue" && this.ViewModel.CanNotEdit == false)
                            {
                                this.ViewModel.OnInitialValueView(grid.CurrentItem);
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }

                if (e.Key == Key.Return)
                {
                    // Enter inside a memo editor opens its popup instead of ending the edit.
                    if (this.Gridview.ActiveEditor != null && this.Gridview.ActiveEditor is MemoEdit)
                    {
                        (this.Gridview.ActiveEditor as MemoEdit).IsPopupOpen = true;
                    }
                }
            }
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            if (!this.ViewModel.CanNotEdit)
            {
                // The editor opens even for the button column. Combo and memo editors also get
                // their dropdown opened at once.
                this.Gridview.ShowEditor();
                if (this.Gridview.ActiveEditor is ComboBoxEdit)
                {
                    (this.Gridview.ActiveEditor as ComboBoxEdit).IsPopupOpen = true;
                }
                else if (this.Gridview.ActiveEditor is MemoEdit)
                {
                    (this.Gridview.ActiveEditor as MemoEdit).IsPopupOpen = true;
                }

                VariableTableViewModel viewModel = this.grid.CurrentColumn.DataContext as VariableTableViewModel;

                // In SFC tables the selected row rebuilds its base type list before the dropdown
                // is used.
                if (viewModel.IsSFC)
                {
                    viewModel.SelectRow.UpdateBaseTypeList();
                }
            }

            // Set even when the table is read-only. The next Gridview_HiddenEditor then skips its
            // refocusing and clears the flag.
            this.dataTypeDropdownButtonInfoFlag = true;
        }

        private void KeyboardNavigationBehavior_FocusEditor(object sender, FocusEditorEventArgs e)
        {
            (e.Editor as Button).Focus();
        }

        private void grid_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Entering VariableClass on a real row arms buttonFocusFlag and posts ShowEditor.
            // Leaving for any other column, or for no column, disarms the two-click scope button.
            if (e.NewColumn?.FieldName == "VariableClass")
            {
                if (this.grid.CurrentItem != null)
                {
                    this.buttonFocusFlag = true;
                    this.Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                this.Gridview.ShowEditor();
                            }));
                }
            }
            else
            {
                this.doubleClickFlag = false;
            }
        }

        private void Memo_PopupOpened(object sender, RoutedEventArgs e)
        {
            // Remove-then-add keeps exactly one PreviewKeyDown handler on the popup, even when the
            // popup opens many times.
            UIElement element = (UIElement)PopupBaseEditHelper.GetPopup((MemoEdit)sender);
            element.PreviewKeyDown -= this.Popup_PreviewKeyDown;
            element.PreviewKeyDown += this.Popup_PreviewKeyDown;
        }

        private void Memo_PopupClosed(object sender, RoutedEventArgs e)
        {
            // Closing the memo popup commits the text at once, so the comment reaches the row
            // without leaving the cell.
            this.Gridview.CommitEditing();
        }

        private void Popup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void grid_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            // Any change of selected item restarts the two-click count for the scope button.
            if (this.doubleClickFlag)
            {
                this.doubleClickFlag = false;
            }

            (sender as GridControl).View.ScrollIntoView(e.NewItem);
        }

        //Refresh Address To OrignalValue and FocusCell
        private void RefreshAddressFunction()
        {
            // Same switch-refresh-restore sequence as Variable_Class_Click, raised by the view
            // model through RefreshAddressFunction.
            var currentColumn = this.grid.CurrentColumn;

            this.grid.CurrentColumn = this.Address;
            this.grid.RefreshRow(this.Gridview.FocusedRowHandle);
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    this.grid.CurrentColumn = currentColumn;
                }));
        }

        private void Gridview_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TableViewHitInfo hitInfo = (((GridControl)this.grid).View as TableView).CalcHitInfo(e.OriginalSource as DependencyObject);
            // Only presses on row cells are remembered. Presses on headers, empty area or scroll
            // bars clear the column.
            if (hitInfo.HitTest == TableViewHitTest.RowCell)
            {
                this.currentMouseDownColumn = hitInfo.Column;
            }
            else
            {
                this.currentMouseDownColumn = null;
            }
        }

        private void grid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (this.doubleClickFlag)
            {
                this.doubleClickFlag = false;
            }
            if (this.isLock is true)
            {
                return;
            }
            // After items are added, SelectedItems is rebuilt in on-screen order, whatever order
            // the rows were clicked in. For example, clicking visible rows 5 and then 2 leaves the
            // list as row 2, then row 5.
            if (e.Action == System.ComponentModel.CollectionChangeAction.Add)
            {
                this.isLock = true;
                var grid = (e.Source as TableView).Grid;
                if (grid.SelectedItems == null)
                {
                    return;
                }
                Dictionary<int, object> dictionary = new Dictionary<int, object>();
                foreach (object item in grid.SelectedItems)
                {
                    // Each item is mapped to its row handle and then to its visible index, which
                    // becomes the sort key. Two items with the same visible index would make
                    // Dictionary.Add throw.
                    int rowHandle = grid.DataController.FindRowByRowValue(item, -1);
                    int visibleRow = grid.GetRowVisibleIndexByHandle(rowHandle);
                    dictionary.Add(visibleRow, item);
                }
                var sorted = dictionary.OrderBy(x => x.Key).ToList();
                // Clearing and refilling raises SelectionChanged again; isLock makes those nested
                // calls return.
                grid.SelectedItems.Clear();
                foreach (var item in sorted)
                {
                    grid.SelectedItems.Add(item.Value);
                }
                this.isLock = false;
            }
        }

        private void VariableClass_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void grid_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Replaces the grid's default comparison with AlphanumComparatorFast for columns that
            // raise custom sort. Handled makes the grid use this result.
            e.Result = AlphanumComparatorFast.Compare(e.Value1, e.Value2);
            e.Handled = true;
        }

        private void grid_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When keyboard focus leaves the grid, the pending cell edit is committed so no typed
            // value is lost.
            if ((bool)e.NewValue == false) //lose focus
            {
                this.Gridview.CommitEditing();
            }
        }

        private void FocusOnNameEditor()
        {
            // Column 1 is Name, as the column note in MoveToPreCell states. The selected row's
            // list index is turned into a row handle.
            this.grid.CurrentColumn = this.grid.Columns[1];
            TableView tblView = ((GridControl)this.grid).View as TableView;
            int index = this.ViewModel.Variables.IndexOf(this.ViewModel.SelectRow);
            tblView.FocusedRowHandle = ((GridControl)this.grid).GetRowHandleByListIndex(index);
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // ShowEditor(true) opens the Name editor with its text selected, posted at
                    // Background priority after the focus change.
                    tblView.ShowEditor(true);
                }),
                System.Windows.Threading.DispatcherPriority.Background);
        }

        //For Revert Command Refresh UI Sort Status
        private void VariableTableView_ClearAllColumnSorted()
        {
            // Posted so the sort reset runs after the revert has updated the rows. AnyColumnSorted
            // is cleared together with every column's SortOrder.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    this.grid.Columns.ForEach(x => x.SortOrder = DevExpress.Data.ColumnSortOrder.None);
                    this.ViewModel.AnyColumnSorted = false;
                }));
        }

        private void Gridview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+F is tested first, because the Ctrl+F test below is also true while Alt is
            // held. It only focuses the search box and leaves the key unhandled.
            if (e.Key == Key.F && (ModifierKeysHelper.IsCtrlPressed(ModifierKeysHelper.GetKeyboardModifiers(e)) && ModifierKeysHelper.IsAltPressed(ModifierKeysHelper.GetKeyboardModifiers(e))))
            {
                this.searchcontrol.Focus();
            }
            else if (e.Key == Key.F && (ModifierKeysHelper.IsCtrlPressed(ModifierKeysHelper.GetKeyboardModifiers(e))))
            {
                // Ctrl+F is always marked handled. The application's FindCommand then runs through
                // the shell's command handler, and it is skipped when the command or shell is not
                // registered.
                e.Handled = true;
                var findCommand = IoC.Get<ICommandManager>().GetCommand(typeof(FindCommand));
                var shell = IoC.Get<IShell>();
                if (findCommand != null && shell != null)
                {
                    ((ICommandRerouterMethod)shell).GetCommandHandlerMethod(findCommand)?.Run(findCommand);
                }
            }
        }
    }
}
