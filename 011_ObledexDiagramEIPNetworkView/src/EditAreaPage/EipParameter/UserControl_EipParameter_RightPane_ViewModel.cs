/*
 * Row view models for the EtherNet/IP parameter tree list. An abstract base holds each row's ID,
 * parent link and editable flag. A key/value row wraps one parameter item and chooses its cell
 * editor: a read-only header, a multi-line memo, a button edit for the item's actions, or a
 * validated text box. It also sets cell colours and writes edits through the item's SetNewValue.
 * Every change on the wrapped item is re-raised as a change of all the row's properties, which the
 * controller listens to.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
    #region UserControl_EipParameter_RightPane_ViewModelBase

    public abstract class UserControl_EipParameter_RightPane_ViewModel : PropertyObservable, IDisposable
    {
        /// <summary>
        /// Shared by all rows in the process and never reset, so IDs stay unique across list
        /// rebuilds.
        /// </summary>
        protected static int _autoId = 1;

        public UserControl_EipParameter_RightPane_ViewModel(object data)
        {
            Data = data;
        }

        public int ID { get; protected set; }

        public int ParentID { get; protected set; }

        [Display(AutoGenerateField = false)]
        public bool IsRootNode { get; protected set; }

        [Display(AutoGenerateField = false)]
        public virtual bool Visible { get => true; }

        /// <summary>
        /// The controller sets this to lock or unlock sibling rows; key/value rows start as the
        /// opposite of the item's IsReadOnly.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public virtual bool IsEditable { get; set; }

        [Display(AutoGenerateField = false)]
        public object Data { get; }



        //--------------------

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// By default a row's cells can be neither selected nor edited.
        /// </summary>
        public virtual bool IsCellContentSelectable(string columnFieldName) => false;

        public virtual bool IsCellEditable(string columnFieldName) => false;

        public abstract RepositoryItem CustomNodeCellEdit(string columnFieldName);

        public abstract (CellForeColor, CellBackColor) GetCellColor(string columnFieldName);
    }

    #endregion UserControl_EipParameter_RightPane_ViewModelBase

    #region UserControl_EipParameter_RightPane_ViewModel_KeyValue
    public class UserControl_EipParameter_RightPane_ViewModel_KeyValue : UserControl_EipParameter_RightPane_ViewModel
    {
        /// <summary>
        /// 按鈕被點擊時產生事件
        /// </summary>
        public event Action ActionClick;
        /// <summary>
        /// 初始化KeyValue設定
        /// </summary>
        /// <param name="parentId">上層menu的id，由IEipParameterItem_KeyValue.Items 遞推進來，或是遞迴產生</param>
        /// <param name="item">可能會是從檔案載入的，或是由裝置載入的，或是預設的狀態</param>
        public UserControl_EipParameter_RightPane_ViewModel_KeyValue(int parentId, IEipParameterItem_KeyValue item) :
            base(item)
        {
            ParentID = parentId;
            // The row takes the current counter value, and the counter then moves on by one.
            ID = _autoId++;
            IsRootNode = false;
            Item = item;
            // Dispose removes this subscription; without that, the item would keep the row alive
            // after a rebuild.
            Item.PropertyChanged += ViewModel_PropertyChanged;
            IsEditable = !item.IsReadOnly;
        }

        [Display(ResourceType = typeof(EIPPara), Name = "PARAM_NAME")]
        public virtual string Name => Item.Name;

        [Display(ResourceType = typeof(EIPPara), Name = "PARAM_VALUE")]
        public virtual string SetValue
        {
            get => Item == null ? string.Empty : Item.SetValue;

            // The result of SetNewValue is dropped here; the Validating handler is where a
            // rejected value gets reported.
            set => Item.SetNewValue(value);
        }

        [Display(AutoGenerateField = false)]
        public virtual string PresentValue => Item == null ? string.Empty : Item.PresentValue;

        [Display(AutoGenerateField = false)]
        public IEipParameterItem_KeyValue Item { get; protected set; }

        public override void Dispose()
        {
            if (Item == null)
            {
                return;
            }

            Item.PropertyChanged -= ViewModel_PropertyChanged;
        }

        public override RepositoryItem CustomNodeCellEdit(string columnFieldName)
        {
            // A row with no item is a group header, so its cell is read-only and cannot take
            // focus.
            if (Item == null)
            {
                //// This is a none edit for Group header cell
                return new RepositoryItemTextEdit
                {
                    AllowFocused = false,
                    ReadOnly = true,
                };
            }

            // Multi-line values take precedence, so an item with actions whose value contains a
            // newline shows a memo and no buttons.
            if (columnFieldName == "SetValue" && SetValue != null && SetValue.Contains("\n"))
            {
                var repositoryItemMemoEdit = new RepositoryItemMemoEdit
                {
                    AllowFocused = false,
                    ReadOnly = Item.IsReadOnly,
                    ScrollBars = ScrollBars.None,
                };

                return repositoryItemMemoEdit;
            }
            else if(columnFieldName == "SetValue" && Item.Actions.Any())
            {
                var repo = new RepositoryItemButtonEdit
                {
                    AllowFocused = false,
                    ReadOnly = Item.IsReadOnly,
                    ButtonsStyle = BorderStyles.HotFlat,
                };
                // The first button is reused for action 0 and has no Tag, so the click handler
                // falls back to index 0 for it.
                var repoButton = repo.Buttons[0];
                repoButton.Kind = ButtonPredefines.Glyph;
                repoButton.Caption = " " + Item.Actions[0].Key + " ";
                repoButton.Click += ActionButton_Click;

                var countButton = Item.Actions.Count();
                if (countButton > 1)
                {
                    for (int i = 1; i < countButton; i++)
                    {
                        var button = new EditorButton() { Kind = ButtonPredefines.Glyph, Caption = " " + Item.Actions[i].Key + " ", Tag = i };
                        // All buttons share one handler, which runs the action whose index is
                        // stored in the button's Tag.
                        button.Click += this.ActionButton_Click;
                        repo.Buttons.Add(button);
                    }
                }

                return repo;
                
            }
            else
            {
                var repositoryItemTextEdit = new RepositoryItemTextEdit
                {
                    AllowFocused = false,
                    ReadOnly = Item.IsReadOnly,
                };

                // Validation is attached only to the value cell of a writable item.
                if (!Item.IsReadOnly && columnFieldName == "SetValue")
                {
                    repositoryItemTextEdit.Validating += RepositoryItemTextEdit_Validating;
                }

                return repositoryItemTextEdit;
            }
        }

        public override (CellForeColor, CellBackColor) GetCellColor(string columnFieldName)
        {
            var foreColor = CellForeColor.Normal;
            var backColor = CellBackColor.LeafEnabled;

            // Header rows and rows with children always get the heading background and normal
            // text.
            if (Item == null || Item.Items.Any())
            {
                backColor = CellBackColor.Heading1;
                return (foreColor, backColor);
            }

            if (!IsEditable)
            {
                // A locked row that has actions keeps an interactive background everywhere except
                // the Name column.
                if (Item.Actions.Any() && columnFieldName != "Name")
                {
                    backColor = CellBackColor.LeafDisabledButInteractive;
                }
                else
                {
                    backColor = CellBackColor.LeafDisabled;
                }
            }
            
            if (columnFieldName == "SetValue")
            {
                // For example, a set value of "10" against a present value of "20" is drawn as
                // edited; equal values stay normal.
                if (this.SetValue != this.PresentValue)
                {
                    foreColor = CellForeColor.Edited;
                }
            }

            return (foreColor, backColor);
        }

        public override bool IsCellContentSelectable(string columnFieldName)
        {
            if (columnFieldName == "SetValue")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The item must be writable and the controller must not have locked the row.
        /// </summary>
        public override bool IsCellEditable(string columnFieldName) => 
            columnFieldName == "SetValue" && !Item.IsReadOnly && this.IsEditable;

        private void RepositoryItemTextEdit_Validating(object sender, CancelEventArgs e)
        {
            if (!(sender is TextEdit textEdit))
            {
                return;
            }

            // The new value is applied as the user leaves the cell. If it is rejected, a stop
            // message is shown and validation is cancelled.
            var result = Item.SetNewValue(textEdit.EditValue.ToString());

            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Error, System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Stop, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                e.Cancel = true;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null property name tells listeners that every property may have changed.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// 執行按鈕的事件並且觸發上傳，執行期間顯示SplashScreen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActionButton_Click(object sender, EventArgs e)
        {
            // The action runs on the calling thread under the splash screen. ActionClick only
            // starts the controller's upload, which may still be running when the splash closes.
            MySplashScreenManager.ShowForm("", "");
            var actionIndex = (sender as EditorButton)?.Tag is int index ? index : 0;
            Item.Actions[actionIndex].Value();
            ActionClick?.Invoke();
            MySplashScreenManager.CloseForm();
        }

    }
    #endregion UserControl_EipParameter_RightPane_ViewModel_KeyValue

}
