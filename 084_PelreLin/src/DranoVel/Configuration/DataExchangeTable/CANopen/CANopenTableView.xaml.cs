/*
 * Hosts the CANopen data exchange grid: Create pairs the view with a new view model, and
 * InitialDataExchangeTable fills that view model and binds the grid to its DataList. Editor events
 * on the master grid and on the inner grids of its rows decide which cells can be edited. The
 * inner grid with an open editor is kept in currentInnerGrid, so a bar button can close both
 * editors before its command runs. TagEdit_Validate checks a typed tag name for format, for
 * clashes with the Rx and Tx PDO tags of every row, and against variables on other global variable
 * worksheets.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    public partial class CANopenTableView : UserControl
    {
        /// <summary>
        /// Set when an inner grid starts editing and cleared when its editor hides; null means
        /// there is no inner editor to close.
        /// </summary>
        private GridControl currentInnerGrid = null;

        /// <summary>
        /// Factory that gives a new view a fresh CANopenTableViewModel as its DataContext; the
        /// ViewModel property reads that DataContext back.
        /// </summary>
        public static CANopenTableView Create()
        {
            CANopenTableView view = new CANopenTableView();

            var viewModel = new CANopenTableViewModel();
            view.DataContext = viewModel;

            return view;
        }

        /// <summary>
        /// 初始化數據傳輸表
        /// </summary>
        public void InitialDataExchangeTable(DataExNetworkInfo dataExNetworkInfo, List<NetworkNodeInfo> connectedDevModels)
        {
            // The table is built from the network info first, then the connected nodes are stored
            // and added, and the grid is bound last, so it sees the filled DataList.
            ViewModel.CreateDataExchangeTable(dataExNetworkInfo);

            ViewModel.ConnectedDevModels = connectedDevModels;

            ViewModel.AddExecute(connectedDevModels);

            grid.ItemsSource = ViewModel.DataList;

        }

        public CANopenTableView()
        {
            InitializeComponent();

            grid.Loaded += Grid_Loaded;
        }

        /// <summary>
        /// Yields null when the DataContext is not a CANopenTableViewModel, for example on a view
        /// made with the plain constructor and given no DataContext.
        /// </summary>
        public CANopenTableViewModel ViewModel
        {
            get { return this.DataContext as CANopenTableViewModel; }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region InnerGrid

        /// <summary>
        /// Runs before an editor opens in the master grid view and keeps the Tag cell closed when
        /// the row's CANopenData reports IsTagEditable as false.
        /// </summary>
        private void gridview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DevExpress.Xpf.Grid.GridControl grid = (sender as DevExpress.Xpf.Grid.TableView).Grid;
            object gridRowData = grid.GetRow(e.RowHandle);

            if (e.Column != null && gridRowData != null)
            {
                var iserviceEditableObject = gridRowData as CANopenData;
                if (e.Column.FieldName.Equals("Tag") && !iserviceEditableObject.IsTagEditable())
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// The length columns still open an editor, but it is read-only, so the value can be
        /// focused and selected but not changed.
        /// </summary>
        private void gridview_ShownEditor(object sender, EditorEventArgs e)
        {
            DevExpress.Xpf.Grid.GridControl grid = (sender as DevExpress.Xpf.Grid.TableView).Grid;
            object gridRowData = grid.GetRow(e.RowHandle);
            if (e.Column != null && gridRowData != null)
            {
                if (e.Column.FieldName.Equals("ReadLengthTextEdit") || e.Column.FieldName.Equals("WriteLengthTextEdit"))
                {
                    e.Editor.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Closing the editors first commits pending edits in the master grid and, when one is
        /// open, in the current inner grid, before the bar command acts on the data.
        /// </summary>
        private void BarButtonItem_BeforeCommandExecute(object sender, ItemClickEventArgs e)
        {
            gridview.CloseEditor();
            if (this.currentInnerGrid != null) this.currentInnerGrid.View.CloseEditor();
        }


        /// <summary>
        /// A null e.Value, no selected row, or a row whose factory does not display tags leaves the
        /// value accepted without further checks.
        /// </summary>
        private void TagEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (this.ViewModel.SelectRow == null)
            {
                return;
            }

            CANopenData selectTreeNode = this.ViewModel.SelectRow as CANopenData;

            if (!selectTreeNode.CANopenTableViewFactory.IsDisplayedWithTag)
            {
                return;
            }


            if (e.Value == null)
            {
                return;
            }
            string objName = e.Value.ToString();
            // Names are checked against a length limit of 40; any non-blank message rejects the
            // value at once.
            string error = ValidationNameHelper.GetNameError(objName, 40);
            if (!string.IsNullOrWhiteSpace(error))
            {
                e.IsValid = false;
                e.ErrorContent = error;
                return;
            }

            // 檢查Tag是否重名
            bool existTag = false;
            // Scans the Rx and Tx tag lists of every row; break only leaves the inner loop, and
            // existTag stays true once it is set.
            foreach (var data in this.ViewModel.DataList)
            {
                foreach (var item in data.RxPdoDataListForTag)
                {
                    if (item.TagName == objName)
                    {
                        existTag = true;
                        break;
                    }
                }
                foreach (var item in data.TxPdoDataListForTag)
                {
                    if (item.TagName == objName)
                    {
                        existTag = true;
                        break;
                    }
                }
            }
            //Canopen表對應的GlobalVar
            var canopenGlobalVarWorkSheet = this.ViewModel.MasterDevInfo.GlobalVarManager?.GlobalVarWorkSheetList.FirstOrDefault(item => item is CanOpenGlobalVarWorkSheet);

            // 找對象的addr和byteType（避免同addr，不同byte的Tag）
            DeviceMappingTable deviceMappingTable = (((sender as TextEdit).DataContext as EditGridCellData).RowData.Row as DeviceMappingTable);
            // The address, high/low byte flag and byte type come from the mapping row behind the
            // TextEdit being validated.
            string addr = deviceMappingTable.Address;
            bool isHighLowByte = deviceMappingTable.IsDisplayHighLowByte;
            ByteType byteType = deviceMappingTable.ByteType;
            DeviceMappingTable duplicatelDeviceMappingTable = null;

            // Looks for an entry on the same slot: a Write row is searched in the Rx lists and a
            // Read row in the Tx lists, matching both address and byte type; the outer loop keeps
            // running, so a match in a later row replaces an earlier one.
            foreach (var data in this.ViewModel.DataList)
            {
                if (deviceMappingTable.RWAttribute == RWAttribute.Write)
                {
                    foreach (var item in data.RxPdoDataListForTag)
                    {
                            if (item.Address == addr && item.ByteType == byteType)
                            {
                                duplicatelDeviceMappingTable = item;
                                break;
                            }
                    }
                }
                if (deviceMappingTable.RWAttribute == RWAttribute.Read)
                {
                    foreach (var item in data.TxPdoDataListForTag)
                    {
                            if (item.Address == addr && item.ByteType == byteType)
                            {
                                duplicatelDeviceMappingTable = item;
                                break;
                            }
                    }
                }
            }

            // With no entry on the same slot the value is accepted here, even if the first scan
            // found the name; for example, a new slot typed with a name used elsewhere in the
            // table passes at this point.
            if (error == null && duplicatelDeviceMappingTable == null)
            {
                e.IsValid = true;
                return;
            }

            // When the entry on the same slot already carries this name, as when the current name
            // is typed again, the hit from the first scan is discounted.
            if (duplicatelDeviceMappingTable.TagName == objName)
            {
                existTag = false;
            }

            //不是Canopen的globalvar
            foreach (GlobalVarWorkSheet globalVarWorkSheet in ViewModel.MasterDevInfo.GlobalVarManager.GlobalVarWorkSheetList.Where(o => o.Name != "CANopen_Tag_Table"))
            {
                foreach (var variable in globalVarWorkSheet.VariableWorkSheet)
                {
                    if (variable.Name == objName)
                    {
                        existTag = true;
                    }
                }
            }

            if (existTag)
            {
                // The duplicate message is looked up through the language manager, so its text
                // depends on the current language.
                error = UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }

            // The value is valid only when no name error was recorded and no duplicate remains.
            if (error == null && !existTag)
            {
                e.IsValid = true;
            }
            else
            {
                e.IsValid = false;
                e.ErrorContent = error;
            }
        }

        #endregion

        /// <summary>
        /// Records the inner grid whose editor is opening and selects, in the master grid, the row
        /// whose RowControl contains that inner grid, so the master selection follows the row being
        /// edited.
        /// </summary>
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var innerGrid = (sender as DevExpress.Xpf.Grid.TableView).Grid;
            this.currentInnerGrid = innerGrid;
            RowControl rc = FindVisualParent<RowControl>(innerGrid);

            if (rc?.DataContext != null)
            {
                this.grid.SelectedItem = (rc.DataContext as RowData).Row;
            }
        }

        /// <summary>
        /// Walks up the visual tree, starting with the given visual itself, so it returns that
        /// visual when it is already a T, and null once the root is passed without a match.
        /// </summary>
        private T FindVisualParent<T>(Visual visual) where T : Visual
        {
            Visual vis = visual;

            while (vis != null && !(vis is T))
            {
                vis = VisualTreeHelper.GetParent(vis) as Visual;
            }

            return vis as T;
        }

        /// <summary>
        /// Clearing the reference stops BarButtonItem_BeforeCommandExecute from closing an editor
        /// that is already hidden.
        /// </summary>
        private void TableView_HiddenEditor(object sender, EditorEventArgs e)
        {
            this.currentInnerGrid = null;
        }
    }
}
