/*
 * Runs a dialog that finds devices on the network and lists them in a grid where rows are picked
 * with check boxes. The user picks an adapter, then searches either by broadcast or at one typed
 * IP; the view controller fills its DeviceInfoList, which is both the grid's data source and the
 * source of the count label. The saved adapter comes in through the getter delegate in Init and
 * goes back out through the setter delegate on FormClosing. The broadcast button's Enabled state
 * is bound to the adapter combo, the IP search controls and the grid, so disabling it during a
 * search locks them all. Rows with a non-empty Comment are shaded and cannot stay selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Common.Utility;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.Shared.Forms.ScanDevice
{
    public class Form_Scan_Device : MyRestoreXtraForm
    {
        /// <summary>
        /// Read once in Init to preselect the adapter; its pair is called on every close.
        /// </summary>
        private readonly Func<string> _getDefaultEthernetNetworkAdapter;
        private readonly Action<string> _setDefaultEthernetNetworkAdapter;

        /// <summary>
        /// Both delegates are required and are stored before Init runs, because Init calls the
        /// getter at once.
        /// </summary>
        public Form_Scan_Device(Func<string> getDefaultEthernetNetworkAdapter, Action<string> setDefaultEthernetNetworkAdapter)
        {
            if (getDefaultEthernetNetworkAdapter == null || setDefaultEthernetNetworkAdapter == null)
            {
                throw new ArgumentNullException();
            }
            _getDefaultEthernetNetworkAdapter = getDefaultEthernetNetworkAdapter;
            _setDefaultEthernetNetworkAdapter = setDefaultEthernetNetworkAdapter;

            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Set once in Init, which the constructor always runs, so it is not null after
        /// construction.
        /// </summary>
        public Form_Scan_Device_ViewController ViewController { get; private set; }

        private void Init()
        {
            CenterToScreen();
            gridView1.OptionsMenu.ShowAutoFilterRowItem = false;
            gridView1.OptionsMenu.EnableColumnMenu = false;
            gridView1.HorzScrollVisibility = ScrollVisibility.Auto;
            gridView1.VertScrollVisibility = ScrollVisibility.Auto;
            gridView1.OptionsCustomization.AllowFilter = false;
            gridView1.OptionsCustomization.AllowSort = true;
            gridView1.OptionsCustomization.AllowColumnMoving = false;
            // 23 logical units are converted by DPI, then 2 fixed pixels are added.
            gridView1.RowHeight = DPI.LogicalToDeviceUnits(23) + 2;
            // This is a static flag, so it applies to every DevExpress grid in the process, not
            // only this one.
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            ViewController = new Form_Scan_Device_ViewController();
            // Subscribed before the grid is bound, so the count label follows every later change
            // to the list.
            ViewController.VM_Setting.DeviceInfoList.ListChanged += DeviceInfoList_ListChanged;

            var defaultAdapter = _getDefaultEthernetNetworkAdapter();
            // The stored adapter is applied only if it is still in the current list; otherwise the
            // view model keeps its own choice.
            if (ViewController.VM_Setting.AdapaterList.Any(x => x == defaultAdapter))
            {
                ViewController.VM_Setting.Adapter = defaultAdapter;
            }
            comboBoxEditAdapter.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            comboBoxEditAdapter.DataBindings.Clear();
            // OnPropertyChanged pushes a new pick into Adapter as soon as it is selected, not only
            // when focus leaves.
            comboBoxEditAdapter.DataBindings.Add("EditValue", ViewController.VM_Setting, "Adapter", false, DataSourceUpdateMode.OnPropertyChanged);
            comboBoxEditAdapter.Properties.Items.AddRange(ViewController.VM_Setting.AdapaterList.ToList());
            // While a search has the broadcast button disabled, this combo is disabled with it.
            comboBoxEditAdapter.DataBindings.Add("Enabled", simpleButtonBroadcastSearch, "Enabled", false, DataSourceUpdateMode.OnPropertyChanged);

            labelControl_AdapterIp.DataBindings.Add("Text", ViewController.VM_Setting, "AdapterIP");

            simpleButtonSearch.DataBindings.Add("Enabled", simpleButtonBroadcastSearch, "Enabled", false, DataSourceUpdateMode.OnPropertyChanged);
            textEditSearchIP.DataBindings.Add("Enabled", simpleButtonBroadcastSearch, "Enabled", false, DataSourceUpdateMode.OnPropertyChanged);

            gridControlScanInfo.DataSource = ViewController.VM_Setting.DeviceInfoList;
            // Binding the grid's Enabled as well stops rows from being selected while a search is
            // refilling the list.
            gridControlScanInfo.DataBindings.Add("Enabled", simpleButtonBroadcastSearch, "Enabled");
        }

        /// <summary>
        /// Marshals the count onto the UI thread; any exception from Invoke, such as when the label
        /// has no handle, is ignored.
        /// </summary>
        private void DeviceInfoList_ListChanged(object sender, ListChangedEventArgs e)
        {
            try { labelControlCount.Invoke(new Action(() => { labelControlCount.Text = ViewController.VM_Setting.DeviceInfoList.Count.ToString(); })); }
            catch { }
        }

        /// <summary>
        /// Disables Download and Broadcast, which through the bindings also disables the adapter
        /// combo, the IP search and the grid, then awaits a search where an empty address means
        /// broadcast.
        /// </summary>
        private async void SimpleButtonBroadcastSearch_Click(object sender, EventArgs e)
        {
            simpleButtonDownload.Enabled = false;
            simpleButtonBroadcastSearch.Enabled = false;
            progressBarControl1.Visible = true;
            await ViewController.BroadcastSearch(new Action<double>(UpdateProgressBar), "");
            var supportList = DiaReader.GetStandaloneDeviceProductCatalogs();
            foreach (var p in ViewController.VM_Setting.DeviceInfoList)
            {
                // The first four characters of ProdCode are dropped and "0x" is prefixed, so
                // "ABCD1234" is looked up as "0x1234"; a ProdCode shorter than four characters
                // makes Substring throw.
                var isSupportDevice = DiaReader.GetDiaDeviceIdByProdCode("0x" + p.ProdCode.Substring(4));
                // A device counts as unsupported if the lookup fails or its id is not among the
                // standalone catalog entries.
                if (!isSupportDevice.Result || supportList.Any(x => x.DeviceId == isSupportDevice.ReturnValue) == false)
                {
                    // An existing Comment is kept; a filled Comment makes the row shaded and
                    // unselectable.
                    if (string.IsNullOrWhiteSpace(p.Comment)) p.Comment = string.Format(Message.NotSupportDevice, p.ProdCode);
                }
            }
            simpleButtonBroadcastSearch.Enabled = true;
            // With no devices found, a warning is shown and Download stays disabled.
            if (!ViewController.VM_Setting.DeviceInfoList.Any())
            {
                MyRestrictMessageBox.ShowDialog(Message.UnableToFindAnyModule, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            else
            {
                simpleButtonDownload.Enabled = true;
            }
            progressBarControl1.Visible = false;
            progressBarControl1.EditValue = 0;
            // Raises a reset notification so the grid redraws the Comment text and shading set
            // above.
            ViewController.VM_Setting.DeviceInfoList.ResetBindings();
        }

        /// <summary>
        /// Progress callback handed to the search; it is marshalled with Invoke, and exceptions are
        /// ignored as in the count handler.
        /// </summary>
        private void UpdateProgressBar(double progress)
        {
            try { progressBarControl1.Invoke(new Action(() => { progressBarControl1.EditValue = progress; })); }
            catch { }
        }

        /// <summary>
        /// Only blank input is rejected here. The text edit's mask comes from resources. Unlike the
        /// broadcast path, no product catalog check or binding reset follows the search.
        /// </summary>
        private async void SimpleButtonSearch_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textEditSearchIP.Text))
            {
                MyRestrictMessageBox.ShowDialog(Message.IpAddressInvalid, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            progressBarControl1.Visible = true;
            simpleButtonBroadcastSearch.Enabled = false;
            simpleButtonDownload.Enabled = false;
            await ViewController.BroadcastSearch(new Action<double>(UpdateProgressBar), textEditSearchIP.Text);
            simpleButtonBroadcastSearch.Enabled = true;
            if (!ViewController.VM_Setting.DeviceInfoList.Any())
            {
                MyRestrictMessageBox.ShowDialog(Message.UnableToFindAnyModule, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            else
            {
                simpleButtonDownload.Enabled = true;
            }
            progressBarControl1.Visible = false;
            progressBarControl1.EditValue = 0;
        }

        /// <summary>
        /// Enter runs the same search as the button; the async handler is started and not awaited.
        /// </summary>
        private void TextEditSearchIP_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SimpleButtonSearch_Click(sender, e);
            }
        }

        /// <summary>
        /// Runs on every close, whatever the dialog result, so the current adapter is always saved.
        /// </summary>
        private void Form_Scan_Device_FormClosing(object sender, FormClosingEventArgs e)
        {
            _setDefaultEthernetNetworkAdapter(ViewController.VM_Setting.Adapter);
        }

        /// <summary>
        /// Rows with a Comment get the non-editable background colour.
        /// </summary>
        private void GridView1_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (gridView1.GetRow(e.RowHandle) is Form_Scan_Device_ViewModel.DeviceInfoBase info)
            {
                if (!string.IsNullOrWhiteSpace(info.Comment))
                {
                    e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                }
            }
        }

        /// <summary>
        /// After any add or refresh of the selection, rows with a Comment are unselected again.
        /// Remove events are skipped, which are what UnselectRow itself raises, so the patch does
        /// not run again on its own changes.
        /// </summary>
        private void GridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            void PatchSelection(GridView view)
            {
                var list = view.GetSelectedRows();
                for (int x = 0; x < list.Length; x++)
                {
                    if (gridView1.GetRow(list[x]) is Form_Scan_Device_ViewModel.DeviceInfoBase info)
                    {
                        if (!string.IsNullOrWhiteSpace(info.Comment)) view.UnselectRow(list[x]);
                    }
                }
            }
            if (e.Action != CollectionChangeAction.Remove)
            {
                PatchSelection(sender as GridView);
            }
        }

        /// <summary>
        /// Tracks the header check-box toggle; it flips on each header click, whatever the
        /// selection was before.
        /// </summary>
        private bool _isSelectAll = false;
        private void GridControlScanInfo_MouseDown(object sender, MouseEventArgs e)
        {
            var hitInfo = gridView1.CalcHitInfo(e.Location);
            // Only a click outside the rows that lands on the column named "IsActive" toggles the
            // selection; any other click falls through to the grid.
            if (hitInfo.InRow || (hitInfo.Column == null) || (hitInfo.Column.Name != "IsActive")) return;
            _isSelectAll = !_isSelectAll;
            // SelectAll also picks rows with a Comment, but the SelectionChanged handler then
            // unselects them.
            if (_isSelectAll) { gridView1.SelectAll(); } else { gridView1.ClearSelection(); }
            ((DevExpress.Utils.DXMouseEventArgs)e).Handled = true;
        }

        /// <summary>
        /// Builds a fresh editor on each call for the IPAddress cell: a drop-down when the device
        /// has more than one IP, otherwise a read-only text box.
        /// </summary>
        private void GridView1_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (gridView1.GetRow(e.RowHandle) is Form_Scan_Device_ViewModel.DeviceInfoBase info && e.Column.FieldName == "IPAddress")
            {
                var ipList = info.IPList.Select(x => x.IPAddress).ToArray();
                if (ipList.Length > 1)
                {
                    RepositoryItemComboBox comboEdit = new RepositoryItemComboBox
                    {
                        ShowDropDown = ShowDropDown.SingleClick,
                        TextEditStyle = TextEditStyles.HideTextEditor,
                    };
                    comboEdit.Items.AddRange(ipList);
                    comboEdit.EditValueChanged += RepositoryItemComboBox_EditValueChanged;
                    e.RepositoryItem = comboEdit;
                }
                else
                {
                    RepositoryItemTextEdit textEdit = new RepositoryItemTextEdit { ReadOnly = true };
                    e.RepositoryItem = textEdit;
                }
            }
        }


        /// <summary>
        /// Posts the chosen IP to the row at once instead of waiting for the editor to close.
        /// </summary>
        private void RepositoryItemComboBox_EditValueChanged(object sender, EventArgs e)
        {
            gridView1.PostEditor();
        }

        /// <summary>
        /// Matches CustomRowCellEdit: a row with two IPs opens the drop-down, while a row with one
        /// or none gets no editor.
        /// </summary>
        private void GridView1_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (gridView1.GetRow(gridView1.FocusedRowHandle) is Form_Scan_Device_ViewModel.DeviceInfoBase info)
            {
                if (gridView1.FocusedColumn.FieldName == "IPAddress")
                {
                    var ipList = info.IPList.Select(x => x.IPAddress).ToArray();
                    if (ipList.Length <= 1) e.Cancel = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form and wires its events. The grid uses check-box selection stored in
        /// IsActive, and only the IPAddress column can be edited.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_Scan_Device));
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel7 = new TableLayoutPanel();
            simpleButtonDownload = new SimpleButton();
            progressBarControl1 = new ProgressBarControl();
            tableLayoutPanel2 = new TableLayoutPanel();
            groupControl1 = new GroupControl();
            tableLayoutPanel3 = new TableLayoutPanel();
            labelControl1 = new LabelControl();
            labelControl2 = new LabelControl();
            labelControl_AdapterIp = new LabelControl();
            comboBoxEditAdapter = new ComboBoxEdit();
            groupControl2 = new GroupControl();
            tableLayoutPanel4 = new TableLayoutPanel();
            textEditSearchIP = new TextEdit();
            labelControl4 = new LabelControl();
            labelControlCount = new LabelControl();
            simpleButtonBroadcastSearch = new SimpleButton();
            simpleButtonSearch = new SimpleButton();
            groupControl3 = new GroupControl();
            gridControlScanInfo = new GridControl();
            gridView1 = new GridView();
            gridColumn1 = new GridColumn();
            gridColumn2 = new GridColumn();
            gridColumn3 = new GridColumn();
            gridColumn4 = new GridColumn();
            gridColumn5 = new GridColumn();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel7.SuspendLayout();
            ((ISupportInitialize)progressBarControl1.Properties).BeginInit();
            tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)comboBoxEditAdapter.Properties).BeginInit();
            ((ISupportInitialize)groupControl2).BeginInit();
            groupControl2.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            ((ISupportInitialize)textEditSearchIP.Properties).BeginInit();
            ((ISupportInitialize)groupControl3).BeginInit();
            groupControl3.SuspendLayout();
            ((ISupportInitialize)gridControlScanInfo).BeginInit();
            ((ISupportInitialize)gridView1).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(tableLayoutPanel7, 0, 2);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
            tableLayoutPanel1.Controls.Add(groupControl3, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(tableLayoutPanel7, "tableLayoutPanel7");
            tableLayoutPanel7.Controls.Add(simpleButtonDownload, 1, 0);
            tableLayoutPanel7.Controls.Add(progressBarControl1, 0, 0);
            tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // simpleButtonDownload
            // 
            simpleButtonDownload.DialogResult = DialogResult.OK;
            resources.ApplyResources(simpleButtonDownload, "simpleButtonDownload");
            simpleButtonDownload.Name = "simpleButtonDownload";
            // 
            // progressBarControl1
            // 
            resources.ApplyResources(progressBarControl1, "progressBarControl1");
            progressBarControl1.Name = "progressBarControl1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(groupControl1, 0, 0);
            tableLayoutPanel2.Controls.Add(groupControl2, 1, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // groupControl1
            // 
            groupControl1.Controls.Add(tableLayoutPanel3);
            resources.ApplyResources(groupControl1, "groupControl1");
            groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(labelControl1, 0, 0);
            tableLayoutPanel3.Controls.Add(labelControl2, 0, 1);
            tableLayoutPanel3.Controls.Add(labelControl_AdapterIp, 1, 1);
            tableLayoutPanel3.Controls.Add(comboBoxEditAdapter, 1, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // labelControl1
            // 
            resources.ApplyResources(labelControl1, "labelControl1");
            labelControl1.Name = "labelControl1";
            // 
            // labelControl2
            // 
            resources.ApplyResources(labelControl2, "labelControl2");
            labelControl2.Name = "labelControl2";
            // 
            // labelControl_AdapterIp
            // 
            resources.ApplyResources(labelControl_AdapterIp, "labelControl_AdapterIp");
            labelControl_AdapterIp.Name = "labelControl_AdapterIp";
            // 
            // comboBoxEditAdapter
            // 
            resources.ApplyResources(comboBoxEditAdapter, "comboBoxEditAdapter");
            comboBoxEditAdapter.Name = "comboBoxEditAdapter";
            comboBoxEditAdapter.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton((ButtonPredefines)resources.GetObject("comboBoxEditAdapter.Properties.Buttons"))});
            // 
            // groupControl2
            // 
            groupControl2.Controls.Add(tableLayoutPanel4);
            resources.ApplyResources(groupControl2, "groupControl2");
            groupControl2.Name = "groupControl2";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(tableLayoutPanel4, "tableLayoutPanel4");
            tableLayoutPanel4.Controls.Add(textEditSearchIP, 0, 0);
            tableLayoutPanel4.Controls.Add(labelControl4, 2, 0);
            tableLayoutPanel4.Controls.Add(labelControlCount, 3, 0);
            tableLayoutPanel4.Controls.Add(simpleButtonBroadcastSearch, 4, 0);
            tableLayoutPanel4.Controls.Add(simpleButtonSearch, 1, 0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // textEditSearchIP
            // 
            resources.ApplyResources(textEditSearchIP, "textEditSearchIP");
            textEditSearchIP.Name = "textEditSearchIP";
            textEditSearchIP.Properties.Mask.EditMask = resources.GetString("textEditSearchIP.Properties.Mask.EditMask");
            textEditSearchIP.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)resources.GetObject("textEditSearchIP.Properties.Mask.MaskType");
            textEditSearchIP.KeyDown += TextEditSearchIP_KeyDown;
            // 
            // labelControl4
            // 
            resources.ApplyResources(labelControl4, "labelControl4");
            labelControl4.Name = "labelControl4";
            // 
            // labelControlCount
            // 
            resources.ApplyResources(labelControlCount, "labelControlCount");
            labelControlCount.Name = "labelControlCount";
            // 
            // simpleButtonBroadcastSearch
            // 
            resources.ApplyResources(simpleButtonBroadcastSearch, "simpleButtonBroadcastSearch");
            simpleButtonBroadcastSearch.Name = "simpleButtonBroadcastSearch";
            simpleButtonBroadcastSearch.Click += SimpleButtonBroadcastSearch_Click;
            // 
            // simpleButtonSearch
            // 
            resources.ApplyResources(simpleButtonSearch, "simpleButtonSearch");
            simpleButtonSearch.Name = "simpleButtonSearch";
            simpleButtonSearch.Click += SimpleButtonSearch_Click;
            // 
            // groupControl3
            // 
            groupControl3.Controls.Add(gridControlScanInfo);
            resources.ApplyResources(groupControl3, "groupControl3");
            groupControl3.Name = "groupControl3";
            // 
            // gridControlScanInfo
            // 
            resources.ApplyResources(gridControlScanInfo, "gridControlScanInfo");
            gridControlScanInfo.MainView = gridView1;
            gridControlScanInfo.Name = "gridControlScanInfo";
            gridControlScanInfo.ViewCollection.AddRange(new BaseView[] { gridView1 });
            gridControlScanInfo.MouseDown += GridControlScanInfo_MouseDown;
            // 
            // gridView1
            // 
            gridView1.Columns.AddRange(new GridColumn[] { gridColumn1, gridColumn2, gridColumn3, gridColumn4, gridColumn5 });
            gridView1.GridControl = gridControlScanInfo;
            gridView1.Name = "gridView1";
            gridView1.OptionsSelection.CheckBoxSelectorField = "IsActive";
            gridView1.OptionsSelection.MultiSelect = true;
            gridView1.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CheckBoxRowSelect;
            gridView1.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.True;
            gridView1.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.RowCellStyle += GridView1_RowCellStyle;
            gridView1.CustomRowCellEdit += GridView1_CustomRowCellEdit;
            gridView1.SelectionChanged += GridView1_SelectionChanged;
            gridView1.ShowingEditor += GridView1_ShowingEditor;
            // 
            // gridColumn1
            // 
            gridColumn1.AppearanceHeader.Options.UseTextOptions = true;
            gridColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumn1, "gridColumn1");
            gridColumn1.FieldName = "IPAddress";
            gridColumn1.Name = "gridColumn1";
            // 
            // gridColumn2
            // 
            gridColumn2.AppearanceHeader.Options.UseTextOptions = true;
            gridColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumn2, "gridColumn2");
            gridColumn2.FieldName = "Description";
            gridColumn2.Name = "gridColumn2";
            gridColumn2.OptionsColumn.AllowEdit = false;
            gridColumn2.OptionsColumn.ReadOnly = true;
            // 
            // gridColumn3
            // 
            gridColumn3.AppearanceHeader.Options.UseTextOptions = true;
            gridColumn3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumn3, "gridColumn3");
            gridColumn3.FieldName = "Device";
            gridColumn3.Name = "gridColumn3";
            gridColumn3.OptionsColumn.AllowEdit = false;
            gridColumn3.OptionsColumn.ReadOnly = true;
            // 
            // gridColumn4
            // 
            gridColumn4.AppearanceHeader.Options.UseTextOptions = true;
            gridColumn4.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumn4, "gridColumn4");
            gridColumn4.FieldName = "MacAddress";
            gridColumn4.Name = "gridColumn4";
            gridColumn4.OptionsColumn.AllowEdit = false;
            gridColumn4.OptionsColumn.ReadOnly = true;
            // 
            // gridColumn5
            // 
            gridColumn5.AppearanceHeader.Options.UseTextOptions = true;
            gridColumn5.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumn5, "gridColumn5");
            gridColumn5.FieldName = "Comment";
            gridColumn5.Name = "gridColumn5";
            gridColumn5.OptionsColumn.AllowEdit = false;
            gridColumn5.OptionsColumn.ReadOnly = true;
            // 
            // Form_Scan_Device
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("Form_Scan_Device.IconOptions.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form_Scan_Device";
            FormClosing += Form_Scan_Device_FormClosing;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel7.ResumeLayout(false);
            ((ISupportInitialize)progressBarControl1.Properties).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)comboBoxEditAdapter.Properties).EndInit();
            ((ISupportInitialize)groupControl2).EndInit();
            groupControl2.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            ((ISupportInitialize)textEditSearchIP.Properties).EndInit();
            ((ISupportInitialize)groupControl3).EndInit();
            groupControl3.ResumeLayout(false);
            ((ISupportInitialize)gridControlScanInfo).EndInit();
            ((ISupportInitialize)gridView1).EndInit();
            ResumeLayout(false);
        }

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private GroupControl groupControl1;
        private TableLayoutPanel tableLayoutPanel3;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private LabelControl labelControl_AdapterIp;
        private ComboBoxEdit comboBoxEditAdapter;
        private GroupControl groupControl2;
        private TableLayoutPanel tableLayoutPanel4;
        private LabelControl labelControl4;
        private LabelControl labelControlCount;
        private SimpleButton simpleButtonBroadcastSearch;
        private SimpleButton simpleButtonSearch;
        private GroupControl groupControl3;
        private GridControl gridControlScanInfo;
        private GridView gridView1;
        private GridColumn gridColumn1;
        private GridColumn gridColumn2;
        private GridColumn gridColumn3;
        private GridColumn gridColumn4;
        private TableLayoutPanel tableLayoutPanel7;
        private SimpleButton simpleButtonDownload;
        private ProgressBarControl progressBarControl1;
        private TextEdit textEditSearchIP;
        private GridColumn gridColumn5;
    }
}
