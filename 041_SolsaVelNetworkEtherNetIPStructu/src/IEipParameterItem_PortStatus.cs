/*
 * A view of one Ethernet port's state: port, link status, speed, duplex, negotiation status and
 * hardware fault, each a string labeled from the EIPPara resource for display.
 */
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Language;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// Every member is a getter-only string, so implementers decide how each value is formatted.
    /// </summary>
    public interface IEipParameterItem_PortStatus : IEipParameterItem
    {
        // Properties...

        [Display(ResourceType = typeof(EIPPara), Name = "PORT")]
        string Port { get; }

        [Display(ResourceType = typeof(EIPPara), Name = "LINK_STATUS")]
        string LinkStatus { get; }

        [Display(ResourceType = typeof(EIPPara), Name = "SPEED")]
        string Speed { get; }

        [Display(ResourceType = typeof(EIPPara), Name = "DUPLEX")]
        string Duplex { get; }

        [Display(ResourceType = typeof(EIPPara), Name = "NEGO_STATUS")]
        string NegotiationStatus { get; }

        [Display(ResourceType = typeof(EIPPara), Name = "HW_FAULT")]
        string HardwareFault { get; }
    }
}
