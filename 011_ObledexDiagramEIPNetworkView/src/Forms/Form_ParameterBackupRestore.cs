using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Edits the parameter backup/restore settings (paths, password, station, compatibility
    /// check) of the focused communication module of a node.
    /// </summary>
    public class Form_ParameterBackupRestore : XtraForm
    {
        public Form_ParameterBackupRestore(NodeInfo_EIP_Base node, BuildingBlock buildingBlock, SolsaVel.Network.Structure.NetworkBase network)
        {
            Text = "Parameter Backup/Restore";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 360);
            var module = node?.CommunicationModuleBaseList.FirstOrDefault(x => x.Id == buildingBlock.ModuleId)
                         ?? node?.CommunicationModuleBaseList.FirstOrDefault();
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = module?.FieldBus?.EtherNetIp?.ParameterBackupRestoreSettings };
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(buttonOk);
            AcceptButton = buttonOk;
        }
    }
}
