// Adapted from 009 (./EditAreaPage/EditValue/UserControlArrayType.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using ValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue
{
    internal sealed partial class UserControlArrayType : DevExpress.XtraEditors.XtraUserControl
    {
        #region Private member

        private bool _isHexFormat = false;
        private ViewController _view;

        #endregion Private member

        #region Public method

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlArrayType"/> class.
        /// </summary>
        public UserControlArrayType(List<string> originalValue, ObjectBase objectInfo, bool useHexData)
        {
            this.InitializeComponent();

            treeList.OptionsView.ShowIndicator = true;
            // The indicator column holds the row number, and its width is scaled for the current
            // DPI.
            treeList.IndicatorWidth = DPI.LogicalToDeviceUnits(40);

            treeList.OptionsBehavior.ShowToolTips = true;
            this.UpdateUI(originalValue, objectInfo, useHexData);
        }

        /// <summary>
        /// Get final value
        /// </summary>
        /// <param name="getHexData">Return hex data or decimal value</param>
        /// <returns>Data</returns>
        public string GetFinalValue(bool getHexData)
        {
            return _view.GetFinalValue(getHexData);
        }

        /// <summary>
        /// ConvertInputAndSetInputMask
        /// </summary>
        /// <param name="isHexFormat">IsHexFormat</param>
        public void ConvertInputAndSetInputMask(bool isHexFormat)
        {
            // BeginUpdate/EndUpdate batch the redraw while every row is rewritten.
            this.treeList.BeginUpdate();

            this._isHexFormat = isHexFormat;
            // The local flag is set before the rows are converted so the next cell editor picks up
            // the matching mask.
            this._view.ConvertInputAndSetInputMask(isHexFormat);

            // The rows are changed in place, so the data source is refreshed explicitly to show
            // the new text.
            this.treeList.RefreshDataSource();
            this.treeList.EndUpdate();
        }

        /// <summary>
        /// UpdateUI Controls.
        /// </summary>
        /// <param name="originalValue">Original value.</param>
        /// <param name="objectInfo">Object info.</param>
        /// <param name="useHexData">UseHexData.</param>
        public void UpdateUI(List<string> originalValue, ObjectBase objectInfo, bool useHexData)
        {
            this.treeList.BeginUpdate();

            // A fresh controller and row list replace the previous ones. Edits held in the old
            // list are discarded.
            _view = new ViewController(originalValue, objectInfo, useHexData);
            this.treeList.DataSource = _view.ViewModelList;

            this.treeList.EndUpdate();
        }

        #endregion Public method

        #region Private method

        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Only the tree list gets per-row tooltips. Hover over other areas keeps the default
            // info.
            if (e.SelectedControl.Name == "treeList")
            {
                var hi = this.treeList.CalcHitInfo(e.ControlMousePosition);

                var rowItem = this.treeList.GetDataRecordByNode(hi.Node) as VM_ArrayType;

                // Hovering over a header or empty space yields no row, so no tooltip is shown.
                if (rowItem == null)
                {
                    return;
                }

                ToolTipControlInfo toolTip = new ToolTipControlInfo(hi.Node, rowItem.GetToolTip, ToolTipIconType.Hand);
                e.Info = toolTip;
            }
        }

        /// <summary>
        /// 客製化節點前的縮排區格線顯示，並設定格線文字置中顯示
        /// </summary>
        /// <param name="sender">Object type parameter sender.</param>
        /// <param name="e">TreeList Custom Draw Node Indicator事件.</param>
        private void TreeList_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e)
        {
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            e.Appearance.TextOptions.VAlignment = VertAlignment.Center;

            // Row numbers are 1-based and follow the visible order, not the element Index.
            e.Info.DisplayText = (treeList.GetVisibleIndexByNode(e.Node) + 1).ToString();
        }

        /// <summary>
        /// 設定欄位編輯模式為編輯用的文字輸入
        /// </summary>
        /// <param name="sender">Object type parameter sender.</param>
        /// <param name="e">TreeList Custom Node Cell Edit事件.</param>
        private void TreeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var rowItem = this.treeList.GetDataRecordByNode(e.Node) as VM_ArrayType;

            if (rowItem == null)
            {
                return;
            }

            // A new editor is built on every request so its mask always reflects the current
            // format.
            DevExpress.XtraEditors.Repository.RepositoryItemTextEdit item = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            item.ReadOnly = false;
            item.AllowFocused = true;
            item.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;

            if (_isHexFormat)
            {
                // Hex entry must start with "0x" followed by 1 to 4 hex digits. IgnoreMaskBlank is
                // false, so an incomplete value is not accepted.
                item.Mask.EditMask = @"0x[A-Fa-f0-9]{1,4}";
                item.Mask.IgnoreMaskBlank = false;
            }
            else
            {
                // Decimal entry allows up to 5 digits and may be left blank. A blank value becomes
                // the default in GetFinalValue.
                item.Mask.EditMask = @"[0-9]{0,5}";
                item.Mask.IgnoreMaskBlank = true;
            }

            e.RepositoryItem = item;
        }

        #endregion Private method

        #region View Controller

        /// <summary>
        /// View Controller.
        /// </summary>
        public class ViewController
        {
            /// <summary>
            /// One ReferenceBool instance is shared by this controller and every row, so a single
            /// assignment switches the format for all rows at once.
            /// </summary>
            private ReferenceBool _isHexFormat;
            private ObjectBase _objectInfo;

            /// <summary>
            /// Initializes a new instance of the <see cref="ViewController"/> class.
            /// </summary>
            /// <param name="originalValue">OriginalValue.</param>
            /// <param name="objectInfo">ObjectBase.</param>
            /// <param name="useHexData">UseHexData.</param>
            public ViewController(List<string> originalValue, ObjectBase objectInfo, bool useHexData)
            {
                // The same instance is passed to each VM_ArrayType below; replacing it later would
                // leave existing rows reading the old flag.
                _isHexFormat = new ReferenceBool();
                _isHexFormat.Value = useHexData;
                _objectInfo = objectInfo;

                ViewModelList = new BindingList<VM_ArrayType>();

                foreach (var element in objectInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                {
                    VM_ArrayType rowItem = new VM_ArrayType(objectInfo, element.Key, _isHexFormat);
                    ViewModelList.Add(rowItem);
                }

                if (originalValue != null)
                {
                    // originalValue is matched by position against ArrayIndexInfo sorted by key,
                    // not by the key itself. It must hold at least as many entries as there are
                    // array indices, or the indexer throws.
                    foreach (var element in _objectInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select((val, idx) => (val.Value, idx)))
                    {
                        var tmp = element.Value;
                        var idx = element.idx;

                        if (string.IsNullOrWhiteSpace(originalValue[idx]))
                        {
                            // A blank element is shown as "0" rather than left empty.
                            ViewModelList[idx].Value = "0";
                        }
                        else if (useHexData)
                        {
                            // Incoming hex digits arrive without a prefix, so "0x" is added before
                            // converting to a decimal string within the element's
                            // MinValue/MaxValue. For example, "1F" becomes "0x1F", which converts
                            // to "31".
                            var convertHexResult = EsiReader.GetValueByEsiRowData(_objectInfo.Info.ArrayBaseType, "0x" + originalValue[idx], tmp.MinValue, tmp.MaxValue, ValueType.Decimal);

                            if (convertHexResult.Result)
                            {
                                ViewModelList[idx].Value = convertHexResult.ReturnValue;
                            }
                            else
                            {
                                /* 這邊預料是如果有發生轉換為 Hex 失敗，則設定為 0 */
                                ViewModelList[idx].Value = "0";
                            }
                        }
                        else
                        {
                            ViewModelList[idx].Value = originalValue[idx];
                        }
                    }
                }
            }

            /// <summary>
            /// Gets viewModelList.
            /// </summary>
            public BindingList<VM_ArrayType> ViewModelList { get; }

            /// <summary>
            /// Get final value
            /// </summary>
            /// <param name="getHexData">If it returns hexadecimal data or decimal value</param>
            /// <returns>Data</returns>
            public string GetFinalValue(bool getHexData)
            {
                var result = string.Empty;

                foreach (var element in this.ViewModelList)
                {
                    string value = string.Empty;

                    // An empty element falls back to the element default, which is never blank
                    // ("0" at worst).
                    if (string.IsNullOrWhiteSpace(element.Value))
                    {
                        value = element.GetDefaultValue;
                    }
                    else if (getHexData)
                    {
                        // A failed conversion falls back to the default rather than aborting the
                        // whole string.
                        var getHexValResult = EsiReader.GetEniValueByBaseDataType(_objectInfo.Info.ArrayBaseType, element.Value);

                        if (getHexValResult.Result)
                        {
                            value = getHexValResult.ReturnValue;
                        }
                        else
                        {
                            value = element.GetDefaultValue;
                        }

                        // Hex output is padded on the left to an even number of digits so each
                        // element is a whole number of bytes. For example, "ABC" becomes "0ABC".
                        if (value.Length % 2 != 0)
                        {
                            value = "0" + value;
                        }
                    }
                    else
                    {
                        value = _isHexFormat.Value && _objectInfo.GetArrayDisplayValue(element.Index, element.Value, ValueType.Decimal) is var decValue && decValue.Result ? decValue.ReturnValue : element.Value.ToString();
                    }

                    // Elements are joined in list order with single spaces, and the trailing space
                    // is trimmed below. For example, three rows 1, 2, 3 give "1 2 3".
                    result += $"{value} ";
                }

                return result.TrimEnd(' ');
            }

            /// <summary>
            /// ConvertInputAndSetInputMask.
            /// </summary>
            /// <param name="isHexFormat">IsHexFormat.</param>
            public void ConvertInputAndSetInputMask(bool isHexFormat)
            {
                _isHexFormat.Value = isHexFormat;
                var tmp = string.Empty;

                // The position in the list is needed to get the row, and the element Index is
                // needed for the range lookup. The two can differ, because Index is a dictionary
                // key.
                foreach (var element in this.ViewModelList.Select((value, idx) => (value.Index, idx)))
                {
                    var index = element.Index;
                    var count = element.idx;

                    var dataItem = this.ViewModelList[count];

                    // Zero and blank skip conversion and get the fixed zero text for the target
                    // format.
                    if (dataItem.Value == "0" || string.IsNullOrWhiteSpace(dataItem.Value))
                    {
                        if (isHexFormat)
                        {
                            tmp = "0x00";
                        }
                        else
                        {
                            tmp = "0";
                        }
                    }
                    else if (isHexFormat)
                    {
                        var result = _objectInfo.GetArrayDisplayValue(index, dataItem.Value, ValueType.Hex);
                        if (result.Result)
                        {
                            // Leading zeros are stripped and then re-padded to an even length. For
                            // example, "00FF" becomes "FF", and "0100" becomes "100" and then
                            // "0100", giving "0x0100".
                            var data = result.ReturnValue.TrimStart('0');
                            if (data.Length % 2 != 0)
                            {
                                data = 0.ToString() + data;
                            }

                            tmp = "0x" + data;
                        }
                        else
                        {
                            // A conversion failure resets the element to zero instead of keeping
                            // text in the wrong format.
                            tmp = "0x00";
                        }
                    }
                    else
                    {
                        var result = _objectInfo.GetArrayDisplayValue(index, dataItem.Value, ValueType.Decimal);
                        if (result.Result)
                        {
                            tmp = result.ReturnValue;
                        }
                        else
                        {
                            tmp = "0";
                        }
                    }

                    // The assignment goes through the Value setter, so the converted text is
                    // validated again.
                    dataItem.Value = tmp;
                }
            }

            private bool TryParseHex(string input, out decimal output)
            {
                // 檢查輸入字串是否包含 '0x'，如果不包含，則不是有效的 16 進位字串。
                if (!input.StartsWith("0x"))
                {
                    output = 0;
                    return false;
                }

                // 將 '0x' 從輸入字串中移除，並且檢查剩餘的字串是否為有效的 16 進位數值。
                return decimal.TryParse(input.Substring(2), NumberStyles.HexNumber, null, out output);
            }
        }

        /// <summary>
        /// VM Base.
        /// </summary>
        public class VM_ArrayType
        {
            private ReferenceBool _isHexFormat;
            private ObjectBase _objectInfo;
            private string _value = string.Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="VM_ArrayType"/> class.
            /// </summary>
            /// <param name="objectInfo">ObjectInfo.</param>
            /// <param name="index">Index.</param>
            /// <param name="isHexFormat">IsHexFormat.</param>
            public VM_ArrayType(ObjectBase objectInfo, uint index, ReferenceBool isHexFormat)
            {
                _objectInfo = objectInfo;
                _isHexFormat = isHexFormat;

                this.Index = index;
            }

            /// <summary>
            /// Gets index.
            /// </summary>
            [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
            public uint Index { get; }

            /// <summary>
            /// Gets or sets value
            /// </summary>
            public string Value
            {
                get
                {
                    return _value;
                }

                set
                {
                    // Every assignment, including the ones made by this control itself, is checked
                    // against the element range as decimal. A rejected value shows an error dialog
                    // and leaves the previous _value unchanged.
                    var checkInputValue = _objectInfo.GetArrayDisplayValue(this.Index, value, ValueType.Decimal);
                    if (checkInputValue.Result)
                    {
                        _value = value;
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialog(checkInputValue.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }

            /// <summary>
            /// Gets getToolTip.
            /// </summary>
            [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
            public string GetToolTip
            {
                get
                {
                    // A tooltip is only given when the element Index is present in ArrayIndexInfo;
                    // otherwise it is empty.
                    if (_objectInfo.Info.ArrayIndexInfo.ContainsKey(this.Index))
                    {
                        var tmp = _objectInfo.Info.ArrayIndexInfo[this.Index];
                        return UserInterface.Min + ":" + tmp.MinValue + " -  " + UserInterface.Max + ":" + tmp.MaxValue;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            /// <summary>
            /// Gets getDefaultValue.
            /// </summary>
            [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
            public string GetDefaultValue
            {
                get
                {
                    if (_objectInfo.Info.ArrayIndexInfo.ContainsKey(this.Index))
                    {
                        // The default is requested in decimal form, and a missing or blank default
                        // is reported as "0".
                        var defaultValue = _objectInfo.GetArrayDefaultValue(this.Index, ValueType.Decimal);
                        if (string.IsNullOrWhiteSpace(defaultValue))
                        {
                            return "0";
                        }
                        else
                        {
                            return defaultValue;
                        }
                    }
                    else
                    {
                        return "0";
                    }
                }
            }
        }

        #endregion View Controller
    }
}
