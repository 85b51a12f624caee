// Adapted from 009 (./EditAreaPage/PdoMapping/Forms/Form_AddPdoEntry.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using MoreLinq;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using SolsaVel.Common.CustomUI.Appearance;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms
{
    public partial class Form_AddPdoEntry : MyRestoreXtraForm
    {
        public Form_AddPdoEntry(NodeInfo_ECAT_DeviceBase nodeInfo, PdoInfo pdoInfo)
        {
            _nodeInfo = nodeInfo;
            _mappingType = pdoInfo.MappingType;
            _slotIndex = pdoInfo.DependingSlotIndex;
            _odVms = new BindingList<Form_AddPdoEntry_ViewModel>();
            _existingPdoEntry = new List<PdoEntryInfo>();
            // Entries marked DELETE are left out, so an entry being removed can be added again.
            // The clones are only used by the duplicate check in UpdateOkButtonState.
            foreach (PdoEntryInfo pdoEntry in pdoInfo.PdoEntries)
            {
                if (pdoEntry.ModifySymbol != ModifySymbol.Remove)
                {
                    _existingPdoEntry.Add(pdoEntry.DeepClone());
                }
            }

            InitializeComponent();
            comboBoxDatatype.Properties.Items.AddRange(new object[] { "BIT", "BOOL", "BYTE", "INT", "UINT", "USINT", "SINT", "DINT", "UDINT", "LINT", "ULINT", "LWORD", "REAL", "LREAL" });
            tbIndex.IsHexFormat = true;
            // Index is entered in hex and sub-index in decimal. This matches the "0xIIII:DDD" text
            // in the tree.
            tbSubIndex.IsHexFormat = false;
            tbSubIndex.SetMaxTextLength(4);
            tbIndex.SetMaxTextLength(8);
            if (_slotIndex.HasValue)
            {
                checkEditShowOnlyObjectsFromModule.Checked = true;
                checkEditShowOnlyObjectsFromModule.BackColor = this.BackColor;
                // The check box is moved so its right edge lines up with the tree's right edge.
                checkEditShowOnlyObjectsFromModule.Location = new System.Drawing.Point(treeListCoEObjDic.Location.X + treeListCoEObjDic.Size.Width - checkEditShowOnlyObjectsFromModule.Size.Width, checkEditShowOnlyObjectsFromModule.Location.Y);
            }
            else
            {
                // The handler is detached first so that setting Checked does not rebuild the list
                // before CreateTreeListCoEObjDic runs below.
                checkEditShowOnlyObjectsFromModule.CheckedChanged -= CheckEditShowAllObjects_CheckedChanged;
                checkEditShowOnlyObjectsFromModule.Checked = false;
                checkEditShowOnlyObjectsFromModule.Enabled = false;
                checkEditShowOnlyObjectsFromModule.Visible = false;
            }
            CreateTreeListCoEObjDic();
            treeListCoEObjDic.DataSource = _odVms;
            tbIndex.PropertyChanged += TbIndex_Subindex_PropertyChanged;
            tbSubIndex.PropertyChanged += TbIndex_Subindex_PropertyChanged;
        }

        public PdoEntryInfo NewEntry { get; private set; }

        private void AddPdoEntryForm_Load(object sender, EventArgs e)
        {
            GetObjFocusNode();
            PrintEntryInfo();
        }

        private void CreateTreeListCoEObjDic()
        {
            try
            {
                // Change events stay off while the list is rebuilt so the tree does not redraw on
                // every Add. The finally block turns them back on and resets the bindings once,
                // even if reading the dictionary throws.
                _odVms.RaiseListChangedEvents = false;
                _odVms.Clear();
                // The first row is always the reserved entry: index 0, sub-index 0, type BIT, 8
                // bits. Selecting it unlocks the bit length and locks the data type.
                _odVms.Add(new Form_AddPdoEntry_ViewModel_ObjectItem(Guid.Empty, 0x0, 0x0, "Reserved", "BIT", 8, "---"));
                IEnumerable<SlotAwareObjectInformation> slotObjDics;
                // The full dictionary is listed when the device has no slot info, the PDO has no
                // slot, or the module filter is unchecked. Otherwise only objects of the PDO's
                // slot are listed.
                if (!_nodeInfo.HasSlotsInfo || !_slotIndex.HasValue || !checkEditShowOnlyObjectsFromModule.Checked)
                {
                    slotObjDics = _nodeInfo.ObjectDictionary.All();
                }
                else if (_slotIndex.HasValue)
                {
                    slotObjDics = _nodeInfo.ObjectDictionary.Slot(_slotIndex.Value);
                }
                else
                {
                    slotObjDics = _nodeInfo.ObjectDictionary.Device();
                }
                foreach (var slotObjDic in slotObjDics)
                {
                    var objSubItem = slotObjDic.ObjectSubItem;
                    var hasSubItem = objSubItem != null && objSubItem.Any(x => CanObjectItemShownOnList(x));

                    if (CanObjectItemShownOnList(slotObjDic.ObjectItem) || hasSubItem)
                    {
                        // Index text: objects with shown sub-items read "0x" plus four hex digits
                        // plus ":000" (index 0x1A00 gives "0x1A00:000"), plain objects read
                        // "0x1A00", and index 0 shows "---".
                        var index = slotObjDic.ObjectItem.Index == 0 ? "---" : hasSubItem ? $"0x{slotObjDic.ObjectItem.Index:X4}:000" : $"0x{slotObjDic.ObjectItem.Index:X4}";
                        var objVm = new Form_AddPdoEntry_ViewModel_ObjectItem(Guid.Empty, slotObjDic.ObjectItem.Index, 0, slotObjDic.ObjectItem.Name, slotObjDic.ObjectItem.Type, slotObjDic.ObjectItem.BitSize, index);
                        _odVms.Add(objVm);
                        if (hasSubItem)
                        {
                            foreach (var item in objSubItem)
                            {
                                // Sub-index 0 is skipped because the parent row already stands for
                                // it with sub-index 0. Each child is linked to its parent through
                                // the parent row's ID.
                                if (item.SubIndex != 0 && CanObjectItemShownOnList(item))
                                {
                                    // Here hasSubItem is always true, so sub-index 5 of 0x6000
                                    // reads "0x6000:005" in decimal, while the index stays in hex.
                                    index = item.Index == 0 ? "---" : hasSubItem ? $"0x{item.Index:X4}:{item.SubIndex:D3}" : $"0x{item.Index:X4}";
                                    var objVm2 = new Form_AddPdoEntry_ViewModel_ObjectItem(objVm.ID, item.Index, item.SubIndex, item.Name, item.Type, item.BitSize, index);
                                    _odVms.Add(objVm2);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                _odVms.RaiseListChangedEvents = true;
                _odVms.ResetBindings();
            }
        }

        private void TreeListCoEObjDic_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            GetObjFocusNode();
            PrintEntryInfo();
        }

        private void TreeListCoEObjDic_Click(object sender, EventArgs e)
        {
            GetObjFocusNode();
            PrintEntryInfo();
        }

        /// <summary>
        /// The focused node is cached so that PrintEntryInfo can read it. It is null before any
        /// node has focus.
        /// </summary>
        private void GetObjFocusNode()
        {
            CurrObjFocusTreeListNode = treeListCoEObjDic.FocusedNode;
        }
        private void PrintEntryInfo()
        {
            if (CurrObjFocusTreeListNode == null)
            {
                return;
            }
            var objVm = treeListCoEObjDic.GetDataRecordByNode(CurrObjFocusTreeListNode) as Form_AddPdoEntry_ViewModel;
            if (objVm == null)
            {
                return;
            }
            // Filling the index boxes raises PropertyChanged, which also updates the button and
            // editor states. The explicit calls below apply them again after the name, type and
            // bit length are set.
            tbIndex.InputNumber = objVm.Index;
            tbSubIndex.InputNumber = objVm.SubIndex;
            tbName.Text = objVm.Name;
            comboBoxDatatype.Text = objVm.DataType;
            spinEditBitLength.Text = objVm.BitLength.ToString();
            UpdateOkButtonState();
            UpdateSpinEditBitLengthState();
            UpdateComboBoxDatatypeState();
        }

        private void UpdateOkButtonState()
        {
            // OK stays disabled while the typed index/sub-index pair matches an entry already in
            // the PDO, so the same object cannot be mapped twice. The reserved entry (index 0) may
            // be added more than once.
            if (tbIndex.InputNumber != 0 && _existingPdoEntry.Any(x => x.Index == tbIndex.InputNumber && x.Subindex == tbSubIndex.InputNumber))
            {
                btnOk.Enabled = false;
                return;
            }
            btnOk.Enabled = true;
        }

        private void UpdateSpinEditBitLengthState()
        {
            // Only index 0, the reserved entry, has an editable bit length; it is reset from the
            // current data type. Other objects keep the bit length from the dictionary.
            if (tbIndex.InputNumber == 0)
            {
                spinEditBitLength.Enabled = true;
                UpdateBitLengthByCurrentSelectedDataType();
                return;
            }

            spinEditBitLength.Enabled = false;
        }

        private void UpdateComboBoxDatatypeState()
        {
            // This is the reverse of the bit-length rule: the data type is locked for the reserved
            // entry and enabled for dictionary objects.
            comboBoxDatatype.Enabled = tbIndex.InputNumber == 0 ? false : true;
        }

        private void AddPdoEntryForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            // Enter goes through the OK button, so FormClosing validation still applies and
            // nothing happens while the button is disabled.
            if (e.KeyData == Keys.Enter)
            {
                btnOk.PerformClick();
            }
        }

        private void ComboBoxDatatype_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateBitLengthByCurrentSelectedDataType();
        }

        /// <summary>
        /// Sets the bit length for the chosen type, e.g. INT gives 16 and LREAL gives 64. BIT gives
        /// 8, the same as the reserved row. A type not listed here leaves the bit length unchanged.
        /// </summary>
        private void UpdateBitLengthByCurrentSelectedDataType()
        {
            if (comboBoxDatatype.Text == "BIT")
            {
                spinEditBitLength.Text = "8";
                return;
            }

            if (comboBoxDatatype.Text == "BOOL")
            {
                spinEditBitLength.Text = "1";
                return;
            }

            if (comboBoxDatatype.Text == "BYTE")
            {
                spinEditBitLength.Text = "8";
                return;
            }

            if (comboBoxDatatype.Text == "INT")
            {
                spinEditBitLength.Text = "16";
                return;
            }

            if (comboBoxDatatype.Text == "UINT")
            {
                spinEditBitLength.Text = "16";
                return;
            }

            if (comboBoxDatatype.Text == "USINT")
            {
                spinEditBitLength.Text = "8";
                return;
            }

            if (comboBoxDatatype.Text == "SINT")
            {
                spinEditBitLength.Text = "8";
                return;
            }

            if (comboBoxDatatype.Text == "DINT")
            {
                spinEditBitLength.Text = "32";
                return;
            }

            if (comboBoxDatatype.Text == "UDINT")
            {
                spinEditBitLength.Text = "32";
                return;
            }

            if (comboBoxDatatype.Text == "LINT")
            {
                spinEditBitLength.Text = "64";
                return;
            }

            if (comboBoxDatatype.Text == "ULINT")
            {
                spinEditBitLength.Text = "64";
                return;
            }

            if (comboBoxDatatype.Text == "LWORD")
            {
                spinEditBitLength.Text = "64";
                return;
            }

            if (comboBoxDatatype.Text == "REAL")
            {
                spinEditBitLength.Text = "32";
                return;
            }

            if (comboBoxDatatype.Text == "LREAL")
            {
                spinEditBitLength.Text = "64";
                return;
            }
        }

        /// <summary>
        /// Runs on every close other than Cancel, including OK. Setting e.Cancel keeps the dialog
        /// open so the user can correct the input, and NewEntry is only set once every check has
        /// passed.
        /// </summary>
        private void Form_AddPdoEntry_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tbName.Text))
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.BOP_NameShouldNotBeEmpty, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                return;
            }

            var inputIndex = tbIndex.InputNumber;
            // An index must fit in 16 bits, 0 to 0xFFFF. A larger hex input is rejected here
            // rather than cut short.
            if (inputIndex > 0xFFFF)
            {
                MyRestrictMessageBox.ShowDialog(string.Format(SolsaVel.Language.Message.XxxIsOutOfRange_Format, lbIndex.Text, 0, 0xffff), SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                return;
            }

            var index = inputIndex;

            var inputSubIndex = tbSubIndex.InputNumber;
            // A sub-index must fit in 8 bits, 0 to 0xFF. Only after this check is the cast to uint
            // below free of loss.
            if (inputSubIndex > 0xFF)
            {
                MyRestrictMessageBox.ShowDialog(string.Format(SolsaVel.Language.Message.XxxIsOutOfRange_Format, lbSubIndex.Text, 0, 0xff), SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                return;
            }

            var subIndex = (uint)inputSubIndex;

            int bitLength = 0;
            // The text of the spin edit is parsed because it is written as text elsewhere in this
            // form. Its maximum value is 64.
            if (!int.TryParse(spinEditBitLength.Text, out bitLength))
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.ECAT_InvalidBitLength, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                return;
            }
            var datatype = comboBoxDatatype.Text;
            NewEntry = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, tbName.Text, tbComment.Text, isFixed: false,
                index, subIndex, bitLength, datatype);
        }

        /// <summary>
        /// An object is listed if it can be mapped both ways or in this PDO's direction. Objects
        /// with any other mapping value are hidden.
        /// </summary>
        private bool CanObjectItemShownOnList(SolsaVel.DescriptionFile.Manager.ObjectBase objectItem)
        {
            if (objectItem.PdoMapping == PdoMappingType.TxOrRxPdo)
            {
                return true;
            }

            if (_mappingType == PdoMappingType.TxPdo && objectItem.PdoMapping == PdoMappingType.TxPdo)
            {
                return true;
            }

            return _mappingType == PdoMappingType.RxPdo && objectItem.PdoMapping == PdoMappingType.RxPdo;
        }

        /// <summary>
        /// Colours the focused node with the skin's selection colour.
        /// </summary>
        private void TreeListCoEObjDic_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        private void TbIndex_Subindex_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateOkButtonState();
            UpdateSpinEditBitLengthState();
            UpdateComboBoxDatatypeState();
        }

        private void CheckEditShowAllObjects_CheckedChanged(object sender, EventArgs e)
        {
            CreateTreeListCoEObjDic();
        }

        private TreeListNode CurrObjFocusTreeListNode;
        private readonly PdoMappingType _mappingType;
        private readonly NodeInfo_ECAT_DeviceBase _nodeInfo;
        private readonly uint? _slotIndex;
        private readonly BindingList<Form_AddPdoEntry_ViewModel> _odVms;
        private readonly List<PdoEntryInfo> _existingPdoEntry;
    }
}
