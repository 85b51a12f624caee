/*
 * Shows and edits the cable and board purchase counts for one switch kind, transistor or relay,
 * inside the purchasing list. UpdateFocus stores the fitting type and view model, then Initial
 * binds the quantity editor to the matching PartList count, fills the item labels and count
 * editors from the PurchaseList items, and subscribes to PartList changes.
 * PartList_PropertyChanged reloads the counts and enables or disables the fields whenever the
 * matching switch count changes. The cable and board edit handlers find the edited field's
 * position, write the parsed value into the switch's count dictionary, run its check and show or
 * clear the shared error label.
 */
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile;
using DevExpress.Utils.Menu;
using SolsaVel.Define;
using SolsaVel.Language;
using System;
using System.ComponentModel;
using SolsaVel.Define.Enum;
using System.Windows.Forms;
//209 using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars;
using SolsaVel.Common.Logger;

namespace HWCONFIG.View.ToolBar.PurchasingList
{
    //開關類別（電晶體、繼電器）
    /// <summary>
    /// 物件清單_開關類別（電晶體、繼電器）
    /// </summary>
    internal partial class UserControl_Switch : UserControl
    {
        #region - Field -

        /// <summary>
        /// Set by UpdateFocus; every handler uses it to choose between the Transistor and Relay
        /// members of PartList and PurchaseList.
        /// </summary>
        private FittingType _fittingType;
        private Form_PurchasingList.VM_PurchasingList _vm;
        /// <summary>
        /// Position i in these arrays pairs with PurchaseItemList[i] of the matching cable or board
        /// list, so those lists can have at most four cable and two board items.
        /// </summary>
        private TextEdit[] _textEditsCable;
        private TextEdit[] _textEditsBoard;
        private LabelControl[] _labelsCable;
        private LabelControl[] _labelsBoard;

        #endregion - Field -

        #region - Constructors -

        /// <summary>
        /// 電晶體和繼電器自訂義控制項
        /// </summary>
        public UserControl_Switch()
        {
            InitializeComponent();
            // The order set here is the order Array.IndexOf relies on in the edit handlers to map
            // an editor back to its purchase item.
            _textEditsCable = new TextEdit[]
            {
                textEditCable1,
                textEditCable2,
                textEditCable3,
                textEditCable4
            };

            _textEditsBoard = new TextEdit[]
            {
                textEditBoard1,
                textEditBoard2
            };

            _labelsCable = new LabelControl[]
            {
                labelCable1,
                labelCable2,
                labelCable3,
                labelCable4
            };

            _labelsBoard = new LabelControl[]
            {
                labelBoard1,
                labelBoard2
            };
        }

        #endregion - Constructors -

        #region - Public method -

        /// <summary>
        /// 更新UI焦點
        /// </summary>
        /// <param name="fittingType">combo box目前配件類型</param>
        /// <param name="vm">物料清單ViewModel</param>
        public void UpdateFocus(FittingType fittingType, Form_PurchasingList.VM_PurchasingList vm)
        {
            // Both fields are stored before Initial because setting EditValue inside Initial
            // already fires the edit handlers, which read them.
            _fittingType = fittingType;
            _vm = vm;
            Initial();
        }

        #endregion - Public method -

        #region - Private method -

