using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xsd.Generated;
using DraneZa;
using DraneZa.Logger;

namespace EcEniEngine.Xsd.Esi
{
	/// <summary>
	/// Serialize a SCI file content from internal data representation.
	/// </summary>
	public class EcSciFile
	{
		#region xml file content

		/// <summary>
		/// The clear text xml file content.
		/// </summary>
		private EtherCATInfo _xmlContent;
		#endregion


		#region Save SCI file
		#region public bool Save(EcEsiConfigSlave slave, EcEniSlave eniSlave, string filename, bool binary)

		/// <summary>
		/// Saves the SCI file content to disk.
		/// </summary>
		/// <param name="slave">The selected slave's SCI data in volatile memory representation.</param>
		/// <param name="eniSlave">The selected slave's generatable ENI data in volatile memory representation.</param>
		/// <param name="filename">The full path of the file to save to.</param>
		/// <param name="binary">If true the SCI file content will be saved as a binary file otherwise the 
		/// SCI file content will be saved as clear text.</param>
		/// <param name="compress">If true the SCI file content will be saved as a compressed file otherwise uncompressed.</param>
		/// <returns>True on success otherwise false.</returns>
		public bool Save(EcEsiConfigSlave slave, EcEniSlave eniSlave, string filename, bool binary, bool compress = false)
		{
			// The InternalError assert helpers return true when their check fails, so each guard
			// returns false on bad input.
			if (InternalError.AssertArgument(slave != null, "EcEsiFile.Save: slave is null!"))
				return false;
			if (InternalError.AssertArgument(eniSlave != null, "EcEsiFile.Save: eniSlave is null!"))
				return false;
			if (InternalError.AssertPathArgument(filename, "EcEsiFile.Save: filename is null!"))
				return false;

			try
			{
				// File.Create replaces any existing file at this path. The inner overload closes
				// the stream when it returns.
				using (var stream = File.Create(filename))
				{
					// The full path is passed on; the Sci Name is later taken from it as the file
					// name without extension.
					return Save(slave, eniSlave, filename, stream, binary, compress);
				}
			}
			catch (Exception ex)
			{
				// Failures from File.Create, such as a missing directory or denied access, end up
				// here and are logged, not rethrown.
				LogManager.GlobalLogger.LogException("EcEsiFile.Save", ex);
				return false;
			}
		}
		#endregion

		#region public bool Save(EcEsiConfigSlave slave, EcEniSlave eniSlave, string filename,Stream stream, bool binary)

		/// <summary>
		/// Saves the SCI file content to a stream. (e.g Socket)
		/// </summary>
		/// <param name="slave">The selected slave's SCI data in volatile memory representation.</param>
		/// <param name="eniSlave">The selected slave's generatable ENI data in volatile memory representation.</param>
		/// <param name="filename">The name of the file to save (without path).</param>
		/// <param name="stream">The output stream for the SCI file to save.</param>
		/// <param name="binary">If true the SCI file content will be saved as a binary file otherwise the 
		/// SCI file content will be saved as clear text.</param>
		/// <param name="compress">If true the SCI file content will be saved as a compressed file otherwise uncompressed.</param>
		/// <returns>True on success otherwise false.</returns>
		public bool Save(EcEsiConfigSlave slave, EcEniSlave eniSlave, string filename, Stream stream, bool binary, bool compress = true)
		{
			// compress defaults to true here but to false in the file overload. Two calls with
			// otherwise equal arguments can therefore give different output.
			if (InternalError.AssertArgument(slave != null, "EcEsiFile.Save: slave is null!"))
				return false;
			if (InternalError.AssertStreamArgument(stream, true, "EcEsiFile.Save: stream is null!"))
				return false;

			try
			{
				// When compress is false, finalStream is the caller's stream and this using
				// disposes it. When compress is true, disposing the GZipStream also closes the
				// caller's stream, because it is not opened with leaveOpen. Either way the stream
				// is closed on return. The compressed data is complete only once the GZipStream
				// has been disposed.
				using (var finalStream = compress ? new GZipStream(stream, CompressionMode.Compress) : stream)
				{
					// Generation and serialization finish in memory before any byte is copied. A
					// null result returns false with no content copied.
					var content = Save(slave, eniSlave, binary,filename);
					if (content == null) return false;

					EcXmlUtility.CopyStream(new MemoryStream(content), finalStream);
					return true;
				}
			}
			catch (Exception ex)
			{
				LogManager.GlobalLogger.LogException("EcEsiFile.Save", ex);
			}
			return false;
		}
		#endregion


		#region public byte[] Save(EcEsiConfigSlave[] slaves, EcEniSlave eniSlave, bool binary)

		/// <summary>
		/// Saves the SCI file content to a stream. (e.g Socket)
		/// </summary>
		/// <param name="slave">
		/// The selected slave's SCI data in volatile memory representation. 
		/// This slave acts as the template for the group. All prperties (PreopTimeout,etc.) are
		/// copies from this slave into the grouped SCI.
		/// </param>
		/// <param name="eniSlave">The selected slave's generatable ENI data in volatile memory representation.</param>
		/// <param name="binary">If true the SCI file content will be saved as a binary file otherwise the 
		/// SCI file content will be saved as clear text.</param>
		/// <param name="filename">The name of the file to save (without path).</param>
		/// <returns></returns>
		public byte[] Save(EcEsiConfigSlave slave, EcEniSlave eniSlave, bool binary, string filename)
		{
			// The single slave is wrapped in a one-element array, so exactly one device is
			// generated. _xmlContent is overwritten, and SaveContent serializes this slave's
			// content until the next generation.
			GenerateXmlContent(new[]{ slave }, eniSlave, binary, filename);
			return SaveContent(binary);
		}
		#endregion


		#region public bool SaveContent(string filename, bool binary, bool compress)

		/// <summary>
		/// Save the stream to disk in the given path.
		/// </summary>
		/// <param name="filename">the output path for saving.</param>
		/// <param name="binary">If true the data will be saved in binary format otherwise in clear text.</param>
		/// <param name="compress">If true the data will be compressed otherwise the data won't be compressed.</param>
		/// <returns>True on success otherwise false.</returns>
		public bool SaveContent(string filename, bool binary, bool compress)
		{
			// Nothing is regenerated here. The file receives whatever GenerateXmlContent produced
			// last.
			if (InternalError.AssertPathArgument(filename, "EcEsiFile.SaveContent: filename is null!"))
				return false;

			try
			{
				// With compress set, the GZipStream owns the FileStream and closes it on dispose.
				using (var stream = compress ? (Stream)new GZipStream(File.Create(filename), CompressionMode.Compress) : File.Create(filename))
				{
					var content = SaveContent(binary);
					if (content == null) return false;

					EcXmlUtility.CopyStream(new MemoryStream(content), stream);
					return true;
				}
			}
			catch (Exception ex)
			{
				LogManager.GlobalLogger.LogException("EcEsiFile.SaveContent", ex);
				return false;
			}
		}

		#endregion

		#region public byte[] SaveContent(bool binary)

		/// <summary>
		/// Returns a byte array with the serailized xml content.
		/// </summary>
		/// <param name="binary">If true the data will be saved in binary format otherwise in clear text.</param>
		/// <returns>An array with the serialized xml content.</returns>
		public byte[] SaveContent(bool binary)
		{
			// _xmlContent is null until GenerateXmlContent has run once. An early return there on
			// a failed list check leaves the previous content in place.
			if (InternalError.AssertArgument(_xmlContent != null, "EcEsiFile.SaveContent(): _xmlContent is null!"))
				return null;

			try
			{

				var memStream = new MemoryStream();
				// BinaryFormatter takes the whole EtherCATInfo graph, including the VendorSpecific
				// value. That is why XmlNodeFromDoc stores plain text on the binary path.
				if (binary)
				{
					var serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					serializer.Serialize(memStream, _xmlContent);
				}
				else
				{
                    // The XmlSerializer(Type) constructor reuses one generated assembly for
                    // EtherCATInfo across calls.
                    var serializer = new XmlSerializer(typeof(EtherCATInfo));
					serializer.Serialize(memStream, _xmlContent);
				}
				// ToArray copies only the bytes written, not the spare buffer capacity.
				return memStream.ToArray();
			}
			catch (Exception ex)
			{
				LogManager.GlobalLogger.LogException("EcEsiFile.SaveContent", ex);
				return null;
			}
		}
		#endregion

