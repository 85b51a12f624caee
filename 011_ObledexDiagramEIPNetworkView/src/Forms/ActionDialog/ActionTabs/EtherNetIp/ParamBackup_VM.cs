/*
 * Wraps one EtherNet/IP node task sub-item as a view model. It re-raises change notifications from
 * the parameter backup/restore settings of the node's first communication module so that a bound
 * view can refresh. The subscription made in the constructor stays live until Dispose removes it,
 * so each instance should be disposed once it is no longer shown.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP.Node;
using DevExpress.XtraEditors.Repository;
using System;
using System.ComponentModel;
using System.Linq;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    public class ParamBackup_VM : VM_Model, IDisposable
    {
        public ParamBackup_VM(TaskSubItem<NodeInfo_EIP_Base> subItem, RepositoryItem repositoryItem)
            : base( subItem)
        {
            RepositoryItem = repositoryItem;
            NodeInfo = subItem.Data;
            // The node's module list is expected to be non-empty, because only the first module's
            // settings are watched and Dispose must detach from that same object.
            NodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.ParameterBackupRestoreSettings.PropertyChanged += ParameterBackupRestoreSettings_PropertyChanged;
        }

        public string RestorePath => NodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.ParameterBackupRestoreSettings.RestorePath;
        public RepositoryItem RepositoryItem { get; set; }
        public NodeInfo_EIP_Base NodeInfo { get; }

        public void Dispose()
        {
            NodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.ParameterBackupRestoreSettings.PropertyChanged -= ParameterBackupRestoreSettings_PropertyChanged;
        }
        private void ParameterBackupRestoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any settings change is forwarded as one notification whose property name is this
            // handler's own name, whichever setting actually changed.
            OnPropertyChanged($"{nameof(ParameterBackupRestoreSettings_PropertyChanged)}");
        }
    }
}
