/*
 * Specializes the base general-settings view controller so that, while online, both the update
 * button and the PV-to-SV button are reported as disabled and hidden.
 */
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.IFD.DeviceView.EditAreaPage.HWCONFIG.General {
    internal sealed class UserControl_DdfGeneral_ViewControllerIfd : Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General.UserControl_DdfGeneral_ViewController {
        /// <summary>
        /// Passes both arguments to the base unchanged; this subclass keeps no state of its own.
        /// </summary>
        public UserControl_DdfGeneral_ViewControllerIfd(NodeInfoShell nodeInfoShell, BuildingBlock focus) : base(nodeInfoShell, focus) {
            return;
        }

        /// <summary>
        /// Each of these overrides returns a constant, so neither the node nor the focused block
        /// affects the result.
        /// </summary>
        public override bool IsEnableUpdateButtonWhileOnline() {
            return false;
        }

        public override bool IsVisibleUpdateButtonWhileOnline() {
            return false;
        }

        public override bool IsEnablePvToSvButtonWhileOnline() {
            return false;
        }

        public override bool IsVisiblePvToSvButtonWhileOnline() {
            return false;
        }
    }
}
