/*
 * A tree node with a hidden address and only the general view, named "CANopen Variable" and shown
 * as "S" + UniqueId + " - " + Name; DataType is a settable number that starts at 0.
 */
namespace EcEniEngine
{
    public class EcEniGatewayEl6751Variable : EcEniGatewaySlave
    {
        public uint DataType { get; set; }
        
        public EcEniGatewayEl6751Variable(EcEniGateway gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);

            Name = "CANopen Variable";
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "S" + UniqueId + " - " + Name;
        }
    }
}
