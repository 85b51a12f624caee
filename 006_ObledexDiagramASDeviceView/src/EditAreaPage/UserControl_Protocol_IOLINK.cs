/*
 * Builds the protocol page for a node. The base class's tab control is swapped for a single
 * IO-Link general control, and focus changes are passed to that control only for modules whose
 * hardware reports IO-Link support.
 */
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Shared;
using SolsaVel.Network.Structure;
using System.Windows.Forms;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.DeviceBase;
using Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage
{
    public class UserControl_Protocol_IOLINK : UserControl_Protocol
    {
        private readonly UserControl_General _ioLinkGeneral;

        public UserControl_Protocol_IOLINK(NodeInfoShell nodeInfoShell) : base(nodeInfoShell)
        {
            // The base tab control is removed so that the IO-Link control alone fills the page.
            Controls.Remove(SettingTabControl);
            _ioLinkGeneral = new UserControl_General { Dock = DockStyle.Fill };
            Controls.Add(_ioLinkGeneral);
        }

        public override void UpdateFocus(BuildingBlock focus)
        {
            // _focus is updated before the module checks, so a focus whose module is missing or
            // lacks IO-Link support is still remembered and skipped when it is selected again.
            if (_focus != null && _focus.PartialEquals(focus))
                return;
            _focus = focus;

            var moduleBase = Operator.GetNodeOperator(_nodeInfoShell).GetModuleBase(focus.RackId, focus.ModuleId);
            if (moduleBase == null)
                return;

            if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink == false)
                return;

            // The inner control receives the node and the focus, and looks up the module from them
            // itself.
            _ioLinkGeneral?.UpdateFocus(_nodeInfoShell, focus);
        }
    }
}
