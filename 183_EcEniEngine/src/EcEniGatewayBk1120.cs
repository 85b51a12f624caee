namespace EcEniEngine
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Gateway of a BK1120 slave: used when the slave matches the BK1120 description of the slave XML data.
    /// </summary>
    public class EcEniGatewayBk1120 : EcEniGateway
    {
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EBk1120)) return false;
            var item = EcEniSlaveXml.XmlData.GetItem(slave);
            return item != null && item.Type == "BK1120";
        }

        internal EcEniGatewayBk1120(EcEniSlave slave)
            : base(slave)
        {
        }

        public override string ToTreeName()
        {
            return "BK1120";
        }

        public class Bk1120CatalogDevice : CatalogDevice
        {
        }

        /// <summary>
        /// The slave's PDOs that belong to a module: those named after it.
        /// </summary>
        public static List<EcEniSlavePdo.Pdo> GetPdosOfModule(EcEniSlave slave, EcEniGatewayDevice.GatewayModuleEntry moduleEntry)
        {
            return GetPdosOfModule(slave, moduleEntry != null ? moduleEntry.Name : null);
        }

        public static List<EcEniSlavePdo.Pdo> GetPdosOfModule(EcEniSlave slave, Bk1120CatalogDevice device)
        {
            return GetPdosOfModule(slave, device != null ? device.Name : null);
        }

        private static List<EcEniSlavePdo.Pdo> GetPdosOfModule(EcEniSlave slave, string moduleName)
        {
            return slave.PdosData.Pdos.Where(p => moduleName != null && p.Name == moduleName).ToList();
        }
    }
}