		#endregion

	
		/// <summary>
		/// Generates the crazy esi formatted xml structure.
		/// </summary>
		public void GenerateXmlContent(EcEsiConfigSlave[] configSlaves, EcEniSlave eniSlave, bool binary, string filename)
		{
			if (InternalError.AssertListArgument(configSlaves, "EcEsiFile.GenerateXmlContent(): configSlaves is null!"))
				return;
			// GetEsiGroup may return null. The fixed "SCIs" group is then written, and each
			// device's GroupType repeats the same value, so devices always refer to the single
			// group at index 0.
			EcEsiCacheDb.GroupRow group = eniSlave.GetEsiGroup();

			//First create the whole content
			_xmlContent = new EtherCATInfo();
			_xmlContent.Descriptions = new EtherCATInfoDescriptions();
			// Exactly one group is written per file, however many slaves are passed.
			_xmlContent.Descriptions.Groups = new EtherCATInfoDescriptionsGroup[1];
			if (group != null)
				_xmlContent.Descriptions.Groups[0] = new EtherCATInfoDescriptionsGroup
				{
					Type = group.GroupId,
					Name = ConvertNameType(group.Description)
				};
			else
				_xmlContent.Descriptions.Groups[0] = new EtherCATInfoDescriptionsGroup
				{
					Type = "SCIs",
					Name = ConvertNameType("SCIs")
				};

			var devices = new List<EtherCATInfoDescriptionsDevice>();
			// One device is produced per configSlave. Settings, PDOs, DC data and init commands
			// for every device come from the same eniSlave; only identity and description data
			// differ per slave.
			foreach (var configSlave in configSlaves)
			{
				var newDevice = new EtherCATInfoDescriptionsDevice();
				// Convert Information
				_xmlContent.Vendor = new EtherCATInfoVendor
				{
					Id = configSlave.Id.VendorId.ToString(),
					Name = ConvertNameType(configSlave.Id.VendorName)
				};
				newDevice.Name = ConvertNameType(configSlave.Information.Name);
				newDevice.URL = ConvertNameType(configSlave.Information.Url);
				newDevice.Physics = configSlave.Information.Physics;
				newDevice.GroupType = group != null ? group.GroupId : "SCIs";

				//First the distinguishing attributes
				newDevice.Type = new DeviceTypeType
				{
					ProductCode = EcXmlUtility.ToHexDec(configSlave.Information.ProductCode),
					RevisionNo = EcXmlUtility.ToHexDec(configSlave.Information.RevisionNo.GetValueOrDefault()),
					SerialNo = configSlave.Information.SerialNo != 0 ? EcXmlUtility.ToHexDec(configSlave.Information.SerialNo) : null,
					CheckProductCodeSpecified = true,
					CheckProductCode = (DeviceTypeTypeCheckProductCode)(eniSlave.SettingsData.Settings.CheckProductCode ? 1 : 0),
					CheckRevisionNoSpecified = true,
					CheckRevisionNo = ConvertCheckType(eniSlave.SettingsData.Settings.CheckRevisionNo),
					CheckSerialNoSpecified = true,
					CheckSerialNo = (DeviceTypeTypeCheckSerialNo)(eniSlave.SettingsData.Settings.CheckSerialNo ? 1 : 0),
					Value = configSlave.Information.Type,
					ModulePdoGroup = (int)configSlave.Information.ModulePdoGroup,
					UseLrdLwr = eniSlave.SettingsData.Settings.UseLrdLwr,
					UseLrdLwrSpecified = true
				};


				#region Conver Sci
				newDevice.Sci = new DeviceTypeSci
				{
					CreatedBy = new DeviceTypeSciCreatedBy
					{
						Company = EcOemDataManager.Instance.Get("CompanyName"),
						VendorId = EcOemDataManager.Instance.GetAsInt("VendorId") == 0 ? ((uint)0x4154).ToString() : EcOemDataManager.Instance.Get("VendorId"),
						Tool = new DeviceTypeSciCreatedByTool
						{
							Value = EcOemDataManager.Instance.Get("ProductName"),
							Version = EcEniEngineDefaults.AssemblyVersionString
						}
					},
					Guid = Guid.NewGuid().ToString(),
					Name = ConvertNameType(Path.GetFileNameWithoutExtension(filename))
				};

				//Second the aslwys existing structures
				if (configSlave.Information.SubDevices != null)
				{
					var subDevices = new List<DeviceTypeSubDevice>();
					foreach (var subDevice in configSlave.Information.SubDevices)
					{
						DeviceTypeSubDevice newSubDevice = new DeviceTypeSubDevice
						{
							PreviousDeviceSpecified = subDevice.PreviousDevice.HasValue,
							PreviousDevice = subDevice.PreviousDevice.HasValue ? (int)subDevice.PreviousDevice.Value : 0,
							ProductCode = subDevice.ProductCode.HasValue ? EcXmlUtility.ToHexDec(subDevice.ProductCode.Value) : null,
							RevisionNo = subDevice.RevisionNo.HasValue ? EcXmlUtility.ToHexDec(subDevice.RevisionNo.Value) : null,
							PreviousPortNoSpecified = subDevice.PreviousPortNo.HasValue,
							PreviousPortNo = subDevice.PreviousPortNo.HasValue ? (int)subDevice.PreviousPortNo.Value : 0
						};
						subDevices.Add(newSubDevice);
					}
					newDevice.SubDevice = subDevices.ToArray();
				}

				// The icon bytes are always tagged ImageData16x14.
				newDevice.Item = configSlave.Information.IconAsBytes;
				newDevice.ItemElementName = ItemChoiceType6.ImageData16x14;
				newDevice.Invisible = configSlave.Information.Invisible;
				if (configSlave.Information.Crc32 != null)
					newDevice.Crc32 = configSlave.Information.Crc32.ToString();
				if (configSlave.Information.Info != null)
				{
					newDevice.Info = new InfoType();
					if (configSlave.Information.Info.EbusCurrent.HasValue)
					{
						newDevice.Info.Electrical = new InfoTypeElectrical
						{
							EBusCurrent = configSlave.Information.Info.EbusCurrent.Value
						};
					}
					if (configSlave.Information.Info.EtherCatpSupported)
					{
						// Electrical may already hold the EBus current; reusing it keeps both when
						// both are present.
						if (newDevice.Info.Electrical == null)
							newDevice.Info.Electrical = new InfoTypeElectrical();
						newDevice.Info.Electrical.EtherCATp = new InfoTypeElectricalEtherCATp
						{
							Device = new InfoTypeElectricalEtherCATpDevice
							{
								Up = new InfoTypeElectricalEtherCATpDeviceUP
								{
									MinVoltage = (float)configSlave.Information.Info.MinVoltageUp,
									PowerSupply = configSlave.Information.Info.PowerSupplyUp,
									Current = new InfoTypeElectricalEtherCATpDeviceUPCurrent
									{
										Value = (float)configSlave.Information.Info.CurrentUp,
										Type = ConvertCurrentType(configSlave.Information.Info.CurrentTypeUp)
									},
								},
								Us = new InfoTypeElectricalEtherCATpDeviceUS
								{
									MinVoltage = (float)configSlave.Information.Info.MinVoltageUs,
									PowerSupply = configSlave.Information.Info.PowerSupplyUs,
									Current = new InfoTypeElectricalEtherCATpDeviceUSCurrent
									{
										Value = (float)configSlave.Information.Info.CurrentUs,
										Type = ConvertCurrentType(configSlave.Information.Info.CurrentTypeUs)
									},
								}
							}
						};
						if (configSlave.Information.Info.UpLoadEnable && newDevice.Info.Electrical.EtherCATp.Device.Up!=null)
							newDevice.Info.Electrical.EtherCATp.Device.Up.External =new InfoTypeElectricalEtherCATpDeviceUPChannel[1];
						if (configSlave.Information.Info.UsLoadEnable && newDevice.Info.Electrical.EtherCATp.Device.Us != null)
							newDevice.Info.Electrical.EtherCATp.Device.Us.External = new InfoTypeElectricalEtherCATpDeviceUSChannel[1];
						
						newDevice.Info.Electrical.EtherCATp.PowerSupply = new InfoTypeElectricalEtherCATpPowerSupply
						{
							Up = new InfoTypeElectricalEtherCATpPowerSupplyUP
							{
								MaxCurrent = (float)configSlave.Information.Info.MaxCurrentUp
							},
							Us = new InfoTypeElectricalEtherCATpPowerSupplyUS
							{
								MaxCurrent = (float)configSlave.Information.Info.MaxCurrentUs
							}
						};
					}
					if (configSlave.Information.Info.StateMachine != null)
					{
						newDevice.Info.StateMachine = new InfoTypeStateMachine();
						if (configSlave.Information.Info.StateMachine.Timeout != null)
						{
							// Whether Timeout is written depends on configSlave, but all four
							// values come from the project settings on eniSlave.
							newDevice.Info.StateMachine.Timeout = new InfoTypeStateMachineTimeout
							{
								PreopTimeout = (int)eniSlave.SettingsData.Settings.PreopTimeout,
								SafeopOpTimeout = (int)eniSlave.SettingsData.Settings.SafeopOpTimeout,
								BackToInitTimeout = (int)eniSlave.SettingsData.Settings.BackToInitTimeout,
								BackToSafeopTimeout = (int)eniSlave.SettingsData.Settings.BackToSafeopTimeout
							};
						}
					}
					if (configSlave.Information.Info.Ports != null)
					{
						var portList = new List<InfoTypePort>();
						foreach (var port in configSlave.Information.Info.Ports)
						{
							var newPort = new InfoTypePort
							{
								Type = ConvertPorts(port.Type),
								Label = port.Label,
								EtherCATp = ConvertPortEtherCatP(port)
							};
							portList.Add(newPort);
						}
						newDevice.Info.Port = portList.ToArray();
					}
					// An identification address of 0 is left out.
					newDevice.Info.IdentificationAdo = configSlave.Information.Info.IdentificationAdo != 0 ? EcXmlUtility.ToHexDec(configSlave.Information.Info.IdentificationAdo) : null;
					newDevice.Info.IdentificationReg134 = configSlave.Information.Info.IdentificationReg134;
				}
				if (configSlave.Information.SyncUnits != null)
				{
					var suList = new List<DeviceTypeSU>();
					foreach (var su in configSlave.Information.SyncUnits)
					{
						// SeparateSu and SeparateFrame are written only when set; unset ones fall
						// back to false without being serialized.
						var newSu = new DeviceTypeSU
						{
							SeparateSu = su.SeparateSu.GetValueOrDefault(),
							SeparateSuSpecified = su.SeparateSu.HasValue,
							SeparateFrame = su.SeparateFrame.GetValueOrDefault(),
							SeparateFrameSpecified = su.SeparateFrame.HasValue,
							Value = su.Content
						};
						suList.Add(newSu);
					}
					newDevice.Su = suList.ToArray();
				}
				if (configSlave.Information.VendorSpecific != null)
				{
					// VendorSpecific holds document text on the binary path and a detached element
					// otherwise.
					newDevice.VendorSpecific = XmlNodeFromDoc(configSlave.Information.VendorSpecific, binary);
				}


				#region Profile

				var profileList = new List<DeviceTypeProfile>();
				// Profiles, Fmmus and SyncManagers are iterated without a null check, so they must
				// be at least empty lists.
				foreach (var profile in configSlave.Information.Profiles)
				{
					var newProfile = new DeviceTypeProfile();
					ConvertProfile(profile, newProfile);
					profileList.Add(newProfile);
				}
				newDevice.Profile = profileList.ToArray();
				#endregion
				#endregion

				#region Convert PdiData

				#region fmmu

				var fmmuList = new List<DeviceTypeFmmu>();
				foreach (var fmmu in configSlave.Information.Fmmus)
				{
					// The Sm and Su attributes of an Fmmu are written only when set.
					var newFmmu = new DeviceTypeFmmu
					{
						Value = ConvertFmmuType(fmmu.Type),
						SmSpecified = fmmu.Sm.HasValue,
						Sm = fmmu.Sm.HasValue ? (int)fmmu.Sm.Value : 0,
						SuSpecified = fmmu.Su.HasValue,
						Su = fmmu.Su.HasValue ? (int)fmmu.Su.Value : 0
					};
					fmmuList.Add(newFmmu);
				}
				newDevice.Fmmu = fmmuList.ToArray();

				#endregion

				#region Sm and Pdo's

				var smList = new List<DeviceTypeSM>();
				// smIdx starts at -1 and is raised before any skip, so it always equals the
				// position of sm in SyncManagers, counting the mailbox managers that are left out.
				// PDOs are matched against that position, not against the position of the written
				// Sm element. For example, with MBoxOut, MBoxIn, Outputs and Inputs and MBoxIn
				// disabled, Outputs is still index 2 although it is the second element written.
				int smIdx = -1;
				foreach (var sm in configSlave.Information.SyncManagers)
				{
					int exists = 0;
					smIdx ++;
					// Mailbox managers are written only when Enable is set and true. Process data
					// managers ignore Enable and are written only when PDOs are assigned to their
					// index, so an Outputs or Inputs manager without PDOs is dropped.
					if (sm.Type == EcEsiSyncManagerType.EMboxIn || sm.Type == EcEsiSyncManagerType.EMboxOut)
					{
						if (!sm.Enable.HasValue)
							continue;
						if (!sm.Enable.Value)
							continue;
						exists = 1;
					}
					else
					{
						// Only an Inputs manager reads the input PDOs; every other non-mailbox
						// type, an undefined one included, reads the output PDOs.
						ReadOnlyCollection<EcEniSlavePdo.Pdo> pdoList = ((sm.Type == EcEsiSyncManagerType.EInputs) ? eniSlave.PdosData.InputPdos : eniSlave.PdosData.OutputPdos);

						//Calculate the ExactSize
						var exactSize = CalcByteLength(pdoList, smIdx);
						// The && short-circuits, so CountPdoBySm only runs when the length is
						// above zero and never sees a null list. Both tests must pass: a PDO
						// pointing at the manager with a summed length of zero drops it, and so
						// does a non-zero length made only of PDOs that CountPdoBySm skips.
						exists = exactSize > 0 && CountPdoBySm(pdoList, sm, smIdx) > 0 ? 1 : 0;
					}
					if (exists == 1)
					{
						var newSm = new DeviceTypeSM
						{
							Value = ConvertSyncManagerType(sm.Type),
							DefaultSize = sm.DefaultSize.HasValue ? sm.DefaultSize.Value.ToString() : null,
							MinSize = sm.MinSize.HasValue ? sm.MinSize.Value.ToString() : null,
							MaxSize = sm.MaxSize.HasValue ? sm.MaxSize.Value.ToString() : null,
							VirtualSpecified = sm.Virtual.HasValue,
							Virtual = sm.Virtual.HasValue ? sm.Virtual.Value : false,
							StartAddress = sm.StartAddress != 0 ? EcXmlUtility.ToHexDec(sm.StartAddress) : null,
							Enable = "1",
							ControlByte = sm.ControlByte.ToString(),
							OpOnly = sm.OpOnly
						};
						smList.Add(newSm);
					}
				}
				newDevice.Sm = smList.ToArray();


				#region Pdi Data

				// Output PDOs become RxPdo and input PDOs TxPdo. ConvertPdo filters on Sm on its
				// own, independently of which Sm elements were written above.
				newDevice.RxPdo = ConvertPdo(eniSlave.PdosData.OutputPdos).ToArray();
				newDevice.TxPdo = ConvertPdo(eniSlave.PdosData.InputPdos).ToArray();

				#endregion

				#endregion

				#region Convert Mailbox

				if (configSlave.Information.Mailbox != null)
				{
					newDevice.Mailbox = new DeviceTypeMailbox
					{
						DataLinkLayer = configSlave.Information.Mailbox.DataLinkLayer.GetValueOrDefault()
					};
					if (configSlave.Information.Mailbox.Aoe != null)
					{
						newDevice.Mailbox.AoE = new DeviceTypeMailboxAoE
						{
							AdsRouter = configSlave.Information.Mailbox.Aoe.AdsRouter,
							GenerateOwnNetId = configSlave.Information.Mailbox.Aoe.GenerateOwnNetId,
							InitializeOwnNetId = configSlave.Information.Mailbox.Aoe.InitializeOwnNetId,
							InitCmd = ConvertAoeInitCmds(eniSlave.AoeData.InitCmds)
						};
					}
					if (configSlave.Information.Mailbox.Eoe != null)
					{
						newDevice.Mailbox.EoE = new DeviceTypeMailboxEoE
						{
							IP = configSlave.Information.Mailbox.Eoe.IpAddressAssigned,
							MAC = configSlave.Information.Mailbox.Eoe.VirtualMacAddressAssigned,
							TimeStamp = configSlave.Information.Mailbox.Eoe.TimeStampSupported,
							InitCmd = ConvertEoeInitCmds(eniSlave.EoeData.InitCmds)
						};
					}
					if (configSlave.Information.Mailbox.Coe != null)
					{
						newDevice.Mailbox.CoE = new DeviceTypeMailboxCoE
						{
							SdoInfoSpecified = configSlave.Information.Mailbox.Coe.SdoInfo.HasValue,
							SdoInfo = configSlave.Information.Mailbox.Coe.SdoInfo.GetValueOrDefault(),
							PdoAssignSpecified = configSlave.Information.Mailbox.Coe.PdoAssign.HasValue,
							PdoAssign = configSlave.Information.Mailbox.Coe.PdoAssign.GetValueOrDefault(),
							PdoConfigSpecified = configSlave.Information.Mailbox.Coe.PdoConfig.HasValue,
							PdoConfig = configSlave.Information.Mailbox.Coe.PdoConfig.GetValueOrDefault(),
							PdoUploadSpecified = configSlave.Information.Mailbox.Coe.PdoUpload.HasValue,
							PdoUpload = configSlave.Information.Mailbox.Coe.PdoUpload.GetValueOrDefault(),
							CompleteAccessSpecified = configSlave.Information.Mailbox.Coe.CompleteAccess.HasValue,
							CompleteAccess = configSlave.Information.Mailbox.Coe.CompleteAccess.GetValueOrDefault(),
							DiagHistorySpecified = configSlave.Information.Mailbox.Coe.DiagHistory.HasValue,
							DiagHistory = configSlave.Information.Mailbox.Coe.DiagHistory.GetValueOrDefault(),
							SdoUploadWithMaxLength = configSlave.Information.Mailbox.Coe.SdoUploadWithMaxLength,
							TimeDistribution = configSlave.Information.Mailbox.Coe.TimeDistribution,
							EdsFile = configSlave.Information.Mailbox.Coe.EdsFile,
							SegmentedSdoSpecified = configSlave.Information.Mailbox.Coe.SegmentedSdo.HasValue,
							SegmentedSdo = configSlave.Information.Mailbox.Coe.SegmentedSdo.GetValueOrDefault(),
							InitCmd = ConvertCoeInitCmds(eniSlave.CoeData.InitCmds)
						};
					}
					if (configSlave.Information.Mailbox.Soe != null)
					{
						newDevice.Mailbox.SoE = new DeviceTypeMailboxSoE
						{
							ChannelCount = (int)configSlave.Information.Mailbox.Soe.ChannelCount,
							InitCmd = ConvertSoeInitCmds(eniSlave.SoeData.InitCmds)
						};
					}
					if (configSlave.Information.Mailbox.Foe != null)
					{
						// FoE and VoE carry no settings; the empty element only marks support.
						newDevice.Mailbox.FoE = new DeviceTypeMailboxFoE();
					}
					if (configSlave.Information.Mailbox.Voe != null)
					{
						newDevice.Mailbox.VoE = new DeviceTypeMailboxVoE();
					}
				}
				if (configSlave.Information.Dc != null)
				{
					var dc = new DeviceTypeDC
					{
						ExternalRefClock = configSlave.Information.Dc.ExternalRefClock,
						PotentialReferenceClockSpecified = eniSlave.SettingsData.Settings.PotentialRefClock.HasValue,
						PotentialReferenceClock = eniSlave.SettingsData.Settings.PotentialRefClock.GetValueOrDefault(),
						TimeLoopControlOnly = configSlave.Information.Dc.TimeLoopControlOnly.GetValueOrDefault(),
						Unknown64Bit = configSlave.Information.Dc.Unknown64Bit,
						UnknownFRMW = configSlave.Information.Dc.UnknownFrmw,
						OpMode = ConvertOpModes(eniSlave.DcData.Settings.OpMode)
					};
					newDevice.Dc = dc;
				}
				if (configSlave.Information.Esc != null)
				{
					// Each watchdog setting is written as a decimal string, and an unset setting
					// leaves its register out.
					var esc = new DeviceTypeESC
					{
						Reg0400 = eniSlave.SettingsData.Settings.WatchdogMultiplier.HasValue ? eniSlave.SettingsData.Settings.WatchdogMultiplier.Value.ToString() : null,
						Reg0410 = eniSlave.SettingsData.Settings.PdiWatchdog.HasValue ? eniSlave.SettingsData.Settings.PdiWatchdog.Value.ToString() : null,
						Reg0420 = eniSlave.SettingsData.Settings.SmWatchdog.HasValue ? eniSlave.SettingsData.Settings.SmWatchdog.Value.ToString() : null
					};
					newDevice.ESC = esc;
				}
				#endregion
				#region Convert eeprom
				if (configSlave.Information.Eeprom != null)
				{
					newDevice.Eeprom = ConvertEeprom(configSlave.Information.Eeprom);
				}

				#endregion
				#endregion
				devices.Add(newDevice);
			}
			_xmlContent.Descriptions.Devices = devices.ToArray();

		}

