namespace EcEniEngine
{
    /// <summary>
    /// Gateway of a EL6751-0010 slave: used when the slave matches the EL6751-0010 description of the slave XML data.
    /// </summary>
    public class EcEniGatewayEl67510010 : EcEniGateway
    {
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EEl67510010)) return false;
            var item = EcEniSlaveXml.XmlData.GetItem(slave);
            return item != null && item.Type == "EL6751-0010";
        }

        internal EcEniGatewayEl67510010(EcEniSlave slave)
            : base(slave)
        {
        }

        public override string ToTreeName()
        {
            return "EL6751-0010";
        }

        public class El67510010Settings
        {
            public int NodeId { get; set; }
        }

        public El67510010Settings Settings { get; set; } = new El67510010Settings();
    }
}