        /// <summary>
        /// 依當前進入頁面，初始化UI
        /// </summary>
        private void Initial()
        {
            Form_PurchasingList.Switch switchDev = null;
            IPurchase purchase = null;

            // Clearing first lets UpdateFocus be called again, since WinForms rejects a second
            // binding to the same EditValue property.
            textEdit1.DataBindings.Clear();
            // The quantity editor is editable only when the part list supports both transistor and
            // relay switches.
            textEdit1.ReadOnly = !_vm.PartList.IsSupportSwitch(FittingType.Transistor) || !_vm.PartList.IsSupportSwitch(FittingType.Relay);
            FittingType fittingType = _fittingType;

            switch (fittingType)
            {
                case FittingType.Transistor:
                    groupControl1.Text = UserInterface.Transistor;
                    labelControl1.Text = UserInterface.Transistor + " " + UserInterface.Quantity;
                    // OnPropertyChanged pushes every keystroke into PartList.TransistorCount,
                    // which raises PropertyChanged and reaches PartList_PropertyChanged.
                    textEdit1.DataBindings.Add("EditValue", _vm.PartList, "TransistorCount", false, DataSourceUpdateMode.OnPropertyChanged);

                    switchDev = _vm.PartList.Transistor;
                    purchase = _vm.PurchaseList.Transistor;
                    break;

                case FittingType.Relay:
                    groupControl1.Text = UserInterface.Relay;
                    labelControl1.Text = UserInterface.Relay + " " + UserInterface.Quantity;

                    textEdit1.DataBindings.Add("EditValue", _vm.PartList, "RelayCount", false, DataSourceUpdateMode.OnPropertyChanged);

                    switchDev = _vm.PartList.Relay;
                    purchase = _vm.PurchaseList.Relay;
                    break;
            }

            // TotalCable and Totalboard are format strings whose placeholder takes the switch's
            // total count.
            labelControl2.Text = string.Format(UserInterface.TotalCable, switchDev.TotalCableCount);
            labelControl3.Text = string.Format(UserInterface.Totalboard, switchDev.TotalBoardCount);
            // Shows one label and editor per cable item; the caption is Name alone, or "Name
            // (DescrName)" when DescrName has text.
            for (int i = 0; i < purchase.Cable.PurchaseItemList.Count; i++)
            {
                _labelsCable[i].Visible = true;
                _textEditsCable[i].Visible = true;

                if (string.IsNullOrWhiteSpace(purchase.Cable.PurchaseItemList[i].DescrName))
                {
                    _labelsCable[i].Text = purchase.Cable.PurchaseItemList[i].Name;
                }
                else
                {
                    _labelsCable[i].Text = $"{purchase.Cable.PurchaseItemList[i].Name} ({purchase.Cable.PurchaseItemList[i].DescrName})";
                }

                // Counts are looked up by the item's Id, not its position; setting EditValue fires
                // TextEditCable_EditValueChanged, which writes the same value back and runs the
                // check.
                _textEditsCable[i].EditValue = switchDev.CableCountList[purchase.Cable.PurchaseItemList[i].Id].ToString();
            }

            for (int i = 0; i < purchase.Board.PurchaseItemList.Count; i++)
            {
                _labelsBoard[i].Visible = true;
                _textEditsBoard[i].Visible = true;

                if (string.IsNullOrWhiteSpace(purchase.Board.PurchaseItemList[i].DescrName))
                {
                    _labelsBoard[i].Text = purchase.Board.PurchaseItemList[i].Name;
                }
                else
                {
                    _labelsBoard[i].Text = $"{purchase.Board.PurchaseItemList[i].Name} ({purchase.Board.PurchaseItemList[i].DescrName})";
                }

                _textEditsBoard[i].EditValue = switchDev.BoardCountList[purchase.Board.PurchaseItemList[i].Id].ToString();
            }

            // From here on, count changes made through the bound quantity editor refresh this
            // control.
            _vm.PartList.PropertyChanged += PartList_PropertyChanged;
            // Both names are raised by hand so the current count is applied at once; only the one
            // matching _fittingType has any effect.
            PartList_PropertyChanged(null, new PropertyChangedEventArgs("TransistorCount"));
            PartList_PropertyChanged(null, new PropertyChangedEventArgs("RelayCount"));
        }


        /// <summary>
        /// 當物料清單屬性值有異動時，觸發此屬性函式
        /// </summary>
        private void PartList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //啟用控制項
            void EnableControl(bool isEnable, System.Windows.Forms.Control[] controls)
            {
                // Sets Enabled on each control in the given array.
                foreach (var item in controls)
                {
                    item.Enabled = isEnable;
                }
            }
            //  更新值
            void UpdateValue(Form_PurchasingList.Switch switchDev, IPurchase purchase, uint switchCount)
            {
                // Copies every per-item count back into its editor, refreshes both totals, then
                // enables the fields only for a nonzero switch count; for example, TransistorCount
                // 0 disables all cable and board editors and labels.
                for (int i = 0; i < purchase.Cable.PurchaseItemList.Count; i++)
                {
                    _textEditsCable[i].EditValue = switchDev.CableCountList[purchase.Cable.PurchaseItemList[i].Id].ToString();
                }
                for (int i = 0; i < purchase.Board.PurchaseItemList.Count; i++)
                {
                    _textEditsBoard[i].EditValue = switchDev.BoardCountList[purchase.Board.PurchaseItemList[i].Id].ToString();
                }


                labelControl2.Text = string.Format(UserInterface.TotalCable, switchDev.TotalCableCount);
                labelControl3.Text = string.Format(UserInterface.Totalboard, switchDev.TotalBoardCount);
                if (switchCount == 0)
                {
                    EnableControl(false, _textEditsCable);
                    EnableControl(false, _textEditsBoard);
                    EnableControl(false, _labelsCable);
                    EnableControl(false, _labelsBoard);
                }
                else
                {
                    EnableControl(true, _textEditsCable);
                    EnableControl(true, _textEditsBoard);
                    EnableControl(true, _labelsCable);
                    EnableControl(true, _labelsBoard);
                }
                // Redraws the quantity editor after the other fields have changed.
                textEdit1.Refresh();
            }
            // nameof yields "TransistorCount", the same name used in the data binding and in
            // Initial.
            if (e.PropertyName == nameof(_vm.PartList.TransistorCount) && _fittingType == FittingType.Transistor)
            {
                UpdateValue(_vm.PartList.Transistor, _vm.PurchaseList.Transistor, _vm.PartList.TransistorCount);
            }
            else if (e.PropertyName == nameof(_vm.PartList.RelayCount) && _fittingType == FittingType.Relay)
            {
                UpdateValue(_vm.PartList.Relay, _vm.PurchaseList.Relay, _vm.PartList.RelayCount);
            }
        }