		#region private uint CountPdoBySm(ReadOnlyCollection<EcEniSlavePdo.Pdo> pdoList, EcEsiInfoSyncManager sm, int smIdx)

		/// <summary>
		/// Count all pdos for a sync manager.
		/// </summary>
		/// <param name="pdoList">The pdos to count.</param>
		/// <param name="sm">The sync manager to count pdos.</param>
		/// <param name="smIdx">The sync manager index 0-7.</param>
		/// <returns>The number of pdos in this sync manager.</returns>
		private uint CountPdoBySm(ReadOnlyCollection<EcEniSlavePdo.Pdo> pdoList, EcEsiInfoSyncManager sm, int smIdx)
		{
			var pdoCount = 0u;
			foreach (var pdo in pdoList)
			{
				// On a virtual manager, virtual PDOs are skipped and zero-length PDOs still count.
				// On any other manager, zero-length PDOs are skipped and virtual PDOs count.
				if (sm.Virtual.HasValue && sm.Virtual.Value)
				{
					if (pdo.Virtual.HasValue && pdo.Virtual.Value)
					{
						continue;
					}
				}
				else
				{
					if (pdo.BitLen == 0)
					{
						continue;
					}
				}
				if (pdo.Sm == smIdx)
				{
					pdoCount++;
					// The loop stops at the first matching PDO, so the result is only ever 0 or 1;
					// the caller only tests it for a value above zero.
					break;
				}
			}
			return pdoCount;
		}
		#endregion

		#region private uint CalcByteLength(ReadOnlyCollection<EcEniSlavePdo.Pdo> pdoList, int smIdx)

		/// <summary>
		/// Calculates the byte length of a sync manager.
		/// </summary>
		/// <param name="pdoList">all pdos to calculate.</param>
		/// <param name="smIdx">the sync manager index to calculate.</param>
		/// <returns> the byte length of the explicit sync manager.</returns>
		private uint CalcByteLength(ReadOnlyCollection<EcEniSlavePdo.Pdo> pdoList, int smIdx)
		{
			var length = 0u;
			// A null list gives 0, which drops the manager.
			if (pdoList == null)
				return length;
			foreach (var pdo in pdoList)
			{
				// Every PDO with this Sm is summed, whatever its Virtual or BitLen, so the length
				// can be non-zero while CountPdoBySm finds nothing.
				if (pdo.Sm == smIdx)
				{
					length += pdo.BitLen;
				}
			}
			// The summed bit length is aligned and divided by 8 to give bytes; the caller only
			// compares the result with zero.
			length = EcPdiUtils.ByteAlignUp(length) / 8;
			return length;
		}
		#endregion

		#region private List<PdoType> ConvertPdo(List<EcEsiInfoPdo> pdos)

		/// <summary>
		/// Converts pdo data into the xml pdo structure.
		/// </summary>
		/// <param name="pdos">The pdo data to convert.</param>
		/// <returns>A list with converted pdo items.</returns>
		private List<PdoType> ConvertPdo(List<EcEsiInfoPdo> pdos)
		{
			var pdoList = new List<PdoType>();
			foreach (var pdo in pdos)
			{
				// PDOs with no Sm or with Sm 0 are skipped, which also makes reading pdo.Sm.Value
				// below safe and leaves SmSpecified always true.
				if (pdo.Sm == null || pdo.Sm == 0)
					continue;
				var newPdo = new PdoType
				{
					Name = ConvertNameType(pdo.Name),
					FixedSpecified = true,
					Fixed = true,
					MandatorySpecified = true,
					Mandatory = true,
					VirtualSpecified = pdo.Virtual != null,
					Virtual = pdo.Virtual.GetValueOrDefault(),
					SmSpecified = pdo.Sm != null,
					Sm = (int)pdo.Sm.Value,
					SuSpecified = true,
					Su = pdo.Su != null ? (int)pdo.Su.Value : 0,
					Index = new PdoTypeIndex
					{
						Value = EcXmlUtility.ToHexDec(pdo.Index),
						DependOnSlot = pdo.DependOnSlot,
						DependOnSlotGroup = pdo.DependOnSlotGroup
					},
					Entry = ConvertPdoEntry(pdo.PdoEntries).ToArray(),
                    OverwrittenByModule = pdo.OverwrittenByModule
				};
				pdoList.Add(newPdo);
			}
			return pdoList;
		}
		#endregion

		#region private List<PdoTypeEntry> ConvertPdoEntry(List<EcEsiInfoPdoEntry> pdoEntries)

		/// <summary>
		/// Converts a pdo entry into the xml representation.
		/// </summary>
		/// <param name="pdoEntries">The pdo entries to convert.</param>
		/// <returns>A list of converted pdo entries.</returns>
		private List<PdoTypeEntry> ConvertPdoEntry(List<EcEsiInfoPdoEntry> pdoEntries)
		{
			var pdoEntryList = new List<PdoTypeEntry>();
			foreach (var pdoEntry in pdoEntries)
			{

				var newPdoEntry = new PdoTypeEntry
				{
					Name = ConvertNameType(pdoEntry.Name),
					Index = new EntryTypeIndex
					{
						Value = EcXmlUtility.ToHexDec(pdoEntry.Index),
						DependOnSlot = pdoEntry.DependOnSlot,
						DependOnSlotGroup = pdoEntry.DependOnSlotGroup
					},
					SubIndex = pdoEntry.Subindex != null ? pdoEntry.Subindex.Value.ToString() : null,
					BitLen = (int)pdoEntry.BitLen,
					Comment = pdoEntry.Comment
				};

				if (!string.IsNullOrEmpty(pdoEntry.Datatype))
				{
					newPdoEntry.DataType = new EntryTypeDataType
					{
						Value = pdoEntry.Datatype,
						SwapDataSpecified = ((uint)pdoEntry.SwapData) != 0,
						SwapData = ConvertSwapDataType(pdoEntry.SwapData)
					};
				}
				pdoEntryList.Add(newPdoEntry);
			}
			return pdoEntryList;
		}
		#endregion

		#region private EntryTypeDataTypeSwapData ConvertSwapDataType(EcEsiPdoEntrySwapDataType swapData)

		/// <summary>
		/// Converts the swap data type into the xml representation.
		/// <param name="swapData">The swap data type to convert into xml representation.</param>
		/// </summary>
		/// <returns>The converted swap data type.</returns>
		private EntryTypeDataTypeSwapData ConvertSwapDataType(EcEsiPdoEntrySwapDataType swapData)
		{
			switch (swapData)
			{
#pragma warning disable 612,618
				case EcEsiPdoEntrySwapDataType.ESwapHbLb:
					return EntryTypeDataTypeSwapData.Swap_HB_LB;
				case EcEsiPdoEntrySwapDataType.ESwapHwLw:
					return EntryTypeDataTypeSwapData.Swap_HW_LW;
				case EcEsiPdoEntrySwapDataType.ESwapBoth:
					return EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW;
#pragma warning restore 612,618
				default:
					// Unknown values fall back to Swap_HB_LB. With SwapDataSpecified false for 0,
					// the fallback is only serialized for other unknown non-zero values.
					return EntryTypeDataTypeSwapData.Swap_HB_LB;
			}
		}
		#endregion
		
