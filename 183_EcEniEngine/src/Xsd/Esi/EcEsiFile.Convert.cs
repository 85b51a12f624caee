/*
 * Turns the parsed ESI XML held in _xmlContent into one EcEsiConfigSlave per device description,
 * all tied to the configuration device passed in. For each device it first copies the vendor
 * identity shared by the whole file. It then checks each optional element of the device in turn
 * and fills the matching part of slave.Information, skipping any element that is absent. Hex text
 * goes through EcXmlUtility, and XSD "Specified" flags turn unset values into null. Nested
 * structures are handed to the class's other Convert helpers. The file's module descriptions are
 * rebuilt for every device, so each slave gets its own EcEsiInfoModuleType objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;

using DraneZa.Logger;

using EcEniEngine.Xml.Esi;

using EcEniEngine.Xsd.Generated;

namespace EcEniEngine.Xsd.Esi
{
    public partial class EcEsiFile
    {
        /// <summary>
        /// Gives back null when either check at the top trips. Otherwise it returns an array with
        /// one slave per entry of Descriptions.Devices, in the same order, and an empty array when
        /// that list has no entries.
        /// </summary>
        public EcEniEngine.Xml.Esi.EcEsiConfigSlave[] GenerateEcEsiConfigSlaves(Xml.Esi.EcEsiConfigDevice configDevice)
        {
            // When AssertArgument returns true for either check, the method returns null instead
            // of an array. Callers must therefore handle a null result as well as an empty one.
            if (DraneZa.Logger.InternalError.AssertArgument(configDevice != null, "EcEsiFile.GenerateEcEsiConfigSlaves(): configDevice is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(_xmlContent != null, "EcEsiFile.GenerateEcEsiConfigSlaves(): _xmlContent is null!")) return null;

            List<EcEsiConfigSlave> configSlaves = new List<EcEsiConfigSlave>();

            foreach (var device in _xmlContent.Descriptions.Devices)
            {
                // Vendor id and vendor name come from the file-level Vendor element, so every
                // slave built in this loop carries the same vendor identity.
                EcEsiConfigSlave slave = new EcEsiConfigSlave(configDevice)
                {
                    Id = { VendorId = EcXmlUtility.ParseHexUInt32(_xmlContent.Vendor.Id), VendorName = ConvertNameType(_xmlContent.Vendor.Name) },
                    Information = { Type = device.Type.Value, Name = ConvertNameType(device.Name) }
                };
                slave.Id.EsiFileName = _xmlContent.Vendor.FileName;
                slave.Information.Physics = device.Physics;
                if (device.Type != null)
                {
                    // A missing ProductCode or SerialNo falls back to 0, while a missing
                    // RevisionNo stays null. That keeps an absent revision distinguishable from
                    // revision 0.
                    slave.Information.ProductCode = device.Type.ProductCode == null ? 0 : EcXmlUtility.ParseHexUInt32(device.Type.ProductCode);
                    slave.Information.RevisionNo = device.Type.RevisionNo == null ? null : EcXmlUtility.ParseHexUInt32(device.Type.RevisionNo);
                    slave.Information.SerialNo = device.Type.SerialNo == null ? 0 : EcXmlUtility.ParseHexUInt32(device.Type.SerialNo);
                    // The product code and serial number check flags become true only for the EQ
                    // enum value, and any other value gives false. The revision check instead goes
                    // through ConvertCheckType, so it may carry more than a yes/no.
                    slave.Information.CheckProductCode = device.Type.CheckProductCode == DeviceTypeTypeCheckProductCode.EQ;
                    slave.Information.CheckRevisionNo = ConvertCheckType(device.Type.CheckRevisionNo);
                    slave.Information.CheckSerialNo = device.Type.CheckSerialNo == DeviceTypeTypeCheckSerialNo.EQ;
                    // ModulePdoGroup is cast straight to uint, with no parsing; the number already
                    // comes from the generated type.
                    slave.Information.ModulePdoGroup = (uint)device.Type.ModulePdoGroup;
                    slave.Information.UseLrdLwr = device.Type.UseLrdLwr;
                    slave.Information.Type = device.Type.Value;
                    slave.Information.Name = ConvertNameType(device.Name);
                    slave.Information.Url = ConvertNameType(device.URL);
                }
                // The icon bytes are kept only when the choice element is ImageData16x14. Any
                // other choice, or no item at all, leaves IconAsBytes null.
                slave.Information.IconAsBytes = (device.Item != null && device.ItemElementName == ItemChoiceType6.ImageData16x14) ? device.Item : null;

                if (device.Sci != null)
                {
                    // The presence of an Sci element alone marks the slave as SCI; its name is
                    // converted with the same ConvertNameType used for device names.
                    slave.Information.IsSci = true;
                    slave.Information.SciName = ConvertNameType(device.Sci.Name);
                }

                if (device.SubDevice != null)
                {
                    foreach (DeviceTypeSubDevice subdevice in device.SubDevice)
                    {
                        // Each optional sub-device field becomes null when its Specified flag is
                        // false or its hex text is null. This keeps "not given" apart from a real
                        // 0.
                        EcEsiInfoSubDevice device_sd = new EcEsiInfoSubDevice()
                        {
                            PreviousDevice = subdevice.PreviousDeviceSpecified ? (uint?)subdevice.PreviousDevice : null,
                            ProductCode = subdevice.ProductCode == null ? null : EcXmlUtility.ParseHexUInt32(subdevice.ProductCode),
                            RevisionNo = subdevice.RevisionNo == null ? null : EcXmlUtility.ParseHexUInt32(subdevice.RevisionNo),
                            PreviousPortNo = subdevice.PreviousPortNoSpecified ? (uint?)subdevice.PreviousPortNo : null                            
                        };
                        slave.Information.SubDevices.Add(device_sd); ;
                    }
                }

                slave.Information.Invisible = device.Invisible;
                // The checksum text is read with the same hex parsing used for the other numeric
                // attributes.
                if (!string.IsNullOrEmpty(device.Crc32))
                    slave.Information.Crc32 = EcXmlUtility.ParseHexUInt32(device.Crc32);

                if (device.Info != null)
                {
                    // Info data is collected in a fresh EcEsiInfo and attached to
                    // slave.Information only after every Info child has been handled.
                    EcEsiInfo slave_info = new EcEsiInfo();

                    if (device.Info.Electrical != null)
                    {
                        slave_info.EbusCurrent = device.Info.Electrical.EBusCurrent;
                        if (device.Info.Electrical.EtherCATp != null)
                        {
                            // When an EtherCATp element exists, the wire, voltage and load values
                            // start from these fixed literals rather than from the file. Only the
                            // Up/Us minimum voltages, supplies, currents and maximum currents are
                            // read from the XML.
                            slave_info.EtherCatpSupported = true;
                            slave_info.WireGauge = "22 [AWG]";

                            slave_info.WireLength = 1.0f;

                            slave_info.UserVoltageUs = 24.0f;
                            slave_info.UserVoltageUp = 24.0f;
                            slave_info.LoadUs = 0.0f;
                            slave_info.LoadUp = 0.0f;

                            // These lines read Device.Up, Device.Up.Current and PowerSupply.Up
                            // without null checks, so an EtherCATp element is expected to contain
                            // all of them.
                            slave_info.MinVoltageUp = device.Info.Electrical.EtherCATp.Device.Up.MinVoltage;

                            slave_info.PowerSupplyUp = device.Info.Electrical.EtherCATp.Device.Up.PowerSupply;
                            slave_info.CurrentUp = device.Info.Electrical.EtherCATp.Device.Up.Current.Value;
                            slave_info.CurrentTypeUp = ConvertCurrentType(device.Info.Electrical.EtherCATp.Device.Up.Current.Type);
                            slave_info.MaxCurrentUp = device.Info.Electrical.EtherCATp.PowerSupply.Up.MaxCurrent;
                            // The load-enable flags are true exactly when an External element is
                            // present for that supply, whatever its content.
                            slave_info.UpLoadEnable = (device.Info.Electrical.EtherCATp.Device.Up.External != null);

                            slave_info.MinVoltageUs = device.Info.Electrical.EtherCATp.Device.Us.MinVoltage;

                            slave_info.PowerSupplyUs = device.Info.Electrical.EtherCATp.Device.Us.PowerSupply;
                            // If the device supplies Us itself, the default gauge text "22 [AWG]"
                            // is replaced by "0 [mm²]". Otherwise the default stays.
                            if (slave_info.PowerSupplyUs)
                                slave_info.WireGauge = "0 [mm²]";
                            slave_info.CurrentUs = device.Info.Electrical.EtherCATp.Device.Us.Current.Value;
                            slave_info.CurrentTypeUs = ConvertCurrentType(device.Info.Electrical.EtherCATp.Device.Us.Current.Type);
                            slave_info.MaxCurrentUs = device.Info.Electrical.EtherCATp.PowerSupply.Us.MaxCurrent;
                            slave_info.UsLoadEnable = (device.Info.Electrical.EtherCATp.Device.Us.External != null);
                        }
                    }

                    if (device.Info.StateMachine != null)
                    {
                        // The state machine object is attached whenever a StateMachine element
                        // exists, even when it has no Timeout. In that case stm.Timeout is left
                        // unset.
                        EcEsiInfoStateMachine stm = new EcEsiInfoStateMachine();

                        if (device.Info.StateMachine.Timeout != null)
                        {
                            EcEsiInfoStateMachineTimeout timeout = new EcEsiInfoStateMachineTimeout();
                            // Each timeout value from the generated type is cast to uint. No unit
                            // conversion is applied.
                            timeout.PreopTimeout = (uint)device.Info.StateMachine.Timeout.PreopTimeout;
                            timeout.SafeopOpTimeout = (uint)device.Info.StateMachine.Timeout.SafeopOpTimeout;
                            timeout.BackToInitTimeout = (uint)device.Info.StateMachine.Timeout.BackToInitTimeout;
                            timeout.BackToSafeopTimeout = (uint)device.Info.StateMachine.Timeout.BackToSafeopTimeout;
                            stm.Timeout = timeout;
                        }

                        slave_info.StateMachine = stm;
                    }

                    if (device.Info.Port != null)
                    {
                        // Ports are first gathered in a local list and then appended in one
                        // AddRange, so they keep the order of the XML.
                        List<EcEsiInfoSlave.Port> ports = new List<EcEsiInfoSlave.Port>();
                        // A port with an EtherCATp element is expected to carry Up and Us; plain
                        // ports keep only their type and label.
                        foreach (var port in device.Info.Port)
                        {
                            EcEsiInfoSlave.Port p1 = new EcEsiInfoSlave.Port()
                            {
                                Type = ConvertPorts(port.Type),
                                Label = port.Label
                            };
                            if (port.EtherCATp != null)
                            {
                                p1.MaxCurrentUp = port.EtherCATp.Up.MaxCurrent;
                                p1.MaxCurrentUs = port.EtherCATp.Us.MaxCurrent;
                                p1.ResistanceUp = port.EtherCATp.Up.Resistance;
                                p1.ResistanceUs = port.EtherCATp.Us.Resistance;
                            }
                            ports.Add(p1);
                        }
                        slave_info.Ports.AddRange(ports);
                    }

                    if (device.Info != null)
                    {
                        // IdentificationAdo is parsed as hex and then cast to ushort, with a
                        // missing value giving 0. In an unchecked context only the low 16 bits
                        // survive, so a parsed 0x12345 would become 0x2345.
                        slave_info.IdentificationAdo = (device.Info.IdentificationAdo != null ? (ushort)EcXmlUtility.ParseHexUInt32(device.Info.IdentificationAdo) : (ushort)0);
                        slave_info.IdentificationReg134 = device.Info.IdentificationReg134;
                    }
                    slave.Information.Info = slave_info;
                }

                if (device.Su != null)
                {
                    foreach (var su in device.Su)
                    {
                        // Each sync unit is built with slave.Information as its owner. An unset
                        // SeparateSu or SeparateFrame becomes null instead of false.
                        EcEsiInfoSyncUnit device_su = new EcEsiInfoSyncUnit(slave.Information)
                        {
                            SeparateSu = !su.SeparateSuSpecified ? null : su.SeparateSu,
                            SeparateFrame = !su.SeparateFrameSpecified ? null : su.SeparateFrame,
                            Content = su.Value
                        };
                        slave.Information.SyncUnits.Add(device_su);
                    }
                }

                if (device.VendorSpecific != null)
                {
                    // The vendor-specific XML node is converted by XmlNodeToDoc and stored as a
                    // whole, without any interpretation here.
                    slave.Information.VendorSpecific = XmlNodeToDoc(device.VendorSpecific);
                }

                if (device.Profile != null)
                {
                    foreach (DeviceTypeProfile profile in device.Profile)
                    {
                        // Device profiles go through ConvertProfileNoCache, while module profiles
                        // further down use ConvertProfile.
                        EcEsiInfoProfile device_pr = ConvertProfileNoCache(profile);
                        slave.Information.Profiles.Add(device_pr);
                    }
                }

                if (device.Fmmu != null)
                {
                    foreach (DeviceTypeFmmu fmmu in device.Fmmu)
                    {
                        // The Sm and Su references of an FMMU become null when their Specified
                        // flags are unset, so index 0 remains a valid explicit reference.
                        EcEsiInfoFmmu device_fmmu = new EcEsiInfoFmmu()
                        {
                            Type = ConvertFmmuType(fmmu.Value),
                            Sm = fmmu.SmSpecified ? (uint?)fmmu.Sm : null,
                            Su = fmmu.SuSpecified ? (uint?)fmmu.Su : null
                        };
                        slave.Information.Fmmus.Add(device_fmmu);
                    }
                }

                if (device.Sm != null)
                {
                    foreach (DeviceTypeSM sm in device.Sm)
                    {
                        // Sizes and Virtual become null when absent, but StartAddress and
                        // ControlByte are always parsed. The control byte keeps only what fits in
                        // a byte after the cast, and an empty or null Enable string gives null
                        // instead of a parsed boolean.
                        EcEsiInfoSyncManager device_sm = new EcEsiInfoSyncManager()
                        {
                            Type = ConvertSyncManagerType(sm.Value),
                            DefaultSize = sm.DefaultSize == null ? null : EcXmlUtility.ParseHexUInt32(sm.DefaultSize),
                            MinSize = sm.MinSize == null ? null : EcXmlUtility.ParseHexUInt32(sm.MinSize),
                            MaxSize = sm.MaxSize == null ? null : EcXmlUtility.ParseHexUInt32(sm.MaxSize),
                            Virtual = !sm.VirtualSpecified ? null : sm.Virtual,
                            StartAddress = EcXmlUtility.ParseHexUInt32(sm.StartAddress),
                            ControlByte = (byte)EcXmlUtility.ParseHexUInt32(sm.ControlByte),
                            Enable = string.IsNullOrEmpty(sm.Enable) ? null : EcXmlUtility.ParseBoolean(sm.Enable),
                            OpOnly = sm.OpOnly
                        };
                        slave.Information.SyncManagers.Add(device_sm);
                    }
                }

                if (device.RxPdo != null)
                {
                    foreach (PdoType rxpdo in device.RxPdo)
                    {
                        // RxPdo entries are stored as OutputPdos tagged EOutput, and TxPdo entries
                        // below as InputPdos tagged EInput. Both go through the same ConvertPdo.
                        slave.Information.OutputPdos.Add(ConvertPdo(rxpdo, EcEsiPdoType.EOutput));
                    }
                }
                if (device.TxPdo != null)
                {
                    foreach (PdoType txpdo in device.TxPdo)
                    {
                        slave.Information.InputPdos.Add(ConvertPdo(txpdo, EcEsiPdoType.EInput));
                    }
                }

                if (device.Mailbox != null)
                {
                    // The mailbox object must exist before the protocol blocks below, because they
                    // assign into slave.Information.Mailbox. DataLinkLayer false is stored as
                    // null, so only true survives as a value.
                    slave.Information.Mailbox = new EcEsiInfoMailbox(slave)
                    {
                        DataLinkLayer = !device.Mailbox.DataLinkLayer ? null : device.Mailbox.DataLinkLayer
                    };

                    if (device.Mailbox.AoE != null)
                    {
                        // AoE settings are copied as they are, and its init commands are converted
                        // by ConvertAoeInitCmds.
                        slave.Information.Mailbox.Aoe = new EcEsiInfoMailboxAoe(slave)
                        {
                            AdsRouter = device.Mailbox.AoE.AdsRouter,
                            GenerateOwnNetId = device.Mailbox.AoE.GenerateOwnNetId,
                            InitializeOwnNetId = device.Mailbox.AoE.InitializeOwnNetId,
                            AoEInitCommands = ConvertAoeInitCmds(device.Mailbox.AoE.InitCmd)
                        };
                    }

                    if (device.Mailbox.EoE != null)
                    {
                        slave.Information.Mailbox.Eoe = new EcEsiInfoMailboxEoe(slave)
                        {
                            IpAddressAssigned = device.Mailbox.EoE.IP,
                            VirtualMacAddressAssigned = device.Mailbox.EoE.MAC,
                            TimeStampSupported = device.Mailbox.EoE.TimeStamp,
                            EoEInitCommands = ConvertEoeInitCmds(device.Mailbox.EoE.InitCmd)
                        };
                    }

                    if (device.Mailbox.CoE != null)
                    {

                        // Every CoE flag that has a Specified companion becomes null when unset.
                        // SdoUploadWithMaxLength, TimeDistribution and EdsFile are copied
                        // directly.
                        EcEsiInfoMailboxCoe coe = new EcEsiInfoMailboxCoe(slave)
                        {
                            SdoInfo = !device.Mailbox.CoE.SdoInfoSpecified ? null : device.Mailbox.CoE.SdoInfo,
                            PdoAssign = !device.Mailbox.CoE.PdoAssignSpecified ? null : device.Mailbox.CoE.PdoAssign,
                            PdoConfig = !device.Mailbox.CoE.PdoConfigSpecified ? null : device.Mailbox.CoE.PdoConfig,
                            PdoUpload = !device.Mailbox.CoE.PdoUploadSpecified ? null : device.Mailbox.CoE.PdoUpload,
                            CompleteAccess = !device.Mailbox.CoE.CompleteAccessSpecified ? null : device.Mailbox.CoE.CompleteAccess,
                            SegmentedSdo = !device.Mailbox.CoE.SegmentedSdoSpecified ? null : device.Mailbox.CoE.SegmentedSdo,
                            DiagHistory = !device.Mailbox.CoE.DiagHistorySpecified ? null : device.Mailbox.CoE.DiagHistory,
                            SdoUploadWithMaxLength = device.Mailbox.CoE.SdoUploadWithMaxLength,
                            TimeDistribution = device.Mailbox.CoE.TimeDistribution,
                            EdsFile = device.Mailbox.CoE.EdsFile,
                            CoEInitCommands = ConvertCoeInitCmds(device.Mailbox.CoE.InitCmd)
                        };

                        slave.Information.Mailbox.Coe = coe;
                    }

                    if (device.Mailbox.SoE != null)
                    {
                        // ChannelCount is cast to uint, and the SoE init commands come from
                        // ConvertSoeInitCmds.
                        slave.Information.Mailbox.Soe = new EcEsiInfoMailboxSoe(slave)
                        {
                            ChannelCount = (uint)device.Mailbox.SoE.ChannelCount,
                            SoEInitCommands = ConvertSoeInitCmds(device.Mailbox.SoE.InitCmd)
                        };
                    }

                    if (device.Mailbox.FoE != null)
                    {
                        // FoE and VoE carry no settings here. Only the presence of their elements
                        // decides whether the objects are created.
                        slave.Information.Mailbox.Foe = new EcEsiInfoMailboxFoe(slave);
                    }

                    if (device.Mailbox.VoE != null)
                    {
                        slave.Information.Mailbox.Voe = new EcEsiInfoMailboxVoe(slave);
                    }
                }

                if (device.Slots != null)
                {
                    // MaxSlotCount and MaxSlotGroupCount may be null; the increments are always
                    // converted, and a null string gives 0.
                    slave.Information.Slots = new EcEsiInfoSlotList()
                    {
                        MaxSlotCount = device.Slots.MaxSlotCount == null ? null : EcXmlUtility.ParseHexUInt32(device.Slots.MaxSlotCount),
                        MaxSlotGroupCount = device.Slots.MaxSlotGroupCount == null ? null : EcXmlUtility.ParseHexUInt32(device.Slots.MaxSlotGroupCount),
                        SlotPdoIncrement = device.Slots.SlotPdoIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(device.Slots.SlotPdoIncrement),
                        SlotGroupPdoIncrement = device.Slots.SlotGroupPdoIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(device.Slots.SlotGroupPdoIncrement),
                        SlotIndexIncrement = device.Slots.SlotIndexIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(device.Slots.SlotIndexIncrement),
                        SlotGroupIndexIncrement = device.Slots.SlotGroupIndexIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(device.Slots.SlotGroupIndexIncrement),
                        DownloadModuleIdentList = device.Slots.DownloadModuleIdentList,
                        DownloadModuleAddressList = !device.Slots.DownloadModuleAddressListSpecified ? null : device.Slots.DownloadModuleAddressList,
                        DownloadModuleListTransition = ConvertDownloadTransition(device.Slots.DownloadModuleListTransition),
                        SlotGroupDataList = ConvertSlotGroupData(device.Slots.SlotGroupData),
                        ModulePdoGroupList = ConvertSlotModulePdoGroup(device.Slots.ModulePdoGroup)
                    };
                    // The slot list is created first and then passed to ConvertSlot, so each
                    // converted slot can refer to the same list it is added to.
                    slave.Information.Slots.AddRange(ConvertSlot(device.Slots.Slot, slave.Information.Slots));
                }

                if (_xmlContent.InfoReference != null)
                {
                    // One module type list is created per InfoReference filename, each with a null
                    // parent. The inline modules below are then matched against these filenames.
                    slave.Information.InfoReferenceList = new EcEsiInfoReferenceList();
                    foreach (var refence in _xmlContent.InfoReference)
                    {
                        EcEsiInfoModuleTypeList moduleList = new EcEsiInfoModuleTypeList(null)
                        {
                            ModulesFilename = refence
                        };
                        slave.Information.InfoReferenceList.Add(moduleList);
                    }
                }

                
                if (_xmlContent.Descriptions.Modules != null)
                {
                    // Without InfoReference entries the list made by the EcEsiInfoSlave
                    // constructor stays empty, so the modules described inline are still attached.
                    if (slave.Information.InfoReferenceList != null)
                    {
                        // With no named lists, a single unnamed list is added; its empty filename
                        // makes it accept every inline module.
                        if (slave.Information.InfoReferenceList.Count == 0)
                        {
                            EcEsiInfoModuleTypeList moduleList = new EcEsiInfoModuleTypeList(null);
                            slave.Information.InfoReferenceList.Add(moduleList);
                        }

                        foreach (EcEsiInfoModuleTypeList moduleList in slave.Information.InfoReferenceList)
                        {
                            foreach (var module in _xmlContent.Descriptions.Modules)
                            {
                                // A module is skipped only when both it and the list have
                                // filenames and they differ. For lists "a.xml" and "b.xml", a
                                // module naming "a.xml" goes only into the first list, while a
                                // module with no filename goes into both.
                                if (!string.IsNullOrEmpty(module.ModulesFilename) && !string.IsNullOrEmpty(moduleList.ModulesFilename))
                                {
                                    if (!module.ModulesFilename.Equals(moduleList.ModulesFilename))
                                        continue;
                                }
                                // else use
                                EcEsiInfoModuleType moduleType = new EcEsiInfoModuleType(moduleList)
                                {
                                    Crc32 = EcXmlUtility.ParseHexUInt32B(module.Crc32),
                                    ModuleIdent = EcXmlUtility.ParseHexUInt32(module.Type.ModuleIdent),
                                    ModuleClass = module.Type.ModuleClass,
                                    Type = module.Type.Value,
                                    ModulePdoGroup = (uint)module.Type.ModulePdoGroup,
                                    Name = ConvertNameType(module.Name),
                                    CoEInitCommands = ConvertModuleMailbox(module.Mailbox),
                                    Profile = ConvertProfile(module.Profile),
                                    DcOpModeName = module.DcOpModeName,
                                    ImageData16X14 = module.Item
                                };

                                // RxPdo, TxPdo and SafetyParaMapping lists are created only when
                                // the module has such entries. Otherwise those properties keep
                                // whatever the EcEsiInfoModuleType constructor gave them.
                                if (module.RxPdo != null)
                                {
                                    moduleType.RxPdo = new List<EcEsiInfoPdo>();
                                    foreach (PdoType rxpdo in module.RxPdo)
                                    {
                                        moduleType.RxPdo.Add(ConvertPdo(rxpdo, EcEsiPdoType.EOutput));
                                    }
                                }
                                if (module.TxPdo != null)
                                {
                                    moduleType.TxPdo = new List<EcEsiInfoPdo>();
                                    foreach (PdoType txpdo in module.TxPdo)
                                    {
                                        moduleType.TxPdo.Add(ConvertPdo(txpdo, EcEsiPdoType.EInput));
                                    }
                                }
                                if (module.SafetyParaMapping != null)
                                {
                                    moduleType.SafetyParaMapping = new List<EcEsiInfoPdo>();
                                    foreach (PdoType saferyparamap in module.SafetyParaMapping)
                                    {
                                        // Safety parameter mappings reuse ConvertPdo with the
                                        // ESafetyParaMapping tag, so they share the same
                                        // conversion as ordinary PDOs.
                                        moduleType.SafetyParaMapping.Add(ConvertPdo(saferyparamap, EcEsiPdoType.ESafetyParaMapping));
                                    }
                                }
                                // Each matching module gets a new EcEsiInfoModuleType per list, so
                                // a module that matches two lists appears as two separate objects.
                                moduleList.Add(moduleType);
                            }
                        }
                    }
                }
                
                if (device.Dc != null)
                {
                    // An unset PotentialReferenceClock becomes null; the other DC flags are copied
                    // directly.
                    slave.Information.Dc = new EcEsiInfoDc(slave.Information)
                    {
                        ExternalRefClock = device.Dc.ExternalRefClock,
                        PotentialRefClock = !device.Dc.PotentialReferenceClockSpecified ? null : device.Dc.PotentialReferenceClock,
                        TimeLoopControlOnly = (device.Dc.TimeLoopControlOnly),
                        Unknown64Bit = device.Dc.Unknown64Bit,
                        UnknownFrmw = device.Dc.UnknownFRMW,
                    };
                    // Op modes are converted only after the Dc object exists, because that object
                    // is passed to ConvertOpModes as their owner.
                    slave.Information.Dc.OpModes = ConvertOpModes(device.Dc.OpMode, slave.Information.Dc);
                }
                
                if (device.ESC != null)
                {
                    // The three ESC register strings map to the watchdog multiplier, PDI watchdog
                    // and SM watchdog. Each becomes null when its register string is null.
                    slave.Information.Esc = new EcEsiEsc()
                    {
                        WatchdogMultiplier = device.ESC.Reg0400 == null ? null : EcXmlUtility.ParseHexUInt32(device.ESC.Reg0400),
                        PdiWatchdog = device.ESC.Reg0410 == null ? null : EcXmlUtility.ParseHexUInt32(device.ESC.Reg0410),
                        SmWatchdog = device.ESC.Reg0420 == null ? null : EcXmlUtility.ParseHexUInt32(device.ESC.Reg0420)
                    };
                }
                
                if (device.Eeprom != null)
                {
                    // The EEPROM data is converted with slave.Information passed in, so it is
                    // built against the slave being assembled.
                    slave.Information.Eeprom = ConvertEeprom(device.Eeprom, slave.Information);
                }
                
                // The slave is added only after all of its parts are filled, so the returned array
                // contains only fully processed devices.
                configSlaves.Add(slave);
            }

            return configSlaves.ToArray();
        }

    }
}
