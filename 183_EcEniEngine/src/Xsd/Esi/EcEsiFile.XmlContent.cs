/*
 * Builds the in-memory `EtherCATInfo` object tree that an XML serializer can write as an ESI
 * description, from an array of engine-side config slaves. `GenerateXmlContent` replaces
 * `_xmlContent` with a fresh root and turns each slave into one `EtherCATInfoDescriptionsDevice`.
 * The `Convert*` helpers and `ToHexDec` reshape the data along the way. Vendor, info references
 * and modules live at file level, so each slave overwrites what the one before it set there. The
 * devices are gathered in slave order and attached to `Descriptions` only after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

using DraneZa.Logger;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xsd.Generated;

namespace EcEniEngine.Xsd.Esi
{
	public partial class EcEsiFile
	{
		/// <summary>
		/// <see cref="EcEsiConfigSlave"/>
		/// </summary>
		/// <param name="configSlaves">The configSlaves of the file to generate</param>
		/// <param name="binary">Format-Mode for VendorSpecific data: true means binary, false results in xml.</param>
		public void GenerateXmlContent(EcEniEngine.Xml.Esi.EcEsiConfigSlave[] configSlaves, bool binary)
		{
			// When the assertion reports a problem with the array, the method returns at once and
			// leaves any earlier `_xmlContent` untouched; no new root is built.
			if (InternalError.AssertListArgument(configSlaves, "EcEsiFile.GenerateXmlContent(): configSlaves is null!"))
				return;

            // Every call starts from a new root with an empty `Groups` array, so nothing from an
            // earlier generation survives once the argument check has passed.
            this._xmlContent = new EtherCATInfo
            {
                Descriptions = new EtherCATInfoDescriptions
                {
                    Groups = new EtherCATInfoDescriptionsGroup[] 
                    { },
                }
            };
			// Devices are collected here and assigned to `Descriptions.Devices` as one array after
			// all slaves are processed.
			var devices = new List<EtherCATInfoDescriptionsDevice>();

			// one Esi File can describe more than one slave, iterate...
			foreach (var cs in configSlaves)
			{
				// The file-level `InfoReference` array is replaced per slave, so with several
				// slaves only the last one that has a reference list decides its content.
				if (cs.Information.InfoReferenceList != null)
				{
					var infoReference = new List<string>();
					foreach (EcEsiInfoModuleTypeList typeList in cs.Information.InfoReferenceList)
						infoReference.Add(typeList.ModulesFilename);

					// Each entry is the `ModulesFilename` of one module type list, in list order;
					// for example, two lists give a two-element array.
					_xmlContent.InfoReference = infoReference.ToArray();
				}
				
				var device = new EtherCATInfoDescriptionsDevice();
					
				#region Device

				#region Vendor

				// 1: Vendor
				this._xmlContent.Vendor = new EtherCATInfoVendor
				{
					Id = cs.Id.VendorId.ToString(),
					Name = ConvertNameType(cs.Id.VendorName),
					FileName = cs.Id.EsiFileName
				};

				#endregion

				// 2: Name, URL, Device-Properties
				device.Name = ConvertNameType(cs.Information.Name);
				// The URL goes through the same name conversion as the device name, so it is
				// written in the generated name type rather than as a plain string.
				device.URL = ConvertNameType(cs.Information.Url);
				device.Physics = cs.Information.Physics;
				// With `XmlSerializer` a null string attribute is left out, while an empty string
				// is still written, so this keeps the attribute present.
				device.GroupType = "";	// XSD: <xs:attribute name="GroupType" type="xs:string" use="required" />

				#region TYPE

				// `SerialNo` of 0 becomes null and the attribute is dropped, but a null
				// `RevisionNo` is written as 0. The two check enums are cast from the source
				// value's integer, so the numbering of the source members must match the generated
				// enum's.
				var t = new DeviceTypeType
				{
					ProductCode = cs.Information.ProductCode.ToHexDec(),
					RevisionNo = (cs.Information.RevisionNo ?? 0).ToHexDec(),
					SerialNo = cs.Information.SerialNo != 0 
						? cs.Information.SerialNo.ToHexDec()
						: null,
					CheckProductCode = (DeviceTypeTypeCheckProductCode)Convert.ToInt32(cs.Information.CheckProductCode),
					CheckRevisionNo = ConvertCheckType(cs.Information.CheckRevisionNo),
					CheckSerialNo = (DeviceTypeTypeCheckSerialNo)Convert.ToInt32(cs.Information.CheckSerialNo),
					Value = cs.Information.Type,
					ModulePdoGroup = (int)cs.Information.ModulePdoGroup,
					UseLrdLwr = cs.Information.UseLrdLwr,
				};
				device.Type = t;

				#endregion	// TYPE

				#region SCI

				// The `Sci` element is created only for SCI devices; otherwise it stays null and
				// is not serialized.
				if (cs.Information.IsSci)
				{
					device.Sci = new DeviceTypeSci
					{
						Name = ConvertNameType(cs.Information.SciName),
					};
				}

				#endregion

				#region SubDevice

                // Each nullable sub-device field maps to a generated pair: an XxxSpecified flag
                // that `XmlSerializer` uses to decide whether to emit the value, and the value
                // itself, with 0 as filler. Null product or revision codes become null strings and
                // are omitted.
                if (cs.Information.SubDevices != null)
				{
					var subdevices = new List<DeviceTypeSubDevice>();

					foreach (EcEsiInfoSubDevice sd in cs.Information.SubDevices)
					{
                        DeviceTypeSubDevice sub = new DeviceTypeSubDevice
                        {
                            PreviousDeviceSpecified = sd.PreviousDevice.HasValue,
                            PreviousDevice = sd.PreviousDevice.HasValue ? (int)sd.PreviousDevice.Value : 0,
                            ProductCode = sd.ProductCode.HasValue ? sd.ProductCode.Value.ToHexDec() : null,
                            RevisionNo = sd.RevisionNo.HasValue ? sd.RevisionNo.Value.ToHexDec() : null,
                            PreviousPortNoSpecified = sd.PreviousPortNo.HasValue,
                            PreviousPortNo = sd.PreviousPortNo.HasValue ? (int)sd.PreviousPortNo.Value : 0,
                        };
                        subdevices.Add(sub);
					}

					device.SubDevice = subdevices.ToArray();
				}

				#endregion

				#region Icon

				// `ItemElementName` picks the XML choice element `Item` is written as; here the
				// icon bytes are always emitted as the 16x14 image data choice.
				device.Item = cs.Information.IconAsBytes;
				device.ItemElementName = ItemChoiceType6.ImageData16x14;

				#endregion

				#region Invisible

				device.Invisible = cs.Information.Invisible;

				#endregion

				#region Crc32

				// Without a value the `Crc32` stays null and is not written; with one, the value's
				// default string form is used.
				if (cs.Information.Crc32.HasValue)
				{
					device.Crc32 = cs.Information.Crc32.ToString();
				}

				#endregion

				#region Info

				// The `Info` element is built only when the source has info; every sub-block below
				// depends on it.
				if (cs.Information.Info != null)
				{
					device.Info = new InfoType()
					{
					};

					#region Electrical

					// `Electrical` is created here only when an E-bus current exists, which is why
					// the EtherCAT-P branch checks for null before creating one.
					if (cs.Information.Info.EbusCurrent.HasValue)
					{
						device.Info.Electrical = new InfoTypeElectrical
						{
							EBusCurrent = cs.Information.Info.EbusCurrent.Value,
						};
					}

					if (cs.Information.Info.EtherCatpSupported)	// if EtherCAT-P is NOT supported there are no other settings avaliable!
					{
						// Reusing an existing `Electrical` object keeps the `EBusCurrent` set just
						// above; creating a new one would drop it.
						if(device.Info.Electrical == null)
							device.Info.Electrical = new InfoTypeElectrical();

						device.Info.Electrical.EtherCATp = new InfoTypeElectricalEtherCATp
						{
							Device = new InfoTypeElectricalEtherCATpDevice
							{
								Up = new InfoTypeElectricalEtherCATpDeviceUP
								{
									MinVoltage = (float)cs.Information.Info.MinVoltageUp,
									PowerSupply = cs.Information.Info.PowerSupplyUp,
									Current = new InfoTypeElectricalEtherCATpDeviceUPCurrent
									{
										Value = (float)cs.Information.Info.CurrentUp,
										Type = ConvertCurrentType(cs.Information.Info.CurrentTypeUp),
									}
								},
								Us = new InfoTypeElectricalEtherCATpDeviceUS
								{
									MinVoltage = (float)cs.Information.Info.MinVoltageUs,
									PowerSupply = cs.Information.Info.PowerSupplyUs,
									Current = new InfoTypeElectricalEtherCATpDeviceUSCurrent
									{
										Value = (float)cs.Information.Info.CurrentUs,
										Type = ConvertCurrentType(cs.Information.Info.CurrentTypeUs),
									},
								},
							},
						};

						// When load is enabled, `External` gets a one-element array whose single
						// entry is left unset.
						if (cs.Information.Info.UpLoadEnable && device.Info.Electrical.EtherCATp.Device.Up != null)
							device.Info.Electrical.EtherCATp.Device.Up.External = new InfoTypeElectricalEtherCATpDeviceUPChannel[1];

						if (cs.Information.Info.UsLoadEnable && device.Info.Electrical.EtherCATp.Device.Us != null)
							device.Info.Electrical.EtherCATp.Device.Us.External = new InfoTypeElectricalEtherCATpDeviceUSChannel[1];

						// The power supply's maximum currents for Up and Us are cast from the
						// source values to float, like the device values above.
						device.Info.Electrical.EtherCATp.PowerSupply = new InfoTypeElectricalEtherCATpPowerSupply
						{
							Up = new InfoTypeElectricalEtherCATpPowerSupplyUP
							{
								MaxCurrent = (float) cs.Information.Info.MaxCurrentUp,
							},
							Us = new InfoTypeElectricalEtherCATpPowerSupplyUS
							{
								MaxCurrent = (float) cs.Information.Info.MaxCurrentUs,
							}
						};
					}

					#endregion

					#region STATEMACHINE

					// A `StateMachine` element is emitted whenever the source has one, even if it
					// has no `Timeout`; the four timeouts are cast to int.
					if (cs.Information.Info.StateMachine != null)
					{
						device.Info.StateMachine = new InfoTypeStateMachine();

						if (cs.Information.Info.StateMachine.Timeout != null)
						{
							device.Info.StateMachine.Timeout = new InfoTypeStateMachineTimeout
							{
								PreopTimeout = (int) cs.Information.Info.StateMachine.Timeout.PreopTimeout,
								SafeopOpTimeout = (int) cs.Information.Info.StateMachine.Timeout.SafeopOpTimeout,
								BackToInitTimeout = (int) cs.Information.Info.StateMachine.Timeout.BackToInitTimeout,
								BackToSafeopTimeout = (int) cs.Information.Info.StateMachine.Timeout.BackToSafeopTimeout,
							};
						}
					}

					#endregion

					#region Ports

					if (cs.Information.Info.Ports != null)
					{
						var ports = new List<InfoTypePort>();

						// Each port keeps its label; its type and EtherCAT-P data go through the
						// conversion helpers, and the port order is kept.
						foreach (EcEsiInfoSlave.Port p in cs.Information.Info.Ports)
						{
							var iTypePort = new InfoTypePort
							{
								Type = ConvertPorts(p.Type),
								Label = p.Label,
								EtherCATp = ConvertPortEtherCatP(p),
							};

							ports.Add(iTypePort);
						}

						device.Info.Port = ports.ToArray();
					}

					#endregion


					// An `IdentificationAdo` of 0 means the attribute is omitted; any other value
					// is cast to uint and written through `ToHexDec`.
					device.Info.IdentificationAdo = cs.Information.Info.IdentificationAdo != 0 
						? ((uint) cs.Information.Info.IdentificationAdo).ToHexDec()
						: null;

					device.Info.IdentificationReg134 = cs.Information.Info.IdentificationReg134;
				}

				#endregion

				#region SU

				if (cs.Information.SyncUnits != null)
				{
					var sus = new List<DeviceTypeSU>();

					foreach (var su in cs.Information.SyncUnits)
					{
						// Nullable sync unit flags become false plus a false Specified flag, so
						// unset flags are left out of the XML instead of being written as false.
						// The unit's content becomes the element text.
						var p = new DeviceTypeSU
						{
							SeparateSu = su.SeparateSu ?? default(bool),
							SeparateSuSpecified = su.SeparateSu != null,
							SeparateFrame = su.SeparateFrame ?? default(bool),
							SeparateFrameSpecified = su.SeparateFrame != null,

							Value = su.Content,
						};
						sus.Add(p);
					}

					device.Su = sus.ToArray();
				}

				#endregion

				#region VendorSpecific
				// The `binary` argument only affects this conversion of the vendor specific data.
				if(cs.Information.VendorSpecific != null)
				{
					device.VendorSpecific = XmlNodeFromDoc(cs.Information.VendorSpecific, binary);
				}
				#endregion

				#region Profiles
				// `Profiles`, `Fmmus`, `SyncManagers`, `OutputPdos` and `InputPdos` are iterated
				// without null checks, so they must be non-null; empty collections give empty
				// arrays.
				var dps = new List<DeviceTypeProfile>();

				foreach (EcEsiInfoProfile mapProf in cs.Information.Profiles)
				{
					var dp = new DeviceTypeProfile();
					// `ConvertProfile` fills the freshly created target object in place rather
					// than returning a new one.
					ConvertProfile(mapProf, dp);
					dps.Add(dp);
				}

				device.Profile = dps.ToArray();
				#endregion

				#region FMMU

				var dfs = new List<DeviceTypeFmmu>();
				
				foreach (EcEsiInfoFmmu fmmu in cs.Information.Fmmus)
				{
					// `Sm` and `Su` follow the same Specified pattern: a null index writes
					// nothing, while a set one is cast to int, so `Sm` = 2 gives `SmSpecified`
					// true and `Sm` 2.
					var df = new DeviceTypeFmmu
					{
						Value = ConvertFmmuType(fmmu.Type),
						SmSpecified = fmmu.Sm.HasValue,
						Sm = fmmu.Sm.HasValue ? (int)fmmu.Sm.Value : 0,

						SuSpecified = fmmu.Su.HasValue,
						Su = fmmu.Su.HasValue ? (int)fmmu.Su.Value : 0,
					};

					dfs.Add(df);
				}

				device.Fmmu = dfs.ToArray();

				#endregion
						 
				#region SMs
				var dsms = new List<DeviceTypeSM>();

				foreach (EcEsiInfoSyncManager smm in cs.Information.SyncManagers)
				{
					// Unset sizes become null strings and are omitted. A `StartAddress` of 0 is
					// also omitted, while a nonzero address goes through `ToHexDec`. `Enable` is
					// three-way: null is omitted, true is written as "1" and false as "0".
					var dsm = new DeviceTypeSM
					{
						Value = ConvertSyncManagerType(smm.Type),
						DefaultSize = smm.DefaultSize.HasValue 		? smm.DefaultSize.Value.ToString() 		: null,
						MinSize = smm.MinSize.HasValue 				? smm.MinSize.Value.ToString() 			: null,
						MaxSize = smm.MaxSize.HasValue 				? smm.MaxSize.Value.ToString() 			: null,
						VirtualSpecified = smm.Virtual.HasValue,
						Virtual =  smm.Virtual.HasValue 			? smm.Virtual.Value						: false,
						StartAddress = smm.StartAddress != 0 		? smm.StartAddress.ToHexDec() 	: null,
						Enable = smm.Enable.HasValue ? smm.Enable.Value ? "1" : "0" : null,
						ControlByte = smm.ControlByte.ToString(),
						OpOnly = smm.OpOnly,
					};

					dsms.Add(dsm);
				}

				device.Sm = dsms.ToArray();

				#endregion

				#region PDOs
  
				// RxPdo takes the output PDOs and TxPdo the input PDOs, so the master's outputs
				// are listed as what the slave receives.
				device.RxPdo = cs.Information.OutputPdos.Select(ConvertPdo).ToArray();
				device.TxPdo = cs.Information.InputPdos.Select(ConvertPdo).ToArray();
				#endregion


				#region mailbox
				if (cs.Information.Mailbox != null)
				{
					// A null `DataLinkLayer` is written as false, because this attribute has no
					// Specified flag.
					device.Mailbox = new DeviceTypeMailbox
					{
						DataLinkLayer = cs.Information.Mailbox.DataLinkLayer ?? default(bool)
					};

					#region CanOpen

					if(cs.Information.Mailbox.Coe != null)
					{
						// Each optional CoE flag is written only when the source value is
						// non-null; the null-coalesced false is just filler.
						device.Mailbox.CoE = new DeviceTypeMailboxCoE
						{
							SdoInfoSpecified = cs.Information.Mailbox.Coe.SdoInfo != null,
							SdoInfo = cs.Information.Mailbox.Coe.SdoInfo ?? default(bool),
							PdoAssignSpecified = cs.Information.Mailbox.Coe.PdoAssign != null,
							PdoAssign = cs.Information.Mailbox.Coe.PdoAssign ?? default(bool),
							PdoConfigSpecified = cs.Information.Mailbox.Coe.PdoConfig != null,
							PdoConfig = cs.Information.Mailbox.Coe.PdoConfig ?? default(bool),
							PdoUploadSpecified = cs.Information.Mailbox.Coe.PdoUpload != null,
							PdoUpload = cs.Information.Mailbox.Coe.PdoUpload ?? default(bool),
							CompleteAccessSpecified = cs.Information.Mailbox.Coe.CompleteAccess != null,
							CompleteAccess = cs.Information.Mailbox.Coe.CompleteAccess ?? default(bool),
							DiagHistorySpecified = cs.Information.Mailbox.Coe.DiagHistory != null,
							DiagHistory = cs.Information.Mailbox.Coe.DiagHistory ?? default(bool),
							SdoUploadWithMaxLength = cs.Information.Mailbox.Coe.SdoUploadWithMaxLength,
							TimeDistribution = cs.Information.Mailbox.Coe.TimeDistribution,
							EdsFile = cs.Information.Mailbox.Coe.EdsFile,
							SegmentedSdoSpecified = cs.Information.Mailbox.Coe.SegmentedSdo != null,
							SegmentedSdo = cs.Information.Mailbox.Coe.SegmentedSdo ?? default(bool),

							InitCmd = ConvertCoeInitCmds(cs.Information.Mailbox.Coe.CoEInitCommands),
						};
					}

					#endregion

					#region AOE

					// AoE settings and their init commands are copied only when the mailbox
					// declares AoE.
					if(cs.Information.Mailbox.Aoe != null)
					{
						var aoe = new DeviceTypeMailboxAoE
						{
							AdsRouter = cs.Information.Mailbox.Aoe.AdsRouter,
							GenerateOwnNetId = cs.Information.Mailbox.Aoe.GenerateOwnNetId,
							InitializeOwnNetId = cs.Information.Mailbox.Aoe.InitializeOwnNetId,

							InitCmd = ConvertAoeInitCmds(cs.Information.Mailbox.Aoe.AoEInitCommands),
						};

						device.Mailbox.AoE = aoe;
					}

					#endregion

					#region EOE

					if(cs.Information.Mailbox.Eoe != null)
					{
						// The EoE flags for assigned IP, virtual MAC and time stamp support are
						// copied one-to-one; the init commands are converted by their own helper.
						var eoe = new DeviceTypeMailboxEoE
						{
							IP = cs.Information.Mailbox.Eoe.IpAddressAssigned,
							MAC = cs.Information.Mailbox.Eoe.VirtualMacAddressAssigned,
							TimeStamp = cs.Information.Mailbox.Eoe.TimeStampSupported,

							InitCmd = ConvertEoeInitCmds(cs.Information.Mailbox.Eoe.EoEInitCommands),
						};

						device.Mailbox.EoE = eoe;
					}

					#endregion

					#region SOE

					if (cs.Information.Mailbox.Soe != null)
					{
						// The SoE `ChannelCount` is cast to int for the generated type.
						var soe = new DeviceTypeMailboxSoE
						{
							ChannelCount = (int) cs.Information.Mailbox.Soe.ChannelCount,
							InitCmd = ConvertSoeInitCmds(cs.Information.Mailbox.Soe.SoEInitCommands),
						};

						device.Mailbox.SoE = soe;
					}

					#endregion

					#region FOE

					// FoE carries no settings here; the empty element only marks that the protocol
					// is present.
					if (cs.Information.Mailbox.Foe != null)
					{
						var foe = new DeviceTypeMailboxFoE();
						device.Mailbox.FoE = foe;
					}

					#endregion

					#region VOE

					if (cs.Information.Mailbox.Voe != null)
					{
						var voe = new DeviceTypeMailboxVoE();
						device.Mailbox.VoE = voe;
					}

					#endregion
				}

				#endregion mailbox

				#region Slots

				if (cs.Information.Slots != null)
				{
                    // Null maximum counts stay null and are omitted, while the four increment
                    // values are always written as text. The download address list follows the
                    // Specified pattern.
                    device.Slots = new DeviceTypeSlots
                    {
                        MaxSlotCount = cs.Information.Slots.MaxSlotCount != null ?  cs.Information.Slots.MaxSlotCount.ToString() : null,
                        MaxSlotGroupCount = cs.Information.Slots.MaxSlotGroupCount != null ? cs.Information.Slots.MaxSlotGroupCount.ToString() : null,

                        SlotPdoIncrement = cs.Information.Slots.SlotPdoIncrement.ToString(),
                        SlotGroupPdoIncrement = cs.Information.Slots.SlotGroupPdoIncrement.ToString(),

                        SlotIndexIncrement = cs.Information.Slots.SlotIndexIncrement.ToString(),
                        SlotGroupIndexIncrement = cs.Information.Slots.SlotGroupIndexIncrement.ToString(),

                        DownloadModuleIdentList = cs.Information.Slots.DownloadModuleIdentList,
                        DownloadModuleAddressList = cs.Information.Slots.DownloadModuleAddressList ?? default(bool),
                        DownloadModuleAddressListSpecified = cs.Information.Slots.DownloadModuleAddressList != null,

                        DownloadModuleListTransition = ConvertDownloadTransition(cs.Information.Slots.DownloadModuleListTransition),

                        Slot = ConvertSlot(cs.Information.Slots),
                        SlotGroupData = ConvertSlotGroupData(cs.Information.Slots.SlotGroupDataList),

                        ModulePdoGroup = ConvertSlotModulePdoGroup(cs.Information.Slots.ModulePdoGroupList)
                    };
				}
				#endregion

				#region Modules

				// Modules are taken from `InfoReferenceList`, not from `ModulesCache`; the cache
				// only decides whether this block runs.
				if (cs.Information.ModulesCache != null)
				{
					var mods = new List<EtherCATInfoDescriptionsModule>();

					foreach (EcEsiInfoModuleTypeList typeList in cs.Information.InfoReferenceList)
					{
						foreach (EcEsiInfoModuleType mod in typeList)
						{

							// Each module records the file name of the list it came from, so
							// modules from several lists can be told apart in the output.
							var tc = new EtherCATInfoDescriptionsModule
							{
								ModulesFilename = typeList.ModulesFilename,
								Crc32 = mod.Crc32 != null ? mod.Crc32.ToString() : null,
								Type = new ModuleTypeType
								{
									Value = mod.Type,
									ModuleIdent = mod.ModuleIdent.ToString(),
									ModuleClass = mod.ModuleClass,
									ModulePdoGroup = (int)mod.ModulePdoGroup,
								},
								Name = ConvertNameType(mod.Name),
								RxPdo = mod.RxPdo.Select(ConvertPdo).ToArray(),
								TxPdo = mod.TxPdo.Select(ConvertPdo).ToArray(),
								SafetyParaMapping = mod.SafetyParaMapping != null ? mod.SafetyParaMapping.Select(ConvertPdo).ToArray() : null,
								Mailbox = ConvertModuleMailbox(mod.CoEInitCommands),
								Profile = ConvertProfile(mod.Profile),
								DcOpModeName = mod.DcOpModeName,
								Item = mod.ImageData16X14,
							};
                           
							mods.Add(tc);
						}
					}
					// An empty result becomes null so that no empty `Modules` element is written;
					// the value replaces whatever an earlier slave set.
					this._xmlContent.Descriptions.Modules = mods.Count > 0 ? mods.ToArray() : null;
				}

				#endregion

				#region dc
                if (cs.Information.Dc != null)
                {
                    // `PotentialReferenceClock` follows the Specified pattern, whereas a null
                    // `TimeLoopControlOnly` is written as false.
                    var dc = new DeviceTypeDC
                    {
                        ExternalRefClock = cs.Information.Dc.ExternalRefClock,
                        PotentialReferenceClockSpecified = cs.Information.Dc.PotentialRefClock != null,
                        PotentialReferenceClock = cs.Information.Dc.PotentialRefClock ?? default(bool),
                        TimeLoopControlOnly = cs.Information.Dc.TimeLoopControlOnly ?? default(bool),
                        Unknown64Bit = cs.Information.Dc.Unknown64Bit,
                        UnknownFRMW = cs.Information.Dc.UnknownFrmw,

                        OpMode = ConvertOpModes(cs.Information.Dc.OpModes),
                    };

                    device.Dc = dc;
                }
				#endregion

				#region Esc

				if(cs.Information.Esc != null)
				{
					// The three watchdog values are written as the `Reg0400`, `Reg0410` and
					// `Reg0420` attributes in decimal text; a null watchdog leaves its attribute
					// out.
					var esc = new DeviceTypeESC
					{
						Reg0400 = cs.Information.Esc.WatchdogMultiplier != null ? cs.Information.Esc.WatchdogMultiplier.Value.ToString() : null,
						Reg0410 = cs.Information.Esc.PdiWatchdog != null ? cs.Information.Esc.PdiWatchdog.Value.ToString() : null,
						Reg0420 = cs.Information.Esc.SmWatchdog != null ? cs.Information.Esc.SmWatchdog.Value.ToString() : null,
					};

					device.ESC = esc;
				}
				#endregion

				#region Eeprom

				if (cs.Information.Eeprom != null)
				{
					device.Eeprom = ConvertEeprom(cs.Information.Eeprom);
				}

				#endregion


				#endregion // device

				// Devices keep the order of `configSlaves`.
				devices.Add(device);
			}
			// The array is set only after the loop; if a conversion throws partway, `Devices`
			// remains unset on the new root.
			this._xmlContent.Descriptions.Devices = devices.ToArray();
		}
	}
}
