/*
 * Models a gateway slave whose process data objects and init commands come from a parsed IODD
 * file, and shows its state as one read-only object-dictionary entry at index 0x8000. GetOdActions
 * offers a file-load action aimed at that entry. WriteOdEntries takes the chosen path, checks and
 * parses the file, then replaces the stored content, IDs, PDOs and init commands. It also drops
 * the cached entry list so that ReadOdEntries rebuilds it. LoadCatalogData rebuilds PDOs and init
 * commands from the stored bytes, or builds a fixed default layout when no file is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EcEniEngine
{
	public class EcEniGatewayEl6224Slave : EcEniGatewaySlave
	{
		public byte[] Content
		{
			get;
			set;
		}
		public uint DeviceId
		{
			get;
			set;
		}
		public uint VendorId
		{
			get;
			set;
		}
		public string DeviceName
		{
			get;
			set;
		}
		public string Filename
		{
			get;
			set;
		}
		
		/// <summary>
		/// Registers the features this slave supports and starts with the placeholder "(empty)"
		/// catalog device until a file is loaded.
		/// </summary>
		public EcEniGatewayEl6224Slave(EcEniGatewayEl6224 gateway) : base(gateway)
		{
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EOdEntries);
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ENameIsReadOnly);
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ESettingsView);
			GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EOdActions);

			Name = "EL6224 Slave";
			CatalogDevice = CreateEmptyCatalogDevice();
		}

		/// <summary>
		/// Gateway slave to string
		/// </summary>
		/// <returns>Slave name</returns>
		public override String ToString()
		{
			return (Name);
		}

		/// <summary>
		/// Gateway slave name for slave tree
		/// </summary>
		/// <returns>Slave name in tree</returns>
		public override String ToTreeName()
		{
			// For example, UniqueId 3 and the default name give "S3 - EL6224 Slave".
			return ("S" + UniqueId.ToString() + " - " + Name);
		}

		/// <summary>
		/// Cached result of ReadOdEntries; null means the list must be rebuilt, and WriteOdEntries
		/// sets it back to null.
		/// </summary>
		private List<EcEniGatewayDevice.OdEntry> _odEntries = null;
		public override List<EcEniGatewayDevice.OdEntry> ReadOdEntries()
		{
			// The same list instance is returned on each call until a write clears the cache, so
			// edits made to it by callers persist.
			if (_odEntries != null)
				return (_odEntries);

			var odEntries = new List<EcEniGatewayDevice.OdEntry>();
			var odEntry1 = new EcEniGatewayDevice.OdEntry()
			{
				Index = (0x8000),
				Name = "Settings",
				Visible = true,
			};
			var od1SubIndex1 = new EcEniGatewayDevice.OdSubEntry();
			od1SubIndex1.Name = "IODD Content";
			od1SubIndex1.DataType = EcEniGatewayDevice.OdDataType.EString;
			od1SubIndex1.ReadOnly = true;
			// Only the byte count is shown, never the raw content, and this subentry is hidden.
			od1SubIndex1.Value = Content != null ? ("bytes: " + Content.Length) : "";
			od1SubIndex1.Visible = false;
			odEntry1.SubEntries.Add(od1SubIndex1);
			var od1SubIndex2 = new EcEniGatewayDevice.OdSubEntry();
			od1SubIndex2.Name = "DeviceID";
			od1SubIndex2.DataType = EcEniGatewayDevice.OdDataType.EUint;
			od1SubIndex2.ReadOnly = true;
			od1SubIndex2.Value = DeviceId.ToString();
			od1SubIndex2.Visible = true;
			odEntry1.SubEntries.Add(od1SubIndex2);
			var od1SubIndex3 = new EcEniGatewayDevice.OdSubEntry();
			od1SubIndex3.Name = "VendorID";
			od1SubIndex3.DataType = EcEniGatewayDevice.OdDataType.EUint;
			od1SubIndex3.ReadOnly = true;
			od1SubIndex3.Value = VendorId.ToString();
			od1SubIndex3.Visible = true;
			odEntry1.SubEntries.Add(od1SubIndex3);
			var od1SubIndex4 = new EcEniGatewayDevice.OdSubEntry();
			od1SubIndex4.Name = "Name";
			od1SubIndex4.DataType = EcEniGatewayDevice.OdDataType.EString;
			od1SubIndex4.ReadOnly = true;
			od1SubIndex4.Value = DeviceName ?? "";
			od1SubIndex4.Visible = true;
			odEntry1.SubEntries.Add(od1SubIndex4);
			var od1SubIndex5 = new EcEniGatewayDevice.OdSubEntry();
			od1SubIndex5.Name = "IODD File";
			od1SubIndex5.DataType = EcEniGatewayDevice.OdDataType.EString;
			od1SubIndex5.ReadOnly = true;
			od1SubIndex5.Value = Filename ?? "";
			od1SubIndex5.Visible = true;
			odEntry1.SubEntries.Add(od1SubIndex5);
			odEntries.Add(odEntry1);

			_odEntries = odEntries;
			return (_odEntries);
		}
		public override bool WriteOdEntries(List<EcEniGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
		{
			// Reads the requested path from entry 0x8000, falling back to "" when the value is
			// absent.
			string i32768_5 = EcEniGateway.GetOdValue(entries, 0x8000, 4, "");
			// A reload happens only when the value differs from the stored file name; writing back
			// the unchanged file name skips parsing.
			if ((Filename ?? "").Equals(i32768_5) == false)
			{
				// Fields are reset before validation, so a failed load leaves them empty instead
				// of keeping the previous file's data.
				Content = null;
				DeviceId = 0;
				VendorId = 0;
				DeviceName = "";
				Filename = "";

				var path = i32768_5;
				if (EcIoddFile.IsValid(path) == false)
				{
					Gateway.Slave.Device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrParsingFileFailed, Gateway.Slave.SlaveConfig.Settings.CustomName, "IODD", "unknown format");
					return (false);
				}
				var content = File.ReadAllBytes(path);
				EcIoddFile ioddFile;
				String error;
				if (EcIoddFile.Parse(content, out ioddFile, out error) == false)
				{
					Gateway.Slave.Device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrParsingFileFailed, Gateway.Slave.SlaveConfig.Settings.CustomName, "IODD", error);
					return (false);
				}
				Content = content;
				DeviceId = ioddFile.DeviceId;
				VendorId = ioddFile.VendorId;
				DeviceName = ioddFile.DeviceName;
				// Only the file name is stored, without its directory.
				Filename = Path.GetFileName(path);
				// Lists are replaced rather than appended so entries from an earlier file do not
				// remain.
				Pdos.Clear();
				InitCmds.Clear();
				Pdos.AddRange(ioddFile.Pdos);
				InitCmds.AddRange(ioddFile.InitCmds);
			}

			// The cache is cleared even when no reload happened, and the result of the dependency
			// update becomes the return value.
			_odEntries = null;
			return (UpdateSlaveDependencies(skipUpdateDependencies));
		}
		public override EcEniGatewayDevice.OdAction[] GetOdActions()
		{
			// The single action loads an "*.xml" file into entry 0x8000, subindex 5.
			var odActions = new List<EcEniGatewayDevice.OdAction>(new EcEniGatewayDevice.OdAction[] {
				new EcEniGatewayDevice.OdAction(){ Name = EcEniGatewayDevice.EGatewayAction.ELoadModuleDataFile, OdIndex = 0x8000, OdSubIndex = 5, AddInfo = new Dictionary<String, String> { {"Name", "IODD"}, {"Extensions", "*.xml"}}},
			});
			return (odActions.ToArray());
		}
		public void LoadCatalogData()
		{
			Pdos.Clear();
			InitCmds.Clear();

			// Without content, a default layout is built: inputs 0x1A00 on Sm 1, outputs 0x1600 on
			// Sm 0, and one init command to 0x8000:1 with 20 zero bytes. With i = 1 every offset
			// is zero, for example 0x8000 + (0 * 0x10).
			if (Content == null)
			{
				var i = 1u;
				var pdo0 = new EcEniSlavePdo.Pdo() { Index = (0x1A00 + (i - 1)), Name = "IO Inputs", Sm = 1, IsOutput = false };
				Pdos.Add(pdo0);
				var pdo1 = new EcEniSlavePdo.Pdo() { Index = (0x1600 + (i - 1)), Name = "IO Outputs", Sm = 0 };
				pdo1.IsOutput = true;
				Pdos.Add(pdo1);
				var startupCmds = new EcEniSlaveCoe.InitCmd() { Index = (0x8000 + ((i - 1) * 0x10)), SubIndex = 1, Data = new byte[20] };
				InitCmds.Add(startupCmds);
				return;
			}

			EcIoddFile ioddFile;
			String error;
			// On a parse failure, PDOs and init commands stay empty after the clear above.
			if (EcIoddFile.Parse(Content, out ioddFile, out error) == false)
			{
				Gateway.Slave.Device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrParsingFileFailed, Gateway.Slave.SlaveConfig.Settings.CustomName, "IODD", error);
				return;
			}

			// Filename is left unchanged here, because only the stored bytes are parsed again.
			DeviceId = ioddFile.DeviceId;
			VendorId = ioddFile.VendorId;
			DeviceName = ioddFile.DeviceName;
			Pdos.AddRange(ioddFile.Pdos);
			InitCmds.AddRange(ioddFile.InitCmds);
		}
		/// <summary>
		/// Returns a new placeholder device and group, both named "(empty)" with Id "0", on each
		/// call.
		/// </summary>
		public static EcEniGateway.CatalogDevice CreateEmptyCatalogDevice()
		{
			var group = new EcEniGateway.CatalogDeviceGroup { Name = "(empty)" };
			var result = new EcEniGateway.CatalogDevice
			{
				Id = "0",
				Name = "(empty)",
				Description = "(empty)",
				Group = group,
			};
			return (result);
		}
	}
}
