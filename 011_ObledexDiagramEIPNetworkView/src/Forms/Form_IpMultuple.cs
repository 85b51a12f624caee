/*
 * Shows a dialog listing node, module, port and IP address rows in a tree list, where only the
 * IpAddress column can be edited, through an IPv4 regex mask. Pressing OK first rejects any
 * address shared by two rows, then hands only the changed rows to the ValidateIpListInput
 * subscriber. Either failure shows an error and sets DialogResult to No, which FormClosing turns
 * into a cancelled close, so the dialog stays open for correction. When both checks pass,
 * DialogResult becomes OK and the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using DevExpress.XtraEditors.Repository;
using SolsaVel.Common.CustomUI.Appearance;

namespace Obledex.Diagram.EIP.NetworkView.Forms
{
    public partial class Form_IpMultuple :MyRestoreXtraForm {
        private readonly ViewController _viewController;

        /// <summary>
        /// A missing subscriber or a null result counts as success. With several subscribers, a
        /// multicast Func yields only the last one's result.
        /// </summary>
        public event Func<IList<(Guid NodeId,Guid ModuleId,int ID, string IpAddress)>,MyResult> ValidateIpListInput;

        public Form_IpMultuple(IList<(Guid NodeId, Guid ModuleId, int ID, string IpAddress)> ipList) {
            InitializeComponent();

            // Each tuple becomes a ViewModel that remembers its starting address for change
            // detection.
            _viewController = new ViewController(ipList);
            // A BindingList source makes cell edits write straight back into each ViewModel's
            // IpAddress.
            myRestrictTreeList.DataSource = _viewController.GetTreeListDataSource();
            // Disabling IME keeps input-method composition out of the masked address field.
            myRestrictTreeList.ImeMode = ImeMode.Disable;
        }

        private sealed class ViewModel: PropertyObservable {
            private string _defaultIpAddr;
            public ViewModel(Guid nodeId, Guid moduleId,int portId,string ipAddress) {
                NodeId = nodeId;
                ModuleId = moduleId;
                Id=portId;
                IpAddress = ipAddress;
                this._defaultIpAddr= ipAddress;
            }
            public Guid NodeId { get; }
            public Guid ModuleId { get; }
            public int Id { get; }

            public string IpAddress { get;set; }

            public bool Modified => !IpAddress.Equals(this._defaultIpAddr);
        }

        private sealed class ViewController {
            private readonly BindingList<ViewModel> _viewModelList;

            public ViewController(IList<(Guid NodeId, Guid ModuleId, int ID, string IpAddress)> ipStructList) {
                this._viewModelList = new BindingList<ViewModel>();

                foreach((Guid NodeId, Guid ModuleId, int Id, string IpAddress) in ipStructList) {
                    this._viewModelList.Add(new ViewModel(NodeId, ModuleId, Id,IpAddress));
                }
            }
            internal BindingList<ViewModel> GetTreeListDataSource() => this._viewModelList;
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            string IsExistedDuplicateIpAddr() {
                HashSet<string> ipAddresSet = new HashSet<string>();

                foreach(ViewModel v in this._viewController.GetTreeListDataSource()) {
                    if (ipAddresSet.Contains(v.IpAddress)) return v.IpAddress;
                    ipAddresSet.Add(v.IpAddress);
                }
                return string.Empty;
            }

            string duplicatedIpAddrFound = IsExistedDuplicateIpAddr();
            if (duplicatedIpAddrFound != string.Empty) {
                // No makes the modal form attempt to close; FormClosing cancels that close so the
                // user can correct the list.
                this.DialogResult = DialogResult.No;
                MyRestrictMessageBox.ShowDialog(string.Format(SolsaVel.Language.Message.EipDuplicateIpAddr,duplicatedIpAddrFound), SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            // Only changed rows reach the validator, so unchanged addresses are checked only by
            // the duplicate test above.
            List<(Guid NodeId, Guid ModuleId, int ID, string IpAddress)> ipMod = new List<(Guid NodeId, Guid ModuleId, int ID, string IpAddress)>();
            foreach (ViewModel v in this._viewController.GetTreeListDataSource()) {
                if (v.Modified) { ipMod.Add((v.NodeId, v.ModuleId, v.Id, v.IpAddress)); }
            }

            MyResult validateResult = this.ValidateIpListInput?.Invoke(ipMod);
            if (validateResult != null && !validateResult.Result) {
                this.DialogResult = DialogResult.No;
                MyRestrictMessageBox.ShowDialog(validateResult.ErrorMessage,SolsaVel.Language.Common.Error,MessageBoxButtons.OK,MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        private void MyRestrictTreeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e) {
            if (!(this.myRestrictTreeList.GetDataRecordByNode(e.Node) is ViewModel)) return;

            // The IpAddress column gets a masked text editor, and every other column gets a
            // read-only item that cannot take focus.
            if (e.Column.FieldName=="IpAddress") {
                RepositoryItemTextEdit temp = new RepositoryItemTextEdit();

                string ipAddresSection = "(([01]?[0-9]?[0-9])|(2[0-4][0-9])|(25[0-5]))";
                string regexSection = ipAddresSection + @"\." + ipAddresSection + @"\." + ipAddresSection + @"\." + ipAddresSection;

                temp.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                temp.Mask.EditMask = regexSection;

                e.RepositoryItem = temp;
                return;
            }
            var temp2 = new RepositoryItemTextEdit { AllowFocused = false, ReadOnly=true };
            e.RepositoryItem = temp2;
        }

        private void MyRestrictTreeList_ShowingEditor(object sender, CancelEventArgs e) {
            // Stops any editor outside IpAddress from opening, in addition to the read-only item
            // given to those columns.
            if (myRestrictTreeList.FocusedColumn.FieldName != "IpAddress") e.Cancel = true;
        }

        private void MyRestrictTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e) {
            //暫時跟選取顯示共用
            if (e.Node.Focused) e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
        }

        /// <summary>
        /// Only No blocks closing, so Cancel, the close box and OK all still close the dialog.
        /// </summary>
        private void Form_IpMultuple_FormClosing(object sender, FormClosingEventArgs e) {
            if (this.DialogResult==DialogResult.No) e.Cancel = true;
        }
    }
}