        private void TextEditCable_EditValueChanged(object sender, EventArgs e)
        {
            // The sender is one of the four cable editors; for textEditCable3, IndexOf returns 2,
            // which selects PurchaseItemList[2].
            var textEdit = sender as TextEdit;
            TextEditCable_EditValueChanged(Array.IndexOf(_textEditsCable, textEdit), textEdit.Text);
        }

        /// <summary>
        /// 監聽cable欄位異動事件
        /// </summary>
        /// <param name="index">監聽的位置</param>
        /// <param name="value">監聽的值</param>
        private void TextEditCable_EditValueChanged(int index, string value)
        {
            // Keeps the outcome of the last check; it stays true when _fittingType is neither
            // transistor nor relay.
            bool result = true;
            void UpdateMessage(Form_PurchasingList.Switch switchDev, IPurchase purchase, string errorMsg)
            {
                uint id = purchase.Cable.PurchaseItemList[index].Id;
                // uint.Parse throws FormatException on empty or non-numeric text and
                // OverflowException above uint.MaxValue.
                switchDev.CableCountList[id] = uint.Parse(value);
                // CheckCable decides the error state; on failure the message is formatted with
                // TotalCableCount.
                result = switchDev.CheckCable();

                if (!result)
                {
                    labelErrorMessage.Text = string.Format(errorMsg, switchDev.TotalCableCount);
                    // Every cable label is colored as an error, not just the edited one.
                    foreach (var item in _labelsCable)
                    {
                        item.ForeColor = AutoColorDefine.FromSkin.TEXT_ERROR;
                    }
                }
                else
                {
                    // The error label is shared with the board check, so a passing cable check
                    // also clears a board message.
                    labelErrorMessage.Text = string.Empty;
                    foreach (var item in _labelsCable)
                    {
                        item.ResetForeColor();
                    }
                }
            }

            // Both cases use the same cable message and differ only in which switch and purchase
            // list they pass.
            switch (_fittingType)
            {
                case FittingType.Transistor:
                    UpdateMessage(_vm.PartList.Transistor, _vm.PurchaseList.Transistor, UserInterface.PartListCableErrorMessage);
                    break;

                case FittingType.Relay:
                    UpdateMessage(_vm.PartList.Relay, _vm.PurchaseList.Relay, UserInterface.PartListCableErrorMessage);
                    break;
            }
        }

        private void TextEditBBoard_EditValueChanged(object sender, EventArgs e)
        {
            // Maps the board editor to its position, e.g. textEditBoard2 gives 1, the second board
            // purchase item.
            var textEdit = sender as TextEdit;
            TextEditBoard_EditValueChanged(Array.IndexOf(_textEditsBoard, textEdit), textEdit.Text);
        }

        /// <summary>
        /// 監聽board欄位異動事件
        /// </summary>
        /// <param name="index">監聽的位置</param>
        /// <param name="value">監聽的值</param>
        private void TextEditBoard_EditValueChanged(int index, string value)
        {
            bool result = true;
            void UpdateMessage(Form_PurchasingList.Switch switchDev, IPurchase purchase, string errorMsg)
            {
                uint id = purchase.Board.PurchaseItemList[index].Id;
                // uint.Parse throws on empty, non-numeric or out-of-range text.
                switchDev.BoardCountList[id] = uint.Parse(value);
                // CheckBoard decides whether the board labels turn to the error color and the
                // message shows TotalBoardCount.
                result = switchDev.CheckBoard();

                if (!result)
                {
                    labelErrorMessage.Text = string.Format(errorMsg, switchDev.TotalBoardCount);
                    foreach (var item in _labelsBoard)
                    {
                        item.ForeColor = AutoColorDefine.FromSkin.TEXT_ERROR;
                    }
                }
                else
                {
                    // Clears the shared error label, including any message set by the cable check.
                    labelErrorMessage.Text = string.Empty;
                    foreach (var item in _labelsBoard)
                    {
                        item.ResetForeColor();
                    }
                }
            }

            // As for cables, the two cases differ only in which switch and purchase list they
            // pass.
            switch (_fittingType)
            {
                case FittingType.Transistor:
                    UpdateMessage(_vm.PartList.Transistor, _vm.PurchaseList.Transistor, UserInterface.PartListBoardErrorMessage);
                    break;

                case FittingType.Relay:
                    UpdateMessage(_vm.PartList.Relay, _vm.PurchaseList.Relay, UserInterface.PartListBoardErrorMessage);
                    break;
            }
        }

        #endregion - Private method -
    }
}
