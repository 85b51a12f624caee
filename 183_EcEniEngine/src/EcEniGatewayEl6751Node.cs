/*
 * A tree node with a hidden address and only the general view; it has no settings or
 * object-dictionary entries and appears in the tree as "S" + UniqueId + " - CANopen Node".
 */
namespace EcEniEngine
{
    public class EcEniGatewayEl6751Node : EcEniGatewaySlave
    {
        public EcEniGatewayEl6751Node(EcEniGateway gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);

            Name = "CANopen Node";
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
