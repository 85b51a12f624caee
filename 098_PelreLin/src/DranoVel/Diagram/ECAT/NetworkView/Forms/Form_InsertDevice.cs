// Adapted from 009 (./Forms/Form_InsertDevice.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using MoreLinq;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
    /// <summary>
    /// User can add device to project with this form.
    /// </summary>
    public sealed partial class Form_InsertDevice : MyRestoreXtraForm
    {
        /// <summary>
        /// For read product list.
        /// </summary>
        private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;

        /// <summary>
        /// We want to know which node we need to insert after
        /// </summary>
        private Guid _currentNodeId;

        /// <summary>
        /// When user modify connect at port, we set this field.
        /// </summary>
        private PhysicsType _connectAtPhysicsType;

        /// <summary>
        /// View controller
        /// </summary>
        private ViewController _viewController;

        #region Init - Form & ViewData

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="network"></param>
        /// <param name="nodeId">We use this param to insert slave to after this node.</param>
        public Form_InsertDevice(global::PelreLin.DranoVel.Network.EtherCAT.Network network, Guid nodeId, int? portId)
        {
            this.InitializeComponent();

            // must call one time to maintain visible index (nodeIndex)
            this.treeListProductList.ForceInitialize();
            this.treeListProductList.OptionsView.ShowHorzLines = false;
            this.treeListProductList.OptionsView.ShowVertLines = false;
            // Row height is 23 logical units scaled to the current DPI plus a fixed 8 pixels of
            // padding. At 96 DPI this gives 31.
            this.treeListProductList.RowHeight = DPI.LogicalToDeviceUnits(23) + 8;

            this._network = network;
            this._currentNodeId = nodeId;

            // This builds the view controller and vendor list on first use, then fills the port
            // list for the starting node.
            this.UpdateFocus(nodeId, portId);
        }

        /// <summary>
        /// Update focus
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="portId"></param>
        public void UpdateFocus(Guid nodeId, int? portId)
        {
            this._currentNodeId = nodeId;
            MySplashScreenManager.ShowForm(string.Empty, string.Empty);
            if (this._viewController == null)
            {
                this._viewController = new ViewController(this._network);
                // This runs only once per form. Setting the vendor combo's SelectedIndex raises
                // SelectedIndexChanged, and that first fills the product tree.
                this.InitImageComboBoxEditVendors();
            }

            // The title names the node that new devices are inserted after. It falls back to an
            // empty name when the node is missing.
            this.Text = string.Format(UserInterface.InsertEtherCatDevice, this._viewController.GetDeviceName(this._currentNodeId));
            // Re-run on every focus change so the port list reflects the new node's ports and
            // their current connections.
            this.InitlookUpEditConnectAt(this._currentNodeId, portId);
            MySplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Init lookUp edit. Only used when open window first time.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="portId"></param>
        private void InitlookUpEditConnectAt(Guid nodeId, int? portId)
        {
            // Only output ports with a known physics type are listed. The list can be empty if the
            // node has none.
            var dataSource = this._viewController.GetPortKeyValuePairList(nodeId);
            this.lookUpEditConnectAt.Properties.DataSource = dataSource;
            this.lookUpEditConnectAt.Properties.DisplayMember = "Value";
            this.lookUpEditConnectAt.Properties.ValueMember = "Key";
            this.lookUpEditConnectAt.Properties.ShowHeader = false;
            this.lookUpEditConnectAt.Properties.ForceInitialize();
            // Columns exist only after PopulateColumns, so the "Key" column can be hidden only
            // after this call.
            this.lookUpEditConnectAt.Properties.PopulateColumns();
            this.lookUpEditConnectAt.Properties.Columns["Key"].Visible = false;
            this.lookUpEditConnectAt.Properties.ShowFooter = false;
            // One drop-down row per port, so every port shows without scrolling.
            this.lookUpEditConnectAt.Properties.DropDownRows = dataSource.Count();
            this.lookUpEditConnectAt.Properties.Popup += this.SetLookUpEditPopupWidthAsControl;

            // With no port given, the first listed port is preselected.
            if (portId == null)
            {
                this.lookUpEditConnectAt.ItemIndex = 0;
            }
            else
            {
                // The list holds KeyValuePair structs, so a port id with no match gives the
                // default pair and its default key.
                var value = dataSource.FirstOrDefault(x => (int)x.Key.Item1 == portId.Value);
                this.lookUpEditConnectAt.EditValue = value.Key;
            }
        }

        /// <summary>
        /// Set image collection and add combo box items to image combo box edit vendors
        /// </summary>
        private void InitImageComboBoxEditVendors()
        {
            this.imageComboBoxEditVendors.Properties.Items.Clear();
            // Items refer to images by index, so they and SmallImages must come from the same
            // controller. Index 0 is the "all vendors" entry.
            this.imageComboBoxEditVendors.Properties.Items.AddRange(this._viewController.VendorImageComboBoxItems);

            // add image
            this.imageComboBoxEditVendors.Properties.SmallImages = this._viewController.VendorImageCollection;

            // default
            this.imageComboBoxEditVendors.SelectedIndex = 0;
        }

        #endregion

        /// <summary>
        /// Get physics type, port from lookUpEditConnectAt.EditValue
        /// </summary>
        /// <returns></returns>
        private MyResult<Tuple<Port, PhysicsType>> GetLookUpEditConnectAt()
        {
            // EditValue is the value of ValueMember
            if (!(this.lookUpEditConnectAt.EditValue is ValueTuple<Port, PhysicsType> data))
            {
                // EditValue holds the ValueMember, which is the boxed (Port, PhysicsType) tuple.
                // Anything else, including null when nothing is selected, ends up here.
                return MyResult<Tuple<Port, PhysicsType>>.Failure($"Cannot transfer {nameof(this.lookUpEditConnectAt)}.EditValue to ValueTuple<Port, PhysicsType>");
            }

            Tuple<Port, PhysicsType> result = new Tuple<Port, PhysicsType>(data.Item1, data.Item2);
            return MyResult<Tuple<Port, PhysicsType>>.OK(result);
        }

        /// <summary>
        /// Set looupEdit popup width = control width.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetLookUpEditPopupWidthAsControl(object sender, EventArgs e)
        {
            if (sender is LookUpEdit lookUpEdit)
            {
                if (lookUpEdit.PopupWindow is DevExpress.XtraEditors.Popup.PopupLookUpEditForm popup)
                {
                    // The popup is resized each time it opens, so it follows the editor's current
                    // width.
                    popup.Width = lookUpEdit.Width;
                }
            }
        }

        #region CheckEdit

        /// <summary>
        /// Update view model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckEditShowHiddenDevices_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateViewModelVisible();
        }

        #endregion

        #region Update ViewModelList

        /// <summary>
        /// After changed any condition, need to update ViewModelList and then update UI list.
        /// </summary>
        private void UpdateViewModelVisible()
        {
            // Combo values are Guid strings. Guid.Empty is the "all vendors" entry; a null value
            // is treated the same way.
            var vendor = this.imageComboBoxEditVendors.EditValue == null ? Guid.Empty : Guid.Parse(this.imageComboBoxEditVendors.EditValue.ToString());
            this.treeListProductList.BeginUpdate();
            // The data source is detached while the BindingList is cleared and refilled, so the
            // tree does not rebuild on each Clear and Add.
            this.treeListProductList.DataSource = null;
            this._viewController.ReloadViewModelList(vendor, this._connectAtPhysicsType, this.checkEditShowHiddenDevices.Checked);
            this.treeListProductList.DataSource = this._viewController.ViewModelList;
            // State images are looked up by record ID in ModelImageCollection, which
            // ReloadViewModelList has just rebuilt for this list.
            this.treeListProductList.StateImageList = this._viewController.ModelImageCollection;

            // Focusing the first visible node raises FocusedNodeChanged. That handler enables or
            // disables Insert and the count editor for the new list.
            this.treeListProductList.SetFocusedNode(this.treeListProductList.GetNodeByVisibleIndex(0));
            this.treeListProductList.ExpandAll();
            foreach (TreeListColumn column in this.treeListProductList.Columns)
            {
                // With no rows, BestFit has nothing to measure, so every column is sized to its
                // header and left resizable.
                if (this.treeListProductList.AllNodesCount == 0)
                {
                    column.OptionsColumn.AllowSize = false;
                    column.OptionsColumn.FixedWidth = false;
                    column.Width = column.GetHeaderBestWidth() + 5;
                    continue;
                }

                // The physics column is sized to its header and then locked.
                if (column.FieldName == nameof(ViewModel.Physics))
                {
                    column.OptionsColumn.FixedWidth = false;
                    column.Width = column.GetHeaderBestWidth() + 5;
                    column.OptionsColumn.FixedWidth = true;
                    column.OptionsColumn.AllowSize = false;
                }
                else if (column.FieldName == nameof(ViewModel.ProductCode) ||
                         column.FieldName == nameof(ViewModel.RevisionNumber))
                {
                    column.OptionsColumn.FixedWidth = false;
                    // FixedWidth must be off while BestFit runs and turned back on afterwards. The
                    // extra 10 pixels leave room past the widest hex code.
                    column.BestFit();
                    column.Width += 10;
                    column.OptionsColumn.FixedWidth = true;
                    column.OptionsColumn.AllowSize = false;
                }
                else if (column.FieldName == nameof(ViewModel.Name))
                {
                    column.BestFit();
                    // Name gets 30 extra pixels beyond its best fit and stays resizable by the
                    // user.
                    column.Width += 30;
                    column.OptionsColumn.AllowSize = true;
                }
                else
                {
                    column.OptionsColumn.AllowSize = true;
                }

                column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            }

            this.treeListProductList.EndUpdate();
        }

        #endregion

        #region TreeListProductList Events

        /// <summary>
        /// We don't want user to edit node and image, so user can't click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListProductList_ShowingEditor(object sender, CancelEventArgs e)
        {
            // The tree is browse-only, so every cell editor is refused.
            e.Cancel = true;
        }

        /// <summary>
        /// After close window, we check the result.<para />
        /// If user need to add more than 1 device, we insert them, refresh UI, and show window again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_InsertDevice_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the Insert button carries DialogResult.OK. Close and the window's X button skip
            // insertion.
            if (this.DialogResult != DialogResult.OK)
            {
                return;
            }
            // Insert is enabled only for slave rows. Any other focused row, or none, lets the
            // dialog close without inserting.
            var data = (ViewModel)this.treeListProductList.GetDataRecordByNode(this.treeListProductList.FocusedNode);
            if (data == null)
            {
                return;
            }

            try
            {
                MySplashScreenManager.ShowForm(string.Empty, string.Empty);
                // get value
                var lookUpEditConnectAt = this.GetLookUpEditConnectAt();
                if (!lookUpEditConnectAt.Result)
                {
                    MyRestrictMessageBox.ShowDialog(lookUpEditConnectAt.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                // The spin editor allows 1 to 99 with at most 2 characters. Its text is still
                // parsed here, because typed text may be empty or not a number.
                if (!ushort.TryParse(this.spinEditMultiAddDevice.Text, out var count))
                {
                    MyRestrictMessageBox.ShowDialog($"Slave count's text is wrong.", SolsaVel.Language.Common.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                if (count == 0)
                {
                    MyRestrictMessageBox.ShowDialog($"Slave count cannot be 0.", SolsaVel.Language.Common.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                // insert nodes and edges
                var insertNodes = this._network.InsertMultiSlaves(count, this._currentNodeId, data.DiaDeviceId, lookUpEditConnectAt.ReturnValue.Item1);
                if (!insertNodes.Result)
                {
                    MyRestrictMessageBox.ShowDialog(insertNodes.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    // On failure the close is cancelled, so the user can change the selection and
                    // try again.
                    e.Cancel = true;
                    return;
                }

                // update UI
                this.UpdateFocus(insertNodes.ReturnValue, null);
                // For a product with more than one physics character the close is cancelled and
                // the dialog stays open for the next insert. Single-port products close it.
                if (data.Physics.Length > 1)
                {
                    e.Cancel = true;
                }
            }
            finally
            {
                // The splash is closed on every path, including the early returns above.
                MySplashScreenManager.CloseForm();
            }
        }

        /// <summary>
        /// When changed connectAt, need to modify view model list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LookUpEditConnectAt_EditValueChanged(object sender, EventArgs e)
        {
            var lookUpEditConnectAt = this.GetLookUpEditConnectAt();
            if (!lookUpEditConnectAt.Result)
            {
                MyRestrictMessageBox.ShowDialog(lookUpEditConnectAt.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }

            PhysicsType physics = lookUpEditConnectAt.ReturnValue.Item2;
            // The tree is reloaded only when the port's physics type changes. Switching between
            // ports of the same type keeps the current list and focus.
            if (physics != this._connectAtPhysicsType)
            {
                this._connectAtPhysicsType = physics;
                this.UpdateViewModelVisible();
            }
            else
            {
                this.ControlSpinEditMultiAddDeviceDisplay();
            }
        }

        /// <summary>
        /// Load image with vender
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageComboBoxEditVendors_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A vendor change rebuilds the tree from the full catalogue with all three filters
            // applied.
            this.UpdateViewModelVisible();
        }

        /// <summary>
        /// When Focus changed, if focused node is slave, enabled add slave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListProductList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Only slave rows are products that can be inserted. Vendor and group rows only group
            // them.
            var isSlave = this.treeListProductList.GetDataRecordByNode(this.treeListProductList.FocusedNode) is ViewModel row && row.Type == ViewModelType.Slave;
            this.simpleButtonInsert.Enabled = isSlave;
            this.ControlSpinEditMultiAddDeviceDisplay();
        }

        #endregion

        /// <summary>
        /// Expand All
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemExpandAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.treeListProductList.ExpandAll();
        }

        /// <summary>
        /// Collapse All
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemCollapseAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.treeListProductList.CollapseAll();
        }

        private void TreeListProductList_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The popup holds only Expand All and Collapse All. Right-click also selects the
                // node under the cursor, as set in the designer.
                this.popupMenu1.ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// Mouse double click, if click on slave node, insert this node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListProductList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.treeListProductList.GetDataRecordByNode(this.treeListProductList.FocusedNode) is ViewModel row && row.Type == ViewModelType.Slave)
                {
                    // PerformClick goes through the Insert button's DialogResult.OK, so a
                    // double-click follows the same closing path as a button press.
                    this.simpleButtonInsert.PerformClick();
                }
            }
        }

        /// <summary>
        /// When user selected row, config back color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListProductList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                // The selection colour comes from the current skin, so it follows theme changes.
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// Custom drawing of the state indicators. If node is vendor, load image and show.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListProductList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            var record = (ViewModel)this.treeListProductList.GetDataRecordByNode(e.Node);
            if (record == null)
            {
                return;
            }

            if (record.Image == null)
            {
                return;
            }

            // Images are keyed by the record ID string. IndexOf returns -1 when the key is absent,
            // which shows no image.
            e.NodeImageIndex = this._viewController.ModelImageCollection.Images.Keys.IndexOf(record.ID.ToString());
        }

        /// <summary>
        /// Update display of SpinEditMultiAddDevice (Physics Type 1 can multiple add slave)
        /// </summary>
        private void ControlSpinEditMultiAddDeviceDisplay()
        {
            // Each branch that cannot allow multiple inserts disables both the label and the count
            // editor.
            if (!(this.treeListProductList.GetDataRecordByNode(this.treeListProductList.FocusedNode) is ViewModel data))
            {
                this.labelControl6.Enabled = false;
                this.spinEditMultiAddDevice.Enabled = false;
                return;
            }
            if (data.Type != ViewModelType.Slave)
            {
                this.labelControl6.Enabled = false;
                this.spinEditMultiAddDevice.Enabled = false;
                return;
            }

            // get value
            var lookUpEditConnectAt = this.GetLookUpEditConnectAt();
            if (!lookUpEditConnectAt.Result)
            {
                this.labelControl6.Enabled = false;
                this.spinEditMultiAddDevice.Enabled = false;
                return;
            }

            // Per-port physics of the product. For example, "YY" gives MII, MII. An empty or blank
            // string disables the count editor.
            var physics = this.GetPhysicsPortArrayByPhysicsString(data.Physics);
            if (physics == null)
            {
                this.labelControl6.Enabled = false;
                this.spinEditMultiAddDevice.Enabled = false;
                return;
            }

            // The network decides whether several copies of this product may follow the current
            // node on this port, given its port physics and sub-devices.
            var haveSlaveAfterPort0 = this._network.CanInsertAfterMultipleSlaves(this._currentNodeId, lookUpEditConnectAt.ReturnValue.Item1, data.HasSubDevice, physics);
            if (!haveSlaveAfterPort0.Result)
            {
                this.labelControl6.Enabled = false;
                this.spinEditMultiAddDevice.Enabled = false;
                // The count is reset to the minimum, 1, so a hidden earlier value cannot insert
                // several devices.
                this.spinEditMultiAddDevice.Text = this.spinEditMultiAddDevice.Properties.MinValue.ToString();
            }
            else
            {
                this.labelControl6.Enabled = true;
                this.spinEditMultiAddDevice.Enabled = true;
            }
        }

        /// <summary>
        /// Transfer Logic physics type(string) to array of PhysicsType
        /// </summary>
        /// <param name="physics"></param>
        /// <returns></returns>
        private PhysicsType[] GetPhysicsPortArrayByPhysicsString(string physics)
        {
            // No port physics are known, so the caller treats the product as unsuitable for
            // multiple insertion.
            if (string.IsNullOrWhiteSpace(physics))
            {
                return null;
            }

            // One entry per character, in order. Upper-casing makes "y" and "Y" equivalent. A
            // space marks an undefined port, and any other character throws.
            var chars = physics.ToUpper().ToCharArray();
            var returnValue = new PhysicsType[chars.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                switch (chars[i])
                {
                    case 'Y':
                        returnValue[i] = PhysicsType.MII;
                        break;
                    case 'K':
                        returnValue[i] = PhysicsType.EBUS;
                        break;
                    case 'H':
                        returnValue[i] = PhysicsType.MII_FastHotConnect;
                        break;
                    case ' ':
                        returnValue[i] = PhysicsType.None;
                        break;
                    default:
                        throw new NotSupportedException($"Unknown physics type '{chars[i]}'.");
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The vendor list type and product list type.
        /// </summary>
        private enum ViewModelType
        {
            /// <summary>
            /// Vendor
            /// </summary>
            Vendor,

            /// <summary>
            /// Group of similar products.
            /// </summary>
            Group,

            /// <summary>
            /// Product
            /// </summary>
            Slave
        }

        /// <summary>
        /// View controller class, including create view model, get value, define view model structure.
        /// </summary>
        private class ViewController
        {
            private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;

            /// <summary>
            /// Notify that this is all vendors
            /// </summary>
            private readonly string ALL_VENDORS = "[" + UserInterface.AllVendors + "]";

            public ViewController(global::PelreLin.DranoVel.Network.EtherCAT.Network network)
            {
                this.ModelImageCollection = new ImageCollection();
                this.VendorImageCollection = new ImageCollection();
                this.AllViewModelList = new List<ViewModel>();
                this.ViewModelList = new BindingList<ViewModel>();
                this.VendorImageComboBoxItems = new List<ImageComboBoxItem>();

                this._network = network;
                this.CreateAllViewModelList();
                this.CreateVendorImageCollectionAndComboBoxItem();
            }

            #region Properties

            /// <summary>
            /// For product image
            /// </summary>
            public ImageCollection ModelImageCollection { get; }

            /// <summary>
            /// For vendor image
            /// </summary>
            public ImageCollection VendorImageCollection { get; }

            /// <summary>
            /// The list of diplayed products. Remains all and filter condition.
            /// </summary>
            public BindingList<ViewModel> ViewModelList { get; }

            /// <summary>
            /// Image combo box item list
            /// </summary>
            public List<ImageComboBoxItem> VendorImageComboBoxItems { get; }

            /// <summary>
            /// This list will keep all data. Only clear this when close window
            /// </summary>
            private List<ViewModel> AllViewModelList { get; }

            #endregion

            /// <summary>
            /// Recreate ModelImageCollection and ViewModelList after changed any filter parameter.
            /// </summary>
            /// <param name="vendorGuid"></param>
            /// <param name="port0"></param>
            /// <param name="isShowHiddenSlave"></param>
            public void ReloadViewModelList(Guid vendorGuid, PhysicsType port0, bool isShowHiddenSlave)
            {
                // With one vendor chosen, its vendor row, its groups and its slaves are kept.
                // Groups are matched by parent and slaves by VendorGuid.
                IEnumerable<ViewModel> collection = vendorGuid != Guid.Empty
                    ? this.AllViewModelList.Where(x =>
                        (x.Type == ViewModelType.Vendor && x.ID == vendorGuid) ||
                         x.Type == ViewModelType.Group && x.ParentID == vendorGuid ||
                         x.Type == ViewModelType.Slave && x.VendorGuid == vendorGuid)
                    : this.AllViewModelList;

                // Slaves must match the selected port's physics on their first port. Hidden ones
                // pass only when shown on request. Vendor and group rows pass here and are pruned
                // below.
                collection = collection.Where(x =>
                    x.Type == ViewModelType.Vendor || // this item may be empty, but need to show.
                    x.Type == ViewModelType.Group ||  // this item may be empty, but need to show.
                    x.Type == ViewModelType.Slave && x.Port0 == port0 && (isShowHiddenSlave || !x.IsHiddenSlave));

                // update list
                this.ViewModelList.Clear();
                foreach (var viewModel in collection)
                {
                    if (viewModel.Type == ViewModelType.Vendor)
                    {
                        // A vendor or group row is added only if a slave that passed the filters
                        // belongs to it, so empty branches never appear. The collection is a
                        // deferred query and is re-run for each such check.
                        if (collection.Any(x => x.Type == ViewModelType.Slave && x.VendorGuid == viewModel.ID))
                        {
                            this.ViewModelList.Add(viewModel);
                        }
                    }
                    else if (viewModel.Type == ViewModelType.Group)
                    {
                        if (collection.Any(x => x.Type == ViewModelType.Slave && x.ParentID == viewModel.ID))
                        {
                            this.ViewModelList.Add(viewModel);
                        }
                    }
                    else
                    {
                        this.ViewModelList.Add(viewModel);
                    }
                }

                // update image
                this.ModelImageCollection.Images.Clear();
                foreach (var item in this.ViewModelList)
                {
                    this.ModelImageCollection.Images.Add(item.Image, item.ID.ToString());
                }
            }

            /// <summary>
            /// Get connect at port keyValueParis
            /// </summary>
            /// <param name="nodeId"></param>
            /// <returns></returns>
            public List<KeyValuePair<ValueTuple<Port, PhysicsType>, string>> GetPortKeyValuePairList(Guid nodeId)
            {
                List<KeyValuePair<ValueTuple<Port, PhysicsType>, string>> returnValue = new List<KeyValuePair<ValueTuple<Port, PhysicsType>, string>>();
                var node = this.GetNode(nodeId);

                if (node != null)
                {
                    foreach (PortEtherCAT currentNodePort in node.Ports)
                    {
                        // Input ports, and ports with undefined or unknown physics, cannot be
                        // offered as insertion points.
                        if (currentNodePort.PhysicsType != PhysicsType.None &&
                            currentNodePort.PhysicsType != PhysicsType.None &&
                            !currentNodePort.Input)
                        {
                            PhysicsType portType = default;
                            string portTypeString;
                            switch (currentNodePort.PhysicsType)
                            {
                                case PhysicsType.MII:
                                    portType = PhysicsType.MII;
                                    portTypeString = "MII";
                                    break;
                                case PhysicsType.MII_FastHotConnect:
                                    portType = PhysicsType.MII_FastHotConnect;
                                    portTypeString = "MII - Fast Hot Connect";
                                    break;
                                // Every remaining physics type is listed as E-Bus.
                                default:
                                    portType = PhysicsType.EBUS;
                                    portTypeString = "E-Bus";
                                    break;
                            }

                            // "--" marks a port with nothing attached, or one attached to a node
                            // that is not a device.
                            string connectToName = currentNodePort.ConnectTo?.Node is NodeInfo_ECAT_DeviceBase connectTo ? connectTo.Information.Name : "--";
                            string displayString = $"Port {currentNodePort.Port}, {portTypeString} [{connectToName}]";
                            returnValue.Add(new KeyValuePair<ValueTuple<Port, PhysicsType>, string>(
                                new ValueTuple<Port, PhysicsType>(currentNodePort.Port, portType),
                                displayString));
                        }
                    }
                }

                return returnValue;
            }

            /// <summary>
            /// Builds the full vendor, group and slave hierarchy once from the network's product
            /// catalogue. The filters later only pick from it.
            /// </summary>
            public void CreateAllViewModelList()
            {
                var returnValue = new List<ViewModel>();

                MyResult<IEnumerable<IEsiNetworkViewProductInfo>> productList = this._network.GetEsiNetworkViewProductList();

                // On failure a warning is shown and the list stays empty, so the tree and the
                // vendor combo show nothing but "all vendors".
                if (!productList.Result)
                {
                    MyRestrictMessageBox.ShowDialog(productList.ErrorMessage, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }

                // Create view models
                foreach (IEsiNetworkViewProductInfo product in productList.ReturnValue)
                {
                    // find vendor, if we cannot find vendor, create new one.
                    var vendorRow = returnValue.FirstOrDefault(x => x.Type == ViewModelType.Vendor && x.VendorId == product.VendorId);
                    if (vendorRow == null)
                    {
                        // Vendors have an empty parent, which makes them the tree roots. They are
                        // merged by ESI VendorId across products.
                        vendorRow = new ViewModel(Guid.Empty, ViewModelType.Vendor)
                        {
                            Name = product.VendorName,
                            VendorId = product.VendorId,
                            Image = product.VendorImage
                        };
                        returnValue.Add(vendorRow);
                    }
                    else
                    {
                        // Merged vendor rows take the first image any product supplies and the
                        // longest vendor name seen.
                        if (vendorRow.Image == null && product.VendorImage != null)
                        {
                            vendorRow.Image = product.VendorImage;
                        }

                        if (vendorRow.Name.Length < product.VendorName.Length)
                        {
                            vendorRow.Name = product.VendorName;
                        }
                    }

                    // Groups are merged by exact name within one vendor, so equal names under
                    // different vendors stay separate.
                    var groupRow = returnValue.FirstOrDefault(x =>
                        x.Type == ViewModelType.Group && x.ParentID == vendorRow.ID && x.Name.Equals(product.GroupName));
                    if (groupRow == null)
                    {
                        groupRow = new ViewModel(vendorRow.ID, ViewModelType.Group)
                        {
                            Name = product.GroupName,
                            Image = product.GroupImage
                        };
                        returnValue.Add(groupRow);
                    }

                    var productRow = new ViewModel(groupRow.ID, ViewModelType.Slave)
                    {
                        DiaDeviceId = product.DiaDeviceId,
                        Description = product.ProductDescription,
                        Image = product.ProductImage,
                        IsHiddenSlave = product.IsHideType,
                        Name = product.ProductName,
                        Physics = product.Physics,
                        ProductCode = $"#x{product.ProductCode:X8}",
                        RevisionNumber = $"#x{product.ProductRevisionNo:X8}",
                        VendorGuid = vendorRow.ID,
                        HasSubDevice = product.HasSubDevice
                    };
                    returnValue.Add(productRow);
                }

                // All rows, of every type, are stored sorted by Name. That order is kept through
                // filtering.
                this.AllViewModelList.AddRange(returnValue.OrderBy(x => x.Name));
            }

            /// <summary>
            /// Set image collection and add combo box items to image combo box edit vendors
            /// </summary>
            public void CreateVendorImageCollectionAndComboBoxItem()
            {
                var emptyImage = Resources.empty_16x16;
                this.VendorImageCollection.Images.Clear();
                this.VendorImageComboBoxItems.Clear();
                // The "all vendors" entry takes slot 0 and the empty image under the Guid.Empty
                // key. Real vendors start at image index 1.
                this.VendorImageCollection.Images.Add(emptyImage, Guid.Empty.ToString());
                this.VendorImageComboBoxItems.Add(new ImageComboBoxItem(this.ALL_VENDORS, Guid.Empty.ToString(), 0));

                int imageIndex = 1;
                var list = new List<ImageComboBoxItem>();
                foreach (ViewModel viewModel in this.AllViewModelList.Where(x => x.Type == ViewModelType.Vendor))
                {
                    var image = viewModel.Image == null ? emptyImage : viewModel.Image;
                    this.VendorImageCollection.Images.Add(image, viewModel.ID.ToString());
                    // Each item keeps the image index assigned here. Sorting by name afterwards
                    // changes only the order of items, not their images.
                    list.Add(new ImageComboBoxItem(viewModel.Name, viewModel.ID.ToString(), imageIndex++));
                }

                this.VendorImageComboBoxItems.AddRange(list.OrderBy(x => x.Description));
            }

            /// <summary>
            /// Get device name, title usage.
            /// </summary>
            /// <param name="nodeId"></param>
            /// <returns></returns>
            public string GetDeviceName(Guid nodeId)
            {
                // Masters and devices keep their names in different places. Any other or missing
                // node gives an empty string.
                var node = this.GetNode(nodeId);
                if (node != null)
                {
                    if (node is NodeInfo_ECAT_Master master)
                    {
                        return master.DeviceName;
                    }

                    if (node is NodeInfo_ECAT_DeviceBase device)
                    {
                        return device.Information.Name;
                    }
                }

                return string.Empty;
            }

            private NodeInfo_ECAT_Base GetNode(Guid nodeId)
            {
                // Returns null when no node in the network has this id.
                return this._network.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id.Equals(nodeId));
            }
        }

        /// <summary>
        /// Row model, used data annocation
        /// </summary>
        private class ViewModel
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parentId"></param>
            /// <param name="type"></param>
            public ViewModel(Guid parentId, ViewModelType type)
            {
                this.ParentID = parentId;
                this.Type = type;
                // IDs are fresh per instance, so rows, images and vendor combo values are valid
                // only for the controller that created them.
                this.ID = Guid.NewGuid();
            }

            #region Properties

            /// <summary>
            ///  ID table
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Guid ID { get; }

            /// <summary>
            /// Brand ID
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Guid ParentID { get; set; }

            /// <summary>
            /// View model type
            /// </summary>
            [Display(AutoGenerateField = false)]
            public ViewModelType Type { get; }

            /// <summary>
            /// Devices Type ID
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Int32 DiaDeviceId { get; set; }

            /// <summary>
            /// Image
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Image Image { get; set; }

            /// <summary>
            /// Name
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "Name")]
            public string Name { get; set; }

            /// <summary>
            /// ESI Vendor Id
            /// </summary>
            [Display(AutoGenerateField = false)]
            public UInt32 VendorId { get; set; }

            /// <summary>
            /// Product
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "Product")]
            public string ProductCode { get; set; }

            /// <summary>
            /// Version
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "Version")]
            public string RevisionNumber { get; set; }

            [Display(ResourceType = typeof(UserInterface), Name = "Physics")]
            public string Physics { get; set; }

            /// <summary>
            /// Description
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "Description")]
            public string Description { get; set; }

            /// <summary>
            /// PhysicsType で示された物理レイヤータイプ
            /// </summary>
            [Display(AutoGenerateField = false)]
            public PhysicsType Port0
            {
                get
                {
                    // Only the first character decides port 0. For example, "KY" gives EBUS. An
                    // empty string gives Undefined, and an unrecognised first character gives
                    // Unknown.
                    if (string.IsNullOrEmpty(this.Physics))
                    {
                        return PhysicsType.None;
                    }

                    if (this.Physics.StartsWith("Y", StringComparison.OrdinalIgnoreCase))
                    {
                        return PhysicsType.MII;
                    }

                    if (this.Physics.StartsWith("K", StringComparison.OrdinalIgnoreCase))
                    {
                        return PhysicsType.EBUS;
                    }

                    if (this.Physics.StartsWith("H", StringComparison.OrdinalIgnoreCase))
                    {
                        return PhysicsType.MII_FastHotConnect;
                    }

                    return PhysicsType.None;
                }
            }

            /// <summary>
            /// Vendor ID
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Guid VendorGuid { get; set; }

            /// <summary>
            /// Is hidden slave
            /// </summary>
            [Display(AutoGenerateField = false)]
            public bool IsHiddenSlave { get; set; }

            /// <summary>
            /// 設定是否為端子台類型
            /// </summary>
            /// <para>[FALSE] 不是端子台類型</para>
            /// <para>[TRUE] 是端子台類型</para>
            [Display(AutoGenerateField = false)]
            public bool HasSubDevice { get; set; }

            #endregion
        }
    }
}