		#region private static object XmlNodeFromDoc(XmlDocument doc, bool binary)

		/// <summary>
		/// Converts an xml document into an xmlNode related to binary/asText
		/// </summary>
		/// <param name="doc">The xml document to convert.</param>
		/// <param name="binary">If true the node will be the document text otherwise the xmlNode is created new.</param>
		/// <returns>The converted xml document into an xmlNode.</returns>
		private static object XmlNodeFromDoc(XmlDocument doc, bool binary)
		{
			using (var writer = new StringWriter())
			{
				// An XmlNode cannot go through BinaryFormatter, so the document is first turned
				// into text.
				doc.Save(writer);
				if (binary)
					return writer.ToString();

				var newDoc = new XmlDocument();
				// Reloading yields an element owned by a new document, so the caller's document is
				// neither changed nor attached to the output.
				newDoc.LoadXml(writer.ToString());
				return new XmlElement[] { newDoc.DocumentElement };
			}
		}
		#endregion

		#region private Profile ConvertProfile(EcEsiInfoProfile profile)

		/// <summary>
		/// Convert a profile from internal to xml representation.
		/// </summary>
		/// <param name="profile">The profile to convert.</param>
		/// <returns>The converted profile.</returns>
		private ProfileType ConvertProfile(EcEsiInfoProfile profile)
		{
			if (profile == null)
				return null;
			var newProfile = new ProfileType();
			ConvertProfile(profile, newProfile);
			return newProfile;
		}
		#endregion

		#region private void ConvertProfile(EcEsiInfoProfile profile, ProfileType newProfile)

		/// <summary>
		/// Converts a profile into an xml profile structure.
		/// </summary>
		/// <param name="profile">the profile to convert.</param>
		/// <param name="newProfile">the XML destination profile.</param>
		private void ConvertProfile(EcEsiInfoProfile profile, ProfileType newProfile)
		{
			newProfile.ProfileNo = GetProfileIdName(profile.ProfileNo);
			// EUndefined leaves ProfileNo unwritten, but GetProfileIdName is still called for it,
			// so its name must parse as an integer as well.
			newProfile.ProfileNoSpecified = profile.ProfileNo != EcEsiInfoProfileNo.EUndefined;
			newProfile.AddInfo = profile.AddInfo.GetValueOrDefault();
			newProfile.AddInfoSpecified = profile.AddInfo.HasValue;
			// ChannelCount takes precedence. When both are set, only the count is written and
			// ChannelInfo is ignored.
			if (profile.ChannelCount.HasValue)
			{
				newProfile.Items = new object[1];
				newProfile.Items[0] = (int)profile.ChannelCount.Value;
			}
			else if (profile.ChannelInfo != null && profile.ChannelInfo.Count > 0)
			{
				var infos = new List<object>();
				foreach (var channelInfo in profile.ChannelInfo)
				{
					var newChannelInfo = new ProfileTypeChannelInfo
					{
						ProfileNo = GetProfileIdName(channelInfo.ProfileNo),
						AddInfo = channelInfo.AddInfo.GetValueOrDefault(),
						AddInfoSpecified = channelInfo.AddInfo.HasValue,
						DisplayName = ConvertNameType(channelInfo.DisplayName)
					};
					infos.Add(newChannelInfo);
				}
				newProfile.Items = infos.ToArray();
			}
			if (profile.ObjectDictionary != null)
			{
				var dic = new DictionaryType();
				var dataTypes = new List<DataTypeType>();
				// With an object dictionary present, DataTypes.Entries and Objects must not be
				// null.
				foreach (var dataType in profile.ObjectDictionary.DataTypes.Entries)
				{
					var newDataType = ConvertDataType(dataType);
					dataTypes.Add(newDataType);
				}
				dic.DataTypes = dataTypes.ToArray();
				var objects = new List<ObjectType>();
				foreach (var obj in profile.ObjectDictionary.Objects)
				{
					var newObject = new ObjectType
					{
						BitSize = Convert.ToInt32(obj.Value.BitSize),
						Name = ConvertNameType(obj.Value.Name),
						Type = obj.Value.TypeName,
						Index = new ObjectTypeIndex
						{
							Value = EcXmlUtility.ToHexDec(obj.Value.Index),
							DependOnSlot = obj.Value.DependOnSlot,
							DependOnSlotGroup = obj.Value.DependOnSlotGroup,
							OverwrittenByModule = obj.Value.OverwrittenByModule
						}
					};
					if (obj.Value.Flags != null)
					{
						newObject.Flags = ConvertFlags(obj.Value.Flags);
					}
					if (obj.Value.Info != null)
						newObject.Info = ConvertInfo(obj.Value.Info);
					objects.Add(newObject);
				}
				dic.Objects = objects.ToArray();
				newProfile.Item = dic;
			}
			#region Convert Dynamic Data

			// All diagnostic messages go into a single DiagnosticsType in Items1. A null or empty
			// collection leaves Items1 unset.
			if (profile.DiagMessages != null && profile.DiagMessages.Count > 0)
			{
				var textList = new List<DiagnosticsTypeDiagMessage>();
				foreach (var text in profile.DiagMessages)
				{
					var msg = new DiagnosticsTypeDiagMessage
					{
						TextId = EcXmlUtility.ToHexDec(text.Key),
						MessageText = ConvertNameType(text.Value)
					};
					textList.Add(msg);
				}

				var nodeList = new List<object>();
				nodeList.Add(new DiagnosticsType
				{
					DiagMessage = textList.ToArray()
				});
				newProfile.Items1 = nodeList.ToArray();
			}
			#endregion
		}
		#endregion

		#region private ModuleTypeMailbox ConvertModuleMailbox(List<EcEsiInfoCoeInitCommand> initCmds)

		/// <summary>
		/// Converts module mailbox settings.
		/// </summary>
		/// <param name="initCmds">the init commands to convert.</param>
		/// <returns>the converted module mailbox content.</returns>
		private ModuleTypeMailbox ConvertModuleMailbox(List<EcEsiInfoCoeInitCommand> initCmds)
		{
			// The module mailbox always carries a CoE element, even for an empty command list.
			// initCmds must not be null.
			var mbox = new ModuleTypeMailbox
			{
				CoE = new ModuleTypeMailboxCoE()
			};
			var cmdList = new List<ModuleTypeMailboxCoEInitCmd>();
			foreach (var initCmd in initCmds)
			{
				var newCmd = new ModuleTypeMailboxCoEInitCmd
				{
					Transition =  ConvertTransitionCoeModule(initCmd.Transition),
					Index = new ModuleTypeMailboxCoEInitCmdIndex
					{
						DependOnSlot = initCmd.DependOnSlot,
						DependOnSlotGroup = initCmd.DependOnSlotGroup,
						Value = EcXmlUtility.ToHexDec(initCmd.Index)
					},
					SubIndex = initCmd.SubIndex.ToString(),
					Data = new ModuleTypeMailboxCoEInitCmdData
					{
						Value = initCmd.Data,
					},
					Comment = initCmd.Comment,
					Fixed = initCmd.Fixed,
					CompleteAccess = initCmd.CompleteAccess
				};
				cmdList.Add(newCmd);
			}
			mbox.CoE.InitCmd = cmdList.ToArray();
			return mbox;
		}
		#endregion

		#region private DeviceTypeSlotsModulePdoGroup[] ConvertSlotModulePdoGroup(List<EcEsiInfoModulePdoGroup> pdoGroups)

		/// <summary>
		/// Converts module pdo groups.
		/// </summary>
		/// <param name="pdoGroups">the module pdo groups to convert.</param>
		/// <returns>the converted module pdo groups.</returns>
		private DeviceTypeSlotsModulePdoGroup[] ConvertSlotModulePdoGroup(List<EcEsiInfoModulePdoGroup> pdoGroups)
		{
			var pdoGroupList = new List<DeviceTypeSlotsModulePdoGroup>();
			foreach (var module in pdoGroups)
			{
				var newPdoGroup = new DeviceTypeSlotsModulePdoGroup
				{
					Alignment = module.Alignment != null ? (int)module.Alignment.Value : 0,
					AlignmentSpecified = module.Alignment != null,
					RxPdo = module.RxPdo != null ? module.RxPdo.ToString() : null,
					TxPdo = module.TxPdo != null ? module.TxPdo.ToString() : null
				};
				pdoGroupList.Add(newPdoGroup);
			}
			return pdoGroupList.ToArray();
		}
		#endregion

		#region private DeviceTypeSlotsSlotGroupData[] ConvertSlotGroupData(List<EcEsiInfoSlotGroupData> groupDatas)

		/// <summary>
		/// Converts slot group data.
		/// </summary>
		/// <param name="groupDatas">the group datas to convert.</param>
		/// <returns>the converted data group datas.</returns>
		private DeviceTypeSlotsSlotGroupData[] ConvertSlotGroupData(List<EcEsiInfoSlotGroupData> groupDatas)
		{
			var sgList = new List<DeviceTypeSlotsSlotGroupData>();
			foreach (var sg in groupDatas)
			{
				var newSg = new DeviceTypeSlotsSlotGroupData
				{
					SlotGroup = sg.SlotGroup.ToString(),
					Name = ConvertNameType(sg.Name),
					Item = sg.ImageData
				};
				sgList.Add(newSg);
			}
			return sgList.ToArray();
		}
		#endregion

		#region private SlotType[] ConvertSlot(ReadOnlyCollection<ESlotModulePair> slotModulePairs)

		/// <summary>
		/// Converts slots of modules.
		/// </summary>
		/// <param name="slotModulePairs">the slot module pairs to convert.</param>
		/// <returns>the converted slot module pairs.</returns>
		private SlotType[] ConvertSlot(ReadOnlyCollection<EcEniSlaveMdp.SlotModule> slotModulePairs)
		{
            var slotList = new List<SlotType>();
			foreach (var pair in slotModulePairs)
			{
				var slot = new SlotType
				{
					SlotGroup = pair.EcSlotModulePair.Slot.SlotGroup.ToString(),
					MinInstances = "1",
					MaxInstances = "1",
					SlotPdoIncrement = pair.EcSlotModulePair.Slot.SlotPdoIncrement.ToString(),
					SlotGroupPdoIncrement = pair.EcSlotModulePair.Slot.SlotGroupPdoIncrement.ToString(),
					SlotIndexIncrement = pair.EcSlotModulePair.Slot.SlotIndexIncrement.ToString(),
					SlotGroupIndexIncrement = pair.EcSlotModulePair.Slot.SlotGroupIndexIncrement.ToString(),
					TreeView = ConvertTreeView(pair.EcSlotModulePair.Slot.TreeviewType),
					Name = ConvertNameType(pair.Name),
					Item = pair.EcSlotModulePair.Slot.ImageData16X14,
					ItemElementName = ItemChoiceType4.ImageData16x14,
					Items = ConvertModuleIdents(pair.EcSlotModulePair.Module)
				};
                
                slotList.Add(slot);
			}
			return slotList.ToArray();
		}
		#endregion

		#region private object[] ConvertModuleIdents(EcInfoModuleType module)

		/// <summary>
		/// convert module idents of modules.
		/// </summary>
		/// <param name="module">the module to convert module idents.</param>
		/// <returns>the converted module idents.</returns>
		private object[] ConvertModuleIdents(EcInfoModuleType module)
		{
			var items = new List<object>();
			var ident = new SlotTypeModuleIdent
			{
				Value = module.ModuleIdent.ToString(),
				Default = "1"
			};
			items.Add(ident);
			return items.ToArray();
		}
		#endregion

		#region private SlotTypeTreeView ConvertTreeView(EcTreeviewType treeviewType)

