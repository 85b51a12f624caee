// Adapted from 009 (./UserControl_SlaveCoeObjectDictionary.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.Utils.Drawing;
using MoreLinq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    internal sealed partial class UserControl_SlaveCoeObjectDictionary : DevExpress.XtraEditors.XtraUserControl, ICaption, ISkinChangeable
    {
        private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly UiParameters _uiParameters;
        private ViewController _viewController;

        public UserControl_SlaveCoeObjectDictionary(PelreLin.DranoVel.Network.EtherCAT.Network network, UiParameters uiParameters)
        {
            this._network = network;
            this._uiParameters = uiParameters;

            InitializeComponent();
        }

        public string Caption
        {
            get { return UserInterface.CoEObjectDictionary; }
        }

        public void ChangeSkin()
        {
        }

        public void UpdateFocus(BuildingBlock currentFocus, UiState uiState)
        {
            // If the focused block is not a slave of this network, the current view is left
            // unchanged.
            NodeInfo_ECAT_DeviceBase targetNodeInfo = _network.Slaves.FirstOrDefault(x => x.Id == currentFocus.NodeId);
            if (targetNodeInfo == null)
            {
                return;
            }

            // The old controller must be disposed so it unsubscribes from the previous device's
            // ParameterList. Otherwise that list keeps it alive and keeps reloading a list that is
            // no longer shown.
            _viewController?.Dispose();

            // The search box is detached before the data source is replaced and reattached after
            // EndUpdate. That way the old search text is not applied to the new rows while they
            // are being loaded.
            barEditSearch.EditValue = null;
            repositoryItemSearchControl1.Client = null;

            _viewController = new ViewController(_network, targetNodeInfo, _uiParameters);

            treeListParameter.BeginUpdate();
            // Rows are bound as a flat list. Each sub-entry's ParentID is set to its parent row's
            // ID and top-level rows use Guid.Empty, which is the key/parent pairing the tree
            // relies on to nest sub-entries.
            treeListParameter.DataSource = _viewController.ViewModelList;
            treeListParameter.ExpandAll();

            // The six width fractions add up to 1.0, so the columns fill the current control
            // width. For example, at 1000 px the columns get 100, 300, 100, 100, 200 and 200 px.
            // The indexes follow the column order set in the designer: Index, Name, Flags, Type,
            // Value, Default.
            treeListParameter.Columns[0].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
            treeListParameter.Columns[1].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.3));
            treeListParameter.Columns[2].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
            treeListParameter.Columns[3].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
            treeListParameter.Columns[4].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.2));
            treeListParameter.Columns[5].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.2));
            
            treeListParameter.Columns[0].MinWidth = 100;

            // ExpandAll above, then CollapseAll, all inside BeginUpdate/EndUpdate, so the panel
            // always opens with every node collapsed.
            treeListParameter.CollapseAll();

            treeListParameter.EndUpdate();

            repositoryItemSearchControl1.Client = treeListParameter;

            UpdateCheckAllCheckState();
        }

        public RepositoryItem GetRepositoryItem(VM_Parameter parameter)
        {
            var item = new RepositoryItemButtonEdit
            {
                ReadOnly = parameter.IsReadOnly
            };

            if (!item.ReadOnly)
            {
                // Only writable rows get the dialog handler. Read-only rows get an editor that
                // opens no dialog.
                item.MouseDown += ButtonEditSettingValue_MouseDown;
            }

            return item;
        }

        private void TreeListParameter_ShowingEditor(object sender, CancelEventArgs e)
        {
            // Only the value column can be edited. All other columns and non-parameter rows are
            // blocked.
            if (treeListParameter.FocusedColumn.FieldName != "DisplayValue")
            {
                e.Cancel = true;
                return;
            }

            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is VM_Parameter viewModel))
            {
                e.Cancel = true;
                return;
            }

            // The column was already checked above, so only the read-only test matters here.
            // Read-only rows never open an editor.
            if (treeListParameter.FocusedColumn.FieldName == "DisplayValue" && viewModel.IsReadOnly)
            {
                e.Cancel = true;
                return;
            }
        }

        private void TreeListParameter_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is VM_Parameter viewModel))
            {
                return;
            }

            if (e.Column.FieldName == "DisplayValue")
            {
                e.RepositoryItem = GetRepositoryItem(viewModel);
            }
        }

        private void TreeListParameter_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is VM_Parameter viewModel))
            {
                return;
            }

            // Read-only shading takes precedence over the edited-value colour. A read-only row is
            // never coloured as edited, even if its value differs from the default.
            if (e.Column.FieldName == "DisplayValue" && viewModel.IsReadOnly)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                return;
            }

            if (e.Column.FieldName == "DisplayValue" && viewModel.IsEditedValue)
            {
                e.Appearance.ForeColor = AutoColorDefine.FromSkin.HAS_EDITED;
                return;
            }
        }

        private void TreeListParameter_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            treeListParameter.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            treeListParameter.CollapseAll();
        }

        private void TreeListParameter_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                popupMenu1.ShowPopup(Cursor.Position);
            }
        }

        private void ButtonEditSettingValue_MouseDown(object sender, MouseEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is VM_Parameter viewModel))
            {
                return;
            }

            bool isChanged = false;
            string finalValue = string.Empty;
            // The dialog is chosen by the first branch that matches, so the order matters. Arrays
            // come before any type-name check, ENUM before the scalar types, and "BIT" on its own
            // falls to the Bool/Bit dialog only after the BITn case is ruled out. The signed INT
            // branch must stay ahead of the U-prefixed one.
            if (viewModel.ParameterInfo.Info.ArrayElementCount > 0)
            {
                var editValueForm = new EditValueForm_Array(viewModel.ParameterInfo.ArrayValue.Values.ToList(), viewModel.ParameterInfo, false);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Info.InfoType == ObjectDataType.Enum)
            {
                var editValueForm = new EditValueForm_Enum(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Type.Contains("STRING"))
            {
                var editValueForm = new EditValueForm_String(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Type.Contains("BIT") && !viewModel.ParameterInfo.Type.Equals("BIT"))
            {
                var editValueForm = new EditValueForm_BitNumber(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Type.Equals("BOOL") || viewModel.ParameterInfo.Type.Equals("BIT"))
            {
                var editValueForm = new EditValueForm_Bool_Bit(viewModel.Value, viewModel.ParameterInfo);
  
                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Type.Contains("INT") && !viewModel.ParameterInfo.Type.StartsWith("U"))
            {
                var editValueForm = new EditValueForm_Int(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Type.Contains("INT") && viewModel.ParameterInfo.Type.StartsWith("U"))
            {
                var editValueForm = new EditValueForm_Uint(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else if (viewModel.ParameterInfo.Type.Contains("REAL"))
            {
                var editValueForm = new EditValueForm_Real(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }
            else
            {
                var editValueForm = new EditValueForm(viewModel.Value, viewModel.ParameterInfo);

                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    isChanged = viewModel.Value != editValueForm.Value;
                    finalValue = editValueForm.Value;
                }
            }

            // A value is stored only when the dialog returned OK and the text actually changed. A
            // cancel or a dialog with no change leaves the model untouched.
            if (isChanged)
            {
                _viewController.SetValue(finalValue, viewModel.ID);
            }
        }

        private void TreeListParameter_AfterCheckNode(object sender, NodeEventArgs e)
        {
            UpdateCheckAllCheckState();
        }

        private void UpdateCheckAllCheckState()
        {
            repositoryItemCheckEditCheckAll.Tag = _viewController.UpdateCheckAllCheckState();
            treeListParameter.Refresh();
        }

        private void TreeListParameter_MouseUp(object sender, MouseEventArgs e)
        {
            TreeList treeList = sender as TreeList;
            Point point = new Point(e.X, e.Y);

            TreeListHitInfo hitInfo = treeList.CalcHitInfo(point);
            if (hitInfo.Column != null)
            {
                if (hitInfo.Column.FieldName == "Index")
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // This tests a hit against the check-all box drawn in the Index header.
                        // The box is a fixed 22x18 logical-unit area, scaled for DPI, and sits
                        // just right of the tree indent. Its position must match how
                        // CustomDrawColumnHeader paints it, or clicks will miss it.
                        ColumnInfo desktopHeaderColumn = treeList.ViewInfo.ColumnsInfo[hitInfo.Column];  
                        Rectangle buttonBounds = new Rectangle(
                            desktopHeaderColumn.Bounds.Left + treeListParameter.TreeLevelWidth,
                            DPI.LogicalToDeviceUnits(desktopHeaderColumn.Bounds.Top + 3),
                            DPI.LogicalToDeviceUnits(22), DPI.LogicalToDeviceUnits(18));

                        if (buttonBounds.Contains(point))
                        {
                            SetCheckAll();
                        }
                    }
                }
            }
        }

        private void SetCheckAll()
        {
            // The Tag holds the tri-state result of UpdateCheckAllCheckState. Only a fully checked
            // state (true) clears everything. An unchecked or mixed state (null) checks every row.
            bool? value = repositoryItemCheckEditCheckAll.Tag as bool?;
            if (value == true)
            {
                _viewController.SetCheckAll(false);
            }
            else
            {
                _viewController.SetCheckAll(true);
            }

            UpdateCheckAllCheckState();
        }

        private void BarButtonDownload_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A value of false means nothing is ticked, or the list is empty. A mixed state (null)
            // passes this check, and the per-row rules are checked next.
            bool? checkAll = repositoryItemCheckEditCheckAll.Tag as bool?;
            if (checkAll == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.PleaseCheckAnyActionItem, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            if (_viewController.CheckEnabledParametersToDownload() == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.CheckedDownloadItemsError, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            _viewController.ParameterDownload();
        }

        private void BarButtonUpload_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            bool? checkAll = repositoryItemCheckEditCheckAll.Tag as bool?;
            if (checkAll == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.PleaseCheckAnyActionItem, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            if (_viewController.CheckEnabledParametersToUpload() == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.CheckedUploadItemsError, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            _viewController.ParameterUpload();
            // Uploaded values change the ParameterInfo values that the cells read, so the tree is
            // repainted to show them.
            this.treeListParameter.Refresh();
        }

        private partial class ViewController : IDisposable
        {
            public BindingList<VM_Parameter> ViewModelList;
            private readonly NodeInfo_ECAT_DeviceBase _nodeInfo;
            private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;
            private readonly UiParameters _uiParameters;

            public ViewController(PelreLin.DranoVel.Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase nodeInfo, UiParameters uiParameters)
            {
                ViewModelList = new BindingList<VM_Parameter>();
                _network = network;
                _nodeInfo = nodeInfo;
                _uiParameters = uiParameters;


                InitializeViewModel();

                _nodeInfo.Parameter.ParameterList.CollectionChanged += ParameterList_CollectionChanged;
            }

            public bool CheckEnabledParametersToUpload()
            {
                // Upload needs at least one ticked row that can be read and is not an array type.
                if (ViewModelList.Any(x => x.IsEnabled && !x.IsWriteOnly && !x.Type.Contains("ARRAY")))
                {
                    return true;
                }

                return false;
            }

            public bool CheckEnabledParametersToDownload()
            {
                // Download needs at least one ticked row that is writable, is not an array or
                // string type, and has a value. Other ticked rows do not block download as long as
                // one row qualifies.
                if (ViewModelList.Any(x => x.IsEnabled && !x.IsReadOnly && !x.Type.Contains("ARRAY") && !x.Type.Contains("STRING") && !string.IsNullOrEmpty(x.Value)))
                {
                    return true;
                }

                return false;
            }

            public void SetValue(string value, Guid parameterID)
            {
                VM_Parameter viewModel = ViewModelList.FirstOrDefault(x => x.ID == parameterID);
                if (viewModel != null)
                {
                    viewModel.Value = value;
                }
            }

            public void Dispose()
            {
                ViewModelList.Clear();

                _nodeInfo.Parameter.ParameterList.CollectionChanged -= ParameterList_CollectionChanged;
            }

            /// <summary>
            /// The result is tri-state: false when the list is empty or nothing is ticked, true
            /// when everything is ticked, and null when the state is mixed. A null value is what
            /// lets the grayed check-all box show a partial state.
            /// </summary>
            public bool? UpdateCheckAllCheckState()
            {
                int totalNum = ViewModelList.Count;
                if (totalNum == 0)
                {
                    return false;
                }

                if (ViewModelList.Count(x => x.IsEnabled) == totalNum)
                {
                    return true;
                }

                if (ViewModelList.Count(x => !x.IsEnabled)== totalNum)
                {
                    return false;
                }

                return null;
            }

            public void SetCheckAll(bool isEnabled)
            {
                foreach (VM_Parameter parameter in ViewModelList)
                {
                    parameter.IsEnabled = isEnabled;
                }
            }

            private void InitializeViewModel()
            {
                ReloadParameter();
            }

            private void ParameterList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                ReloadParameter();
            }

            private void ReloadParameter()
            {
                // Clear runs while change events are still on, so bound views drop the old rows at
                // once. The rows added after that are batched, and one ResetBindings at the end
                // refreshes the tree once instead of once per row.
                ViewModelList.Clear();
                ViewModelList.RaiseListChangedEvents = false;

                // Only NodeInfo_ECAT_Device entries are listed. For any other device type the list
                // stays empty.
                if (_nodeInfo is NodeInfo_ECAT_Device targetNodeInfo)
                {
                    // Parent rows are sorted by Index, and each parent is followed directly by its
                    // sub-entries in their stored order.
                    foreach (var parameter in targetNodeInfo.Parameter.ParameterList.OrderBy(x => x.Index))
                    {
                        var viewModel = new VM_Parameter(parameter, Guid.Empty);
                        ViewModelList.Add(viewModel);

                        foreach (var subParameter in parameter.ParameterSubInfo)
                        {
                            var subViewModel = new VM_Parameter(subParameter, viewModel.ID);
                            ViewModelList.Add(subViewModel);
                        }
                    }
                }

                ViewModelList.RaiseListChangedEvents = true;
                ViewModelList.ResetBindings();
            }
        }

        internal class VM_Parameter : PropertyObservable
        {
            public VM_Parameter(ParameterInfo parameterInfo, Guid parentID)
            {
                ParameterInfo = parameterInfo;
                ID = Guid.NewGuid();
                ParentID = parentID;
            }

            public ParameterInfo ParameterInfo { get; protected set; }
            public Guid ID { get; }
            public Guid ParentID { get; }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.IsEnabled))]
            public bool IsEnabled
            {
                get { return ParameterInfo.IsEnabled; }
                set
                {
                    ParameterInfo.IsEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                    // Index is also raised here so the row whose check box sits in the Index
                    // column repaints when the tick changes.
                    OnPropertyChanged(nameof(Index));
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Index))]
            public string Index
            {
                get
                {
                    // The sub-index is appended unless the entry has no sub-entries and a
                    // sub-index of 0. For example, 0x1A00 as a parent becomes "0x1A00:000", and
                    // its sub-entry 2 becomes "0x1A00:002".
                    if (ParameterInfo.SubIndex == 0 && ParameterInfo.ParameterSubInfo.Count == 0)
                    {
                        return "0x" + ParameterInfo.Index.ToString("X");
                    }
                    else
                    {
                        return "0x" + ParameterInfo.Index.ToString("X") + ":" + ParameterInfo.SubIndex.ToString("000");
                    }
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Name))]
            public string Name
            {
                get { return ParameterInfo.Name; }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Flags))]
            public string Flags
            {
                get
                {
                    string pdoFlag = string.Empty;
                    if (ParameterInfo.PdoMapping == PdoMappingType.TxOrRxPdo)
                    {
                        pdoFlag = "RX TX";
                    }
                    else if (ParameterInfo.PdoMapping == PdoMappingType.RxPdo)
                    {
                        pdoFlag = "RX --";
                    }
                    else if (ParameterInfo.PdoMapping == PdoMappingType.TxPdo)
                    {
                        pdoFlag = "-- TX";
                    }
                    else
                    {
                        pdoFlag = "-- --";
                    }

                    string accessFlag = string.Empty;
                    if (ParameterInfo.FlagAccess == AccessType.RO)
                    {
                        accessFlag = "(RO)";
                    }
                    else if (ParameterInfo.FlagAccess == AccessType.WO)
                    {
                        accessFlag = "(WO)";
                    }
                    else
                    {
                        accessFlag = "(RW)";
                    }

                    return pdoFlag + " " + accessFlag;
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Type))]
            public string Type
            {
                get { return ParameterInfo.Type; }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Value))]
            public string DisplayValue
            {
                get
                {
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string totalStr = string.Empty;
                        foreach (var arrayValue in ParameterInfo.ArrayValue.OrderBy(x => x.Key))
                        {
                            if (string.IsNullOrEmpty(arrayValue.Value))
                            {
                                totalStr += "- ";
                            }
                            else
                            {
                                MyResult<string> result = ParameterInfo.GetArrayDisplayValue(arrayValue.Key, arrayValue.Value, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);

                                if (!result.Result)
                                {
                                    totalStr += "- ";
                                    continue;
                                }

                                totalStr += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                            }
                        }

                        // Trims the single trailing separator, for example "0x1 0x2 " becomes "0x1
                        // 0x2". With no array entries the string is empty and Substring gets a
                        // length of -1 and throws, so this relies on ArrayValue holding at least
                        // one entry whenever ArrayElementCount is above zero.
                        totalStr = totalStr.Substring(0, totalStr.Length - 1);

                        return totalStr;
                    }

                    string value = ParameterInfo.Value;
                    if (string.IsNullOrEmpty(value))
                    {
                        if (ParameterInfo.Type.Contains("STRING"))
                        {
                            return string.Empty;
                        }

                        return "-";
                    }

                    MyResult<string> resultDec = ParameterInfo.GetDisplayValue(value, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                    if (!resultDec.Result)
                    {
                        if (ParameterInfo.Type.Contains("STRING"))
                        {
                            return string.Empty;
                        }

                        return "-";
                    }

                    // Strings, enums, BOOL/BIT, signed INT types and REAL types show only the
                    // decimal form. Other types, such as U-prefixed integers, show both, for
                    // example "255 (0xFF)".
                    if (ParameterInfo.Type.Contains("STRING") || ParameterInfo.Info.EnumList.Any() || ParameterInfo.Type.Equals("BOOL") || ParameterInfo.Type.Equals("BIT") ||
                        (ParameterInfo.Type.Contains("INT") && !ParameterInfo.Type.StartsWith("U")) || ParameterInfo.Type.Contains("REAL"))
                    {
                        return resultDec.ReturnValue;
                    }

                    MyResult<string> resultHex = ParameterInfo.GetDisplayValue(value, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                    if (!resultHex.Result)
                    {
                        // Reaching here means the decimal conversion already succeeded, so only
                        // the hex step failed. This returns "-" even for types that would
                        // otherwise show an empty string.
                        return "-";
                    }

                    return resultDec.ReturnValue + " (0x" + resultHex.ReturnValue.ToUpperInvariant() + ")";
                }
            }

            [Display(AutoGenerateField = false)]
            public string Value
            {
                get
                {
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string totalStr = string.Empty;
                        foreach (var arrayValue in ParameterInfo.ArrayValue)
                        {
                            if (string.IsNullOrEmpty(arrayValue.Value))
                            {
                                totalStr += " ";
                            }
                            else
                            {
                                totalStr = totalStr + arrayValue.Value + " ";
                            }
                        }

                        // Each entry, empty or not, ends with one space, so dropping the last
                        // character leaves the values joined by single spaces. An empty entry
                        // stays as an empty slot, so "5", "", "7" gives "5  7", and splitting on '
                        // ' gives back three items in place.
                        totalStr = totalStr.Substring(0, totalStr.Length - 1);

                        return totalStr;
                    }

                    return ParameterInfo.Value;
                }
                set
                {
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        // The value is split on single spaces and mapped by position onto
                        // ArrayIndexInfo sorted by key. So the string must hold at least as many
                        // space-separated parts as there are array indexes, or
                        // value_split[value_index] throws. Extra parts are ignored.
                        string[] value_split = value.Split(' ');
                        foreach (var item in ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select((val, idx) => (val, idx)))
                        {
                            uint index = item.val.Key;
                            int value_index = item.idx;
                            ParameterInfo.ArrayValue[index] = value_split[value_index];
                        }
                    }
                    else
                    {
                        ParameterInfo.Value = value;
                    }
                    
                    OnPropertyChanged(nameof(Value));
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.DefaultValue))]
            public string DefaultValue
            {
                get
                {
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string totalStr = string.Empty;
                        foreach (var arrayValue in ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            uint index = arrayValue.Key;
                            string value = ParameterInfo.GetArrayDefaultValue(index, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                            if (string.IsNullOrEmpty(value))
                            {
                                totalStr += "- ";
                            }
                            else
                            {
                                MyResult<string> result = ParameterInfo.GetArrayDisplayValue(index, value, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);

                                if (!result.Result)
                                {
                                    totalStr += "- ";
                                    continue;
                                }

                                totalStr += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                            }
                        }

                        // Same trailing-space trim as DisplayValue. It needs at least one entry in
                        // ArrayIndexInfo, or the length becomes -1 and Substring throws.
                        totalStr = totalStr.Substring(0, totalStr.Length - 1);

                        return totalStr;
                    }

                    string value2 = ParameterInfo.Info.DefaultValue;
                    if (string.IsNullOrEmpty(value2))
                    {
                        if (ParameterInfo.Type.Contains("STRING"))
                        {
                            return string.Empty;
                        }

                        return "-";
                    }

                    MyResult<string> resultDec = ParameterInfo.GetDisplayValue(value2, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                    if (!resultDec.Result)
                    {
                        if (ParameterInfo.Type.Contains("STRING"))
                        {
                            return string.Empty;
                        }

                        return "-";
                    }

                    if (ParameterInfo.Type.Contains("STRING") || ParameterInfo.Info.EnumList.Any() || ParameterInfo.Type.Equals("BOOL") || ParameterInfo.Type.Equals("BIT") ||
                        (ParameterInfo.Type.Contains("INT") && !ParameterInfo.Type.StartsWith("U")) || ParameterInfo.Type.Contains("REAL"))
                    {
                        return resultDec.ReturnValue;
                    }

                    MyResult<string> resultHex = ParameterInfo.GetDisplayValue(value2, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                    if (!resultHex.Result)
                    {
                        return "-";
                    }

                    return resultDec.ReturnValue + " (0x" + resultHex.ReturnValue.ToUpperInvariant() + ")";
                }
            }

            public bool IsReadOnly
            {
                get { return ParameterInfo.FlagAccess == AccessType.RO; }
            }

            public bool IsWriteOnly
            {
                get
                {
                    return ParameterInfo.FlagAccess == AccessType.WO;
                }
            }

            public bool IsEditedValue
            {
                get
                {
                    // An edit is detected by comparing the rendered current value with the
                    // rendered default. So two raw values that render the same count as unedited.
                    if (DisplayValue != DefaultValue)
                    {
                        return true;
                    }

                    return false;
                }
            }
        }
    }
}
