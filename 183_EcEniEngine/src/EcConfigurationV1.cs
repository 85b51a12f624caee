/*
 * Loads a saved configuration, gzip-compressed or plain XML, into the Devices list. The stream
 * overload picks the decoder and hands an XmlReader to the reader overload, which walks the
 * top-level elements. Metadata fills an EcSerializationInfo that every later step shares, Engine
 * feeds the engine's modules cache, and each Device goes through CreateDevice and then the private
 * slave loader. The optional IHelper callbacks let a caller read device settings and UI data.
 * After the walk, each device's dependencies are verified unless loading was cancelled.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System;
using System.CodeDom;
using System.IO;
using System.Linq;
using System.IO.Compression;

using DraneZa;

namespace EcEniEngine
{
	public class EcConfigurationV1
	{
		internal EcEniFile AppInstance {get; private set;}
		internal string ConfigName { get; set; }

		/// <summary>
		/// Optional. When it is null, device settings and all UI callbacks are skipped, and
		/// CreateDevice stops right after the Engine element.
		/// </summary>
		public IHelper Helper { get; set; }

		public List<EcEniDevice> Devices {get; private set;}

		public EcConfigurationV1(EcEniFile appInstance, string configName)
		{
			this.AppInstance = appInstance;
			this.ConfigName = configName;
			this.Devices = new List<EcEniDevice>();
		}

		void ParseMetadata(EcSerializationInfo serInfo, XPathNavigator metadataNode)
		{
			XPathNavigator e = metadataNode.SelectSingleNode("FileFormatVersion");
			serInfo.FileVersion = new Version(e.Value);

			e = metadataNode.SelectSingleNode("ProgramBuild");
			serInfo.ProgramVersion = (e != null) ? e.Value : "0.0.0.0";

			e = metadataNode.SelectSingleNode("ComputerName");
			if (e != null)
				serInfo.ComputerName = e.Value;
		}

		public bool LoadConfiguration(Stream inStream, bool isCompressed = true)
		{
			if (Logger.InternalError.AssertArgument(inStream != null, "inStream is null"))
				return false;

			// The GZipStream is opened with leaveOpen set, so disposing it leaves inStream open
			// for the plain-text retry in the catch block.
			try
			{
				// In the plain case the using block also disposes inStream itself.
				using (Stream xmlInputStream = isCompressed ? new GZipStream(inStream, CompressionMode.Decompress, true) : inStream)
				{
					var xmlReader = XmlReader.Create(xmlInputStream);

					this.Devices.Clear();
					return LoadConfiguration(xmlReader);
				}
			}
			catch (Exception ex)
			{
				// Data that is not gzip makes GZipStream throw InvalidDataException. The stream is
				// then rewound and read again uncompressed, which needs a seekable stream. Any
				// other exception, or a failure on the plain pass, yields false.
				if (isCompressed && (ex is InvalidDataException))
				{
					inStream.Position = 0;
					return LoadConfiguration(inStream, false);
				}

				return false;
			}
		}

		/// <summary>
		/// Returns false when the metadata major version is not 2 or cancel was pressed, and true
		/// otherwise. For example, FileFormatVersion "3.0" gives Major 3, which clears the flag and
		/// ends the loop.
		/// </summary>
		public bool LoadConfiguration(XmlReader xmlReader)
		{
			if (Logger.InternalError.AssertArgument(xmlReader != null, "xmlReader is null"))
				return false;

			EcSerializationInfo serInfo = new EcSerializationInfo{FileType = EcSerializationInfo.EFileType.ECustom, CurrentXmlSource = this.ConfigName, LanguageTag = AppInstance.LanguageTag};

			this.Devices.Clear();
			// Positions the reader on the root element, so the Read calls below walk its
			// descendants.
			xmlReader.MoveToContent();

			bool hadError = true;
			// hadError acts as the continue flag: the loop stops as soon as it becomes false.
			while (xmlReader.Read() && hadError)
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					String tagName = xmlReader.Name;
					switch (tagName)
					{
						case "Metadata":
						{
							// ReadSubtree copies just this element into an XPathDocument and moves
							// the reader past it. The navigator starts at the document node, so
							// the element itself must still be selected by name.
							XPathNavigator nav = (new XPathDocument(xmlReader.ReadSubtree())).CreateNavigator();
							nav = nav.SelectSingleNode("Metadata");
							ParseMetadata(serInfo, nav);

							if (serInfo.FileVersion.Major != 2)
								hadError = false;
							break;
						}
						case "Engine":
						{
							XPathNavigator nav = (new XPathDocument(xmlReader.ReadSubtree())).CreateNavigator();
							nav = nav.SelectSingleNode("Engine/ModulesCache");
							this.AppInstance.EniEngine.ModulesCache.LoadConfiguration(serInfo, nav);
							break;
						}
						case "Device":
						{
							// CreateDevice keeps reading from the same reader up to the end of
							// this Device element, so the outer loop resumes after it.
							EcEniDevice device = CreateDevice(serInfo, xmlReader, this);
							this.Devices.Add(device);
							break;
						}
					}

					//ProgressBar checks if we need to cancel loading
					if (EcProgressBar.WasCancelPressed())
						hadError = false;
				}
			}

			// Runs even when the version check stopped the loop, but not after a cancel.
			if (!EcProgressBar.WasCancelPressed())
			{
				foreach (EcEniDevice device in this.Devices)
				{
					device.VerifyUpdateDependencies(disableUndoRedo: false);
				}
			}

			return hadError;
		}

		/// <summary>
		/// At Engine, creates the engine-side device config, stores it in
		/// serInfo.DeviceConfiguration, and wraps it in an EcEniDevice named from the Device's Name
		/// attribute. At Ui, passes the node to the helper and stops. The result is null if no
		/// Engine element is read first.
		/// </summary>
		private static EcEniDevice CreateDevice(EcSerializationInfo serInfo, XmlReader reader, EcConfigurationV1 config)
		{
			if (Logger.InternalError.AssertArgument(reader != null && config != null, null))
				return null;

			EcEniDevice loadedDevice = null;

			// Read while the reader still sits on the Device element, before Read moves it on.
			string deviceName = reader.GetAttribute("Name");

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("Engine"))
					{
						XPathNavigator navEngine = (new XPathDocument(reader.ReadSubtree())).CreateNavigator();
						navEngine = navEngine.SelectSingleNode("Engine");

						EcConfigDevice deviceConfig = config.AppInstance.EniEngine.CreateDevice();
						serInfo.DeviceConfiguration = deviceConfig;

						loadedDevice = new EcEniDevice(config.AppInstance, deviceConfig) {
							Name = deviceName
						};

						if (config.Helper != null)
						{
							XPathNavigator navEngineSettings = navEngine.SelectSingleNode("Settings");
							config.Helper.OnDeserializeConfigDevice(serInfo, navEngineSettings, loadedDevice);
						}
						else
							break;
					}
					else if (reader.Name.Equals("Ui"))
					{
						XPathNavigator navUi = (new XPathDocument(reader.ReadSubtree())).CreateNavigator();
						navUi = navUi.SelectSingleNode("Ui");

						if (config.Helper != null)
							config.Helper.OnDeviceLoadUiConfiguration(serInfo, navUi, loadedDevice);
						break;
					}
				}
			}

			if (loadedDevice != null)
				LoadConfiguration(loadedDevice, serInfo, reader, config);

			return loadedDevice;
		}

		/// <summary>
		/// Reads until the end tag of the current Device, loading each Slave subtree through the
		/// navigator overload.
		/// </summary>
		private static void LoadConfiguration(EcEniDevice device, EcSerializationInfo serInfo, XmlReader reader, EcConfigurationV1 config)
		{
			if (Logger.InternalError.AssertArgument(reader != null, null))
				return;

			List<EcEniSlave> loadedSlaves = new List<EcEniSlave>();

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Device"))
					break;

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("Slave"))
					{
						XPathNavigator navSlave = (new XPathDocument(reader.ReadSubtree())).CreateNavigator();
						navSlave = navSlave.SelectSingleNode("Slave");

						EcEniSlave loadedSlave = LoadConfiguration(serInfo, device, navSlave, config);
						// Null slaves are not added.
						if (loadedSlave != null)
							loadedSlaves.Add(loadedSlave);
					}
				}
			}

			// add all loaded slaves to device
			if (loadedSlaves.Count > 0)
			{
				// The next free station address is one past the highest loaded PhysAddr. For
				// example, slaves at 1001, 1002 and 1005 give 1006.
				device.StartStationAddress = loadedSlaves.Max(s => s.SlaveConfig.Settings.PhysAddr) + 1;
				device.OpBuildTree(loadedSlaves);
			}

			// Runs even when no slave was loaded.
			device.UpdateDependencies();
		}

		/// <summary>
		/// If the stored ESI path no longer exists, looks the device up by vendor id, product code
		/// and revision (0 when absent) and takes that file's name; with no match the path stays as
		/// it is. A missing PotentialRefClock becomes false.
		/// </summary>
		private static void PatchConfiguration(EcEniSlave slave)
		{
			EcConfigSlave slaveConfig = slave.SlaveConfig;

			if (!string.IsNullOrEmpty(slaveConfig.Id.EsiFileName) && !File.Exists(slaveConfig.Id.EsiFileName))
			{
				var f = EcEsiManager.Create(slave.Device.ConfigDevice.EniEngine).FindFirstDevice(slaveConfig.Id.VendorId, slaveConfig.Information.ProductCode, (slaveConfig.Information.RevisionNo.HasValue) ? (UInt32)slaveConfig.Information.RevisionNo.Value : 0);
				if (f != null)
					slaveConfig.Id.EsiFileName = EcEsiManager.Create(slave.Device.ConfigDevice.EniEngine).FindEsiFileNameByFileId(f.FileId);
			}

			if (slaveConfig.Information.Dc != null)
			{
				if (!slaveConfig.Information.Dc.PotentialRefClock.HasValue)
					slaveConfig.Information.Dc.PotentialRefClock = false;
			}
		}

		/// <summary>
		/// Returns null when the slave has no Ui node, or when its engine config fails to load
		/// while ProcessSlavesWithValidEsiInfo is off. Otherwise it applies the icon and the
		/// helper's UI data, then patches the config.
		/// </summary>
		private static EcEniSlave LoadConfiguration(EcSerializationInfo serInfo, EcEniDevice device, XPathNavigator slaveNode, EcConfigurationV1 config)
		{
			XPathNavigator navEngine = slaveNode.SelectSingleNode("Engine");

			EcConfigSlave slaveConfig = EcConfigSlave.LoadConfiguration(serInfo, navEngine);
			if (!EcEniEngineDefaults.ProcessSlavesWithValidEsiInfo && slaveConfig == null)
				return null;

			XPathNavigator navUi = slaveNode.SelectSingleNode("Ui");
			if (navUi == null)
				return null;

			EcEniSlave slave = EcEniSlave.CreateSlave(device, slaveConfig);

			XPathNavigator navImage = navUi.SelectSingleNode("ImageData16x14");
			if (navImage != null)
			{
				// The icon comes from the element's text and is kept only when the conversion
				// returns bytes.
				byte[] image = EcXmlUtility.EncodeImage(navImage.Value);
				if (image != null)
					slave.IconAsBytes = image;
			}

			if (config.Helper != null)
				config.Helper.OnSlaveLoadUiConfiguration(serInfo, navUi, slave);

			PatchConfiguration(slave);

			return slave;
		}

		/// <summary>
		/// Callbacks are invoked only when Helper is set. OnDeviceLoadUiConfiguration may get a
		/// null device.
		/// </summary>
		public interface IHelper
		{
			void OnDeserializeConfigDevice(EcSerializationInfo serInfo, XPathNavigator settingsNode, EcEniDevice device);
			void OnDeviceLoadUiConfiguration(EcSerializationInfo serInfo, XPathNavigator uiNode, EcEniDevice device);
			void OnSlaveLoadUiConfiguration(EcSerializationInfo serInfo, XPathNavigator uiNode, EcEniSlave slave);
		};
	};
}