		/// <summary>
		/// Converts tree view type to the xml representation.
		/// </summary>
		/// <param name="treeviewType">the tree view type to convert.</param>
		/// <returns>the converted tree view type to the xml representation.</returns>
		private SlotTypeTreeView ConvertTreeView(EcTreeviewType treeviewType)
		{
			switch (treeviewType)
			{
				case EcTreeviewType.EPdo:
					return SlotTypeTreeView.PDO;
				case EcTreeviewType.ESlot:
					return SlotTypeTreeView.SLOT;
				case EcTreeviewType.ESlotgroup:
					return SlotTypeTreeView.SLOTGROUP;
				// Unknown tree view types fall back to SLOTGROUP, the same as ESlotgroup.
				default:
					return SlotTypeTreeView.SLOTGROUP;
			}
		}
		#endregion
		
		#region private string ConvertDownloadTransition(EcEsiTransitionType transition)

		/// <summary>
		/// Converts the transition type for SDO downloads.
		/// </summary>
		/// <param name="transition">the transition type to convert.</param>
		/// <returns>a string with the converted transition type.</returns>
		private string ConvertDownloadTransition(EcEsiTransitionType transition)
		{
			switch (transition)
			{
				case EcEsiTransitionType.EIp:
					return "Ip";
				case EcEsiTransitionType.ESp:
					return "Sp";
				case EcEsiTransitionType.ESo:
					return "So";
				default:
					// Transitions other than Ip, Sp and So give "undef".
					return "undef";
			}
		}
		#endregion
		
		#region private InfoTypePortEtherCATp ConvertPortEtherCatP(EcEsiInfoSlave.Port port)

		/// <summary>
		/// Converts a port into an xml representation.
		/// </summary>
		/// <param name="port">the port to convert.</param>
		/// <returns>the converted port.</returns>
		private InfoTypePortEtherCATp ConvertPortEtherCatP(EcEsiInfoSlave.Port port)
		{
			var ecatPData = new InfoTypePortEtherCATp
			{
				Up = new InfoTypePortEtherCATpUP
				{
					MaxCurrent = (float)port.MaxCurrentUp,
					Resistance = (float)port.ResistanceUp,
				},
				Us = new InfoTypePortEtherCATpUS
				{
					MaxCurrent = (float)port.MaxCurrentUs,
					Resistance = (float)port.ResistanceUs
				}
			};
			return ecatPData;
		}
		#endregion


		#region private InfoTypePortType ConvertPorts(string port)

		/// <summary>
		/// Converts the type of a port into an xml representation.
		/// </summary>
		/// <param name="port">the port to convert.</param>
		/// <returns>the converted port type.</returns>
		private InfoTypePortType ConvertPorts(string port)
		{
			switch (port)
			{
				case "MII":
					return InfoTypePortType.MII;
				case "EBUS":
					return InfoTypePortType.EBUS;
				default:
					// A null string, an unknown string or a different casing all map to NONE.
					return InfoTypePortType.NONE;

			}
		}
		#endregion

		#region private EtherCATPLoadType ConvertCurrentType(EcEsiInfoSlave.CurrentTypes currentTypes)

		/// <summary>
		/// Converts the current type of a port into an xml representation.
		/// </summary>
		/// <param name="currentTypes">the port to convert.</param>
		/// <returns>the converted current type.</returns>
		private EtherCATPLoadType ConvertCurrentType(EcEsiInfoSlave.CurrentTypes currentTypes)
		{
			switch (currentTypes)
			{
				case EcEsiInfoSlave.CurrentTypes.ELdo:
					return EtherCATPLoadType.LowDropoutRegulator;
				case EcEsiInfoSlave.CurrentTypes.EResistor:
					return EtherCATPLoadType.Resistor;
				case EcEsiInfoSlave.CurrentTypes.ESwRegulator:
					return EtherCATPLoadType.SwitchingRegulator;
				default:
					// Unknown current types fall back to SwitchingRegulator, the same as
					// ESwRegulator.
					return EtherCATPLoadType.SwitchingRegulator;
			}
		}
		#endregion

		#region private DeviceTypeEeprom ConvertEeprom(EcEsiInfoEeprom eeprom)

		/// <summary>
		/// Converts the eeprom of a slave into an xml representation.
		/// </summary>
		/// <param name="eeprom">the eeprom to convert.</param>
		/// <returns>the converted eeprom.</returns>
		private DeviceTypeEeprom ConvertEeprom(EcEsiInfoEeprom eeprom)
		{
			var newEeprom = new DeviceTypeEeprom
			{
				AssignToPdi = eeprom.AssignToPdi
			};
			var nodeChoices = new List<ItemsChoiceType2>();
			var items = new List<object>();
			if (eeprom.Data != null)
			{
				// Items and ItemsElementName are parallel arrays. Every Add to one must be matched
				// by an Add to the other at the same position. The order is Data, ByteSize,
				// ConfigData, BootStrap, then categories.
				nodeChoices.Add(ItemsChoiceType2.Data);
				items.Add(eeprom.Data);
			}
			nodeChoices.Add(ItemsChoiceType2.ByteSize);
			// ByteSize is always written, even when 0.
			items.Add((int)eeprom.ByteSize);
			if (eeprom.ConfigData != null)
			{
				nodeChoices.Add(ItemsChoiceType2.ConfigData);
				items.Add(eeprom.ConfigData);
			}
			if (eeprom.BootStrap != null)
			{

				nodeChoices.Add(ItemsChoiceType2.BootStrap);
				items.Add(eeprom.BootStrap);
			}
			
			foreach (var cat in eeprom.Categories)
			{
				nodeChoices.Add(ItemsChoiceType2.Category);
				items.Add(ConvertEepromCat(cat));
			}
			newEeprom.Items = items.ToArray();
			newEeprom.ItemsElementName = nodeChoices.ToArray();
			return newEeprom;
		}
		#endregion
		
		#region private EepromTypeCategory ConvertEepromCat(EcEsiInfoEeprom.Category category)

		/// <summary>
		/// Converts the categories of an eeprom into an xml representation.
		/// </summary>
		/// <param name="category">the eeprom category to convert.</param>
		/// <returns>the converted eeprom categories.</returns>
		private EepromTypeCategory ConvertEepromCat(EcEsiInfoEeprom.Category category)
		{
			var newCategory = new EepromTypeCategory
			{
				CatNo = new EepromTypeCategoryCatNo
				{
					Value = (int)category.CatNo
				}
			};
			var itemChoiceType = ItemChoiceType5.Data;
			var item = new object();
			if (category.Data != null)
			{
				// Data wins over DataString, which wins over DataUdint, then DataUint. Only the
				// first one set is written.
				itemChoiceType = ItemChoiceType5.Data;
				item = category.Data;
			}
			else if (category.DataString != null)
			{
				itemChoiceType = ItemChoiceType5.DataString;
				item = category.DataString;
			}
			else if (category.DataUdint != null)
			{
				itemChoiceType = ItemChoiceType5.DataUDINT;
				item = category.DataUdint;
			}
			else if (category.DataUint != null)
			{
				itemChoiceType = ItemChoiceType5.DataUINT;
				item = category.DataUint;
			}
			newCategory.ItemElementName = itemChoiceType;
			newCategory.Item = item;
			return newCategory;
		}
		#endregion
		
		#region private DeviceTypeDCOpMode[] ConvertOpModes(EcEniSlaveDc.OpModeEntry opMode)

		/// <summary>
		/// Converts the operation modes of dc into an xml representation.
		/// </summary>
		/// <param name="opMode">the opmode to convert.</param>
		/// <returns>the converted opmode.</returns>
		private DeviceTypeDCOpMode[] ConvertOpModes(EcEniSlaveDc.OpModeEntry opMode)
		{
			var opModes = new List<DeviceTypeDCOpMode>();
			var myOpMode = new DeviceTypeDCOpMode
			{
				Name = opMode.Name,
				Desc = opMode.Description,
				Sm = ConvertDcSm(opMode.SmList),
				AssignActivate = EcXmlUtility.ToHexDec((uint)opMode.RegSyncControl << 8 | opMode.RegLatch),
				CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0
				{
					FactorSpecified = opMode.FactorCycleTimeSync0 != null,
					Factor = opMode.FactorCycleTimeSync0.GetValueOrDefault(),
					Value = (int)opMode.CycleTimeSync0
				},
				CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1
				{
					FactorSpecified = opMode.FactorCycleTimeSync1 != null,
					Factor = opMode.FactorCycleTimeSync1.GetValueOrDefault(),
					Value = (int)opMode.CycleTimeSync1
				},
				ShiftTimeSync0 = new DeviceTypeDCOpModeShiftTimeSync0
				{
					FactorSpecified = opMode.FactorShiftTimeSync0 != null,
					Factor = opMode.FactorShiftTimeSync0.GetValueOrDefault(),
					Value = opMode.ShiftTimeSync0
				},
				ShiftTimeSync1 = new DeviceTypeDCOpModeShiftTimeSync1
				{
					FactorSpecified = opMode.FactorShiftTimeSync1 != null,
					Factor = opMode.FactorShiftTimeSync1.GetValueOrDefault(),
					Value = opMode.ShiftTimeSync1
				},

			};
			opModes.Add(myOpMode);
			return opModes.ToArray();
		}
		#endregion

		#region private DeviceTypeDCOpModeSM[] ConvertDcSm(List<EcEniSlaveDc.Sm> smList)

		/// <summary>
		/// Converts dc sync managers into an xml represenation.
		/// </summary>
		/// <param name="smList">the list of dc sync managers to convert.</param>
		/// <returns>an xml compliant list of sync managers.</returns>
		private DeviceTypeDCOpModeSM[] ConvertDcSm(List<EcEniSlaveDc.Sm> smList)
		{
			// A null list returns null, so the element is left out; an empty list gives an empty
			// array.
			if (smList == null)
				return null;
			var newSmList = new List<DeviceTypeDCOpModeSM>();
			foreach (var sm in smList)
			{
				var newSm = new DeviceTypeDCOpModeSM
				{
					No = sm.No,
					Pdo = ConvertDcSmPdo(sm.Pdos)
				};
				newSmList.Add(newSm);
			}
			return newSmList.ToArray();
		}
		#endregion


		#region private DeviceTypeDCOpModeSMPdo[] ConvertDcSmPdo(List<EcEniSlaveDc.Sm.Pdo> pdos)

		/// <summary>
		/// Converts dc sync mangers pdos into a xml representation.
		/// </summary>
		/// <param name="pdos">a list of pdos to convert.</param>
		/// <returns>the xml copliant list of pdos.</returns>
		private DeviceTypeDCOpModeSMPdo[] ConvertDcSmPdo(List<EcEniSlaveDc.Sm.Pdo> pdos)
		{
			// A null list returns null, so the element is left out. OSFac is written only when
			// set.
			if (pdos == null)
				return null;
			var newPdoList = new List<DeviceTypeDCOpModeSMPdo>();
			foreach (var pdo in pdos)
			{
				var newPdo = new DeviceTypeDCOpModeSMPdo
				{
					Value = pdo.Index.ToString(),
					OSFac = pdo.OsFac.GetValueOrDefault(),
					OSFacSpecified = pdo.OsFac != null
				};
				newPdoList.Add(newPdo);
			}
			return newPdoList.ToArray();
		}
		#endregion
		
		#region private DeviceTypeMailboxSoEInitCmd[] ConvertSoeInitCmds(ReadOnlyCollection<EcEniSlaveSoe.InitCmd> initCmds)

		/// <summary>
		/// Converts SoE initcmds into an xml representation.
		/// </summary>
		/// <param name="initCmds">the SoE initcmds to convert.</param>
		/// <returns>the converted SoE initcmds.</returns>
		private DeviceTypeMailboxSoEInitCmd[] ConvertSoeInitCmds(ReadOnlyCollection<EcEniSlaveSoe.InitCmd> initCmds)
		{
			// A null list returns null, so the element is left out; an empty list gives an empty
			// array. The AoE, EoE and CoE converters below follow the same rule.
			if (initCmds == null)
				return null;
			var newCmdList = new List<DeviceTypeMailboxSoEInitCmd>();
			foreach (var cmd in initCmds)
			{
				var newCmd = new DeviceTypeMailboxSoEInitCmd
				{
					Comment = cmd.Comment,
					Data = cmd.Data,
					Chn = (int)cmd.Chn,
					IDN = (int)cmd.Idn,
					Transition = ConvertTransitionSoe(cmd.Transition)
				};
				newCmdList.Add(newCmd);
			}
			return newCmdList.ToArray();
		}
		#endregion

