/*
 * Picks the in-place cell editor for each data-exchange grid cell from the row's state and the
 * control's UiState. The grid raises this for every cell it edits or draws. The column field name
 * chooses the editor; the row's RowType, RemoteRowType, Tag and IsSupportTag flags then narrow the
 * choice. Several editors run a validation callback tied to the row they were built for. The final
 * step locks every editor unless the view is in Edit state, so the same switch serves online,
 * offline and edit modes.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// DataExchange TableView
    /// </summary>
    internal sealed partial class UserControl_DataExchangeTable : XtraUserControl, ISkinChangeable
    {
        /// <summary>
        /// Builds a fresh repository item for most editable cells on each call, so the editor
        /// always matches the row's current flags instead of a cached column editor.
        /// </summary>
        private void DataExchangeGridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            var currentRow = DataExchangeGridView.GetRow(e.RowHandle) as VM_DataExchangeTable;
            // Rows that are not VM_DataExchangeTable leave the grid's default editor untouched.
            if (currentRow == default) { return; }

            string colName = e.Column.FieldName;
            switch (colName)
            {
                #region ReadOnly
                case nameof(currentRow.Number):
                    e.RepositoryItem = _repositoryItemTextReadOnly;
                    break;
                // The OnlineState and Message columns only show in Online state, where they are
                // pinned to visible positions 1 and 2. In any other state they are hidden.
                case nameof(currentRow.OnlineState):
                    e.RepositoryItem = _repositoryItemImage;
                    if (UiState == UiState.Online)
                    {
                        e.Column.VisibleIndex = 1;
                        e.Column.Visible = true;
                    }
                    else
                    {
                        e.Column.Visible = false;
                    }
                    break;
                case nameof(currentRow.Message):
                    e.RepositoryItem = _repositoryItemTextReadOnly;
                    if (UiState == UiState.Online)
                    {
                        e.Column.VisibleIndex = 2;
                        e.Column.Visible = true;
                    }
                    else
                    {
                        e.Column.Visible = false;
                    }

                    break;
                #endregion
                // Any change to Enable triggers Validate at once through EditValueChanged, so the
                // check state is committed without waiting for focus to leave the cell.
                case nameof(currentRow.Enable):
                    var check = new RepositoryItemCheckEdit();
                    check.EditValueChanged += EditValueChanged;
                    e.RepositoryItem = check;
                    break;
                case nameof(currentRow.Tag):
                    // Tag-capable rows get a checkbox that is locked while online. Other rows get
                    // a read-only text editor whose display text is blanked, so the cell appears
                    // empty.
                    if (currentRow.IsSupportTag)
                    {
                        var checkTag = new RepositoryItemCheckEdit();
                        if (UiState == UiState.Online)
                        {
                            checkTag.ReadOnly = true;
                            checkTag.AllowFocused = false;
                        }
                        else
                        {
                            checkTag.ReadOnly = false;
                            checkTag.AllowFocused = true;
                        }
                        checkTag.EditValueChanged += EditValueChanged;
                        e.RepositoryItem = checkTag;
                    }
                    else
                    {
                        var checkTag = new RepositoryItemTextEdit
                        {
                            AllowFocused = false,
                            ReadOnly = true
                        };
                        checkTag.CustomDisplayText += TextEdit_CustomDisplayText;
                        e.RepositoryItem = checkTag;
                    }
                    break;
                case nameof(currentRow.AdapterName):
                    e.RepositoryItem = _repositoryItemTextReadOnly;
                    break;
                case nameof(currentRow.AdapterIpAddress):
                    // The drop-down only accepts picks from its list, because typing is disabled.
                    var ip = new RepositoryItemComboBox
                    {
                        ShowDropDown = ShowDropDown.SingleClick,
                        TextEditStyle = TextEditStyles.DisableTextEditor
                    };
                    var adapterList = currentRow.GetIpAddressComBox();
                    foreach (var item in adapterList)
                    {
                        if (item.PortBasicInfo.IpAddress.Equals(currentRow.AdapterIpAddress) == true)
                            continue;
                        var value = item.PortBasicInfo.IpAddress + " " + item.Description;
                        ip.Items.Add(value);
                    }
                    ip.EditValueChanged += IpAddressComboBox_EditValueChanged;
                    e.RepositoryItem = ip;
                    break;
                case nameof(currentRow.LocalAddress):
                    // Local rows in tag mode choose from the tag identifiers. If the underlying
                    // row is not a tag row, the break leaves the grid-supplied editor in place.
                    if (currentRow.RowType == DataExchangeInfoRowTypeOptions.Local)
                    {
                        if (currentRow.Tag == true)
                        {
                            if (currentRow.DataExchangeInfoRow is not IDataExchangeInfoRow_TAG tag) { break; }
                            var combobox = new RepositoryItemComboBox
                            {
                                ShowDropDown = ShowDropDown.SingleClick,
                                ReadOnly = false,
                                TextEditStyle = TextEditStyles.DisableTextEditor
                            };
                            combobox.Items.AddRange(tag.TagList.Select(x => x.Identifiers).ToList());
                            combobox.EditValueChanged += ComboBox_EditValueChanged;
                            e.RepositoryItem = combobox;
                        }
                        else
                        {
                            // Unmapped remote rows have no local address to edit, so the cell
                            // stays read-only.
                            if (currentRow.RemoteRowType == DataExchangeRemoteRowType.Unmapped)
                            {
                                e.RepositoryItem = _repositoryItemTextReadOnly;
                                break;
                            }
                            var textEdit = new RepositoryItemTextEdit();
                            // The lambda captures currentRow, so the check always runs against the
                            // row this editor was built for. It does not follow the row that is
                            // focused later.
                            textEdit.Validating += (mySender, eArgs) =>
                            {
                                Validating(mySender, eArgs, a => currentRow.CheckLocalAddress(a));
                            };
                            e.RepositoryItem = textEdit;
                        }
                    }
                    else
                    {
                        // On remote rows the local address is read-only in tag mode or when
                        // unmapped. Otherwise it is edited as free text checked by
                        // CheckLocalAddress.
                        if (currentRow.Tag == true)
                        {
                            e.RepositoryItem = _repositoryItemTextReadOnly;
                            break;
                        }
                        else if (currentRow.RemoteRowType == DataExchangeRemoteRowType.Unmapped)
                        {
                            e.RepositoryItem = _repositoryItemTextReadOnly;
                            break;
                        }
                        var textEdit = new RepositoryItemTextEdit();
                        textEdit.Validating += (mySender, eArgs) =>
                        {
                            Validating(mySender, eArgs, a => currentRow.CheckLocalAddress(a));
                        };
                        e.RepositoryItem = textEdit;
                    }
                    break;
                case nameof(currentRow.RemoteAddress):
                    // Blank, NoBfield, OutOfRange and Unmapped remote rows get a read-only editor.
                    // Bit rows are editable only when the row is not Remote. Notify rows are
                    // always editable. Any other type keeps the grid's editor.
                    switch (currentRow.RemoteRowType)
                    {
                        case DataExchangeRemoteRowType.Blank:
                        case DataExchangeRemoteRowType.NoBfield:
                        case DataExchangeRemoteRowType.OutOfRange:
                        case DataExchangeRemoteRowType.Unmapped:
                            e.RepositoryItem = _repositoryItemTextReadOnly;
                            break;
                        case DataExchangeRemoteRowType.Bit:
                            if (currentRow.RowType == DataExchangeInfoRowTypeOptions.Remote)
                            {
                                e.RepositoryItem = _repositoryItemTextReadOnly;
                                break;
                            }
                            var nameEdit = new RepositoryItemTextEdit();
                            nameEdit.Validating += (mySender, eArgs) =>
                            {
                                Validating(mySender, eArgs, a => currentRow.CheckRemoteAddress(a));
                            };
                            e.RepositoryItem = nameEdit;
                            break;
                        case DataExchangeRemoteRowType.Notify:
                            var editName = new RepositoryItemTextEdit();
                            editName.Validating += (mySender, eArgs) =>
                            {
                                Validating(mySender, eArgs, a => currentRow.CheckRemoteAddress(a));
                            };
                            e.RepositoryItem = editName;
                            break;
                        default:
                            break;
                    }
                    break;
                case nameof(currentRow.Quantity):
                    if (currentRow.QuantityReadOnly)
                        e.RepositoryItem = _repositoryItemTextReadOnly;
                    else
                    {
                        RepositoryItemSpinEdit repositoryItemSpinEdit = new RepositoryItemSpinEdit();
                        // The RegEx mask \d{0,9} limits input to at most nine digits with no sign
                        // or decimal point. This keeps the typed value within a non-negative
                        // whole-number range.
                        repositoryItemSpinEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                        repositoryItemSpinEdit.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        repositoryItemSpinEdit.IsFloatValue = false;
                        repositoryItemSpinEdit.Mask.EditMask = @"\d{0,9}";
                        repositoryItemSpinEdit.Mask.ShowPlaceHolders = false;
                        repositoryItemSpinEdit.AllowFocused = true;
                        repositoryItemSpinEdit.ReadOnly = false;
                        repositoryItemSpinEdit.Validating += (mySender, eArgs) =>
                        {
                            if (!(mySender is SpinEdit editor))
                                return;
                            // Skips validation when the user did not change the value, so merely
                            // leaving the cell never reports an error.
                            if (editor.IsModified == false)
                                return;

                            // Text that does not parse as a decimal is rolled back to the previous
                            // value without raising an error.
                            if (!decimal.TryParse(editor.EditValue.ToString(), out var modifyValue))
                            {
                                editor.EditValue = editor.OldEditValue;
                                return;
                            }
                            // A failed range check cancels validation, which keeps focus in the
                            // cell, and clamps the value to the nearer bound. For example, with
                            // QuantityMax 100, entering 150 sets the editor to 100. If
                            // CheckQuantity fails while the value is inside Min..Max, it is left
                            // as entered.
                            if (!currentRow.CheckQuantity(modifyValue))
                            {
                                eArgs.Cancel = true;

                                if (currentRow.QuantityMax < modifyValue) { editor.EditValue = currentRow.QuantityMax; }
                                else if (currentRow.QuantityMin > modifyValue) { editor.EditValue = currentRow.QuantityMin; }

                                // Sets a 1×1 bitmap as the error icon, aligned middle-right, so
                                // the editor is flagged without showing a visible icon.
                                editor.ErrorIcon = new Bitmap(1, 1);
                                editor.ErrorImageOptions.Alignment = ErrorIconAlignment.MiddleRight;
                            }
                        };
                        e.RepositoryItem = repositoryItemSpinEdit;
                    }
                    break;
                default:
                    break;
            }

            // Outside Edit state every editor, including the shared read-only items, is made
            // read-only and unfocusable, whatever the switch picked.
            if (UiState != UiState.Edit)
            {
                e.RepositoryItem.AllowFocused = false;
                e.RepositoryItem.ReadOnly = true;
            }
        }

    }
}
