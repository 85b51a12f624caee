/*
 * Models one module behind a BK1120 gateway as a gateway slave bound to a single module entry. The
 * constructor sets its gateway feature flags and a default name. Display names prefer the module
 * entry's name over Name. LoadCatalogData fills Pdos from the gateway's per-module PDO lookup.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Serialization;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{
	public class EcEniGatewayBk1120Slave : EcEniGatewaySlave
	{
		public EcEniGatewayDevice.GatewayModuleEntry ModuleEntry { get; set; }

		public EcEniGatewayBk1120Slave(EcEniGatewayBk1120 gateway, EcEniGatewayDevice.GatewayModuleEntry moduleEntry)
			: base(gateway)
		{
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);

			// Don't allow user to edit slave name
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ENameIsReadOnly);

			// Add slave EtherCAT information view
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);

			// Add slave PDO objects view
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EPdoView);

			// Add slave variables view
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EVariablesView);

			// Initialize slave with catalog default values
			Name = "BK1120 Slave";
			ModuleEntry = moduleEntry;
		}

		public override string ToString()
		{
			// With no module entry this falls back to Name, which is "BK1120 Slave" unless changed
			// after construction.
			return ModuleEntry != null ? ModuleEntry.Name : Name;
		}

		public override string ToTreeName()
		{
			// For example, UniqueId 3 and a module entry named "M1" give "S3 - M1".
			return "S" + UniqueId + " - " + (ModuleEntry != null ? ModuleEntry.Name : Name);
		}

		public void LoadCatalogData(EcEniSlave slave)
		{
			var pdos = EcEniGatewayBk1120.GetPdosOfModule(slave, ModuleEntry);

			// Pdos is never cleared here, so each call appends the module's PDO clones again.
			foreach (var pdo in pdos)
				Pdos.Add(pdo.Clone());
		}

		public static List<EcEniSlavePdo.Pdo> GetPdosOfModule(EcEniSlave slave, EcEniGatewayBk1120.Bk1120CatalogDevice device)
		{
			return EcEniGatewayBk1120.GetPdosOfModule(slave, device);
		}
	}
}