		#region private DeviceTypeMailboxAoEInitCmd[] ConvertAoeInitCmds(ReadOnlyCollection<EcEniSlaveAoe.InitCmd> initCmds)
		/// <summary>
		/// Converts AoE initcmds into an xml representation.
		/// </summary>
		/// <param name="initCmds">the AoE initcmds to convert.</param>
		/// <returns>the converted AoE initcmds.</returns>
		private DeviceTypeMailboxAoEInitCmd[] ConvertAoeInitCmds(ReadOnlyCollection<EcEniSlaveAoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;
			var newCmdList = new List<DeviceTypeMailboxAoEInitCmd>();
			foreach (var cmd in initCmds)
			{
				var newCmd = new DeviceTypeMailboxAoEInitCmd
				{
					Comment = cmd.Comment,
					Data = cmd.Data,
					Transition = ConvertTransitionAoe(cmd.Transition)
				};
				newCmdList.Add(newCmd);
			}
			return newCmdList.ToArray();
		}
		#endregion


		#region private DeviceTypeMailboxEoEInitCmd[] ConvertEoeInitCmds(ReadOnlyCollection<EcEniSlaveEoe.InitCmd> initCmds)
		/// <summary>
		/// Converts EoE initcmds into an xml representation.
		/// </summary>
		/// <param name="initCmds">the EoE initcmds to convert.</param>
		/// <returns>the converted EoE initcmds.</returns>
		private DeviceTypeMailboxEoEInitCmd[] ConvertEoeInitCmds(ReadOnlyCollection<EcEniSlaveEoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;
			var newCmdList = new List<DeviceTypeMailboxEoEInitCmd>();
			foreach (var cmd in initCmds)
			{
				var newCmd = new DeviceTypeMailboxEoEInitCmd
				{
					Comment = cmd.Comment,
					Data = cmd.Data,
					Transition = ConvertTransitionEoe(cmd.Transition)
				};
				newCmdList.Add(newCmd);
			}
			return newCmdList.ToArray();
		}
		#endregion
		
		#region private DeviceTypeMailboxCoEInitCmd[] ConvertCoeInitCmds(ReadOnlyCollection<EcEniSlaveCoe.InitCmd> initCmds)

		/// <summary>
		/// Converts a device mailbox CoE initcmd into an xml representation.
		/// </summary>
		/// <param name="initCmds">the device mailbox CoE initcmd to convert.</param>
		/// <returns>the converted device mailbox CoE initcmd.</returns>
		private DeviceTypeMailboxCoEInitCmd[] ConvertCoeInitCmds(ReadOnlyCollection<EcEniSlaveCoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;
			var newCmdList = new List<DeviceTypeMailboxCoEInitCmd>();
			foreach (var cmd in initCmds)
			{
				var newCmd = new DeviceTypeMailboxCoEInitCmd
				{
					Index = EcXmlUtility.ToHexDec(cmd.Index),
					SubIndex = cmd.SubIndex.ToString(),
					CompleteAccess = cmd.CompleteAccess,
					Comment = cmd.Comment,
					Data = new DeviceTypeMailboxCoEInitCmdData
					{
						Value = cmd.Data
					},
					Fixed = cmd.Fixed,
					Transition = ConvertTransitionCoe(cmd.Transition)
				};
				newCmdList.Add(newCmd);
			}
			return newCmdList.ToArray();
		}
		#endregion

		#region private DeviceTypeMailboxEoEInitCmdTransition[] ConvertTransitionEoe(List<EcEniSlaveInitCmd.ETransition> transitions)

