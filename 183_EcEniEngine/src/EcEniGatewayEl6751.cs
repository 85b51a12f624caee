namespace EcEniEngine
{
    /// <summary>
    /// Gateway of a EL6751 slave: used when the slave matches the EL6751 description of the slave XML data.
    /// </summary>
    public class EcEniGatewayEl6751 : EcEniGateway
    {
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EEl6751)) return false;
            var item = EcEniSlaveXml.XmlData.GetItem(slave);
            return item != null && item.Type == "EL6751";
        }

        internal EcEniGatewayEl6751(EcEniSlave slave)
            : base(slave)
        {
        }

        public override string ToTreeName()
        {
            return "EL6751";
        }
    }
}
