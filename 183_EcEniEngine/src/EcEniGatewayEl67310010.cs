namespace EcEniEngine
{
    /// <summary>
    /// Gateway of a EL6731-0010 slave: used when the slave matches the EL6731-0010 description of the slave XML data.
    /// </summary>
    public class EcEniGatewayEl67310010 : EcEniGateway
    {
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EEl67310010)) return false;
            var item = EcEniSlaveXml.XmlData.GetItem(slave);
            return item != null && item.Type == "EL6731-0010";
        }

        internal EcEniGatewayEl67310010(EcEniSlave slave)
            : base(slave)
        {
        }

        public override string ToTreeName()
        {
            return "EL6731-0010";
        }
    }
}
