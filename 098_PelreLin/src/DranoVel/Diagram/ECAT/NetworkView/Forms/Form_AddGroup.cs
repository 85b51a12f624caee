/*
 * Builds a dialog that forms a group of EtherCAT devices from a list of candidates and, on OK,
 * asks the network to create it. The constructor creates one view model row per candidate, with
 * the first as master, binds the rows to the tree list and proposes an unused group name. Each
 * row's Checked setter calls back into UpdateCheck, which spreads the change so the checked rows
 * always form one run starting at the master. The tree list's editor events allow editing only of
 * the non-master checkboxes and commit each click at once. When the dialog closes with OK, the
 * name, the master's Id, the checked-row count and the status checkbox go to AddGroup, and a
 * failed result keeps the form open.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
    public class Form_AddGroup : MyRestoreXtraForm
    {
        /// <summary>
        /// Network that receives the new group and whose slaves' existing group names decide the
        /// default name.
        /// </summary>
        private PelreLin.DranoVel.Network.EtherCAT.Network _network;
        /// <summary>
        /// Holds the bound rows. It stays null until the constructor assigns it after every row has
        /// been built, and UpdateCheck depends on that.
        /// </summary>
        private Form_AddGroup_ViewController _viewController;

        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textEditGroupName;
        private MyRestrictTreeList myRestrictTreeList1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkEditGroupStatus;
        private DevExpress.XtraEditors.LabelControl labelControl4;

        /// <summary>
        /// The first element of groupsCandidates becomes the master row. An empty sequence throws
        /// while the view controller is being built, so callers must pass at least one candidate.
        /// </summary>
        public Form_AddGroup(PelreLin.DranoVel.Network.EtherCAT.Network network, IEnumerable<NodeInfo_ECAT_DeviceBase> groupsCandidates)
        {
            InitializeComponent();
            _network = network;
            // UpdateCheck is handed to every row as its change callback, which ties the row models
            // back to this form.
            _viewController = new Form_AddGroup_ViewController(groupsCandidates, UpdateCheck);
            // The tree list shows one node per view model and edits Checked directly on it.
            myRestrictTreeList1.DataSource = _viewController.ViewModels;
            myRestrictTreeList1.OptionsView.ShowIndicator = false;
            myRestrictTreeList1.OptionsView.ShowRoot = false;
            myRestrictTreeList1.OptionsView.ShowHorzLines = false;
            myRestrictTreeList1.OptionsView.ShowVertLines = false;

            myRestrictTreeList1.ColumnBestFitAndFixedWidth(0);
            MinimumSize = new System.Drawing.Size(550, 400);

            //SetDefaultGroupName
            SetDefaultGroupName();
        }

        private void SetDefaultGroupName()
        {
            // Tries Group0 up to Group(n-1), where n is the number of slaves, and takes the first
            // name that no slave's group uses. If every name is taken or there are no slaves, the
            // text keeps its designer value.
            for(uint i =0; i < _network.Slaves.Count(); i++)
            {
                // Names are compared with ordinary string equality, so the check is exact and
                // case-sensitive. Slaves without a group are ignored.
                if (!_network.Slaves.Any(x => x.Group != null && x.Group.GroupName == $"Group{i}"))
                {
                    textEditGroupName.Text = $"Group{i}";
                    return;
                }
            }
        }

        #region 當表格有更新就要生成一個Edit
        private void MyRestrictTreeList1_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Nodes that are not bound to a row model keep the tree list's default editor.
            if (!(myRestrictTreeList1.GetDataRecordByNode(e.Node) is Form_AddGroup_ViewModel))
            {
                return;
            }
            // Only the Checked column gets a custom editor. Text and every other column keep their
            // defaults.
            if (e.Column.FieldName == "Checked")
            {
                // A fresh check editor is handed out for each request. Each one hooks
                // CheckEdit_EditValueChanged.
                var repositoryItemCheckEdit = new RepositoryItemCheckEdit();
                repositoryItemCheckEdit.EditValueChanged += CheckEdit_EditValueChanged;
                e.RepositoryItem = repositoryItemCheckEdit;
            }
        }
        #endregion

        #region 當表格值已經變更
        private void CheckEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Validate makes the checkbox value reach the view model as soon as it is clicked, so
            // UpdateCheck runs at once rather than when focus leaves the cell.
            Validate();
        }
        #endregion

        #region ShowEditor控制是否要啟用編輯
        private void MyRestrictTreeList1_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The test uses the focused node and column rather than the event arguments. Setting
            // e.Cancel stops the editor from opening at all.
            var item = myRestrictTreeList1.GetDataRecordByNode(myRestrictTreeList1.FocusedNode) as Form_AddGroup_ViewModel;
            if (item == null)
            {
                e.Cancel = true;
                return;
            }
            // The master row is always part of the group, so its checkbox is never editable.
            if (item.IsMaster)
            {
                e.Cancel = true;
                return;
            }

            // The device label is display only. Only the Checked column may be edited.
            if (myRestrictTreeList1.FocusedColumn.FieldName == "Text")
            {
                e.Cancel = true;
                return;
            }
        }
        #endregion

        #region 驗證，通過驗證則新增Group
        private void Form_AddGroup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK result is validated. Any other result closes the form without adding a
            // group.
            if (DialogResult == DialogResult.OK)
            {
                //Master不為空
                var master = _viewController.ViewModels.First();
                //被選擇數
                int count = _viewController.ViewModels.Count(x => x.Checked);
                //實際新增
                var result = _network.AddGroup(textEditGroupName.Text, master.NodeInfo_ECAT_DeviceBase.Id, (uint)count, checkEditGroupStatus.CheckState == CheckState.Checked);
                // On failure the close is cancelled, so the dialog stays open with the user's
                // input after the error is shown.
                if (!result.Result)
                {
                    // The network's own error text is shown under the localized Error caption.
                    MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                    return;
                }
            }
        }
        #endregion

        #region 更新所有選擇
        /// <summary>
        /// 更新所有選擇
        /// </summary>
        private void UpdateCheck(int index)
        {
            // Each view model sets Checked = true in its constructor, which calls back here before
            // _viewController is assigned. This guard skips those calls, so every row starts
            // checked.
            if(_viewController == null)
            {
                return;
            }

            // Batches the cascade of Checked changes into one redraw. The finally block always
            // ends the update, even if a setter throws.
            myRestrictTreeList1.BeginUpdate();

            try
            {
                // The setter stores the new value before it calls back, so this reads the state
                // the user just chose.
                bool check = _viewController.ViewModels[index].Checked;
                if (check)
                {
                    // Checking row N also checks every row from 1 through N, because TakeUntil
                    // includes the row that matches. For example, checking row 3 while rows 1 and
                    // 2 are clear checks rows 1, 2 and 3, so the selection stays one run starting
                    // at the master.
                    _viewController.ViewModels.Skip(1).TakeUntil(x => x.Index == index).ForEach(x => x.Checked = check);
                }
                else
                {
                    // Unchecking row N clears row N and every row after it. For example,
                    // unchecking row 2 of five clears rows 2 to 4. Each setter that changes calls
                    // back into this method, but those calls only touch rows already in the target
                    // state.
                    _viewController.ViewModels.Skip(index).ForEach(x => x.Checked = check);
                }

            }
            finally
            {
                // Pairs with the BeginUpdate above. Nested calls from the cascade each make their
                // own Begin and End pair.
                myRestrictTreeList1.EndUpdate();
            }
        }
        #endregion

        /// <summary>
        /// Releases the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the tree list, the name and status inputs, and the buttons in two table panels.
        /// It hooks the three handlers this form uses: CustomNodeCellEdit, ShowingEditor and
        /// FormClosing. OK and Cancel carry their DialogResult, so pressing OK or Enter closes the
        /// form and triggers the validation in FormClosing. The group name box uses a
        /// regular-expression mask that accepts only characters from 0x00 to 0x7F.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_AddGroup));
            tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            myRestrictTreeList1 = new MyRestrictTreeList();
            tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            checkEditGroupStatus = new DevExpress.XtraEditors.CheckEdit();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            textEditGroupName = new DevExpress.XtraEditors.TextEdit();
            simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)tablePanel1).BeginInit();
            tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)myRestrictTreeList1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tablePanel2).BeginInit();
            tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkEditGroupStatus.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEditGroupName.Properties).BeginInit();
            SuspendLayout();
            // 
            // tablePanel1
            // 
            tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            tablePanel1.Controls.Add(myRestrictTreeList1);
            tablePanel1.Controls.Add(tablePanel2);
            tablePanel1.Controls.Add(labelControl2);
            tablePanel1.Controls.Add(labelControl1);
            resources.ApplyResources(tablePanel1, "tablePanel1");
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 52F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 74F)});
            // 
            // myRestrictTreeList1
            // 
            myRestrictTreeList1.AlwaysExpanded = false;
            tablePanel1.SetColumn(myRestrictTreeList1, 0);
            resources.ApplyResources(myRestrictTreeList1, "myRestrictTreeList1");
            myRestrictTreeList1.Name = "myRestrictTreeList1";
            myRestrictTreeList1.OptionsBehavior.SmartMouseHover = false;
            myRestrictTreeList1.OptionsCustomization.AllowColumnMoving = false;
            myRestrictTreeList1.OptionsCustomization.AllowFilter = false;
            myRestrictTreeList1.OptionsCustomization.AllowSort = false;
            myRestrictTreeList1.OptionsFind.AllowFindPanel = false;
            myRestrictTreeList1.OptionsMenu.EnableColumnMenu = false;
            myRestrictTreeList1.OptionsMenu.ShowAutoFilterRowItem = false;
            myRestrictTreeList1.OptionsMenu.ShowExpandCollapseItems = false;
            myRestrictTreeList1.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            myRestrictTreeList1.OptionsSelection.SelectNodesOnRightClick = true;
            myRestrictTreeList1.OptionsView.ShowColumns = false;
            tablePanel1.SetRow(myRestrictTreeList1, 2);
            myRestrictTreeList1.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            myRestrictTreeList1.CustomNodeCellEdit += MyRestrictTreeList1_CustomNodeCellEdit;
            myRestrictTreeList1.ShowingEditor += MyRestrictTreeList1_ShowingEditor;
            // 
            // tablePanel2
            // 
            tablePanel1.SetColumn(tablePanel2, 0);
            tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 56.04F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 28.61F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 25.35F)});
            tablePanel2.Controls.Add(checkEditGroupStatus);
            tablePanel2.Controls.Add(labelControl4);
            tablePanel2.Controls.Add(labelControl3);
            tablePanel2.Controls.Add(textEditGroupName);
            tablePanel2.Controls.Add(simpleButtonOk);
            tablePanel2.Controls.Add(simpleButtonCancel);
            resources.ApplyResources(tablePanel2, "tablePanel2");
            tablePanel2.Name = "tablePanel2";
            tablePanel1.SetRow(tablePanel2, 3);
            tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 34F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 34F)});
            // 
            // checkEditGroupStatus
            // 
            tablePanel2.SetColumn(checkEditGroupStatus, 1);
            resources.ApplyResources(checkEditGroupStatus, "checkEditGroupStatus");
            checkEditGroupStatus.Name = "checkEditGroupStatus";
            checkEditGroupStatus.Properties.Caption = resources.GetString("checkEditGroupStatus.Properties.Caption");
            tablePanel2.SetRow(checkEditGroupStatus, 1);
            // 
            // labelControl4
            // 
            tablePanel2.SetColumn(labelControl4, 0);
            resources.ApplyResources(labelControl4, "labelControl4");
            labelControl4.Name = "labelControl4";
            tablePanel2.SetRow(labelControl4, 1);
            // 
            // labelControl3
            // 
            tablePanel2.SetColumn(labelControl3, 0);
            resources.ApplyResources(labelControl3, "labelControl3");
            labelControl3.Name = "labelControl3";
            tablePanel2.SetRow(labelControl3, 0);
            // 
            // textEditGroupName
            // 
            tablePanel2.SetColumn(textEditGroupName, 1);
            resources.ApplyResources(textEditGroupName, "textEditGroupName");
            textEditGroupName.Name = "textEditGroupName";
            textEditGroupName.Properties.BeepOnError = (bool)resources.GetObject("textEditGroupName.Properties.BeepOnError");
            textEditGroupName.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            textEditGroupName.Properties.MaskSettings.Set("mask", "[\\x00-\\x7F]*");
            tablePanel2.SetRow(textEditGroupName, 0);
            // 
            // simpleButtonOk
            // 
            tablePanel2.SetColumn(simpleButtonOk, 3);
            simpleButtonOk.DialogResult = DialogResult.OK;
            resources.ApplyResources(simpleButtonOk, "simpleButtonOk");
            simpleButtonOk.Name = "simpleButtonOk";
            tablePanel2.SetRow(simpleButtonOk, 1);
            // 
            // simpleButtonCancel
            // 
            tablePanel2.SetColumn(simpleButtonCancel, 5);
            simpleButtonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(simpleButtonCancel, "simpleButtonCancel");
            simpleButtonCancel.Name = "simpleButtonCancel";
            tablePanel2.SetRow(simpleButtonCancel, 1);
            // 
            // labelControl2
            // 
            resources.ApplyResources(labelControl2, "labelControl2");
            tablePanel1.SetColumn(labelControl2, 0);
            labelControl2.Name = "labelControl2";
            tablePanel1.SetRow(labelControl2, 1);
            // 
            // labelControl1
            // 
            labelControl1.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl1.Appearance.Font");
            labelControl1.Appearance.Options.UseFont = true;
            tablePanel1.SetColumn(labelControl1, 0);
            resources.ApplyResources(labelControl1, "labelControl1");
            labelControl1.Name = "labelControl1";
            tablePanel1.SetRow(labelControl1, 0);
            // 
            // Form_AddGroup
            // 
            AcceptButton = simpleButtonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = simpleButtonCancel;
            Controls.Add(tablePanel1);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("Form_AddGroup.IconOptions.Icon");
            Name = "Form_AddGroup";
            FormClosing += Form_AddGroup_FormClosing;
            ((System.ComponentModel.ISupportInitialize)tablePanel1).EndInit();
            tablePanel1.ResumeLayout(false);
            tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)myRestrictTreeList1).EndInit();
            ((System.ComponentModel.ISupportInitialize)tablePanel2).EndInit();
            tablePanel2.ResumeLayout(false);
            tablePanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkEditGroupStatus.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEditGroupName.Properties).EndInit();
            ResumeLayout(false);
        }

        #region 資料結構

        /// <summary>
        /// 視圖控制器
        /// </summary>
        internal class Form_AddGroup_ViewController
        {
            /// <summary>
            /// 主機候選人
            /// </summary>
            private IEnumerable<NodeInfo_ECAT_DeviceBase> _groupsCandidates;

            /// <summary>
            /// 視圖顯示模型
            /// </summary>
            public BindingListEx<Form_AddGroup_ViewModel> ViewModels { get; set; }

            /// <summary>
            /// Row i wraps element i of groupsCandidates, so each row's Index equals its position
            /// in ViewModels. Only row 0 is created with isMaster set.
            /// </summary>
            public Form_AddGroup_ViewController(IEnumerable<NodeInfo_ECAT_DeviceBase> groupsCandidates, Action<int> updateCheck)
            {
                ViewModels = new BindingListEx<Form_AddGroup_ViewModel>();

                // The candidate sequence is kept but not read again after construction.
                _groupsCandidates = groupsCandidates;

                // Master至少有一個
                ViewModels.Add(new Form_AddGroup_ViewModel(0, true, groupsCandidates.ToList()[0], updateCheck));

                // Row indexes follow the enumeration order of groupsCandidates, and UpdateCheck
                // relies on Index equalling the list position.
                for (int i = 1; i < groupsCandidates.Count(); i++)
                {
                    // Row i's constructor sets Checked, and that runs the callback while the
                    // controller is still unassigned in the form.
                    ViewModels.Add(new Form_AddGroup_ViewModel(i, false, groupsCandidates.ToList()[i], updateCheck));
                }

            }
        }

        /// <summary>
        /// 視圖顯示模型
        /// </summary>
        internal class Form_AddGroup_ViewModel : PropertyObservable
        {
            /// <summary>
            /// 更新全部選取
            /// </summary>
            private Action<int> _updateCheck;

            /// <summary>
            /// 核取狀態
            /// </summary>
            private bool _check;

            /// <summary>
            /// 核取狀態
            /// </summary>
            public bool Checked
            {
                // Returns the stored state. Reading it has no side effects.
                get
                {
                    return _check;
                }
                set
                {
                    // Returning on an unchanged value stops the UpdateCheck cascade from recursing
                    // without end.
                    if (value == _check)
                    {
                        return;
                    }
                    _check = value;
                    // _check is updated before the callback, so UpdateCheck and any rows it
                    // changes see the new value. PropertyChanged for this row is raised only after
                    // the whole cascade has finished.
                    _updateCheck?.Invoke(Index);
                    OnPropertyChanged("Checked");
                }
            }

            /// <summary>
            /// 顯示資訊
            /// </summary>
            public string Text => $"Slave_{NodeInfo_ECAT_DeviceBase.Information.StationAddress} [{NodeInfo_ECAT_DeviceBase.Information.DeviceName}]";

            /// <summary>
            /// EC-Device
            /// </summary>
            [Display(AutoGenerateField = false)]
            public NodeInfo_ECAT_DeviceBase NodeInfo_ECAT_DeviceBase { get; }

            /// <summary>
            /// 是否為主機
            /// </summary>
            [Display(AutoGenerateField = false)]
            public bool IsMaster { get; }

            /// <summary>
            /// 索引
            /// </summary>
            [Display(AutoGenerateField = false)]
            public int Index { get; }

            /// <summary>
            /// index must equal the row's position in the controller's list, because UpdateCheck
            /// uses it both with Skip and to compare against Index.
            /// </summary>
            public Form_AddGroup_ViewModel(int index, bool isMaster, NodeInfo_ECAT_DeviceBase nodeInfo_ECAT_DeviceBase, Action<int> updateCheck)
            {
                Index = index;
                IsMaster = isMaster;
                NodeInfo_ECAT_DeviceBase = nodeInfo_ECAT_DeviceBase;
                // The callback must be stored before Checked is set, or the first assignment would
                // not reach UpdateCheck.
                _updateCheck = updateCheck;

                // Setting this through the property fires _updateCheck. The initial state is all
                // checked, including the master row.
                Checked = true;
            }
        }
        #endregion
    }
}
