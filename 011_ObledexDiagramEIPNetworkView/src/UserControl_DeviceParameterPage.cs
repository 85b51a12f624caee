/*
 * Shows the device parameters of one group of a module in an editable grid, and lets the user
 * upload them from the device, download them to it, reset them to defaults and move them in and
 * out of CSV files. UpdateFocus builds a nested view controller from the node, the building block
 * and the group name. The controller wraps each parameter item in a row view model and binds the
 * rows to the grid through a BindingList. Grid events ask the controller and the row models which
 * cells are editable, which editor to use and which colors to paint. Toolbar clicks run Validate
 * before calling the controller. Row models pass reads and writes through to their parameter item
 * and re-raise its change notifications as a SetValue change, so the grid repaints whenever the
 * item changes.
 */
using DataType = SolsaVel.Common.Interface.DescriptionFile.EDS.DataType;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Obledex.Diagram.EIP.NetworkView.EditAreaPage;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.Eip;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common = SolsaVel.Language.Common;
using Message = SolsaVel.Language.Message;
using UserInterfaceResources = SolsaVel.Language.UserInterface;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Hosts a toolbar and a single grid. The grid's data source and _viewController are replaced
    /// together on every UpdateFocus call, and every grid handler below consults whichever
    /// controller is current.
    /// </summary>
    internal sealed class UserControl_DeviceParameterPage : CommonEditAreaTreeList
    {
        #region Constructor
        internal UserControl_DeviceParameterPage()
        {
            InitializeComponent();

            // Converts 25 logical units to device pixels so rows keep their height on scaled
            // displays; the checkbox column width likewise replaces the fixed 27 set in
            // InitializeComponent.
            this.DataExchangeGridView.RowHeight = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(25);
            this.DataExchangeGridView.OptionsSelection.CheckBoxSelectorColumnWidth = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(27);

            this.DataExchangeGridView.OptionsView.ShowGroupPanel = false;
            this.DataExchangeGridView.OptionsView.ShowIndicator = false;
            this.DataExchangeGridView.OptionsMenu.EnableColumnMenu = false;
            this.DataExchangeGridView.OptionsView.AllowCellMerge = false;
            // A transparent selected-row color keeps rows whose checkbox is ticked from being
            // tinted, so only the custom SetValue cell colors show.
            this.DataExchangeGridView.Appearance.SelectedRow.BackColor = Color.Transparent;
            this.ImeMode = ImeMode.Disable;
            // Must run after InitializeComponent, because it walks the columns that
            // InitializeComponent adds to the view.
            SetGridViewColumnAttribute();
        }
        #endregion

        #region Interface
        /// <summary>
        /// Rebinds the page to the given group. Disposing the old controller first makes its row
        /// models unsubscribe from their items before new ones are created. BeginUpdate holds
        /// repainting while the data source is swapped, and the finally block still ends the update
        /// if building the controller throws.
        /// </summary>
        public void UpdateFocus(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock element, string groupName)
        {
            try
            {
                this.DataExchangeGridCtrl.BeginUpdate();
                _viewController?.Dispose();
                _viewController = new UserControl_DeviceParameterPage_VC(nodeInfoEip, element, groupName);
                this.DataExchangeGridCtrl.DataSource = _viewController.ViewModelList;

                // ViewModelList is typed as object, so the pattern match is needed. An empty group
                // disables all five buttons and the search box; a non-empty one enables them. A
                // list of any other type leaves the toolbar as it was.
                if (_viewController.ViewModelList is BindingList<UserControl_DeviceParameterPage_VM> buildingBlockParamteterCollection)
                {
                    if (buildingBlockParamteterCollection.Count == 0)
                    {
                        this.barButtonUpload.Enabled = false;
                        this.barButtonDownload.Enabled = false;
                        this.barButtonDefault.Enabled = false;
                        this.barButtonImport.Enabled = false;
                        this.barButtonExport.Enabled = false;
                        this.barEditItemSearch.Enabled = false;
                    }
                    else
                    {
                        this.barButtonUpload.Enabled = true;
                        this.barButtonDownload.Enabled = true;
                        this.barButtonDefault.Enabled = true;
                        this.barButtonImport.Enabled = true;
                        this.barButtonExport.Enabled = true;
                        this.barEditItemSearch.Enabled = true;
                    }
                }
            }
            finally
            {
                this.DataExchangeGridCtrl.EndUpdate();
                // Makes the grid build its view data now instead of waiting for its first paint
                // after the rebind.
                this.DataExchangeGridCtrl.ForceInitialize();
            }
        }

        /// <summary>
        /// Empties the search box and removes the find filter from its client grid, so rows hidden
        /// by a search show again and CustomRowFilter marks them visible.
        /// </summary>
        public void ClearSearchText()
        {
            this.barEditItemSearch.EditValue = null;
            this.repositoryItemSearchControl1.Client.ApplyFindFilter(null);
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Validate commits the cell being edited. It returns false when an editor's Validating
        /// handler cancels (for example, TextItem_Validating rejecting a value), and in that case
        /// nothing is sent. The splash screen is closed before it is shown so that only one is
        /// open; it stays open behind the result message and is closed at the end.
        /// </summary>
        private void BarButtonDownload_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }

            MySplashScreenManager.CloseForm();
            MySplashScreenManager.ShowForm(string.Empty, string.Empty);

            if ((_viewController as UserControl_DeviceParameterPage_VC).Download())
            {
                MyRestrictMessageBox.ShowDialog(Message.ALL_DONE, Common.Confirm);
            }
            else
            {
                MyRestrictMessageBox.ShowDialog(Message.DownloadHwGeneralFail, Common.Confirm);
            }
            
            MySplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Same flow as the download handler. The controller refreshes every row once the upload
        /// finishes, and a failure shows the UpdateFailed message.
        /// </summary>
        private void BarButtonUpload_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }

            MySplashScreenManager.CloseForm();
            MySplashScreenManager.ShowForm(string.Empty, string.Empty);

            if ((_viewController as UserControl_DeviceParameterPage_VC).Upload())
            {
                MyRestrictMessageBox.ShowDialog(Message.ALL_DONE, Common.Confirm);
            }
            else
            {
                MyRestrictMessageBox.ShowDialog(Message.UpdateFailed, Common.Confirm);
            }

            MySplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Commits any pending edit, then resets each row through the controller. This path has no
        /// splash screen or summary message; a rejected value is reported by the row's own setter.
        /// </summary>
        private void BarButtonDefault_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }

            (_viewController as UserControl_DeviceParameterPage_VC).SetToDefault();
        }

        /// <summary>
        /// Commits any pending edit first, so the imported values are not overwritten by a
        /// half-typed cell value.
        /// </summary>
        private void BarButtonImport_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }


            (_viewController as UserControl_DeviceParameterPage_VC).Import();
        }

        /// <summary>
        /// Commits any pending edit first, so the exported file includes the value being typed.
        /// </summary>
        private void BarButtonExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }


            (_viewController as UserControl_DeviceParameterPage_VC).Export();
        }

        /// <summary>
        /// Locks every grid column: visible, no filtering, no moving or resizing, read-only, no
        /// merging, and headers centered. Only the column bound to SetValue is then reopened for
        /// editing.
        /// </summary>
        private void SetGridViewColumnAttribute()
        {
            this.DataExchangeGridView.OptionsView.ShowGroupPanel = false;
            this.DataExchangeGridView.OptionsView.ShowIndicator = false;
            this.DataExchangeGridView.OptionsMenu.EnableColumnMenu = false;
            this.DataExchangeGridView.OptionsView.AllowCellMerge = false;
            this.ImeMode = ImeMode.Disable;

            foreach (DevExpress.XtraGrid.Columns.GridColumn i in this.DataExchangeGridView.Columns)
            {
                i.Visible = true;
                i.OptionsFilter.AllowFilter = false;
                i.OptionsFilter.AllowAutoFilter = false;
                i.OptionsColumn.AllowEdit = false;
                i.OptionsColumn.ReadOnly = true;
                i.OptionsColumn.AllowMerge = DefaultBoolean.False;
                i.OptionsColumn.AllowMove = false;
                i.OptionsColumn.AllowSize = false;
                i.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                // The field name must match the SetValue property of the row model. Renaming
                // either one without the other leaves every column read-only.
                if (i.FieldName == "SetValue")
                {
                    i.OptionsColumn.ReadOnly = false;
                    i.OptionsColumn.AllowEdit = true;
                }
            }
        }

        /// <summary>
        /// Paints only SetValue cells. The row model returns LeafEnabled as the back color when the
        /// value is editable, and LeafDisabled otherwise. It returns Edited as the fore color,
        /// drawn bold, when the value differs from its default. When GetColorFromEnum yields no
        /// color, the grid's normal appearance is kept.
        /// </summary>
        private void DataExchangeGridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.Column.FieldName == "SetValue")
            {
                _viewController.GetCellColor(this.DataExchangeGridView.GetRow(e.RowHandle), e.Column.FieldName, out CellForeColor? foreColor, out CellBackColor? backColor);

                Color? foreColorFromEnum = GetColorFromEnum(foreColor);
                if (foreColorFromEnum.HasValue)
                {
                    e.Appearance.ForeColor = foreColorFromEnum.Value;
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }

                Color? backColorFromEnum = GetColorFromEnum(backColor);
                if (backColorFromEnum.HasValue)
                {
                    e.Appearance.BackColor = backColorFromEnum.Value;
                }
            }
        }

        /// <summary>
        /// Either check can cancel the editor on its own. The controller allows only SetValue cells
        /// of row models, and the row must also be writable and support communication. For example,
        /// a read-only row never opens an editor, even in its SetValue cell.
        /// </summary>
        private void DataExchangeGridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!(sender is MyGridView senderView))
            {
                return;
            }

            var rowData = this.DataExchangeGridView.GetRow(senderView.FocusedRowHandle);
            if (!_viewController.IsCellContentSelectable(rowData, senderView.FocusedColumn.FieldName))
            {
                e.Cancel = true;
            }
            if (rowData is UserControl_DeviceParameterPage_VM detail && !detail.IsValueEditable)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// When an editor does open on a SetValue cell that the controller reports as not editable,
        /// the handler paints the editor with the cell's back color and hides the text caret, so
        /// the cell looks like a colored box rather than an input field.
        /// </summary>
        private void DataExchangeGridView_ShownEditor(object sender, EventArgs e)
        {
            if (!(sender is MyGridView senderView))
            {
                return;
            }

            var rowData = this.DataExchangeGridView.GetRow(senderView.FocusedRowHandle);
            if (senderView.FocusedColumn.FieldName == "SetValue" && 
                !_viewController.IsCellEditable(rowData, senderView.FocusedColumn.FieldName))
            {
                if ((senderView.ActiveEditor is TextEdit textEdit))
                {
                    _viewController.GetCellColor(rowData, senderView.FocusedColumn.FieldName,
                        out CellForeColor? foreColor, out CellBackColor? backColor);
                    Color? backColorFromEnum = GetColorFromEnum(backColor);
                    if (backColorFromEnum.HasValue)
                    {
                        textEdit.BackColor = backColorFromEnum.Value;
                    }
                    HideCaret(textEdit.MaskBox.Handle); // 只顯示顏色框, 不顯示輸入提示游標
                }
            }
        }

        /// <summary>
        /// Lets each row pick its own editor per column. Dropdown rows return a combo box for
        /// SetValue, and other rows return text, memo or check editors. The page itself is passed
        /// as the container so that the combo handler can call Validate. Objects that are not row
        /// models keep the column's default editor.
        /// </summary>
        private void DataExchangeGridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (!(this.DataExchangeGridView.GetRow(e.RowHandle) is UserControl_DeviceParameterPage_VM dpvm))
            {
                return;
            }

            string columnFieldName = e.Column.FieldName;
            e.RepositoryItem = dpvm.CustomNodeCellEdit(columnFieldName, this);
        }

        /// <summary>
        /// Unless Ctrl is held, which leaves Ctrl-click multi-selection to the grid, a click on a
        /// cell focuses that cell and opens its editor in the same click. The type test uses the
        /// column-level editor and compares exact types, so derived editor item types do not match.
        /// </summary>
        private void DataExchangeGridView_MouseDown(object sender, MouseEventArgs e)
        {
            if (!((Control.ModifierKeys & Keys.Control) == Keys.Control))
            {
                GridView gridView = sender as GridView;
                GridHitInfo hi = gridView.CalcHitInfo(e.Location);
                if (hi.InRowCell)
                {
                    var instanceType = hi.Column.RealColumnEdit.GetType();
                    if (instanceType == typeof(RepositoryItemButtonEdit) ||
                        instanceType == typeof(RepositoryItemTextEdit) ||
                        instanceType == typeof(RepositoryItemComboBox))
                    {
                        gridView.FocusedRowHandle = hi.RowHandle;
                        gridView.FocusedColumn = hi.Column;

                        gridView.ShowEditor();
                        // ShowingEditor may cancel, leaving no active editor; the handler then
                        // stops without touching the click.
                        if (gridView.ActiveEditor == null)
                        {
                            return;
                        }

                        if (gridView.ActiveEditor is ComboBoxEdit ed)
                        {
                            ed.ShowPopup();
                            (e as DXMouseEventArgs).Handled = true;
                        }
                    }
                }
            }

            // Runs for every click, Ctrl or not. A click on the header whose caption is exactly
            // "Selection" records whether any row is selected, so that the next SelectionChanged
            // clears everything instead of selecting all rows.
            var view = sender as GridView;
            var clickedColumn = view.CalcHitInfo(e.Location);
            if (clickedColumn.InColumn)
            {
                if (clickedColumn.Column != null)
                {
                    if (clickedColumn.Column.Caption == "Selection")
                    {
                        _shouldClearSelection = view.SelectedRowsCount != 0;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the grid's filter result, such as a find-panel search, into each row model's
        /// Visible, which writes through to the parameter item. The grid's own decision is left
        /// unchanged.
        /// </summary>
        private void DataExchangeGridView_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            if (this.DataExchangeGridView.GetRow(e.ListSourceRow) is UserControl_DeviceParameterPage_VM viewModel)
            {
                viewModel.Visible = e.Visible;
            }
        }

        /// <summary>
        /// Set by a header click in MouseDown and consumed by the next SelectionChanged, which
        /// resets it to false.
        /// </summary>
        private bool _shouldClearSelection = false;
        /// <summary>
        /// The handler detaches itself while it runs, because ClearSelection and UnselectRow raise
        /// SelectionChanged again and would re-enter it. The selected rows are copied to an array
        /// before any of them changes. Because the selector checkbox is bound to IsActive,
        /// unselecting a row also deactivates its parameter item.
        /// </summary>
        private void DataExchangeGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GridView view = sender as GridView;
            view.SelectionChanged -= DataExchangeGridView_SelectionChanged;

            var selectedRowsInfo = view.GetSelectedRows()
                .Select(i => new
                {
                    UserControl_DeviceParameterPage_VM = view.GetRow(i) as UserControl_DeviceParameterPage_VM,
                    RowHandle = i
                }).ToArray();

            if (_shouldClearSelection)
            {
                view.ClearSelection();
                _shouldClearSelection = false;
            }
            else
            {
                // Rows whose item does not support communication are unselected again right away,
                // so their checkbox can never stay ticked.
                foreach (var item in selectedRowsInfo)
                {
                    if (!item.UserControl_DeviceParameterPage_VM.IsSupportCommunication)
                    {
                        this.DataExchangeGridView.UnselectRow(item.RowHandle);
                    }
                }
            }

            view.SelectionChanged += DataExchangeGridView_SelectionChanged;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Disposes the designer container, which owns the bar manager and the repository items
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The toolbar shows the five command buttons and the search box, which
        /// filters the grid. The grid's seven columns are bound by FieldName to row model
        /// properties, and Name fills the spare width. The row checkbox selector is bound to the
        /// IsActive property. Multi-select works through checkboxes, the Tab key does not move
        /// between cells, and sorting, filtering and column moving are turned off. Captions and
        /// images come from the localized resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_DeviceParameterPage));
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonUpload = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDownload = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDefault = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonImport = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonExport = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItemSearch = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.DataExchangeGridCtrl = new SolsaVel.Common.CustomUI.MyGridControl();
            this.DataExchangeGridView = new SolsaVel.Common.CustomUI.MyGridView();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonIDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDeleteAll = new DevExpress.XtraBars.BarButtonItem();
            this.barComboBoxMode = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barModeText = new DevExpress.XtraBars.BarHeaderItem();
            this.barCheckAutoScanFirstTime = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridCtrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonIDelete,
            this.barButtonDefault,
            this.barButtonImport,
            this.barButtonDeleteAll,
            this.barComboBoxMode,
            this.barButtonUpload,
            this.barModeText,
            this.barCheckAutoScanFirstTime,
            this.barButtonDownload,
            this.barButtonExport,
            this.barEditItemSearch});
            this.barManager.MaxItemId = 41;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox,
            this.repositoryItemSearchControl1});
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(1336, 113);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonUpload, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonDownload, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonDefault, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonImport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonExport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemSearch)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.DrawSizeGrip = true;
            this.bar1.OptionsBar.MinHeight = 24;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barButtonUpload
            // 
            resources.ApplyResources(this.barButtonUpload, "barButtonUpload");
            this.barButtonUpload.Id = 30;
            this.barButtonUpload.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.upload_16x16;
            this.barButtonUpload.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonUpload.ImageOptions.ImageIndex")));
            this.barButtonUpload.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonUpload.ImageOptions.LargeImage")));
            this.barButtonUpload.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonUpload.ImageOptions.LargeImageIndex")));
            this.barButtonUpload.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonUpload.ImageOptions.SvgImage")));
            this.barButtonUpload.Name = "barButtonUpload";
            this.barButtonUpload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonUpload_ItemClick);
            // 
            // barButtonDownload
            // 
            resources.ApplyResources(this.barButtonDownload, "barButtonDownload");
            this.barButtonDownload.Id = 38;
            this.barButtonDownload.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.download_16x16;
            this.barButtonDownload.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonDownload.ImageOptions.ImageIndex")));
            this.barButtonDownload.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonDownload.ImageOptions.LargeImage")));
            this.barButtonDownload.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonDownload.ImageOptions.LargeImageIndex")));
            this.barButtonDownload.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonDownload.ImageOptions.SvgImage")));
            this.barButtonDownload.Name = "barButtonDownload";
            this.barButtonDownload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDownload_ItemClick);
            // 
            // barButtonDefault
            // 
            resources.ApplyResources(this.barButtonDefault, "barButtonDefault");
            this.barButtonDefault.Id = 3;
            this.barButtonDefault.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.reset_16x16;
            this.barButtonDefault.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonDefault.ImageOptions.ImageIndex")));
            this.barButtonDefault.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonDefault.ImageOptions.LargeImage")));
            this.barButtonDefault.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonDefault.ImageOptions.LargeImageIndex")));
            this.barButtonDefault.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonDefault.ImageOptions.SvgImage")));
            this.barButtonDefault.Name = "barButtonDefault";
            this.barButtonDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDefault_ItemClick);
            // 
            // barButtonImport
            // 
            resources.ApplyResources(this.barButtonImport, "barButtonImport");
            this.barButtonImport.Id = 4;
            this.barButtonImport.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.open_16x16;
            this.barButtonImport.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonImport.ImageOptions.ImageIndex")));
            this.barButtonImport.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonImport.ImageOptions.LargeImage")));
            this.barButtonImport.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonImport.ImageOptions.LargeImageIndex")));
            this.barButtonImport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonImport.ImageOptions.SvgImage")));
            this.barButtonImport.Name = "barButtonImport";
            this.barButtonImport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonImport_ItemClick);
            // 
            // barButtonExport
            // 
            resources.ApplyResources(this.barButtonExport, "barButtonExport");
            this.barButtonExport.Id = 39;
            this.barButtonExport.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.load_from_16x16;
            this.barButtonExport.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonExport.ImageOptions.ImageIndex")));
            this.barButtonExport.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonExport.ImageOptions.LargeImage")));
            this.barButtonExport.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonExport.ImageOptions.LargeImageIndex")));
            this.barButtonExport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonExport.ImageOptions.SvgImage")));
            this.barButtonExport.Name = "barButtonExport";
            this.barButtonExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonExport_ItemClick);
            // 
            // barEditItemSearch
            // 
            resources.ApplyResources(this.barEditItemSearch, "barEditItemSearch");
            this.barEditItemSearch.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemSearch.CaptionAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.barEditItemSearch.ContentHorizontalAlignment = DevExpress.XtraBars.BarItemContentAlignment.Stretch;
            this.barEditItemSearch.Edit = this.repositoryItemSearchControl1;
            this.barEditItemSearch.Id = 40;
            this.barEditItemSearch.ImageOptions.ImageIndex = ((int)(resources.GetObject("barEditItemSearch.ImageOptions.ImageIndex")));
            this.barEditItemSearch.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barEditItemSearch.ImageOptions.LargeImageIndex")));
            this.barEditItemSearch.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barEditItemSearch.ImageOptions.SvgImage")));
            this.barEditItemSearch.Name = "barEditItemSearch";
            // 
            // repositoryItemSearchControl1
            // 
            resources.ApplyResources(this.repositoryItemSearchControl1, "repositoryItemSearchControl1");
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.Client = this.DataExchangeGridCtrl;
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            // 
            // DataExchangeGridCtrl
            // 
            resources.ApplyResources(this.DataExchangeGridCtrl, "DataExchangeGridCtrl");
            this.DataExchangeGridCtrl.EmbeddedNavigator.AccessibleDescription = resources.GetString("DataExchangeGridCtrl.EmbeddedNavigator.AccessibleDescription");
            this.DataExchangeGridCtrl.EmbeddedNavigator.AccessibleName = resources.GetString("DataExchangeGridCtrl.EmbeddedNavigator.AccessibleName");
            this.DataExchangeGridCtrl.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.AllowHtmlTextInToolTip")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.Anchor")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.BackgroundImage")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.BackgroundImageLayout")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.ImeMode")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.MaximumSize = ((System.Drawing.Size)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.MaximumSize")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.TextLocation")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.ToolTip = resources.GetString("DataExchangeGridCtrl.EmbeddedNavigator.ToolTip");
            this.DataExchangeGridCtrl.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.ToolTipIconType")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.ToolTipTitle = resources.GetString("DataExchangeGridCtrl.EmbeddedNavigator.ToolTipTitle");
            this.DataExchangeGridCtrl.MainView = this.DataExchangeGridView;
            this.DataExchangeGridCtrl.Name = "DataExchangeGridCtrl";
            this.DataExchangeGridCtrl.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.DataExchangeGridCtrl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.DataExchangeGridView});
            // 
            // DataExchangeGridView
            // 
            this.DataExchangeGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.DataExchangeGridView.AutoFillColumn = this.gridColumn3;
            resources.ApplyResources(this.DataExchangeGridView, "DataExchangeGridView");
            this.DataExchangeGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn3,
            this.gridColumn4,
            this.gridColumn5,
            this.gridColumn6,
            this.gridColumn7,
            this.gridColumn8});
            this.DataExchangeGridView.DetailHeight = 408;
            this.DataExchangeGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.DataExchangeGridView.GridControl = this.DataExchangeGridCtrl;
            this.DataExchangeGridView.Name = "DataExchangeGridView";
            this.DataExchangeGridView.OptionsCustomization.AllowColumnMoving = false;
            this.DataExchangeGridView.OptionsCustomization.AllowFilter = false;
            this.DataExchangeGridView.OptionsCustomization.AllowSort = false;
            this.DataExchangeGridView.OptionsMenu.EnableColumnMenu = false;
            this.DataExchangeGridView.OptionsNavigation.UseTabKey = false;
            this.DataExchangeGridView.OptionsSelection.CheckBoxSelectorColumnWidth = 27;
            this.DataExchangeGridView.OptionsSelection.CheckBoxSelectorField = "IsActive";
            this.DataExchangeGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.DataExchangeGridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.DataExchangeGridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.DataExchangeGridView.OptionsSelection.MultiSelect = true;
            this.DataExchangeGridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            this.DataExchangeGridView.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.True;
            this.DataExchangeGridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.DataExchangeGridView.OptionsView.ShowGroupPanel = false;
            this.DataExchangeGridView.OptionsView.ShowIndicator = false;
            this.DataExchangeGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.DataExchangeGridView_CustomDrawCell);
            this.DataExchangeGridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.DataExchangeGridView_CustomRowCellEdit);
            this.DataExchangeGridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.DataExchangeGridView_SelectionChanged);
            this.DataExchangeGridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.DataExchangeGridView_ShowingEditor);
            this.DataExchangeGridView.ShownEditor += new System.EventHandler(this.DataExchangeGridView_ShownEditor);
            this.DataExchangeGridView.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.DataExchangeGridView_CustomRowFilter);
            this.DataExchangeGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataExchangeGridView_MouseDown);
            // 
            // gridColumn3
            // 
            resources.ApplyResources(this.gridColumn3, "gridColumn3");
            this.gridColumn3.FieldName = "Name";
            this.gridColumn3.Name = "gridColumn3";
            // 
            // gridColumn1
            // 
            resources.ApplyResources(this.gridColumn1, "gridColumn1");
            this.gridColumn1.FieldName = "No";
            this.gridColumn1.Name = "gridColumn1";
            // 
            // gridColumn4
            // 
            resources.ApplyResources(this.gridColumn4, "gridColumn4");
            this.gridColumn4.FieldName = "SetValue";
            this.gridColumn4.Name = "gridColumn4";
            // 
            // gridColumn5
            // 
            resources.ApplyResources(this.gridColumn5, "gridColumn5");
            this.gridColumn5.FieldName = "Unit";
            this.gridColumn5.Name = "gridColumn5";
            // 
            // gridColumn6
            // 
            resources.ApplyResources(this.gridColumn6, "gridColumn6");
            this.gridColumn6.FieldName = "Default";
            this.gridColumn6.Name = "gridColumn6";
            // 
            // gridColumn7
            // 
            resources.ApplyResources(this.gridColumn7, "gridColumn7");
            this.gridColumn7.FieldName = "Min";
            this.gridColumn7.Name = "gridColumn7";
            // 
            // gridColumn8
            // 
            resources.ApplyResources(this.gridColumn8, "gridColumn8");
            this.gridColumn8.FieldName = "Max";
            this.gridColumn8.Name = "gridColumn8";
            // 
            // barDockControlTop
            // 
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Manager = this.barManager;
            // 
            // barButtonIDelete
            // 
            resources.ApplyResources(this.barButtonIDelete, "barButtonIDelete");
            this.barButtonIDelete.Id = 1;
            this.barButtonIDelete.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.cell_row_delete_dark_32x32;
            this.barButtonIDelete.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonIDelete.ImageOptions.ImageIndex")));
            this.barButtonIDelete.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonIDelete.ImageOptions.LargeImageIndex")));
            this.barButtonIDelete.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonIDelete.ImageOptions.SvgImage")));
            this.barButtonIDelete.Name = "barButtonIDelete";
            // 
            // barButtonDeleteAll
            // 
            resources.ApplyResources(this.barButtonDeleteAll, "barButtonDeleteAll");
            this.barButtonDeleteAll.Id = 5;
            this.barButtonDeleteAll.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.delete_dark_32x32;
            this.barButtonDeleteAll.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonDeleteAll.ImageOptions.ImageIndex")));
            this.barButtonDeleteAll.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonDeleteAll.ImageOptions.LargeImageIndex")));
            this.barButtonDeleteAll.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonDeleteAll.ImageOptions.SvgImage")));
            this.barButtonDeleteAll.Name = "barButtonDeleteAll";
            // 
            // barComboBoxMode
            // 
            resources.ApplyResources(this.barComboBoxMode, "barComboBoxMode");
            this.barComboBoxMode.Edit = this.repositoryItemComboBox;
            this.barComboBoxMode.Id = 23;
            this.barComboBoxMode.ImageOptions.ImageIndex = ((int)(resources.GetObject("barComboBoxMode.ImageOptions.ImageIndex")));
            this.barComboBoxMode.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barComboBoxMode.ImageOptions.LargeImageIndex")));
            this.barComboBoxMode.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barComboBoxMode.ImageOptions.SvgImage")));
            this.barComboBoxMode.Name = "barComboBoxMode";
            // 
            // repositoryItemComboBox
            // 
            resources.ApplyResources(this.repositoryItemComboBox, "repositoryItemComboBox");
            this.repositoryItemComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox.Buttons"))))});
            this.repositoryItemComboBox.Name = "repositoryItemComboBox";
            this.repositoryItemComboBox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // barModeText
            // 
            resources.ApplyResources(this.barModeText, "barModeText");
            this.barModeText.Id = 31;
            this.barModeText.ImageOptions.ImageIndex = ((int)(resources.GetObject("barModeText.ImageOptions.ImageIndex")));
            this.barModeText.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barModeText.ImageOptions.LargeImageIndex")));
            this.barModeText.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barModeText.ImageOptions.SvgImage")));
            this.barModeText.Name = "barModeText";
            // 
            // barCheckAutoScanFirstTime
            // 
            resources.ApplyResources(this.barCheckAutoScanFirstTime, "barCheckAutoScanFirstTime");
            this.barCheckAutoScanFirstTime.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.barCheckAutoScanFirstTime.Id = 35;
            this.barCheckAutoScanFirstTime.ImageOptions.ImageIndex = ((int)(resources.GetObject("barCheckAutoScanFirstTime.ImageOptions.ImageIndex")));
            this.barCheckAutoScanFirstTime.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barCheckAutoScanFirstTime.ImageOptions.LargeImageIndex")));
            this.barCheckAutoScanFirstTime.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barCheckAutoScanFirstTime.ImageOptions.SvgImage")));
            this.barCheckAutoScanFirstTime.Name = "barCheckAutoScanFirstTime";
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 38;
            this.barButtonItem1.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.download_16x16;
            this.barButtonItem1.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem1.ImageOptions.ImageIndex")));
            this.barButtonItem1.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem1.ImageOptions.LargeImageIndex")));
            this.barButtonItem1.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonItem1.ImageOptions.SvgImage")));
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
            this.barButtonItem2.Id = 38;
            this.barButtonItem2.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.download_16x16;
            this.barButtonItem2.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem2.ImageOptions.ImageIndex")));
            this.barButtonItem2.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem2.ImageOptions.LargeImageIndex")));
            this.barButtonItem2.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonItem2.ImageOptions.SvgImage")));
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // barButtonItem3
            // 
            resources.ApplyResources(this.barButtonItem3, "barButtonItem3");
            this.barButtonItem3.Id = 38;
            this.barButtonItem3.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.download_16x16;
            this.barButtonItem3.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem3.ImageOptions.ImageIndex")));
            this.barButtonItem3.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem3.ImageOptions.LargeImageIndex")));
            this.barButtonItem3.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonItem3.ImageOptions.SvgImage")));
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // UserControl_DeviceParameterPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DataExchangeGridCtrl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_DeviceParameterPage";
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridCtrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Field
        /// <summary>
        /// Win32 call used by ShownEditor to hide the caret in an editor's text box; its result is
        /// not checked there.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        /// <summary>
        /// Owns the bar manager and its repository items; disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private SolsaVel.Common.CustomUI.MyGridControl DataExchangeGridCtrl;
        /// <summary>
        /// Main view of the grid control; every grid event handler on this page is attached to it.
        /// </summary>
        private SolsaVel.Common.CustomUI.MyGridView DataExchangeGridView;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barButtonIDelete;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonDefault;
        private DevExpress.XtraBars.BarButtonItem barButtonImport;
        private DevExpress.XtraBars.BarButtonItem barButtonDeleteAll;
        private DevExpress.XtraBars.BarEditItem barComboBoxMode;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox;
        private DevExpress.XtraBars.BarButtonItem barButtonUpload;
        private DevExpress.XtraBars.BarHeaderItem barModeText;
        private DevExpress.XtraBars.BarCheckItem barCheckAutoScanFirstTime;
        private DevExpress.XtraBars.BarButtonItem barButtonDownload;
        private DevExpress.XtraBars.BarButtonItem barButtonExport;
        private DevExpress.XtraBars.BarEditItem barEditItemSearch;
        /// <summary>
        /// Search editor whose Client is the grid control, so typed text becomes the grid's find
        /// filter.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        #endregion

        #region ViewController
        /// <summary> 負責各式主邏輯的處理, 並實作各種. </summary>
        private class UserControl_DeviceParameterPage_VC : CommonEditAreaTreeList_ViewController
        {
            #region Constructor
            /// <summary>
            /// _groupName is stored before InitializeViewModel runs, because that method reads it
            /// to choose which parameters to load. The module base is looked up once from the node
            /// for the focused building block, and every later download, upload and load goes
            /// through its EtherNetIp field bus.
            /// </summary>
            public UserControl_DeviceParameterPage_VC(NodeInfo_EIP_Base nodeInfoShell, BuildingBlock focusElement, string groupName) : base()
            {
                _groupName = groupName;

                _moduleBase = nodeInfoShell.GetModuleBaseByBuildingBlock(focusElement);
                _viewModelList = new BindingList<UserControl_DeviceParameterPage_VM>();

                InitializeViewModel();
            }

            #endregion

            #region Interface
            /// <summary>
            /// Returned as object; UpdateFocus uses it as the grid data source and pattern-matches
            /// it back to the BindingList.
            /// </summary>
            public override Object ViewModelList => _viewModelList;
            public override bool CanUploadFromDevice => true;
            public override bool CanDownloadToDevice => true;

            /// <summary>
            /// Only SetValue cells of row models are selectable. For example, the "Name" column, or
            /// any object that is not a row model, returns false, which makes ShowingEditor cancel.
            /// </summary>
            public override bool IsCellContentSelectable(Object viewModel, string columnFieldName)
            {
                if (!(viewModel is UserControl_DeviceParameterPage_VM))
                {
                    return false;
                }

                switch (columnFieldName)
                {
                    case "SetValue":
                       return true;

                    default:
                        return false;
                }
            }
        
            /// <summary>
            /// Uses a fresh Eip instance for each call to send the group's parameters over the
            /// module's EtherNetIp field bus. Each collected (level, message) pair is logged with
            /// the DeviceParameter prefix, but only when the download fails. The call runs on the
            /// calling thread, which here is the UI thread behind the splash screen.
            /// </summary>
            public bool Download()
            {
                var ds = new Eip();
                bool result = ds.DownloadEdsParameter(_groupName, _moduleBase.FieldBus.EtherNetIp);

                if (!result && ds.LastErrorMessage.Any())
                {
                    foreach ((SolsaVel.Define.Enum.Level level, string message) in ds.LastErrorMessage)
                    {
                        Log.Write(level, Message.DeviceParameter + ": " + message);
                    }
                }
                return result;
            }

            public async override Task<MyResult> UploadFromDeviceAsync()
            {
                return await Task.Run(() =>
                {
                    return MyResult.Failure("Not implemented");
                });
            }

            public async override Task<MyResult> DownloadToDeviceAsync()
            {
                return await Task.Run(() =>
                {
                    return MyResult.Failure("Not implemented");
                });
            }

            /// <summary>
            /// Turns off change notification for PropertyObservable while the device values are
            /// read in. One ResetBindings at the end then refreshes the whole grid once, instead of
            /// one event per changed value. Unlike Download, errors are logged even when the
            /// overall result is true.
            /// </summary>
            public bool Upload()
            {
                PropertyObservable.IsEnableNotify = false;
                var ds = new Eip();
                var result = ds.UploadEdsParameter(_groupName, _moduleBase.FieldBus.EtherNetIp);

                if (ds.LastErrorMessage.Any())
                {
                    foreach ((SolsaVel.Define.Enum.Level level, string message) in ds.LastErrorMessage)
                    {
                        Log.Write(level, Message.DeviceParameter + ": " + message);
                    }
                }
                PropertyObservable.IsEnableNotify = true;

                _viewModelList.ResetBindings();
                return result;
            }

            /// <summary>
            /// Resets every row, including rows hidden by the current search. Each row writes only
            /// when its value differs from its default.
            /// </summary>
            public void SetToDefault()
            {
                foreach(var item in _viewModelList)
                {
                    item.SetToDefault();
                }
            }

            /// <summary>
            /// An empty list or a cancelled dialog does nothing. The file is read as UTF-8 with
            /// fields taken by position (No, Name, value), matching the layout Export writes. No
            /// header row is skipped, and a record whose first field is blank is ignored. A row
            /// matches when No is equal and the trimmed names are equal; unmatched rows and
            /// unchanged values are skipped. Dropdown rows compare and set their option key, which
            /// is the same text Export writes.
            /// </summary>
            public void Import()
            {
                if (!_viewModelList.Any())
                {
                    return;
                }

                var opf = new OpenFileDialog();
                opf.Title = Common.Open;
                opf.Filter = "Comma-Separated Values (*.csv)|*.csv";
                opf.RestoreDirectory = true;

                if (opf.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                using (var inputReader = new StreamReader(opf.FileName, Encoding.UTF8))
                using (var csv = new CsvHelper.CsvReader(inputReader, CultureInfo.InvariantCulture,false))
                {
                    string itemNo = string.Empty;
                    string itemName = string.Empty;
                    string setValue = string.Empty;

                    while (csv.Read())
                    {
                        if (string.IsNullOrWhiteSpace(csv[0].Trim()))
                        {
                            continue;
                        }

                        itemNo = csv[0].Trim();
                        itemName = csv[1].Trim();
                        setValue = csv[2].Trim();
                        UserControl_DeviceParameterPage_VM parameterItem = _viewModelList.FirstOrDefault(x => x.No == itemNo && x.Name.Trim() == itemName.Trim());
                        if (parameterItem != null)
                        {
                            if (parameterItem.SetValue != setValue)
                            {
                                // A value containing '.' is copied as-is for string, real and
                                // revision types. For every other type it is rounded to an int
                                // with round-half-to-even: under a culture that uses '.' as the
                                // decimal separator, "2.5" becomes 2 and "3.5" becomes 4. A parse
                                // error or an int overflow skips just that row.
                                if (setValue.Contains("."))
                                {
                                    try
                                    {
                                        DataType dt = parameterItem.Item.IParamN.DataType;
                                        if ((dt == DataType.STRING) || (dt == DataType.REAL) ||
                                            (dt == DataType.LREAL) || 
                                            (dt == DataType.RevisionItem) || (dt == DataType.RevisionStructItem))
                                        {
                                            // 以float處理的所有類型, 如有需要小數值之類型, 可在此新增
                                            if (parameterItem.SetValue != setValue)
                                            {
                                                parameterItem.SetValue = setValue;
                                            }
                                        }
                                        else
                                        {
                                            int setValueInt = (int)Math.Round(decimal.Parse(setValue));
                                            if (parameterItem.SetValue != setValueInt.ToString())
                                            {
                                                parameterItem.SetValue = setValueInt.ToString();
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Values without a '.' go straight to the SetValue setter,
                                    // which validates them and shows an error dialog for each one
                                    // it rejects.
                                    parameterItem.SetValue = setValue;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Writes one "No,Name,value" line per row, hidden rows included, with no header line;
            /// Import reads this same positional layout. Whatever extension the user types is
            /// replaced with .csv in the chosen folder, so "params.txt" is saved as "params.csv".
            /// File.WriteAllText writes UTF-8, which Import reads back.
            /// </summary>
            public void Export()
            {
                if (!_viewModelList.Any())
                {
                    return;
                }

                string ExportValue = string.Empty;

                foreach (UserControl_DeviceParameterPage_VM i in _viewModelList)
                {
                    ExportValue = ExportValue + i.No + "," + i.Name + "," + i.SetValue + Environment.NewLine;
                }

                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = Common.SaveAs;
                saveFileDialog.Filter = "Comma-Separated Values (*.csv)|*.csv";
                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string fileName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName) + ".csv";

                    File.WriteAllText(Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName), fileName), ExportValue.ToString());
                }
            }


            /// <summary>
            /// Unsubscribes every row from its parameter item and then empties the list.
            /// UpdateFocus calls this before binding a new controller.
            /// </summary>
            public override void Dispose()
            {
                _viewModelList?.ForEach(x => x.Dispose());
                _viewModelList?.Clear();
            }

            /// <summary> 判定 Cell 是否可編輯. </summary>
            public override bool IsCellEditable(object viewModel, string columnFieldName)
            {
                // Objects that are not row models are never editable; row models decide for
                // themselves by column.
                if (!(viewModel is UserControl_DeviceParameterPage_VM viewModelInstance))
                {
                    return false;
                }
                return viewModelInstance.IsCellEditable(columnFieldName);
            }

            /// <summary> 取得 Cell 顏色. </summary>
            public override void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
            {
                // Objects that are not row models get null for both colors, so CustomDrawCell
                // leaves their appearance alone. Row models always return values for both.
                if (!(viewModel is UserControl_DeviceParameterPage_VM viewModelInstance))
                {
                    foreColor = null;
                    backColor = null;
                    return;
                }

                var result = viewModelInstance.GetCellColor(columnFieldName);
                foreColor = result.foreColor;
                backColor = result.backColor;
            }
            #endregion

            #region Private Method
            /// <summary>
            /// List-change events are turned off while the list is filled, so the grid is not
            /// notified once per Add; the finally block turns them back on even if loading throws.
            /// Dropdown items get the dropdown view model and its combo editor, null entries are
            /// skipped, and the order of the returned group is kept.
            /// </summary>
            private void InitializeViewModel()
            {
                try
                {
                    _viewModelList.RaiseListChangedEvents = false;
                    _viewModelList?.Clear();

                    foreach (IDeviceParameterItem deviceParameterInfo in _moduleBase?.FieldBus.EtherNetIp.GetDeviceParametersByGroupName(_groupName))
                    {
                        if (deviceParameterInfo is IDeviceParameterItem_DropdownMenu dropdownMenuInfo)
                        {
                            UserControl_DeviceParameterPage_VM_DropdownMenu viewModel1 = new UserControl_DeviceParameterPage_VM_DropdownMenu(deviceParameterInfo);
                            _viewModelList.Add(viewModel1);

                        }
                        else if (deviceParameterInfo != null)
                        {
                            var viewModel = new UserControl_DeviceParameterPage_VM(deviceParameterInfo);
                            _viewModelList.Add(viewModel);

                        }
                    }
                }
                finally
                {
                    _viewModelList.RaiseListChangedEvents = true;
                }
            }
            #endregion

            #region Field
            /// <summary>
            /// Row models in the grid's display order; this list is the grid's data source.
            /// </summary>
            private BindingList<UserControl_DeviceParameterPage_VM> _viewModelList;
            /// <summary>
            /// Module resolved from the focused building block; its field bus supplies, downloads
            /// and uploads the parameters.
            /// </summary>
            private ModuleBase _moduleBase;
            /// <summary>
            /// Selects which group of device parameters this controller loads and transfers.
            /// </summary>
            private string _groupName;
            #endregion
        }

        /// <summary> 代表 <see cref="IDeviceParameterItem_DropdownMenu"/> 的 view model. </summary>
        private class UserControl_DeviceParameterPage_VM_DropdownMenu : UserControl_DeviceParameterPage_VM
        {
            #region Constructor
            public UserControl_DeviceParameterPage_VM_DropdownMenu(IDeviceParameterItem deviceParameterItem) : 
                base(deviceParameterItem)
            {
                // Typed view of Item set by the base constructor. It is null when the item is not
                // a dropdown item, and the getters below then return an empty string.
                _item = Item as IDeviceParameterItem_DropdownMenu;
            }
            #endregion

            #region Property
            /// <summary>
            /// Shows the option key instead of the stored raw value. For example, with options
            /// ("Off","0") and ("On","1"), a raw value of "1" shows "On"; a raw value that matches
            /// no option is shown unchanged. The setter passes the given text to SetNewValue. A
            /// rejection shows a range error with Min and Max, and success activates the row, which
            /// also ticks its selector checkbox.
            /// </summary>
            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Value")]
            public override string SetValue
            {
                get
                {
                    if (_item == null)
                    {
                        return string.Empty;
                    }

                    var kv = _item.Options.Where(x => x.Value == _item.SetValue);
                    if (kv != null && kv.Any())
                    {
                        return kv.First().Key;
                    }
                    return _item.SetValue;
                }
                set
                {
                    var var = _item.SetNewValue(value);
                    if (!var.Result)
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value, _item.Min, _item.Max);
                    }
                    else
                    {
                        if (Item.IsActive == false)
                        {
                            Item.IsActive = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Maps the raw default to its option key as well, so that GetCellColor compares key
            /// against key when deciding whether a dropdown value counts as edited.
            /// </summary>
            public override string Default
            {
                get
                {
                    if (_item == null)
                    {
                        return string.Empty;
                    }

                    var kv = _item.Options.Where(x => x.Value == _item.Default);
                    if (kv != null && kv.Any())
                    {
                        return kv.First().Key;
                    }
                    return _item.SetValue;
                }
            }
            #endregion

            #region Interface
            /// <summary>
            /// Builds a new combo box on every call, listing the option keys in Options order. A
            /// single click opens the list, typing is disabled, and it is read-only when the item
            /// is read-only or does not support communication. Other columns fall back to the base
            /// editors.
            /// </summary>
            public override RepositoryItem CustomNodeCellEdit(string columnFieldName, ContainerControl control)
            {
                if (columnFieldName == "SetValue")
                {
                    RepositoryItemComboBox repositoryItemComboBox = new RepositoryItemComboBox();
                    repositoryItemComboBox.ShowDropDown = ShowDropDown.SingleClick;
                    repositoryItemComboBox.ReadOnly = _item.IsReadOnly || !_item.IsSupportCommunication;
                    repositoryItemComboBox.TextEditStyle = TextEditStyles.DisableTextEditor; // Prevent user from typing
              
                    RepositoryItemComboBox currentRepositoryItemComboBox = repositoryItemComboBox;

                    var optionList = new List<KeyValuePair<string, string>>();
                    foreach (var item in _item.Options)
                    {
                        currentRepositoryItemComboBox.Items.Add(item.Key);
                        optionList.Add(item);
                    }

                    // Handles ChangingEventArgs only. It looks up the option whose key equals the
                    // new value and applies it. On success it keeps the key and validates the
                    // container so the grid commits the change; on failure it shows a range error
                    // and cancels. A value that matches no option is cancelled.
                    void RepositoryItemComboBox_EditValueChanged(object sender, EventArgs e)
                    {
                        var ee = e as ChangingEventArgs;
                        if (ee == null)
                        {
                            return;
                        }

                        foreach (var item in _item.Options)
                        {
                            if (item.Key == ee.NewValue as string)
                            {
                                var var = _item.SetNewValue(item.Key);
                                if (var.Result)
                                {
                                    ee.NewValue = item.Key;
                                    control.Validate();
                                }
                                else
                                {
                                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(item.Key, _item.Min, _item.Max);
                                    ee.Cancel = true;
                                }
                                OnPropertyChanged("SetValue");
                                return;
                            }
                        }

                        ee.Cancel = true;
                    }

#pragma warning disable CS0618
                    currentRepositoryItemComboBox.EditValueChanged += RepositoryItemComboBox_EditValueChanged;
#pragma warning restore CS0618
                    return currentRepositoryItemComboBox;
                }

                return base.CustomNodeCellEdit(columnFieldName, control);
            }
            #endregion

            #region Private Method
            /// <summary>
            /// Same option lookup as the local handler in CustomNodeCellEdit, but it reports the
            /// error message from SetNewValue itself and does not validate the container.
            /// </summary>
            private void RepositoryItemComboBox_EditValueChanged(object sender, EventArgs e)
            {
                var ee = e as ChangingEventArgs;
                if (ee == null)
                {
                    return;
                }

                foreach (var item in _item.Options)
                {
                    if (item.Key == ee.NewValue as string)
                    {
                        var var = _item.SetNewValue(item.Key);
                        if (var.Result)
                        {
                            ee.NewValue = item.Key;
                        }
                        else
                        {
                            MyRestrictMessageBox.ShowDialog(var.ErrorMessage, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            ee.Cancel = true;
                        }
                        OnPropertyChanged("SetValue");
                        return;
                    }
                }
                
                ee.Cancel = true;
            }
            #endregion

            #region Field
            private IDeviceParameterItem_DropdownMenu _item;
            #endregion
        }

        /// <summary> 代表每一個 row. </summary>
        private class UserControl_DeviceParameterPage_VM : PropertyObservable, IDisposable
        {
            #region Constructor
            /// <summary>
            /// Subscribes to the item's change notifications, which requires the item to derive
            /// from PropertyObservable. Dispose must remove the handler, or the item keeps this row
            /// alive and keeps raising its events.
            /// </summary>
            public UserControl_DeviceParameterPage_VM(IDeviceParameterItem deviceParameterInfo)
            {
                Item = deviceParameterInfo;
                (Item as PropertyObservable).PropertyChanged += ViewModel_PropertyChanged;
            }
            #endregion

            #region Property
            /// <summary> 重要. 實際執行邏輯. </summary>
            [Display(AutoGenerateField = false)]
            public IDeviceParameterItem Item { get; protected set; }

            /// <summary>
            /// The grid's checkbox selector is bound to this property, so selecting or unselecting
            /// a row writes the item's IsActive.
            /// </summary>
            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Enable")]
            public bool IsActive
            {
                get => Item.IsActive;
                set
                {
                    Item.IsActive = value;
                }
            }

            [Display(AutoGenerateField = false)]
            public bool IsSupportCommunication => Item.IsSupportCommunication;

            /// <summary>
            /// Written by CustomRowFilter, so the item follows whether the grid's current filter
            /// shows its row.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public bool Visible
            {
                get => Item.Visible;
                set
                {
                    Item.Visible = value;
                }
            }

            [Display(ResourceType = typeof(UserInterfaceResources), Name = "No")]
            public string No => Item.No;

            [Display(AutoGenerateField = false)]
            public string Attribute => Item.Attribute;

            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Name")]
            public string Name => Item.Name;

            /// <summary>
            /// Assignments from the grid, from Import and from SetToDefault all pass through
            /// SetNewValue. A rejection shows the item's error message prefixed with the parameter
            /// No; success marks the row active. The refreshed value reaches the grid through the
            /// item's PropertyChanged event.
            /// </summary>
            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Value")]
            public virtual string SetValue
            {
                get => Item.SetValue;
                set
                {
                    var var = Item.SetNewValue(value);
                    if (!var.Result)
                    {
                        MyRestrictMessageBox.ShowDialog($"{Message.DeviceParameter} No.{No} : {var.ErrorMessage}", Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        if (Item.IsActive == false)
                        {
                            Item.IsActive = true;
                        }
                    }
                }
            }

            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Unit")]
            public string Unit => Item.Unit;

            [Display(ResourceType = typeof(UserInterfaceResources), Name = "DefaultValue")]
            public virtual string Default => Item.Default;

            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Max")]
            public virtual string Max => Item.Max;

            [Display(ResourceType = typeof(UserInterfaceResources), Name = "Min")]
            public virtual string Min => Item.Min;

            /// <summary>
            /// False when the item is read-only or does not support communication. ShowingEditor,
            /// IsCellEditable and GetCellColor all rely on it.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public virtual bool IsValueEditable => !Item.IsReadOnly && Item.IsSupportCommunication;
            #endregion

            #region Interface
            public void Dispose()
            {
                (Item as PropertyObservable).PropertyChanged -= ViewModel_PropertyChanged;
            }

            /// <summary>
            /// Compares the item's raw value with its raw default, then assigns through the
            /// SetValue property so that validation and row activation still apply. For example, a
            /// raw value of "5" with a default of "10" sets "10" and ticks the row.
            /// </summary>
            public void SetToDefault()
            {
                if (Item.SetValue != Item.Default)
                {
                    SetValue = Default;
                }
            }
            #endregion

            #region Virtual Method
            /// <summary>
            /// Returns a new repository item on every call. A SetValue containing a line break gets
            /// a memo editor without scroll bars. For the IsActive field, rows without
            /// communication get a read-only text editor that displays nothing instead of a
            /// checkbox. Every other case gets a text editor that is locked unless the item is
            /// writable and supports communication, and that checks input in TextItem_Validating.
            /// </summary>
            public virtual RepositoryItem CustomNodeCellEdit(string columnFieldName, ContainerControl control)
            {
                if (Item == null)
                {
                    return new RepositoryItemTextEdit() { AllowFocused = false, ReadOnly = true };
                }

                if (columnFieldName == "SetValue")
                {
                    if (SetValue != null && SetValue.Contains("\n"))
                    {
                        return new RepositoryItemMemoEdit()
                        {
                            AllowFocused = !Item.IsReadOnly && Item.IsSupportCommunication,
                            ReadOnly = Item.IsReadOnly || !Item.IsSupportCommunication,
                            ScrollBars = System.Windows.Forms.ScrollBars.None
                        };
                    }
                }

                if (columnFieldName == "IsActive")
                {
                    if (Item.IsSupportCommunication)
                    {
                        return new RepositoryItemCheckEdit() { AllowFocused = !Item.IsReadOnly, ReadOnly = Item.IsReadOnly, Caption = string.Empty };
                    }
                    else
                    {
                        var textEdit = new RepositoryItemTextEdit()
                        {
                            NullText = string.Empty,
                            AllowFocused = false,
                            ReadOnly = true
                        };
                        textEdit.CustomDisplayText += TextItem_CustomDisplayText;
                        return textEdit;
                    }
                }

                var item = new RepositoryItemTextEdit()
                {
                    AllowFocused = !Item.IsReadOnly && Item.IsSupportCommunication,
                    ReadOnly = Item.IsReadOnly || !Item.IsSupportCommunication
                };
                item.Validating += TextItem_Validating;
                return item;
            }
            #endregion

            #region Internal Method
            /// <summary>
            /// Only the SetValue column can be edited, and only while IsValueEditable holds.
            /// </summary>
            internal bool IsCellEditable(string columnFieldName)
            {
                switch (columnFieldName)
                {
                    case "SetValue":
                        {
                            if (IsValueEditable)
                            {
                                return true;
                            }
                            return false;
                        }
                    default: return false;
                }
            }

            /// <summary>
            /// Starts from (Normal, LeafDisabled). For SetValue, an editable row gets LeafEnabled,
            /// and a value that differs from its default gets Edited: an editable row with value
            /// "7" and default "5" returns (Edited, LeafEnabled). Every other column keeps the
            /// starting pair.
            /// </summary>
            internal (CellForeColor foreColor, CellBackColor backColor) GetCellColor(string columnFieldName)
            {
                CellForeColor foreColor = CellForeColor.Normal;
                CellBackColor backColor = CellBackColor.LeafDisabled;

                switch (columnFieldName)
                {
                    case "SetValue":
                        {
                            if (IsValueEditable)
                            {
                                backColor = CellBackColor.LeafEnabled;
                            }
                            if (SetValue != Default)
                            {
                                foreColor = CellForeColor.Edited;
                            }
                        }
                        break;

                    default:
                        break;
                }
                return (foreColor, backColor);
            }
            #endregion

            #region Private Method
            private void TextItem_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
            {
                // Blanks the IsActive cell for rows without communication, so no true/false text
                // shows.
                e.DisplayText = string.Empty;
            }

            private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Any property change on the item, whatever its name, is re-raised as a SetValue
                // change, so the grid repaints the row's value and colors.
                OnPropertyChanged("SetValue");
            }

            /// <summary>
            /// Editors that were not modified are left alone. Typed text is applied to the item
            /// before the grid posts it. On rejection the handler shows the error, cancels
            /// validation so focus stays in the editor and the toolbar Validate calls return false,
            /// restores the previous value, and shows a 1x1 error icon at the middle right.
            /// </summary>
            private void TextItem_Validating(object sender, CancelEventArgs e)
            {
                TextEdit senderTextEdit = sender as TextEdit;
                if (senderTextEdit == null)
                {
                    return;
                }
                if (!senderTextEdit.IsModified)
                {
                    return;
                }
                var var = Item.SetNewValue(senderTextEdit.EditValue.ToString());
                if (!var.Result)
                {
                    MyRestrictMessageBox.ShowDialog($"{Message.DeviceParameter} No.{No} : {var.ErrorMessage}", Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                    senderTextEdit.EditValue = senderTextEdit.OldEditValue;
                    senderTextEdit.ErrorIcon = new System.Drawing.Bitmap(1, 1);
                    senderTextEdit.ErrorImageOptions.Alignment = ErrorIconAlignment.MiddleRight;
                }
            }
            #endregion
        }
        #endregion
    }
}
