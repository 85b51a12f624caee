using System.ComponentModel.DataAnnotations;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView
    {
        /// <summary>The external programs the ribbon offers for the focused module.</summary>
        private enum BarItemAction
        {
            [Display(Name = "DeviceNet Builder")]
            DEVICENET_BUILDER,
            [Display(Name = "CANopen Builder")]
            CANOPEN_BUILDER,
            [Display(Name = "EtherNet/IP Builder")]
            EIP_BUILDER,
            [Display(Name = "EtherCAT")]
            EtherCAT,
            [Display(Name = "SCMSoft")]
            SCMSOFT,
            [Display(Name = "EnConfig")]
            ENCONFIG,
            [Display(Name = "SyConNet")]
            SYCONNET,
            [Display(Name = "Firmware Update Tool")]
            FIRMWARE_UPDATE_TOOL
        }
    }
}
