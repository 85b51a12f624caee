namespace EcEniEngine
{
    /// <summary>
    /// Gateway of a EL6631-0010 slave: used when the slave matches the EL6631-0010 description of the slave XML data.
    /// </summary>
    public class EcEniGatewayEl66310010 : EcEniGateway
    {
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EEl66310010)) return false;
            var item = EcEniSlaveXml.XmlData.GetItem(slave);
            return item != null && item.Type == "EL6631-0010";
        }

        internal EcEniGatewayEl66310010(EcEniSlave slave)
            : base(slave)
        {
        }

        public override string ToTreeName()
        {
            return "EL6631-0010";
        }
    }
}