		/// <summary>
		/// Converts a device mailbox EoE init cmd transition into an xml representation.
		/// </summary>
		/// <param name="transitions">the device mailbox CoE transition type to convert.</param>
		/// <returns>the converted device mailbox CoE transition type.</returns>
		private DeviceTypeMailboxEoEInitCmdTransition[] ConvertTransitionEoe(List<EcEniSlaveInitCmd.ETransition> transitions)
		{
			var newTransitions = new List<DeviceTypeMailboxEoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				// Transitions without a case are dropped without notice. The output keeps the
				// input order and keeps duplicates, and the other transition converters do the
				// same. The list must not be null.
				switch (transition)
				{
					case EcEniSlaveInitCmd.ETransition.EIp:
						newTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.IP);
						break;
					case EcEniSlaveInitCmd.ETransition.EPs:
						newTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.PS);
						break;
					case EcEniSlaveInitCmd.ETransition.ESo:
						newTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.SO);
						break;
					case EcEniSlaveInitCmd.ETransition.ESp:
						newTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.SP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOp:
						newTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.OP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOs:
						newTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.OS);
						break;
				}
			}
			return newTransitions.ToArray();
		}
		#endregion

		#region private DeviceTypeMailboxSoEInitCmdTransition[] ConvertTransitionSoe(List<EcEniSlaveInitCmd.ETransition> transitions)

		/// <summary>
		/// Converts a device mailbox SoE init cmd transition into an xml representation.
		/// </summary>
		/// <param name="transitions">the device mailbox CoE transition type to convert.</param>
		/// <returns>the converted device mailbox Coe transition type.</returns>
		private DeviceTypeMailboxSoEInitCmdTransition[] ConvertTransitionSoe(List<EcEniSlaveInitCmd.ETransition> transitions)
		{
			var newTransitions = new List<DeviceTypeMailboxSoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case EcEniSlaveInitCmd.ETransition.EIp:
						newTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.IP);
						break;
					case EcEniSlaveInitCmd.ETransition.EPs:
						newTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.PS);
						break;
					case EcEniSlaveInitCmd.ETransition.ESo:
						newTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.SO);
						break;
					case EcEniSlaveInitCmd.ETransition.ESp:
						newTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.SP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOp:
						newTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.OP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOs:
						newTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.OS);
						break;
				}
			}
			return newTransitions.ToArray();
		}
		#endregion

		#region private static DeviceTypeMailboxCoEInitCmdTransition[] ConvertTransitionCoe(List<EcEniSlaveInitCmd.ETransition> transitions)

		/// <summary>
		/// Converts a device mailbox Coe init cmd transition into an xml representation.
		/// </summary>
		/// <param name="transitions">the device mailbox CoE transition type to convert.</param>
		/// <returns>the converted device mailbox Coe transition type.</returns>
		private static DeviceTypeMailboxCoEInitCmdTransition[] ConvertTransitionCoe(List<EcEniSlaveInitCmd.ETransition> transitions)
		{
			var newTransitions = new List<DeviceTypeMailboxCoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case EcEniSlaveInitCmd.ETransition.EIp:
						newTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.IP);
						break;
					case EcEniSlaveInitCmd.ETransition.EPs:
						newTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.PS);
						break;
					case EcEniSlaveInitCmd.ETransition.ESo:
						newTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.SO);
						break;
					case EcEniSlaveInitCmd.ETransition.ESp:
						newTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.SP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOp:
						newTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.OP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOs:
						newTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.OS);
						break;
				}
			}
			return newTransitions.ToArray();
		}
		#endregion

		#region private ModuleTypeMailboxCoEInitCmdTransition[] ConvertTransitionCoeModule(List<EcEsiTransitionType> transitions)

		/// <summary>
		/// Converts a module mailbox Coe init cmd transition into an xml representation.
		/// </summary>
		/// <param name="transitions">the module mailbox CoE transition type to convert.</param>
		/// <returns>the converted module mailbox Coe transition type.</returns>
		private ModuleTypeMailboxCoEInitCmdTransition[] ConvertTransitionCoeModule(List<EcEsiTransitionType> transitions)
		{
			var newTransitions = new List<ModuleTypeMailboxCoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case EcEsiTransitionType.EIp:
						newTransitions.Add(ModuleTypeMailboxCoEInitCmdTransition.IP);
						break;
					case EcEsiTransitionType.EPs:
						newTransitions.Add(ModuleTypeMailboxCoEInitCmdTransition.PS);
						break;
					case EcEsiTransitionType.ESo:
						newTransitions.Add(ModuleTypeMailboxCoEInitCmdTransition.SO);
						break;
					case EcEsiTransitionType.ESp:
						newTransitions.Add(ModuleTypeMailboxCoEInitCmdTransition.SP);
						break;
					case EcEsiTransitionType.EOp:
						newTransitions.Add(ModuleTypeMailboxCoEInitCmdTransition.OP);
						break;
					case EcEsiTransitionType.EOs:
						newTransitions.Add(ModuleTypeMailboxCoEInitCmdTransition.OS);
						break;
				}
			}
			return newTransitions.ToArray();
		}
		#endregion

		#region private static DeviceTypeMailboxAoEInitCmdTransition[] ConvertTransitionAoe(List<EcEniSlaveInitCmd.ETransition> transitions)

		/// <summary>
		/// Converts a device mailbox AoE init cmd transition into an xml representation.
		/// </summary>
		/// <param name="transitions">the device mailbox CoE transition type to convert.</param>
		/// <returns>the converted device mailbox Coe transition type.</returns>
		private static DeviceTypeMailboxAoEInitCmdTransition[] ConvertTransitionAoe(List<EcEniSlaveInitCmd.ETransition> transitions)
		{
			var newTransitions = new List<DeviceTypeMailboxAoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case EcEniSlaveInitCmd.ETransition.EIp:
						newTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.IP);
						break;
					case EcEniSlaveInitCmd.ETransition.EPs:
						newTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.PS);
						break;
					case EcEniSlaveInitCmd.ETransition.ESo:
						newTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.SO);
						break;
					case EcEniSlaveInitCmd.ETransition.ESp:
						newTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.SP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOp:
						newTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.OP);
						break;
					case EcEniSlaveInitCmd.ETransition.EOs:
						newTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.OS);
						break;
				}
			}
			return newTransitions.ToArray();
		}
		#endregion

		#region private DataTypeType ConvertDataType(EcEsiInfoOdDataType dataType)

		/// <summary>
		/// Converts a data type into an xml representation.
		/// </summary>
		/// <param name="dataType">the data type to convert.</param>
		/// <returns>the converted data type.</returns>
		private DataTypeType ConvertDataType(EcEsiInfoOdDataType dataType)
		{
			var newDataType = new DataTypeType
			{
				BitSize = Convert.ToInt32(dataType.BitSize),
				Name = dataType.Name,
				Properties = ConvertProperties(dataType.Properties)
			};

			var data = dataType as EcEsiInfoOdDataTypeArray;
			if (data != null)
			{
				newDataType.BaseType = data.BaseTypeName;
				var infos = new List<object>();
				foreach (var dim in data.Dim)
				{
					var arrInfo = new ArrayInfoType
					{
						Elements = dim.Elements.ToString(),
						LBound = dim.LBound.ToString()
					};

					infos.Add(arrInfo);
				}
				newDataType.Items = infos.ToArray();
			}
			var dataTypeEnum = dataType as EcEsiInfoOdDataTypeEnum;
			if (dataTypeEnum != null)
			{
				newDataType.BaseType = dataTypeEnum.BaseTypeName;
				var infos = new List<object>();
				foreach (var con in dataTypeEnum.Constants)
				{
					var arrInfo = new EnumInfoType
					{
						Text = ConvertNameType(con.Text),
						Enum = con.Enum.ToString()
					};
					infos.Add(arrInfo);
				}
				newDataType.Items = infos.ToArray();
			}
			var dataTypeComplex = dataType as EcEsiInfoOdDataTypeComplex;
			if (dataTypeComplex != null)
			{

				var infos = new List<object>();
				foreach (var subItem in dataTypeComplex.SubItems)
				{
					var subInfo = new SubItemType
					{
						SubIdx = subItem.Value.SubIndex != null ? subItem.Value.SubIndex.Value.ToString() : null,
						Name = subItem.Value.Name,
						Type = subItem.Value.TypeName,
						BitSize = (int)subItem.Value.BitSize,
						BitOffs = (int)subItem.Value.BitOffs,
						Flags = ConvertFlagsSub(subItem.Value.Flags)
					};
					infos.Add(subInfo);
				}
				newDataType.Items = infos.ToArray();
			}

			return newDataType;
		}
		#endregion

		#region private static NameType[] ConvertNameType(EcEsiText text)

		/// <summary>
		/// Converts the name type into an xml representation.
		/// </summary>
		/// <param name="text">the name to convert.</param>
		/// <returns>the converted name.</returns>
		private static NameType[] ConvertNameType(EcEsiText text)
		{
			if (text == null)
				return null;
			var nameList = new List<NameType>();
			// One NameType is written per language, in the order of Languages.
			foreach (var lang in text.Languages)
			{
				var name = new NameType
				{
					LcId = lang.LcId.ToString(),
					Value = lang.Text
				};
				nameList.Add(name);
			}
			return nameList.ToArray();
		}
		#endregion
		#region private static NameType[] ConvertNameType(string str)

		/// <summary>
		/// Converts the name type (string) into an xml representation.
		/// </summary>
		/// <param name="str">the name to convert.</param>
		/// <returns>the converted name.</returns>
		private static NameType[] ConvertNameType(string str)
		{
			// A plain string becomes a single entry with the fixed language id 1033.
			return str == null ? null : ConvertNameType(new EcEsiText(str, 1033));
		}
		#endregion
		
		#region internal static Nullable<DeviceTypeTypeCheckRevisionNo> ConvertCheckType(EcEniSlaveSettings.CheckType checkType)

		/// <summary>
		/// Converts the check type into an xml representation.
		/// </summary>
		/// <param name="checkType">the type to convert.</param>
		/// <returns>the converted type.</returns>
		internal static DeviceTypeTypeCheckRevisionNo ConvertCheckType(EcEniSlaveSettings.CheckType checkType)
		{
			switch (checkType)
			{
#pragma warning disable 612,618
				case EcEniSlaveSettings.CheckType.EEq:
					return DeviceTypeTypeCheckRevisionNo.EQ;
				case EcEniSlaveSettings.CheckType.EHwEq:
					return DeviceTypeTypeCheckRevisionNo.HW_EQ;
				case EcEniSlaveSettings.CheckType.ELwEq:
					return DeviceTypeTypeCheckRevisionNo.LW_EQ;
				case EcEniSlaveSettings.CheckType.EEqOrG:
					return DeviceTypeTypeCheckRevisionNo.EQ_OR_G;
				case EcEniSlaveSettings.CheckType.ELwEqHwEqOrG:
					return DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G;
				case EcEniSlaveSettings.CheckType.EHwEqLwEqOrG:
					return DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G;
#pragma warning restore 612,618
				default:
					// Unknown check types fall back to NONE.
					return DeviceTypeTypeCheckRevisionNo.NONE;
			}
		}
		#endregion
		
		#region private static string ConvertFmmuType(EcEsiFmmuType input)

		/// <summary>
		/// Converts the fmmu types into an xml representation.
		/// </summary>
		/// <param name="input">the fmmu type to convert.</param>
		/// <returns>the converted fmmu type.</returns>
		private static string ConvertFmmuType(EcEsiFmmuType input)
		{
			switch (input)
			{
				case EcEsiFmmuType.EOutputs:
					return "Outputs";
				case EcEsiFmmuType.EInputs:
					return "Inputs";
				case EcEsiFmmuType.EMboxstate:
					return "MBoxState";
				default:
					// Unknown fmmu types are written as "Undefined".
					return "Undefined";
			}
		}
		#endregion

		#region private static string ConvertSyncManagerType(EcEsiSyncManagerType input)

		/// <summary>
		/// Converts the type of a sync manager into an xml representation.
		/// </summary>
		/// <param name="input">the type to convert.</param>
		/// <returns>the converted type.</returns>
		private static string ConvertSyncManagerType(EcEsiSyncManagerType input)
		{
			switch (input)
			{
				case EcEsiSyncManagerType.EMboxOut:
					return "MBoxOut";
				case EcEsiSyncManagerType.EMboxIn:
					return "MBoxIn";
				case EcEsiSyncManagerType.EOutputs:
					return "Outputs";
				case EcEsiSyncManagerType.EInputs:
					return "Inputs";
				default:
					// Unknown sync manager types are written as "Undefined".
					return "Undefined";
			}
		}
		#endregion
		#region private List<PdoType> ConvertPdo(ReadOnlyCollection<EcEniSlavePdo.Pdo> pdos)

		/// <summary>
		/// Converts list of slave pdos.
		/// </summary>
		/// <param name="pdos">the pdos to convert.</param>
		/// <returns>the converted pdos.</returns>
		private List<PdoType> ConvertPdo(ReadOnlyCollection<EcEniSlavePdo.Pdo> pdos)
		{
			var pdoList = new List<PdoType>();
			foreach (var pdo in pdos)
			{
				// Unlike the List overload, this one leaves out Su when it is unset and writes no
				// OverwrittenByModule.
				if (pdo.Sm == null || pdo.Sm == 0)
					continue;
				var newPdo = new PdoType
				{
					Name = ConvertNameType(pdo.Name),
					FixedSpecified = true,
					Fixed = true,
					MandatorySpecified = true,
					Mandatory = true,
					VirtualSpecified = pdo.Virtual != null,
					Virtual = pdo.Virtual.GetValueOrDefault(),
					SmSpecified = pdo.Sm != null,
					Sm = (int)pdo.Sm.Value,
					SuSpecified = pdo.Su != null,
					Su = pdo.Su != null ? (int)pdo.Su.Value : 0,
					Index = new PdoTypeIndex
					{
						Value = EcXmlUtility.ToHexDec(pdo.Index),
						DependOnSlot = pdo.DependOnSlot,
						DependOnSlotGroup = pdo.DependOnSlotGroup
					},
					Entry = ConvertPdoEntry(pdo.PdoEntries).ToArray()
				};
				pdoList.Add(newPdo);
			}
			return pdoList;
		}
		#endregion
		
		#region private static List<PdoTypeEntry> ConvertPdoEntry(List<EcEniSlavePdo.PdoEntry> pdoEntries)

		/// <summary>
		/// Converts pdo entries of a pdo into the xml representation.
		/// </summary>
		/// <param name="pdoEntries">the pdo etnries to convert.</param>
		/// <returns>the converted pdo entries.</returns>
		private static List<PdoTypeEntry> ConvertPdoEntry(List<EcEniSlavePdo.PdoEntry> pdoEntries)
		{
			var pdoEntryList = new List<PdoTypeEntry>();
			foreach (var pdoEntry in pdoEntries)
			{
				var newPdoEntry = new PdoTypeEntry
				{
					Name = ConvertNameType(pdoEntry.Name),
					Index = new EntryTypeIndex
					{
						Value = EcXmlUtility.ToHexDec(pdoEntry.Index),
						DependOnSlot = pdoEntry.DependOnSlot,
						DependOnSlotGroup = pdoEntry.DependOnSlotGroup
					},
					SubIndex = pdoEntry.Subindex != null ? pdoEntry.Subindex.ToString() : null,
					BitLen = (int)pdoEntry.BitLen,
					Comment = pdoEntry.Comment
				};

				if (!string.IsNullOrEmpty(pdoEntry.Datatype))
				{
					newPdoEntry.DataType = new EntryTypeDataType
					{
						Value = pdoEntry.Datatype,
						SwapDataSpecified = ((uint)pdoEntry.SwapData) != 0,
						SwapData = ConvertSwapDataType(pdoEntry.SwapData)
					};
				}
				pdoEntryList.Add(newPdoEntry);
			}
			return pdoEntryList;
		}
		#endregion

		#region private static EntryTypeDataTypeSwapData ConvertSwapDataType(EcEniSlavePdo.ESwapDataType swapData)

		/// <summary>
		/// Converts the swap data type of a pdo into an xml representation.
		/// </summary>
		/// <param name="swapData">the swap data type to convert.</param>
		/// <returns>the converted swap data type.</returns>
		private static EntryTypeDataTypeSwapData ConvertSwapDataType(EcEniSlavePdo.ESwapDataType swapData)
		{
			switch (swapData)
			{
#pragma warning disable 612,618
				case EcEniSlavePdo.ESwapDataType.ESwapHbLb:
					return EntryTypeDataTypeSwapData.Swap_HB_LB;
				case EcEniSlavePdo.ESwapDataType.ESwapHwLw:
					return EntryTypeDataTypeSwapData.Swap_HW_LW;
				case EcEniSlavePdo.ESwapDataType.ESwapBoth:
					return EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW;
#pragma warning restore 612,618
			}
			// Unknown swap values fall back to Swap_HB_LB.
			return EntryTypeDataTypeSwapData.Swap_HB_LB;
		}
		#endregion

		#region private static int GetProfileIdName(EcEsiInfoProfileNo input)

		/// <summary>
		/// Gets the profile id name.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <returns></returns>
		private static int GetProfileIdName(EcEsiInfoProfileNo input)
		{
			// int.Parse throws FormatException for a non-numeric name. The stream Save overloads
			// catch and log it; GenerateXmlContent and the byte[] Save do not.
			return int.Parse(EcEsiInfoProfileNoHelper.GetName(input));
		}
		#endregion
		#region private static PropertyType[] ConvertProperties(List<EcEsiInfoOdProperty> properties)

		/// <summary>
		/// converts object dictionary properties into an xml representation.
		/// </summary>
		/// <param name="properties">the list of properties to convert.</param>
		/// <returns>the converted list of properties.</returns>
		private static PropertyType[] ConvertProperties(List<EcEsiInfoOdProperty> properties)
		{
			var propList = new List<PropertyType>();
			foreach (var prop in properties)
			{
				var desc = ConvertNameType(prop.Desc);
				var newProp = new PropertyType
				{
					Value = prop.Value,
					Desc = desc != null && desc.Length > 0 ? desc[0] : null,
					Name = prop.Name
				};
				propList.Add(newProp);
			}
			// An empty list returns null, so no Properties element is written.
			return propList.Count > 0 ? propList.ToArray() : null;
		}
		#endregion
		
		#region private static ObjectInfoType ConvertInfo(EcEsiInfoOdObjectInfo info)

		/// <summary>
		/// Converts object dictionary informations into an xml representation.
		/// </summary>
		/// <param name="info">the information to convert.</param>
		/// <returns>the converted information.</returns>
		private static ObjectInfoType ConvertInfo(EcEsiInfoOdObjectInfo info)
		{
			var newInfo = new ObjectInfoType
			{
				Unit = info.Unit != null ? info.Unit.ToString() : null,
				DisplayName = info.DisplayName
			};
			// oit is the same object as newInfo.
			var oit = newInfo;
			// Items and ItemsElementName are parallel arrays and must receive their Adds in step.
			var newItemList = new List<ItemsChoiceType1>();
			var items = new List<object>();
			if (info.DefaultString != null)
			{
				newItemList.Add(ItemsChoiceType1.DefaultString);
				items.Add(info.DefaultString);
			}
			if (info.MinData != null)
			{
				newItemList.Add(ItemsChoiceType1.MinData);
				items.Add(info.MinData);
			}
			if (info.MaxData != null)
			{
				newItemList.Add(ItemsChoiceType1.MaxData);
				items.Add(info.MaxData);
			}
			if (info.DefaultData != null)
			{
				newItemList.Add(ItemsChoiceType1.DefaultData);
				items.Add(info.DefaultData);
			}
			if (info.MinValue != null)
			{
				newItemList.Add(ItemsChoiceType1.MinValue);
				items.Add(EcXmlUtility.ToHexDec(info.MinValue.Value));
			}
			if (info.MaxValue != null)
			{
				newItemList.Add(ItemsChoiceType1.MaxValue);
				items.Add(EcXmlUtility.ToHexDec(info.MaxValue.Value));
			}
			if (info.DefaultValue != null)
			{
				newItemList.Add(ItemsChoiceType1.DefaultValue);
				items.Add(EcXmlUtility.ToHexDec(info.DefaultValue.Value));
			}
			// Each sub item is converted by recursion. SubItems must not be null, and each sub's
			// Info must not be null either.
			foreach (var sub in info.SubItems)
			{
				var objSub = new ObjectInfoTypeSubItem
				{
					Name = sub.Name,
					Info = ConvertInfo(sub.Info)
				};
				newItemList.Add(ItemsChoiceType1.SubItem);
				items.Add(objSub);
			}
			oit.Items = items.ToArray();
			oit.ItemsElementName = newItemList.ToArray();
			return oit;
		}
		#endregion
		#region private ObjectTypeFlags ConvertFlags(EcEsiInfoOdFlags flags)

		/// <summary>
		/// converts object dictionary flags into an xml representation.
		/// </summary>
		/// <param name="flags">the object dictionary flags to convert.</param>
		/// <returns>the converted object dictionary flags.</returns>
		private ObjectTypeFlags ConvertFlags(EcEsiInfoOdFlags flags)
		{
              // Null flags return null, so no Flags element is written.
              if (flags == null) return null;
            
            var t = new ObjectTypeFlags
				{
					Access = new ObjectTypeFlagsAccess
					{
						Value = ConvertAccessFlags(flags.Access.AccessFlags),
						ReadRestrictions = ConvertReadRestrictions(flags.Access.ReadRestrictions),
						WriteRestrictions = ConvertWriteRestrictions(flags.Access.WriteRestrictions)
					},
					Attribute = flags.Attribute != null ? flags.Attribute.ToString() : null,
					Category = ConvertCategory(flags.Category),
					CategorySpecified = flags.Category != null,
					PdoMapping = ConvertPdoMapping(flags.PdoMapping),
					PdoMappingSpecified = flags.PdoMapping != null && flags.PdoMapping != EcEsiInfoOdPdoMapping.ENo,
					SafetyMapping = EcEsiFile.ConvertSafetyMapping(flags.SafetyMapping),
					SafetyMappingSpecified = flags.SafetyMapping != null && flags.SafetyMapping != EcEsiInfoOdSafetyMapping.ENo,
					Backup = flags.Backup == null ? 0 : Convert.ToInt32(flags.Backup.Value),
					BackupSpecified = flags.Backup != null,
					SdoAccess = ConvertSdoAccess(flags.SdoAccess),
					SdoAccessSpecified = flags.SdoAccess!=null,
					Setting = flags.Setting == null ? 0 : Convert.ToInt32(flags.Setting.Value),
					SettingSpecified = flags.Setting != null
				};
			
			return t;
		}
		#endregion

		#region private ObjectTypeFlags ConvertFlagsSub(EcEsiInfoOdFlags flags)
		/// <summary>
		/// converts sub item flags into an xml representation.
		/// </summary>
		/// <param name="flags">the sub items flags to convert.</param>
		/// <returns>the converted sub items flags.</returns>
		private SubItemTypeFlags ConvertFlagsSub(EcEsiInfoOdFlags flags)
		{
			if (flags == null) return null;

			var newFlags = new SubItemTypeFlags
			{
				Attribute = flags.Attribute != null ? flags.Attribute.ToString() : null,
				Category = ConvertCategorySub(flags.Category),
				CategorySpecified = flags.Category != null,
				PdoMapping = ConvertPdoMappingSub(flags.PdoMapping),
				PdoMappingSpecified = flags.PdoMapping != null && flags.PdoMapping != EcEsiInfoOdPdoMapping.ENo,
				SafetyMapping = EcEsiFile.ConvertSafetyMappingSub(flags.SafetyMapping),
				SafetyMappingSpecified = flags.SafetyMapping != null && flags.SafetyMapping != EcEsiInfoOdSafetyMapping.ENo,
				Backup = flags.Backup == null ? 0 : Convert.ToInt32(flags.Backup.Value),
				BackupSpecified = flags.Backup != null,
				Setting = flags.Setting == null ? 0 : Convert.ToInt32(flags.Setting.Value),
				SettingSpecified = flags.Setting != null

			};

			// Access is written for sub items only when present.
			if (flags.Access != null)
			{
				newFlags.Access = new SubItemTypeFlagsAccess
				{
					Value = ConvertAccessFlags(flags.Access.AccessFlags),
					ReadRestrictions = ConvertReadRestrictions(flags.Access.ReadRestrictions),
					WriteRestrictions = ConvertWriteRestrictions(flags.Access.WriteRestrictions)
				};
			}
			return newFlags;
		}
		#endregion

		#region private ObjectTypeFlagsPdoMapping ConvertPdoMapping(EcEsiInfoOdPdoMapping? pdoMapping)
		/// <summary>
		/// Converts the pdo mapping of object dictionary flags into an xml representation.
		/// </summary>
		/// <param name="pdoMapping">the pdo mapping to convert.</param>
		/// <returns>the converted pdo mapping.</returns>
		private ObjectTypeFlagsPdoMapping ConvertPdoMapping(EcEsiInfoOdPdoMapping? pdoMapping)
		{
			switch (pdoMapping)
			{
				case EcEsiInfoOdPdoMapping.ERxPdo:
					return ObjectTypeFlagsPdoMapping.r;
				case EcEsiInfoOdPdoMapping.ETxPdo:
					return ObjectTypeFlagsPdoMapping.t;
				case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
					return ObjectTypeFlagsPdoMapping.rt;
			}
			// A null or unknown mapping gives No, which is not serialized because Specified is
			// false for null and ENo.
			return ObjectTypeFlagsPdoMapping.No;
		}
		#endregion

		#region private SubItemTypeFlagsPdoMapping ConvertPdoMappingSub(EcEsiInfoOdPdoMapping? pdoMapping)
		/// <summary>
		/// Converts the pdo mapping of sub item flags into an xml representation.
		/// </summary>
		/// <param name="pdoMapping">the pdo mapping to convert.</param>
		/// <returns>the converted sup items pdo mapping.</returns>
		private SubItemTypeFlagsPdoMapping ConvertPdoMappingSub(EcEsiInfoOdPdoMapping? pdoMapping)
		{
			switch (pdoMapping)
			{
				case EcEsiInfoOdPdoMapping.ERxPdo:
					return SubItemTypeFlagsPdoMapping.r;
				case EcEsiInfoOdPdoMapping.ETxPdo:
					return SubItemTypeFlagsPdoMapping.t;
				case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
					return SubItemTypeFlagsPdoMapping.rt;
			}
			return SubItemTypeFlagsPdoMapping.No;
		}
		#endregion

		#region private ObjectTypeFlagsCategory ConvertCategory(EcEsiInfoOdCategory? category)
		/// <summary>
		/// Converts object dictionary category flags into an xml representation.
		/// </summary>
		/// <param name="category">the category to convert.</param>
		/// <returns>the converted category.</returns>
		private ObjectTypeFlagsCategory ConvertCategory(EcEsiInfoOdCategory? category)
		{
			switch (category)
			{
				case EcEsiInfoOdCategory.EOptional:
					return ObjectTypeFlagsCategory.o;
				case EcEsiInfoOdCategory.EMandatory:
					return ObjectTypeFlagsCategory.m;
				case EcEsiInfoOdCategory.EConditional:
					return ObjectTypeFlagsCategory.c;
			}
			// A null or unknown category gives o. For null, CategorySpecified is false, so nothing
			// is written.
			return ObjectTypeFlagsCategory.o;
		}
		#endregion

		#region private ObjectTypeFlagsSdoAccess ConvertSdoAccess(EcEsiInfoOdSdoAccess? sdoAccess)
		/// <summary>
		/// Converts the sdo access attribute of an object dictionary flags into an xml representation.
		/// </summary>
		/// <param name="sdoAccess">the sdo access attribute to convert.</param>
		/// <returns>the converted sdo access flags.</returns>
		private ObjectTypeFlagsSdoAccess ConvertSdoAccess(EcEsiInfoOdSdoAccess? sdoAccess)
		{
			switch (sdoAccess)
			{
				case EcEsiInfoOdSdoAccess.ECompleteAccess:
					return ObjectTypeFlagsSdoAccess.CompleteAccess;
				case EcEsiInfoOdSdoAccess.ESubIndexAccess:
					return ObjectTypeFlagsSdoAccess.SubIndexAccess;
			}
			// A null or unknown value gives NotSet.
			return ObjectTypeFlagsSdoAccess.NotSet;
		}
		#endregion
		#region private SubItemTypeFlagsCategory ConvertCategorySub(EcEsiInfoOdCategory? category)
		/// <summary>
		/// Converts sup items category flags into an xml representation.
		/// </summary>
		/// <param name="category">the category to convert.</param>
		/// <returns>the converted category.</returns>
		private SubItemTypeFlagsCategory ConvertCategorySub(EcEsiInfoOdCategory? category)
		{
			switch (category)
			{
				case EcEsiInfoOdCategory.EOptional:
					return SubItemTypeFlagsCategory.o;
				case EcEsiInfoOdCategory.EMandatory:
					return SubItemTypeFlagsCategory.m;
				case EcEsiInfoOdCategory.EConditional:
					return SubItemTypeFlagsCategory.c;
			}
			return SubItemTypeFlagsCategory.o;
		}
		#endregion

		#region private string ConvertAccessFlags(EcEsiInfoOdAccessFlags accessFlags)
		/// <summary>
		/// Converts object dictionary access flags into an xml representation.
		/// </summary>
		/// <param name="accessFlags">the access flags to convert.</param>
		/// <returns>the converted access flags.</returns>
		internal static string ConvertAccessFlags(EcEsiInfoOdAccessFlags accessFlags)
		{
			switch (accessFlags)
			{
				case EcEsiInfoOdAccessFlags.EWo:
					return "wo";
				case EcEsiInfoOdAccessFlags.ERw:
					return "rw";
				case EcEsiInfoOdAccessFlags.ERo:
					return "ro";
				default:
					// Unknown access flags are written as "ro".
					return "ro";
			}
		}
		#endregion

		#region private AccessTypeWriteRestrictions ConvertWriteRestrictions(EcEsiInfoOdAccessRestrictions restrictions)
		/// <summary>
		/// Converts object dictionary write restrictions into an xml representation.
		/// </summary>
		/// <param name="restrictions">the write restrictions to convert.</param>
		/// <returns>the converted write restrictions.</returns>
		internal static AccessTypeWriteRestrictions ConvertWriteRestrictions(EcEsiInfoOdAccessRestrictions restrictions)
		{
			switch (restrictions)
			{
				case EcEsiInfoOdAccessRestrictions.EPreOp:
					return AccessTypeWriteRestrictions.PreOP;
				case EcEsiInfoOdAccessRestrictions.EPreOpSafeOp:
					return AccessTypeWriteRestrictions.PreOP_SafeOP;
				case EcEsiInfoOdAccessRestrictions.EPreOpOp:
					return AccessTypeWriteRestrictions.PreOP_OP;
				case EcEsiInfoOdAccessRestrictions.ESafeOp:
					return AccessTypeWriteRestrictions.SafeOP;
				case EcEsiInfoOdAccessRestrictions.ESafeOpOp:
					return AccessTypeWriteRestrictions.SafeOP_OP;
				case EcEsiInfoOdAccessRestrictions.EOp:
					return AccessTypeWriteRestrictions.OP;
			}
			// Unknown restrictions give No.
			return AccessTypeWriteRestrictions.No;
		}
		#endregion
		#region private AccessTypeReadRestrictions ConvertReadRestrictions(EcEsiInfoOdAccessRestrictions restrictions)
		/// <summary>
		/// Converts object dictionary read restrictions into an xml representation.
		/// </summary>
		/// <param name="restrictions">the read restrictions to convert.</param>
		/// <returns>the converted read restrictions.</returns>
		internal static AccessTypeReadRestrictions ConvertReadRestrictions(EcEsiInfoOdAccessRestrictions restrictions)
		{
			switch (restrictions)
			{
				case EcEsiInfoOdAccessRestrictions.EPreOp:
					return AccessTypeReadRestrictions.PreOP;
				case EcEsiInfoOdAccessRestrictions.EPreOpSafeOp:
					return AccessTypeReadRestrictions.PreOP_SafeOP;
				case EcEsiInfoOdAccessRestrictions.EPreOpOp:
					return AccessTypeReadRestrictions.PreOP_OP;
				case EcEsiInfoOdAccessRestrictions.ESafeOp:
					return AccessTypeReadRestrictions.SafeOP;
				case EcEsiInfoOdAccessRestrictions.ESafeOpOp:
					return AccessTypeReadRestrictions.SafeOP_OP;
				case EcEsiInfoOdAccessRestrictions.EOp:
					return AccessTypeReadRestrictions.OP;
			}
			// Unknown restrictions give No.
			return AccessTypeReadRestrictions.No;
		}
		#endregion

	}
}
