/*
 * Lists the groups that EtherNet/IP parameters are sorted into, each with a display name from the
 * EIPPara resource where one is given.
 */
using System.ComponentModel.DataAnnotations;
using SolsaVel.Language;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public enum EipParameterGroupType
    {
        [Display(ResourceType = typeof(EIPPara), Name = "MODULE_STATUS")]
        ModuleStatus,
        [Display(ResourceType = typeof(EIPPara), Name = "IP_SETTING")]
        IpSetting,
        [Display(ResourceType = typeof(EIPPara), Name = "CONNECTION")]
        Connection,
        [Display(ResourceType = typeof(EIPPara), Name = "PORT_STATUS")]
        PortStatus,
        [Display(ResourceType = typeof(EIPPara), Name = "DLR")]
        Dlr,
        /// <summary>
        /// Port, VendorSpecific and DeviceStaticData carry no Display attribute.
        /// </summary>
        Port,
        VendorSpecific,
        DeviceStaticData,
    }
}
