/*
 * Reads an EtherCAT description (ESI) XML file through EsiHandler, checks that the external
 * dictionary, diagnostics and module files it names exist, and converts the deserialized XML
 * classes into the Structure.ESI object model. GetEsiInformation lists the visible devices and the
 * relative paths of the external files they use. GetEsiDevice converts one device, picked by
 * vendor id, product code and revision, into a full tree of slots, modules, PDOs, profiles,
 * dictionaries and diagnostics. GetEsiDevice and GetModules first store the parsed file in the
 * static _etherCATInfo field, which the conversion helpers then read, and module lists are cached
 * per file path. Problems that should not stop conversion go into a warning list, while hard
 * failures come back as MyResult failures or, for unknown enum values, as ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using System.Xml.Serialization;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using ArrayInfoType = SolsaVel.DescriptionFile.Xml.ESI.ArrayInfoType;
using DataTypeType = SolsaVel.DescriptionFile.Xml.ESI.DataTypeType;
using DiagnosticsType = SolsaVel.DescriptionFile.Xml.ESI.DiagnosticsType;
using DictionaryType = SolsaVel.DescriptionFile.Xml.ESI.DictionaryType;
using EnumInfoType = SolsaVel.DescriptionFile.Xml.ESI.EnumInfoType;
using InfoType = SolsaVel.DescriptionFile.Xml.ESI.InfoType;
using ModuleType = SolsaVel.DescriptionFile.Xml.ESI.ModuleType;
using NameType = SolsaVel.DescriptionFile.Xml.ESI.NameType;
using ObjectInfoType = SolsaVel.Common.Interface.DescriptionFile.ESI.ObjectInfoType;
using ObjectInfoTypeSubItem = SolsaVel.DescriptionFile.Xml.ESI.ObjectInfoTypeSubItem;
using PdoType = SolsaVel.DescriptionFile.Xml.ESI.PdoType;
using ProfileType = SolsaVel.DescriptionFile.Xml.ESI.ProfileType;
using SubItemType = SolsaVel.DescriptionFile.Xml.ESI.SubItemType;

namespace SolsaVel.DescriptionFile.Parser.ESI {
    /// <summary>
    /// Stateless apart from two static fields at the end of the class, so every public entry point
    /// that converts data must refresh _etherCATInfo before calling the private helpers.
    /// </summary>
    public static class EsiParser {
        /// <summary>
        /// Loads and deserializes the ESI file and rewraps the outcome, so a load or schema error
        /// reaches the caller only as the error message text of a failed result.
        /// </summary>
        public static MyResult<EtherCATInfo> CheckEsiFileAndGetEtherCATInfo(string filePath) {
            MyResult<EtherCATInfo> etherCatFileRead = EsiHandler.GetEtherCATInfo(filePath);
            if (!etherCatFileRead.Result) {
                return MyResult<EtherCATInfo>.Failure(etherCatFileRead.ErrorMessage);
            }
            // A new OK result is built around the same EtherCATInfo instance, so callers share and
            // may mutate the deserialized object.
            return MyResult<EtherCATInfo>.OK(etherCatFileRead.ReturnValue);
        }
        
        /// <summary>
        /// Returns the parsed file, one result per visible device and the deduplicated list of
        /// external file paths, relative to the ESI folder, that the devices need. A device whose
        /// profile or module files are missing still appears in the list, as a failed result that
        /// carries the device as its value.
        /// </summary>
        public static MyResult<(EtherCATInfo etherCatInfo, IReadOnlyList<MyResult<EtherCATInfoDescriptionsDevice>> deviceResultList, IReadOnlyList<string> containFilePathList)> GetEsiInformation(
            string filePath) {
            MyResult<EtherCATInfo> esiChecking = CheckEsiFileAndGetEtherCATInfo(filePath);
            if (!esiChecking.Result) {
                return MyResult<(EtherCATInfo etherCatInfo, IReadOnlyList<MyResult<EtherCATInfoDescriptionsDevice>> deviceResultList, IReadOnlyList<string> containFilePathList)>.Failure(esiChecking.ErrorMessage);
            }

            EtherCATInfo etherCatInfo = esiChecking.ReturnValue;
            // Both lists are returned even when empty, so callers can iterate them without null
            // checks.
            List<MyResult<EtherCATInfoDescriptionsDevice>> deviceResultList = new List<MyResult<EtherCATInfoDescriptionsDevice>>();
            // Passed by ref to every checker below, so it gathers file paths across all devices;
            // each checker adds a path only when it is not already present.
            List<string> containFilePathList = new List<string>();
            
            
            // A file with no Devices element is a valid result with empty lists rather than a
            // failure.
            if (etherCatInfo.Descriptions.Devices == null) {
                return MyResult<(EtherCATInfo etherCatInfo, IReadOnlyList<MyResult<EtherCATInfoDescriptionsDevice>> deviceResultList, IReadOnlyList<string> containFilePathList)>.OK((etherCatInfo, deviceResultList, containFilePathList));
            }

            // External file names in the ESI are resolved against this folder, so the ESI must sit
            // next to the files it references.
            string folderName = Path.GetDirectoryName(filePath);
            
            foreach (var device in etherCatInfo.Descriptions.Devices) {
                
                // Invisible counts only when the attribute was present in the XML; hidden devices
                // are left out of the result list entirely, not reported as failures.
                if (device.InvisibleSpecified && device.Invisible) {
                    continue;
                }

                MyResult<EtherCATInfoDescriptionsDevice> resultDevice = null;
            
                // The group lookup matches on the exact Type text; Groups may be absent, in which
                // case every device gets the unknown group name.
                var etherCatInfoDescriptionsGroup = etherCatInfo.Descriptions.Groups?.FirstOrDefault(x => x.Type == device.GroupType);
                if (etherCatInfoDescriptionsGroup == null) {
                    // This writes into the deserialized device object itself, so the returned
                    // EtherCATInfo carries the replacement group name for devices whose group is
                    // not declared.
                    device.GroupType = UNKNOWN_GROUP_TEXT;
                }
                
                // Only the first Profile element is checked; a failure here skips the module check
                // for this device.
                var profileResult = CheckProfilesExternalFile(device.Profile, folderName, ref containFilePathList);
                if (!profileResult.Result) {
                    resultDevice = MyResult<EtherCATInfoDescriptionsDevice>.Failure(profileResult.ErrorMessage);
                    // The failure result still holds the device, so callers can show which device
                    // failed and why.
                    resultDevice.ReturnValue = device;
                    deviceResultList.Add(resultDevice);
                    continue;
                }

                // Module files are checked only for devices that declare slots; the referenced
                // module files take precedence over modules embedded in Descriptions.
                var modulesResult = CheckModulesFile(device.Slots, 
                                                     etherCatInfo.InfoReference,
                                                     etherCatInfo.Descriptions.Modules,
                                                     folderName, 
                                                     ref containFilePathList);
                if (!modulesResult.Result) {
                    resultDevice = MyResult<EtherCATInfoDescriptionsDevice>.Failure(modulesResult.ErrorMessage);
                    resultDevice.ReturnValue = device;
                    deviceResultList.Add(resultDevice);
                    continue;
                } 
                
                // Reached only when both the profile and the module checks passed.
                deviceResultList.Add(MyResult<EtherCATInfoDescriptionsDevice>.OK(device));
            }

            return MyResult<(EtherCATInfo etherCatInfo, IReadOnlyList<MyResult<EtherCATInfoDescriptionsDevice>> deviceResultList, IReadOnlyList<string> containFilePathList)>
            .OK((etherCatInfo, deviceResultList, containFilePathList));
        }
        
        /// <summary>
        /// Finds the one device in the file whose identity matches esiDevice and converts it.
        /// Non-fatal conversion problems, such as missing dictionary files or unresolved module
        /// idents, are returned through warningMessage.
        /// </summary>
        public static MyResult<IDevice> GetEsiDevice(string filePath, IEsiDevice esiDevice, 
                                                     out List<string> warningMessage) {
            // Assigned before any early return so the out parameter is always a usable, possibly
            // empty list.
            warningMessage = new List<string>();

            // The existence check runs before parsing so a missing file yields a message naming
            // the path.
            if (!File.Exists(filePath)) {
                return MyResult<IDevice>.Failure("Cannot found : " + filePath);
            }

            if (esiDevice == null) {
                return MyResult<IDevice>.Failure("Esi device unique is null");
            }
            
            // A parse failure returns the loader's message unchanged.
            MyResult<EtherCATInfo> esiChecking = CheckEsiFileAndGetEtherCATInfo(filePath);
            if (!esiChecking.Result) {
                return MyResult<IDevice>.Failure(esiChecking.ErrorMessage);
            }
            
            // Stored in the shared static field because GetDevice, GetDeviceSlot and GetModuleList
            // read groups, InfoReference and embedded modules from it rather than from a
            // parameter.
            _etherCATInfo = esiChecking.ReturnValue;
            if (_etherCATInfo.Descriptions.Devices == null)
            {
                return MyResult<IDevice>.Failure("There haven't device information in ESI file : " + filePath);
            }
            
            // warningMessage is handed on by ref so every nested converter appends to the same
            // list.
            return GetEsiDeviceInformation(filePath, esiDevice, ref warningMessage);
        }
        
        /// <summary>
        /// Returns the converted module list of an ESI file, or an empty list when the file cannot
        /// be loaded; load errors are not reported in warningMessage.
        /// </summary>
        public static IReadOnlyList<IModule> GetModules(string filePath, out List<string> warningMessage) {
            warningMessage = new List<string>();
            MyResult<EtherCATInfo> esiChecking = CheckEsiFileAndGetEtherCATInfo(filePath);
            // A failed load leaves _etherCATInfo as it was from any earlier call.
            if (!esiChecking.Result) {
                return new List<IModule>();
            }
            
            // Must be set before GetModuleList, which decides between referenced module files and
            // embedded modules using this field; a path already in the cache returns the cached
            // list regardless of the new content.
            _etherCATInfo = esiChecking.ReturnValue;
            return GetModuleList(filePath, ref warningMessage);
        }

        /// <summary>
        /// Checks only the first profile of a device; a null or empty array, or a null first entry,
        /// counts as success.
        /// </summary>
        private static MyResult CheckProfilesExternalFile(ProfileType[] xsdProfiles, string folderName,
                                                          ref List<string> externalFileList) {
            if(xsdProfiles == null) {
                return MyResult.OK();
            }

            ProfileType xsdProfile = xsdProfiles.FirstOrDefault();
            if (xsdProfile == null) {
                return MyResult.OK();
            }
            
            return CheckProfileExternalFile(xsdProfile, folderName, ref externalFileList);
        }
        
        /// <summary>
        /// Verifies that the dictionary file (Item) and the diagnostics files (Items1) named by a
        /// profile exist beside the ESI file, recording each relative path once. Inline
        /// dictionaries and diagnostics are not strings and are passed over without checks.
        /// </summary>
        private static MyResult CheckProfileExternalFile(ProfileType xsdProfile, string folderName,
                                                         ref List<string> externalFileList) {
            if (xsdProfile == null) {
                return MyResult.OK();
            }

            if (xsdProfile.Item != null) {
                object item = xsdProfile.Item;
                // A string Item is a file name; any other Item type means the dictionary is
                // embedded and needs no file check.
                if (item is string dictFilePath) {
                    string fileName = Path.Combine(folderName, dictFilePath);
                    if (!File.Exists(fileName)) {
                        return MyResult.Failure(Message.FileNotFound + " : " + fileName);
                    }

                    // The relative name, not the combined full path, is recorded, so the list
                    // stays valid for copying files together with the ESI.
                    if (!externalFileList.Any(x => x == dictFilePath)) {
                        externalFileList.Add(dictFilePath);
                    }
                }
            }

            // Items1 may mix strings and embedded objects; only the string entries are file
            // references.
            if (xsdProfile.Items1 != null) {
                foreach (var item in xsdProfile.Items1) {
                    if (item is string diagFilePath) {
                        string fileName = Path.Combine(folderName, diagFilePath);
                        // The first missing diagnostics file ends the check; files listed after it
                        // are neither checked nor recorded.
                        if (!File.Exists(fileName)) {
                            return MyResult.Failure(Message.FileNotFound + " : " + fileName);
                        }
                        
                        if (!externalFileList.Any(x => x == diagFilePath)) {
                            externalFileList.Add(diagFilePath);
                        }  
                    } 
                }
            }

            return MyResult.OK();
        }
        
        /// <summary>
        /// Verifies the profile files used by modules for devices that have slots. When the ESI
        /// names module files in InfoReference those files are loaded and checked and the embedded
        /// module list is not consulted; otherwise the embedded modules are checked.
        /// </summary>
        private static MyResult CheckModulesFile(DeviceTypeSlots xsdSlots,
                                                 string[] infoReferenceList,
                                                 ModuleType[] moduleTypeList,
                                                 string folderName,
                                                 ref List<string> externalFileList) {
            // A device without slots or without any Slot entry cannot host modules, so nothing is
            // checked.
            if (xsdSlots == null) {
                return MyResult.OK();
            }

            if (xsdSlots.Slot == null) {
                return MyResult.OK();
            }

            if (infoReferenceList != null) {
                foreach (string info in infoReferenceList) {
                    // Each referenced module file is loaded in full; a file that is missing or
                    // cannot be deserialized fails the device at once.
                    MyResult<EtherCATModule> etherCatModuleResult = EsiHandler.GetEtherCATModule(Path.Combine(folderName, info));
                    if(!etherCatModuleResult.Result) {
                        return MyResult.Failure(etherCatModuleResult.ErrorMessage);
                    }
                
                    EtherCATModule etherCatModule = etherCatModuleResult.ReturnValue;
                    // A module file without modules is neither checked further nor added to the
                    // external file list.
                    if (etherCatModule.Modules != null) {
                        foreach (var etherCatModuleModule in etherCatModule.Modules) {
                            MyResult result = CheckModuleFile(etherCatModuleModule, folderName, ref externalFileList);
                            if (!result.Result) {
                                return MyResult.Failure(result.ErrorMessage);
                            }
                            
                            // The module file path is recorded only after one of its modules
                            // passed the profile check, and at most once thanks to the Any test.
                            if (!externalFileList.Any(x => x == info)) {
                                externalFileList.Add(info);
                            }
                        }
                    }
                }    
            } else if (moduleTypeList != null) {
                // Embedded modules have no file of their own, so only their profile files are
                // checked and recorded.
                foreach (var etherCatModuleModule in moduleTypeList) {
                    MyResult result = CheckModuleFile(etherCatModuleModule, folderName, ref externalFileList);
                    if (!result.Result) {
                        return MyResult.Failure(result.ErrorMessage);
                    }
                }
            }

            return MyResult.OK();
        }
        
        /// <summary>
        /// Checks the profile of one module with the same rules used for device profiles.
        /// </summary>
        private static MyResult CheckModuleFile(ModuleType moduleType,
                                                string folderName,
                                                ref List<string> externalFileList) {
            return CheckProfileExternalFile(moduleType.Profile, folderName, ref externalFileList);
        }
       
        /// <summary>
        /// Searches the stored file for the first visible device whose vendor id, product code and
        /// revision number all equal those of esiDevice, and converts it. The vendor id comes from
        /// the file's Vendor element and is shared by all devices.
        /// </summary>
        private static MyResult<IDevice> GetEsiDeviceInformation(
            string filePath,
            IEsiDevice esiDevice,
            ref List<string> warningMessage) {
            // Repeats the null check of GetEsiDevice and also treats an empty device array as a
            // failure.
            if (_etherCATInfo.Descriptions.Devices == null || _etherCATInfo.Descriptions.Devices.Any() == false) {
                return MyResult<IDevice>.Failure("There were not had any device data in ESI file. " + filePath);
            }
            
            // Devices are tried in file order, so when two visible devices share the same identity
            // the earlier one wins.
            foreach (var device in _etherCATInfo.Descriptions.Devices) {
                if (device.Invisible && device.InvisibleSpecified) {
                    continue;
                }

                // The vendor id is reparsed for every device; its value does not change within the
                // loop.
                ulong vendorId     = EsiConvert.ParseHexDecValue(_etherCATInfo.Vendor.Id);
                ulong productCode  = EsiConvert.ParseHexDecValue(device.Type.ProductCode);
                ulong revisionCode = EsiConvert.ParseHexDecValue(device.Type.RevisionNo);
                
                // All three numbers must match exactly; the CheckRevisionNo rules stored on the
                // device type are not applied here. For example a device with revision 2 is
                // skipped when esiDevice asks for revision 1.
                if (vendorId != esiDevice.VendorId ||
                    esiDevice.ProductCode != productCode ||
                    esiDevice.RevisionNo != revisionCode) {
                    continue;
                }

                // Converts the whole device tree; warnings from nested converters land in
                // warningMessage.
                Structure.ESI.Device deviceStructure = GetDevice(filePath, device, ref warningMessage);

                // The requested identity object is attached to the result so callers can trace
                // which request produced it.
                deviceStructure.EsiDevice = esiDevice;
                
                return MyResult<IDevice>.OK(deviceStructure);
            }

            // Reached when no visible device matched; the message lists the requested numbers in
            // the order VendorId, ProductCode, RevisionNo.
            return MyResult<IDevice>.Failure(string.Format("Cannot found device in ESI file : {0}/{1}/{2}(VendorId/ProductCode/RevisionNo)",
                                                           esiDevice.VendorId,
                                                           esiDevice.ProductCode,
                                                           esiDevice.RevisionNo));
        }
        
        #region === <<< Convert XML to Structure:ESI.Device >> ===

        /// <summary>
        /// Builds a Structure.ESI.Device from one XML device element, copying optional attributes
        /// only when the XML marked them as present and converting each child element with its own
        /// helper. Reads group definitions from _etherCATInfo, so that field must already hold the
        /// file the device came from.
        /// </summary>
        private static Structure.ESI.Device GetDevice(string filePath, EtherCATInfoDescriptionsDevice xsdDevice, ref List<string> warningMessage) {
            
            if (xsdDevice == null) {
                return null;
            }

            // The file path is kept on the device and passed to nested objects so that relative
            // image, module and dictionary paths can be resolved later.
            var device = new Structure.ESI.Device(filePath);
            
            if(xsdDevice.InvisibleSpecified) {
                device.Invisible = xsdDevice.Invisible;
            }

            // ParseHexDecValue yields a ulong; the uint cast keeps only the low 32 bits unless the
            // build enables overflow checking.
            if (string.IsNullOrWhiteSpace(xsdDevice.Crc32) == false) {
                device.Crc32 = (uint) EsiConvert.ParseHexDecValue(xsdDevice.Crc32);
            }

            // Physics and Type are converted without null checks, so both are expected in every
            // device element.
            device.Physics = GetDevicePhysics(xsdDevice.Physics);
            device.DeviceType = GetDeviceType(xsdDevice.Type);

            if (xsdDevice.HideType != null) {
                device.HideTypeList = GetDeviceHideTypeList(xsdDevice.HideType);
            }
            
            if (xsdDevice.SubDevice != null) {
                device.SubDeviceList = GetSubDeviceList(xsdDevice.SubDevice);
            }
            
            // Name is converted unconditionally, unlike the optional lists above.
            device.NameTypeList = GetNameTypeList(xsdDevice.Name);

            if (xsdDevice.Info != null) {
                device.Info = GetDeviceInfo(xsdDevice.Info);
            }

            // Looked up again here rather than reusing GetEsiInformation's change, because this
            // path works on freshly loaded XML.
            var xsdGroup = _etherCATInfo.Descriptions.Groups?.FirstOrDefault(x => x.Type == xsdDevice.GroupType);
            
            // An undeclared group becomes a synthetic group whose type and single name are both
            // the unknown group text.
            if (xsdGroup == null) {
                device.GroupType = GetUnknownGroupType(filePath);
            } else {
                device.GroupType = GetGroupType(filePath, xsdGroup);    
            }

            // Only the first device profile is converted; see GetDeviceProfileTypeList.
            if (xsdDevice.Profile != null) {
                device.ProfileTypeList = GetDeviceProfileTypeList(filePath, xsdDevice.Profile,
                                                                  ref warningMessage);
            }
            
            // Slot conversion also builds the file's module list, which fills the module cache for
            // this path.
            if(xsdDevice.Slots != null) {
                device.Slot = GetDeviceSlot(filePath, xsdDevice.Slots, ref warningMessage);
            }

            if (xsdDevice.Fmmu != null) {
                device.FmmuList = GetDeviceFmmuInfoList(xsdDevice.Fmmu);
            }

            if (xsdDevice.Sm != null) {
                device.SmList = GetDeviceSmInfoList(xsdDevice.Sm);
            }
            
            if(xsdDevice.RxPdo != null) {
                device.RxPdoList = GetPdoTypeList(xsdDevice.RxPdo, PdoMappingType.RxPdo);
            }
            
            if(xsdDevice.TxPdo != null) {
                device.TxPdoList = GetPdoTypeList(xsdDevice.TxPdo, PdoMappingType.TxPdo);
            }

            if(xsdDevice.Mailbox != null) {
                device.Mailbox = GetDeviceMailbox(xsdDevice.Mailbox);
            }
            
            if(xsdDevice.Dc != null) {
                device.Dc = GetDc(xsdDevice.Dc);
            }

            // The XML offers either an image file name or inline image bytes; ItemElementName
            // tells which one Item holds, and the type test guards against a mismatch.
            if (xsdDevice.Item != null) {
                switch (xsdDevice.ItemElementName) {
                    case ItemChoiceType6.ImageFile16x14:
                        if (xsdDevice.Item is string imageFile) {
                            device.ImageFile = imageFile;
                        }

                        break;
                    
                    case ItemChoiceType6.ImageData16x14:
                        if (xsdDevice.Item is byte[] imageData) {
                            device.ImageData = imageData;
                        }
 
                        break;
                }
            }
        
            return device;
        }

        /// <summary>
        /// Converts the Slots element: the optional counters and increments are parsed only when
        /// present, then each Slot is converted against the module list of the same file.
        /// </summary>
        private static IDeviceSlot GetDeviceSlot(string esiFilePath, DeviceTypeSlots xsdSlots, ref List<string> warningMessage) {
            
            DeviceSlot deviceSlot = new DeviceSlot();

            // Empty or whitespace attributes leave the structure's default value in place instead
            // of being parsed.
            if (string.IsNullOrWhiteSpace(xsdSlots.MaxSlotCount) == false) {
                deviceSlot.MaxSlotCount = (uint) EsiConvert.ParseHexDecValue(xsdSlots.MaxSlotCount);
            }

            if (string.IsNullOrWhiteSpace(xsdSlots.MaxSlotGroupCount) == false) {
                deviceSlot.MaxSlotGroupCount = (uint) EsiConvert.ParseHexDecValue(xsdSlots.MaxSlotGroupCount);
            }

            if (string.IsNullOrWhiteSpace(xsdSlots.SlotPdoIncrement) == false) {
                deviceSlot.SlotPdoIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlots.SlotPdoIncrement);
            }

            if (string.IsNullOrWhiteSpace(xsdSlots.SlotGroupPdoIncrement) == false) {
                deviceSlot.SlotGroupPdoIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlots.SlotGroupPdoIncrement);
            }

            if (string.IsNullOrWhiteSpace(xsdSlots.SlotIndexIncrement) == false) {
                deviceSlot.SlotIndexIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlots.SlotIndexIncrement);
            }

            if (string.IsNullOrWhiteSpace(xsdSlots.SlotGroupIndexIncrement) == false) {
                deviceSlot.SlotGroupIndexIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlots.SlotGroupIndexIncrement);
            }

            // The download address list is copied by reference from the XML object.
            deviceSlot.DownloadModuleIdentList = xsdSlots.DownloadModuleAddressList;
            
            // The module list is built only when slots exist, because slots refer to modules by
            // class or by ident.
            if (xsdSlots.Slot != null) {
                List<IDeviceSlotItem> slotItemList = new List<IDeviceSlotItem>();
                // Loaded once and shared by every slot; later calls for the same path are served
                // from _cacheModulesInfoMap.
                IReadOnlyList<IModule> moduleList = GetModuleList(esiFilePath, ref warningMessage);
                
                // Slot order from the XML is kept, which matters when slots are later addressed by
                // position.
                foreach (var xsdSlotType in xsdSlots.Slot) {
                    slotItemList.Add(GetDeviceSlotItem(esiFilePath, xsdSlotType, moduleList, ref warningMessage));
                }

                deviceSlot.SlotList = slotItemList;
            }
            
            return deviceSlot;
        }

        /// <summary>
        /// Converts one Slot element. A slot lists either module classes or module idents; the type
        /// of its first item decides which kind is collected, and items of the other kind are left
        /// out.
        /// </summary>
        private static IDeviceSlotItem GetDeviceSlotItem(string esiFilePath, SlotType xsdSlotType, 
                                                         IReadOnlyList<IModule> moduleList,
                                                         ref List<string> warningMessage) {
            // MinInstances and MaxInstances are parsed unconditionally, so both attributes are
            // expected on every slot.
            DeviceSlotItem item = new DeviceSlotItem(esiFilePath) 
                                  {
                                      MinInstances = (uint)EsiConvert.ParseHexDecValue(xsdSlotType.MinInstances),
                                      MaxInstances = (uint)EsiConvert.ParseHexDecValue(xsdSlotType.MaxInstances)
                                  };

            if (string.IsNullOrWhiteSpace(xsdSlotType.SlotGroup) == false) {
                item.SlotGroup = (uint) EsiConvert.ParseHexDecValue(xsdSlotType.SlotGroup); 
            }
            
            if (string.IsNullOrWhiteSpace(xsdSlotType.SlotPdoIncrement) == false) {
                item.SlotPdoIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlotType.SlotPdoIncrement);
            }

            if (string.IsNullOrWhiteSpace(xsdSlotType.SlotGroupPdoIncrement) == false) {
                item.SlotGroupPdoIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlotType.SlotGroupPdoIncrement);
            }

            if (string.IsNullOrWhiteSpace(xsdSlotType.SlotIndexIncrement) == false) {
                item.SlotIndexIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlotType.SlotIndexIncrement);
            }

            if (string.IsNullOrWhiteSpace(xsdSlotType.SlotGroupIndexIncrement) == false) {
                item.SlotGroupIndexIncrement = (uint) EsiConvert.ParseHexDecValue(xsdSlotType.SlotGroupIndexIncrement);
            }
            
            if (xsdSlotType.Name != null) {
                item.NameList = GetNameTypeList(xsdSlotType.Name);
            }

            // Items is indexed directly, so every slot is expected to name at least one module
            // class or ident.
            switch (xsdSlotType.Items[0]) {
                // The repeated type test inside the case is always true here; the collection loop
                // below filters each item by type on its own.
                case SlotTypeModuleClass _: {
                    if (xsdSlotType.Items[0] is SlotTypeModuleClass) {
                        var moduleClassList = new List<IModuleClass>();
                        
                        // Each module class is resolved against moduleList by class name, so one
                        // class entry can bring in many modules.
                        foreach (var itemClassOrIndent in xsdSlotType.Items) {
                            if (itemClassOrIndent is SlotTypeModuleClass typeModuleClass) {
                                moduleClassList.Add(GetModuleClass(esiFilePath, typeModuleClass, moduleList, ref warningMessage));
                            }
                        }
                        
                        item.ModuleClassList = moduleClassList;
                    }
                    break;   
                }
                // Module idents point to single modules; an ident with no matching module still
                // yields an entry with a null Module and a warning.
                case SlotTypeModuleIdent _:
                    if (xsdSlotType.Items[0] is SlotTypeModuleIdent) {
                        var moduleIndentList = new List<IModuleIdent>();
                    
                        // The list keeps the XML order, which is also the order in which a default
                        // ident would be found.
                        foreach (var itemClassOrIndent in xsdSlotType.Items) {
                            if (itemClassOrIndent is SlotTypeModuleIdent typeModuleIdent) {
                                moduleIndentList.Add(GetModuleIdent(esiFilePath, typeModuleIdent, moduleList, ref warningMessage));
                            }
                        }
            
                        item.ModuleIdentList = moduleIndentList;   
                    }
                    break;   
            }
            
            // Same file-or-bytes image choice as for the device, using the slot's own choice
            // enumeration.
            if (xsdSlotType.Item != null) {
                switch (xsdSlotType.ItemElementName) {
                    case ItemChoiceType4.ImageFile16x14:
                        if (xsdSlotType.Item is string imageFile) {
                            item.ImageFile = imageFile;
                        }
                        break;
                    
                    case ItemChoiceType4.ImageData16x14:
                        if (xsdSlotType.Item is byte[] imageData) {
                            item.ImageData = imageData;
                        }
                        break;
                }               
            }

            return item;
        }

        /// <summary>
        /// Converts a ModuleClass reference of a slot and attaches every module from moduleList
        /// whose ModuleClass text equals the class name.
        /// </summary>
        private static IModuleClass GetModuleClass(string esiFilePath,
                                                   SlotTypeModuleClass xsdSlotTypeModuleClass, IReadOnlyList<IModule> moduleList,
                                                   ref List<string> warningMessage) {
            ModuleClass moduleClass = new ModuleClass(esiFilePath)
                                      {
                                          Class = xsdSlotTypeModuleClass.Class
                                      };

            // The comparison is the ordinal, case-sensitive string Equals, so a module declared
            // with class name differing only in letter case is not attached; modules without a
            // class never match.
            moduleClass.ModuleList = moduleList
                                     .Where(x => moduleClass.Class.Equals(x.Type.ModuleClass))
                                     .ToList();

            // The vendor id is optional on a module class and stays at its default when absent.
            if(string.IsNullOrWhiteSpace(xsdSlotTypeModuleClass.VendorId) == false) {
                moduleClass.VendorId = (uint)EsiConvert.ParseHexDecValue(xsdSlotTypeModuleClass.VendorId);    
            }

            moduleClass.NameList = GetNameTypeList(xsdSlotTypeModuleClass.Name);

            if (xsdSlotTypeModuleClass.Item != null) {
                switch (xsdSlotTypeModuleClass.ItemElementName) {
                    case ItemChoiceType3.ImageFile16x14:
                        if (xsdSlotTypeModuleClass.Item is string imageFile) {
                            moduleClass.ImageFile = imageFile;
                        }
                        
                        break;
                    
                    case ItemChoiceType3.ImageData16x14:
                        if (xsdSlotTypeModuleClass.Item is byte[] imageData) {
                            moduleClass.ImageData = imageData;
                        }
                        
                        break;
                }
            }

            return moduleClass;
        }
        
        /// <summary>
        /// Converts a ModuleIdent reference of a slot, linking it to the module with the same
        /// numeric ident and warning when none exists.
        /// </summary>
        private static IModuleIdent GetModuleIdent(string esiFilePath,
                                                   SlotTypeModuleIdent xsdModuleIdent, IReadOnlyList<IModule> moduleList,
                                                   ref List<string> warningMessage) {
            ModuleIdent moduleIdent = new ModuleIdent();
            // The ident text is parsed to a number so that a hex and a decimal spelling of the
            // same value both match the module's parsed ident.
            uint moduleIdValue      = (uint)EsiConvert.ParseHexDecValue(xsdModuleIdent.Value);
            
            // The first module with this ident is linked when several share it.
            moduleIdent.Module = moduleList.FirstOrDefault(x => x.Type.ModuleIdent == moduleIdValue);

            // An unresolved ident is reported, not fatal, so the device can still be shown with an
            // empty slot choice.
            if (moduleIdent.Module == null) {
                warningMessage.Add(string.Format(Message.EsiMessage,
                                                 "Slot ModuleIdent",
                                                 xsdModuleIdent.Value,
                                                 "Device", string.Empty,
                                                 esiFilePath, string.Empty));
            }
            
            // Any non-zero Default counts as true; for example Default 1 gives true and Default 0
            // gives false.
            if (string.IsNullOrWhiteSpace(xsdModuleIdent.Default) == false) {
                ulong defaultValue = EsiConvert.ParseHexDecValue(xsdModuleIdent.Default);
                moduleIdent.Default = defaultValue != 0x00;
            }
            
            // The raw ident text is kept beside the resolved module, so the exact spelling from
            // the XML stays available.
            if (string.IsNullOrWhiteSpace(xsdModuleIdent.Value) == false) {
                moduleIdent.DefaultModuleIdent = xsdModuleIdent.Value;
            }
            
            return moduleIdent;
        }
        
        /// <summary>
        /// Converts the device mailbox; only the CoE part and its init commands are carried over,
        /// other mailbox protocols are not converted.
        /// </summary>
        private static IDeviceMailboxInfo GetDeviceMailbox(DeviceTypeMailbox xsdDeviceTypeMailbox) {
            DeviceMailboxInfo deviceMailboxInfo = new DeviceMailboxInfo();

            // Without a CoE element the mailbox structure is returned with no CoE information.
            if (xsdDeviceTypeMailbox.CoE != null) {
                DeviceCoeInfo deviceCoeInfo = new DeviceCoeInfo();
                
                if (xsdDeviceTypeMailbox.CoE.InitCmd != null) {
                    List<IDeviceInitCmdInfo> deviceInitCmdInfoList = new List<IDeviceInitCmdInfo>();

                    // Init commands keep their XML order, which is the order in which they are
                    // meant to be sent.
                    foreach (var xsdCoE in xsdDeviceTypeMailbox.CoE.InitCmd) {
                        DeviceInitCmdInfo initCmdInfo = new DeviceInitCmdInfo();
                        if (xsdCoE.CompleteAccessSpecified) {
                            initCmdInfo.CompleteAccess = xsdCoE.CompleteAccess;    
                        }
                        
                        if (xsdCoE.OverwrittenByModuleSpecified) {
                            initCmdInfo.OverwrittenByModule = xsdCoE.OverwrittenByModule;    
                        }

                        // Transition is iterated without a null check, so every init command is
                        // expected to name at least one transition.
                        List<Transition> transitionList = new List<Transition>();
                        foreach (var transition in xsdCoE.Transition) {
                            transitionList.Add(EsiConvert.ToTransition(transition));   
                        }

                        initCmdInfo.TransitionList = transitionList;
                        // Index and SubIndex are parsed without whitespace checks, so both are
                        // expected on every command.
                        initCmdInfo.Index = (uint)EsiConvert.ParseHexDecValue(xsdCoE.Index);
                        initCmdInfo.SubIndex = (uint)EsiConvert.ParseHexDecValue(xsdCoE.SubIndex);

                        // Data is read without a null check; the data text is copied as is,
                        // without parsing.
                        InitCmdData data = new InitCmdData();
                        data.Value = xsdCoE.Data.Value;
                        if (xsdCoE.Data.AdaptAutomaticallySpecified) {
                            data.AdaptAutomatically = xsdCoE.Data.AdaptAutomatically;
                        }

                        initCmdInfo.Data = data;
                        initCmdInfo.Comment = xsdCoE.Comment;

                        deviceInitCmdInfoList.Add(initCmdInfo);
                    }

                    deviceCoeInfo.InitCmd = deviceInitCmdInfoList;
                }

                deviceMailboxInfo.Coe = deviceCoeInfo;
            }

            return deviceMailboxInfo;
        }

        /// <summary>
        /// Converts the Dc element's operation modes, keeping names, optional descriptions and the
        /// AssignActivate value as a full ulong.
        /// </summary>
        private static IDcInfo GetDc(DeviceTypeDC xsdDeviceTypeDc) {
            DcInfo dcInfo = new DcInfo();

            if (xsdDeviceTypeDc.OpMode != null) {
                var opModeInfoList = new List<IOpModeInfo>();
                
                foreach (var xsdOpMode in xsdDeviceTypeDc.OpMode) {
                    OpModeInfo opModeInfo = new OpModeInfo();
                    if (string.IsNullOrWhiteSpace(xsdOpMode.Desc) == false) {
                        opModeInfo.Desc = xsdOpMode.Desc;    
                    }

                    opModeInfo.Name = xsdOpMode.Name;
                    // AssignActivate is not cast to uint, so values wider than 32 bits survive.
                    opModeInfo.AssignActivate = EsiConvert.ParseHexDecValue(xsdOpMode.AssignActivate);
                    
                    opModeInfoList.Add(opModeInfo);
                }

                dcInfo.OpModeList = opModeInfoList;
            }

            return dcInfo;
        }

        /// <summary>
        /// Converts each Fmmu element in order; callers pass a non-null array.
        /// </summary>
        private static IReadOnlyList<IFmmuInfo> GetDeviceFmmuInfoList(DeviceTypeFmmu[] xsdDeviceTypeFmmuAry) {
            var deviceFmmuInfoList = new List<IFmmuInfo>();

            foreach (var xsdDeviceTypeFmmu in xsdDeviceTypeFmmuAry) {
                deviceFmmuInfoList.Add(GetDeviceFmmuInfo(xsdDeviceTypeFmmu));
            }

            return deviceFmmuInfoList;
        }

        /// <summary>
        /// The FMMU kind comes from the element text through ChangeToEnum; Sm and Su are copied
        /// only when present in the XML.
        /// </summary>
        private static IFmmuInfo GetDeviceFmmuInfo(DeviceTypeFmmu xsdDeviceTypeFmmu) {
            FmmuInfo info = new FmmuInfo(xsdDeviceTypeFmmu.Value.ChangeToEnum<FmmuType>());
            
            if (xsdDeviceTypeFmmu.SmSpecified) {
                info.Sm = xsdDeviceTypeFmmu.Sm;
            }

            if (xsdDeviceTypeFmmu.SuSpecified) {
                info.Su = xsdDeviceTypeFmmu.Su;
            }
            
            return info;
        }
        
        private static IReadOnlyList<ISmInfo> GetDeviceSmInfoList(DeviceTypeSM[] xsdDeviceTypeSmAry) {
            var deviceSmInfoList = new List<ISmInfo>();

            foreach (var xsdDeviceTypeSm in xsdDeviceTypeSmAry) {
                deviceSmInfoList.Add(GetDeviceSmInfo(xsdDeviceTypeSm));
            }

            return deviceSmInfoList;
        }

        /// <summary>
        /// Converts one Sm element: the element text selects the SM kind, numeric attributes are
        /// parsed when not blank, and flags are copied only when specified.
        /// </summary>
        private static ISmInfo GetDeviceSmInfo(DeviceTypeSM xsdDeviceTypeSm) {
            SmInfo info = new SmInfo(xsdDeviceTypeSm.Value.ChangeToEnum<SmType>());
            
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeSm.MinSize) == false) {
                info.MinSize = (uint)EsiConvert.ParseHexDecValue(xsdDeviceTypeSm.MinSize);
            }
            
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeSm.MaxSize) == false) {
                info.MaxSize = (uint)EsiConvert.ParseHexDecValue(xsdDeviceTypeSm.MaxSize);
            }
            
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeSm.DefaultSize) == false) {
                info.DefaultSize = (uint)EsiConvert.ParseHexDecValue(xsdDeviceTypeSm.DefaultSize);
            }
            
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeSm.StartAddress) == false) {
                info.StartAddress = (uint)EsiConvert.ParseHexDecValue(xsdDeviceTypeSm.StartAddress);
            }
            
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeSm.ControlByte) == false) {
                info.ControlByte = (uint)EsiConvert.ParseHexDecValue(xsdDeviceTypeSm.ControlByte);
            }
            
            // Only the exact text 1 enables the SM; any other non-blank text, including 0 or true,
            // gives false.
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeSm.Enable) == false) {
                info.Enable = xsdDeviceTypeSm.Enable == "1";
            }
            
            if (xsdDeviceTypeSm.OneByteModeSpecified) {
                info.OneByteMode = xsdDeviceTypeSm.OneByteMode;
            }
            
            if (xsdDeviceTypeSm.VirtualSpecified) {
                info.Virtual = xsdDeviceTypeSm.Virtual;
            }
            
            if (xsdDeviceTypeSm.WatchdogSpecified) {
                info.Watchdog = xsdDeviceTypeSm.Watchdog;
            }
            
            if (xsdDeviceTypeSm.OpOnlySpecified) {
                info.OpOnly = xsdDeviceTypeSm.OpOnly;
            }
            
            if (xsdDeviceTypeSm.FixedAssignmentSpecified) {
                info.FixedAssignment = xsdDeviceTypeSm.FixedAssignment;
            }

            return info;
        }
        
        /// <summary>
        /// Returns a list holding at most the first device profile; further profiles in the XML are
        /// ignored.
        /// </summary>
        private static IReadOnlyList<IProfileType> GetDeviceProfileTypeList(string filePath,
            DeviceTypeProfile[] xsdProfileList,
            ref List<string> warningMessage) {
            var profileTypeList = new List<IProfileType>();
            
            if (xsdProfileList == null || xsdProfileList.Any() == false) {
                return profileTypeList;
            }

            // The array is known to be non-empty here, so FirstOrDefault returns the first
            // element, which may still be a null entry that GetProfile turns into a null list
            // item.
            DeviceTypeProfile profile = xsdProfileList.FirstOrDefault();
            
            IProfileType profileType = GetProfile(filePath, profile, ref warningMessage);
                
            profileTypeList.Add(profileType);
                
            return profileTypeList;
        }
        
        /// <summary>
        /// Shared between GetEsiInformation, which writes it into the XML device, and
        /// GetUnknownGroupType, which builds a stand-alone group with it, so both paths show the
        /// same group name.
        /// </summary>
        private static readonly string UNKNOWN_GROUP_TEXT = "Unknown Group";
        
        /// <summary>
        /// Builds a group for devices whose GroupType matches no declared group, with a single name
        /// entry carrying the unknown group text.
        /// </summary>
        private static IGroupType GetUnknownGroupType(string filePath) {
            var group = new Structure.ESI.GroupType(filePath)
                        {
                            Type = UNKNOWN_GROUP_TEXT
                        };
            
            // The name entry uses a fixed language id so that the name is found by lookups that
            // filter on language.
            Structure.ESI.NameType nameType = new Structure.ESI.NameType()
                                {
                                    LcId = 1033,
                                    Value = UNKNOWN_GROUP_TEXT
                                };

            var nameTypeList = new List<INameType>() { nameType };

            group.NameList = nameTypeList;
            
            return group;
        }

        /// <summary>
        /// Converts a declared group, keeping its names, optional comments and image; returns null
        /// only when no group is given.
        /// </summary>
        private static IGroupType GetGroupType(string filePath, EtherCATInfoDescriptionsGroup xsdGroup) {
            if (xsdGroup == null) {
                return null;
            }
            
            var group = new Structure.ESI.GroupType(filePath)
                        {
                            Type = xsdGroup.Type,
                            NameList = GetNameTypeList(xsdGroup.Name)
                        };

            if (xsdGroup.Comment != null) {
                group.CommentList = GetNameTypeList(xsdGroup.Comment);
            }

            // Same file-or-bytes image choice as for devices, with the group's own choice
            // enumeration.
            if (xsdGroup.Item != null) {
                switch (xsdGroup.ItemElementName) {
                    case ItemChoiceType2.ImageFile16x14:
                        if (xsdGroup.Item is string imageFile) {
                            group.ImageFile = imageFile;
                        }

                        break;
                    
                    case ItemChoiceType2.ImageData16x14:
                        if (xsdGroup.Item is byte[] imageData) {
                            group.ImageData = imageData;
                        }

                        break;
                }               
            }
            
            return group;
        }

        /// <summary>
        /// Splits the Physics text into up to four single-character port types, one per position;
        /// unused positions stay None and characters after the fourth are ignored. For example a
        /// two-character value sets type1 and type2 and leaves type3 and type4 as None.
        /// </summary>
        private static IPhysics GetDevicePhysics(string xsdPhysics) {
            PhysicsType type1 = PhysicsType.None; 
            PhysicsType type2 = PhysicsType.None; 
            PhysicsType type3 = PhysicsType.None; 
            PhysicsType type4 = PhysicsType.None;

            // Surrounding spaces are removed first so that they are not read as port characters;
            // spaces inside the text are still passed to ToPhysicsType.
            string trimString = xsdPhysics.Trim();
            // Each character is converted separately, so the meaning of a position depends only on
            // its own character.
            for (int i = 0; i < trimString.Length; i++) {
                string text = trimString.Substring(i, 1);
                if (i == 0) {
                    type1 = EsiConvert.ToPhysicsType(text);
                }
                else if (i == 1) {
                    type2 = EsiConvert.ToPhysicsType(text);
                }
                else if (i == 2) {
                    type3 = EsiConvert.ToPhysicsType(text);
                }
                else if (i == 3) {
                    type4 = EsiConvert.ToPhysicsType(text);
                }
            }

            // The four values are passed in text order, first character first.
            return new Structure.ESI.Physics(type1, type2, type3, type4);
        }
        
        /// <summary>
        /// Converts the device Type element: numbers are parsed when present, the check modes are
        /// mapped to the structure enums with fixed defaults, and optional flags are copied only
        /// when specified.
        /// </summary>
        private static IDeviceType GetDeviceType(DeviceTypeType xsdDeviceTypeType) {
            var deviceType = new Structure.ESI.DeviceType()
                                    {
                                        Value = xsdDeviceTypeType.Value
                                    };
            
            // A blank product code leaves the structure default; device matching in
            // GetEsiDeviceInformation parses the raw attribute separately.
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeType.ProductCode) == false) {
                deviceType.ProductCode = (uint) EsiConvert.ParseHexDecValue(xsdDeviceTypeType.ProductCode);
            }
                                        
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeType.RevisionNo) == false) {
                deviceType.RevisionNo = (uint) EsiConvert.ParseHexDecValue(xsdDeviceTypeType.RevisionNo);
            }
            
            if (string.IsNullOrWhiteSpace(xsdDeviceTypeType.SerialNo) == false) {
                deviceType.SerialNo = (uint) EsiConvert.ParseHexDecValue(xsdDeviceTypeType.SerialNo);
            }
            
            // Absent CheckProductCode defaults to EVEN; a value outside the two mapped cases
            // throws ArgumentException and aborts the whole device conversion.
            if (xsdDeviceTypeType.CheckProductCodeSpecified) {
                switch (xsdDeviceTypeType.CheckProductCode) {
                    case DeviceTypeTypeCheckProductCode.EVEN:
                        deviceType.CheckProductCode = CheckProductCode.EVEN;
                        break;
                    
                    case DeviceTypeTypeCheckProductCode.NOTEQUAL:
                        deviceType.CheckProductCode = CheckProductCode.NotEqual;
                        break;
                    
                    default:
                        throw new ArgumentException("Unknown CheckProductCode" +
                                                    xsdDeviceTypeType.CheckProductCode);
                }
            } else {
                // The default when the attribute is missing.
                deviceType.CheckProductCode = CheckProductCode.EVEN;
            }
            
            // Each XML spelling of the revision rule maps to its own structure value, so the
            // spellings stay distinguishable after conversion; absent means Even.
            if (xsdDeviceTypeType.CheckRevisionNoSpecified) {
                switch (xsdDeviceTypeType.CheckRevisionNo) {
                    case DeviceTypeTypeCheckRevisionNo.NONE:
                        deviceType.CheckRevisionNo = CheckRevisionNo.NONE;
                        break;
                    
                    case DeviceTypeTypeCheckRevisionNo.EQUALORGREATER:
                        deviceType.CheckRevisionNo = CheckRevisionNo.equalOrGreater;
                        break;
                    
                    case DeviceTypeTypeCheckRevisionNo.EQUIORGREATER:
                        deviceType.CheckRevisionNo = CheckRevisionNo.equiOrGreater;
                        break;
                
                    case DeviceTypeTypeCheckRevisionNo.GREATEROREQUAL:
                        deviceType.CheckRevisionNo = CheckRevisionNo.greaterOrEqual;
                        break;
                
                    case DeviceTypeTypeCheckRevisionNo.GREATEROREQUI:
                        deviceType.CheckRevisionNo = CheckRevisionNo.greaterOrEqui;
                        break;
                
                    case DeviceTypeTypeCheckRevisionNo.EVEN:
                        deviceType.CheckRevisionNo = CheckRevisionNo.Even;
                        break;
                
                    case DeviceTypeTypeCheckRevisionNo.NOTEQUAL:
                        deviceType.CheckRevisionNo = CheckRevisionNo.NotEqual;
                        break;
                    
                    default:
                        throw new ArgumentException("Unknown CheckRevisionNo" +
                                                    xsdDeviceTypeType.CheckRevisionNo);
                }    
            } else {
                // The default when the attribute is missing.
                deviceType.CheckRevisionNo = CheckRevisionNo.Even;
            }
            
            if (xsdDeviceTypeType.CheckSerialNoSpecified) {
                switch (xsdDeviceTypeType.CheckSerialNo) {
                    case DeviceTypeTypeCheckSerialNo.EVEN:
                        deviceType.CheckSerialNo = CheckSerialNo.EVEN;
                        break;
                    
                    case DeviceTypeTypeCheckSerialNo.NOTEQUAL:
                        deviceType.CheckSerialNo = CheckSerialNo.NotEqual;
                        break;
                    
                    default:
                        throw new ArgumentException("Unknown CheckSerialNo" +
                                                    xsdDeviceTypeType.CheckSerialNo);
                }
            } else {
                deviceType.CheckSerialNo = CheckSerialNo.EVEN;
            }

            if (string.IsNullOrWhiteSpace(xsdDeviceTypeType.TcSmClass) == false) {
                deviceType.TcSmClass = xsdDeviceTypeType.TcSmClass;
            }
            
            if (xsdDeviceTypeType.TcCfgModeSafeOpSpecified) {
                deviceType.TcCfgModeSafeOp = xsdDeviceTypeType.TcCfgModeSafeOp;
            }
            
            if (xsdDeviceTypeType.UseLrdLwrSpecified) {
                deviceType.UseLrdLwr = xsdDeviceTypeType.UseLrdLwr;
            }
            
            if (xsdDeviceTypeType.ModulePdoGroupSpecified) {
                deviceType.ModulePdoGroup = xsdDeviceTypeType.ModulePdoGroup;
            }

            if (xsdDeviceTypeType.DownloadModuleListSpecified) {
                deviceType.DownloadModuleList = xsdDeviceTypeType.DownloadModuleList;
            }

            return deviceType;
        }

        /// <summary>
        /// Converts the HideType list, keeping the text and the optional product code and revision
        /// number of each hidden type in XML order.
        /// </summary>
        private static IReadOnlyList<IHideType> GetDeviceHideTypeList(DeviceTypeHideType[] xsdHideTypeAry) {
            List<IHideType> hideTypeList = new List<IHideType>();
            foreach (var xsdHideType in xsdHideTypeAry) {
                var hideType = new Structure.ESI.HideType()
                                {
                                    Value = xsdHideType.Value
                                };

                if (string.IsNullOrWhiteSpace(xsdHideType.ProductCode) == false) {
                    hideType.ProductCode = (uint) EsiConvert.ParseHexDecValue(xsdHideType.ProductCode);    
                }
                
                if (string.IsNullOrWhiteSpace(xsdHideType.RevisionNo) == false) {
                    hideType.RevisionNo = (uint) EsiConvert.ParseHexDecValue(xsdHideType.RevisionNo);    
                }
                
                hideTypeList.Add(hideType);
            }

            return hideTypeList;
        }

        /// <summary>
        /// Converts SubDevice entries, parsing optional numbers and copying previous-device links
        /// only when the XML marked them as present.
        /// </summary>
        private static IReadOnlyList<ISubDevice> GetSubDeviceList(DeviceTypeSubDevice[] xsdSubDeviceAry) {
            List<ISubDevice> subDeviceList = new List<ISubDevice>();
            
            foreach (var xsdSubDevice in xsdSubDeviceAry) {
                var subDevice = new Structure.ESI.SubDevice()
                                {
                                    Value = xsdSubDevice.Value,
                                };

                if (string.IsNullOrWhiteSpace(xsdSubDevice.ProductCode) == false) {
                    subDevice.ProductCode = (uint) EsiConvert.ParseHexDecValue(xsdSubDevice.ProductCode);    
                }
                
                if (string.IsNullOrWhiteSpace(xsdSubDevice.RevisionNo) == false) {
                    subDevice.RevisionNo = (uint) EsiConvert.ParseHexDecValue(xsdSubDevice.RevisionNo);    
                }
                
                if (xsdSubDevice.PreviousDeviceSpecified) {
                    subDevice.PreviousDevice = xsdSubDevice.PreviousDevice;
                }
                
                if (xsdSubDevice.PreviousPortNoSpecified) {
                    subDevice.PreviousPortNo = xsdSubDevice.PreviousPortNo;
                }

                subDeviceList.Add(subDevice);
            }

            return subDeviceList;
        }
        
        /// <summary>
        /// Converts the device Info element: state machine timeouts and behaviour, up to four ports
        /// and the identification register flag.
        /// </summary>
        private static IInfoType GetDeviceInfo(InfoType xsdInfoType) {

            // Local helper used only for the Port entries below; it maps the port type and copies
            // the optional label and delays.
            InfoPortItem GetPort(InfoTypePort xsdPort) {
                PortType portType;
                switch (xsdPort.Type) {
                    case InfoTypePortType.MII:
                        portType = PortType.MII;
                        break;
                    case InfoTypePortType.Copper:
                        portType = PortType.Copper;
                        break;
                    case InfoTypePortType.Optical:
                        portType = PortType.Optical;
                        break;
                    default:
                        // A port type outside MII, Copper and Optical stops the whole device
                        // conversion with an exception.
                        throw new ArgumentException("Unknown PortType");
                }
                
                var port = new InfoPortItem(portType);

                if (string.IsNullOrWhiteSpace(xsdPort.Label) == false) {
                    port.Label = xsdPort.Label;
                }

                if (xsdPort.RxDelaySpecified) {
                    port.RxDelay = xsdPort.RxDelay;
                }

                if (xsdPort.TxDelaySpecified) {
                    port.TxDelay = xsdPort.TxDelay;    
                }

                return port;
            }
            
            // Sub-elements missing from the XML leave the matching properties of the result unset.
            var result = new Structure.ESI.InfoType();
            
            // Timeouts are copied as they are; behaviour flags only when the XML marked them as
            // present.
            if (xsdInfoType.StateMachine != null) {
                var stateMachine = new StateMachine();
                if (xsdInfoType.StateMachine.Timeout != null) {
                    stateMachine.Timeout = new StateMachineTimeout()
                                           {
                                               PreopTimeout      = xsdInfoType.StateMachine.Timeout.PreopTimeout,
                                               SafeOpTimeout     = xsdInfoType.StateMachine.Timeout.SafeopOpTimeout,
                                               BackToInitTimeout = xsdInfoType.StateMachine.Timeout.BackToInitTimeout,
                                               BackToSafeopTimeout = xsdInfoType.StateMachine.Timeout.BackToSafeopTimeout,
                                           };
                }

                if (xsdInfoType.StateMachine.Behavior != null) {
                    var stateMachineBehavior = new StateMachineBehavior();
                    if (xsdInfoType.StateMachine.Behavior.StartToInitSpecified == true) {
                        stateMachineBehavior.StartToInit = xsdInfoType.StateMachine.Behavior.StartToInit;
                    }
                    
                    if (xsdInfoType.StateMachine.Behavior.StartToPreopSpecified == true) {
                        stateMachineBehavior.StartToPreop = xsdInfoType.StateMachine.Behavior.StartToPreop;
                    }
                    
                    if (xsdInfoType.StateMachine.Behavior.StartToSafeopSpecified == true) {
                        stateMachineBehavior.StartToSafeop = xsdInfoType.StateMachine.Behavior.StartToSafeop;
                    }
                    
                    if (xsdInfoType.StateMachine.Behavior.StartToSafeopNoSyncSpecified == true) {
                        stateMachineBehavior.StartToSafeopNoSync = xsdInfoType.StateMachine.Behavior.StartToSafeopNoSync;
                    }

                    stateMachine.Behavior = stateMachineBehavior;
                }

                result.StateMachine = stateMachine;
            }

            // Ports fill PortA to PortD by position; a fifth or later Port entry is ignored.
            if (xsdInfoType.Port != null) {
                InfoPort infoPort = new InfoPort();
                
                // For example three Port entries fill PortA, PortB and PortC and leave PortD
                // unset.
                for (int i = 0; i < xsdInfoType.Port.Length; i++) {
                    if (i == 0) {
                        infoPort.PortA = GetPort(xsdInfoType.Port[i]);
                    } else if (i == 1) {
                        infoPort.PortB = GetPort(xsdInfoType.Port[i]);
                    } else if (i == 2) {
                        infoPort.PortC = GetPort(xsdInfoType.Port[i]);
                    } else if (i == 3) {
                        infoPort.PortD = GetPort(xsdInfoType.Port[i]);
                    }
                }

                result.InfoPorts = infoPort;
            }

            if (xsdInfoType.IdentificationReg134Specified) {
                result.IdentificationReg134 = xsdInfoType.IdentificationReg134;
            }

            return result;
        }
        
        /// <summary>
        /// Returns the converted modules for an ESI file, reading them from the InfoReference
        /// module files when present and otherwise from the embedded Modules element of
        /// _etherCATInfo. Non-empty results are cached by file path.
        /// </summary>
        private static IReadOnlyList<IModule> GetModuleList(string filePath, ref List<string> warningMessageList) {

            // A cached list is returned without re-reading files, so warnings produced on the
            // first build are not repeated on later calls.
            if (_cacheModulesInfoMap.ContainsKey(filePath)) {
                return _cacheModulesInfoMap[filePath];
            }
            
            // Both flags use null-conditional access, so a null _etherCATInfo simply yields no
            // modules.
            var isExistFile = _etherCATInfo?.InfoReference != null;
            var isInEmbedder = _etherCATInfo?.Descriptions?.Modules != null;

            var moduleTypeList = new List<ModuleType>();
            
            // Referenced module files take precedence; embedded modules are used only when
            // InfoReference is absent.
            if (isExistFile) {
                string folderPath = Path.GetDirectoryName(filePath);
                foreach (var moduleFile in _etherCATInfo.InfoReference) {
                    var result = EsiHandler.GetEtherCATModule(Path.Combine(folderPath, moduleFile));
                    if (result.Result) {
                        EtherCATModule etherCatModule = result.ReturnValue;
                        // Module files that fail to load are skipped here without a warning,
                        // unlike in CheckModulesFile where they fail the device.
                        moduleTypeList.AddRange(etherCatModule.Modules);
                    }
                }
            } else if(isInEmbedder) {
                // Embedded modules are copied into the working list so the conversion below treats
                // both sources alike.
                moduleTypeList.AddRange(_etherCATInfo.Descriptions.Modules);
            }

            // An empty result is not cached, so a later call for the same path looks at the files
            // again.
            if (moduleTypeList.Any() == false) {
                return new List<IModule>();
            }

            // Calls the overload that converts the gathered XML modules.
            var moduleList = GetModuleList(filePath, moduleTypeList, ref warningMessageList);
            
            // Add would throw on a duplicate key; the ContainsKey check at the top keeps each path
            // to one entry.
            _cacheModulesInfoMap.Add(filePath, moduleList);

            return moduleList;
        }
        
        /// <summary>
        /// Converts each XML module in order; a null or empty input list gives an empty list.
        /// </summary>
        private static IReadOnlyList<IModule> GetModuleList(string filePath, 
                                                            List<ModuleType> xsdModuleList,
                                                            ref List<string> warningMessageList) {

            if (xsdModuleList == null || xsdModuleList.Any() == false) {
                return new List<IModule>();
            }

            var moduleInfoList = new List<IModule>();
            foreach (var xsdModule in xsdModuleList) {
                moduleInfoList.Add(GetModule(filePath, xsdModule, ref warningMessageList));
            }

            return moduleInfoList;
        }
        
        /// <summary>
        /// Converts one module: its type and ident, names, PDOs, safety parameter mapping, CoE
        /// mailbox, profile and image. Returns null for a null module, which then appears as a null
        /// entry in the module list.
        /// </summary>
        private static IModule GetModule(string filePath,
                                         ModuleType xsdModule, ref List<string> warningMessageList) {

            if (xsdModule == null) {
                return null;
            }
            
            var moduleInfo = new Structure.ESI.Module(filePath);
            // Type and ModuleIdent are read without checks, so every module is expected to have a
            // Type element with an ident.
            var moduleType = new Structure.ESI.ModuleType()
                             {
                                 Value = xsdModule.Type.Value,
                                 ModuleIdent = (uint)EsiConvert.ParseHexDecValue(xsdModule.Type.ModuleIdent)
                             };

            if (string.IsNullOrEmpty(xsdModule.Type.ModuleClass) == false) {
                moduleType.ModuleClass = xsdModule.Type.ModuleClass;
            }

            if (xsdModule.Type.ModulePdoGroupSpecified == true) {
                moduleType.ModulePdoGroup = xsdModule.Type.ModulePdoGroup;
            }

            if (xsdModule.Type.SRA_ParameterSupportedSpecified == true) {
                moduleType.SraParameterSupported = xsdModule.Type.SRA_ParameterSupported;
            }

            moduleInfo.Type = moduleType;
            moduleInfo.NameList = GetNameTypeList(xsdModule.Name);
            
            if (xsdModule.RxPdo != null) {
                moduleInfo.RxPdoList = GetPdoTypeList(xsdModule.RxPdo, PdoMappingType.RxPdo);
            }
            
            if (xsdModule.TxPdo != null) {
                moduleInfo.TxPdoList = GetPdoTypeList(xsdModule.TxPdo, PdoMappingType.TxPdo);
            }

            // Safety parameter mappings use the same PDO converter and are tagged with the TxPdo
            // mapping type.
            if (xsdModule.SafetyParaMapping != null) {
                moduleInfo.SafetyParaMappingList = GetPdoTypeList(xsdModule.SafetyParaMapping,
                                                                  PdoMappingType.TxPdo);
            }
            
            if (xsdModule.Mailbox != null) {
                ModuleMailboxInfo mailbox = new ModuleMailboxInfo();

                if (xsdModule.Mailbox.CoE != null) {
                    mailbox.Coe = GetCoeInfo(xsdModule.Mailbox.CoE);
                }

                moduleInfo.Mailbox = mailbox;
            }

            // A module has a single profile, which may name external dictionary and diagnostics
            // files resolved beside filePath.
            if (xsdModule.Profile != null) {
                moduleInfo.Profile = GetProfile(filePath, xsdModule.Profile, ref warningMessageList);
            }

            moduleInfo.DcOpModeName = xsdModule.DcOpModeName;

            // The image choice is not guarded by a null check on Item; the type tests simply fail
            // when Item is null.
            switch (xsdModule.ItemElementName) {
                case ItemChoiceType1.ImageFile16x14:
                    if (xsdModule.Item is string imageFile) {
                        moduleInfo.ImageFile = imageFile;
                    }
                    break;
                
                case ItemChoiceType1.ImageData16x14:
                    if (xsdModule.Item is byte[] imageData) {
                        moduleInfo.ImageData = imageData;
                    }
                    break;
            }

            return moduleInfo;
        }
        
        /// <summary>
        /// Converts each PDO in order, tagging all of them with the given mapping type.
        /// </summary>
        private static IReadOnlyList<IPdoType> GetPdoTypeList(PdoType[] xsdPdoTypeAry,
                                                              PdoMappingType pdoMappingType = default(PdoMappingType)) {
            var pdoTypeList = new List<IPdoType>();

            foreach (var xsdPdoType in xsdPdoTypeAry) {
                pdoTypeList.Add(GetPdoType(xsdPdoType, pdoMappingType));
            }

            return pdoTypeList;
        }

        /// <summary>
        /// Converts one PDO: optional flags are copied only when specified, the index is parsed
        /// with its slot dependencies, and names, excludes, entries and excluded SMs are converted.
        /// </summary>
        private static IPdoType GetPdoType(PdoType xsdPdoType,
                                           PdoMappingType pdoMappingType = default(PdoMappingType)) {
            var pdoType = new Structure.ESI.PdoType(pdoMappingType);

            // Each Specified flag comes from XML serialization and says whether the attribute was
            // in the file, so unset flags keep the structure's defaults.
            if (xsdPdoType.FixedSpecified) {
                pdoType.Fixed = xsdPdoType.Fixed;    
            }
            
            if (xsdPdoType.MandatorySpecified) {
                pdoType.Mandatory = xsdPdoType.Mandatory;    
            }
            
            if (xsdPdoType.VirtualSpecified) {
                pdoType.Virtual = xsdPdoType.Virtual;    
            }
            
            if (xsdPdoType.SmSpecified) {
                pdoType.Sm = xsdPdoType.Sm;    
            }
            
            if (xsdPdoType.SuSpecified) {
                pdoType.Su = xsdPdoType.Su;    
            }
            
            if (xsdPdoType.OSFacSpecified) {
                pdoType.OsFac = xsdPdoType.OSFac;    
            }
            
            if (xsdPdoType.OSMinSpecified) {
                pdoType.OsMin = xsdPdoType.OSMin;    
            }
            
            if (xsdPdoType.OSMaxSpecified) {
                pdoType.OsMax = xsdPdoType.OSMax;    
            }
            
            if (xsdPdoType.OSIndexIncSpecified) {
                pdoType.OsIndexInc = xsdPdoType.OSIndexInc;    
            }
            
            if (xsdPdoType.OverwrittenByModuleSpecified) {
                pdoType.OverwrittenByModule = xsdPdoType.OverwrittenByModule; 
            }

            // SafetyPdoType is copied without a presence check.
            pdoType.SafetyPdoType = xsdPdoType.SafetyPdoType;

            if (xsdPdoType.SafetyConnNumberSpecified) {
                pdoType.SafetyConnNumber = xsdPdoType.SafetyConnNumber;
            }

            // The Index element is read without a null check, so every PDO is expected to have
            // one; a blank value leaves the index value at its default.
            IndexType index = new IndexType();
            if (string.IsNullOrWhiteSpace(xsdPdoType.Index.Value) == false) {
                index.Value = (uint)EsiConvert.ParseHexDecValue(xsdPdoType.Index.Value);
            }

            if (xsdPdoType.Index.DependOnSlotSpecified) {
                index.DependOnSlot = xsdPdoType.Index.DependOnSlot;
            }
            
            if (xsdPdoType.Index.DependOnSlotGroupSpecified) {
                index.DependOnSlotGroup = xsdPdoType.Index.DependOnSlotGroup;
            }

            pdoType.Index = index;
            
            pdoType.NameList = GetNameTypeList(xsdPdoType.Name);

            // Exclude entries name other PDOs by index and use the same index rules, including
            // slot dependencies.
            if (xsdPdoType.Exclude != null) {
                var excludeList = new List<IIndexInfo>();
                
                foreach (var exclude in xsdPdoType.Exclude) {
                    excludeList.Add(GetPdoTypeIndex(exclude));
                }
                
                pdoType.ExcludeList = excludeList;
            }

            if (xsdPdoType.Entry != null) {
                var entryTypeList = new List<IEntryType>();
                
                foreach (var xsdEntry in xsdPdoType.Entry) {
                    entryTypeList.Add(GetEntryType(xsdEntry));
                }

                pdoType.EntryList = entryTypeList;
            }

            // Excluded SM numbers are copied into a new list.
            if (xsdPdoType.ExcludedSm != null) {
                pdoType.ExcludedSmList = xsdPdoType.ExcludedSm.ToList();
            }

            return pdoType;
        }

        /// <summary>
        /// Converts one Exclude entry into an index with its optional slot and slot group
        /// dependencies.
        /// </summary>
        private static IIndexInfo GetPdoTypeIndex(PdoTypeExclude xsdExclude) {
            IndexType indexType = new IndexType();
            if (string.IsNullOrWhiteSpace(xsdExclude.Value) == false) {
                indexType.Value = (uint)EsiConvert.ParseHexDecValue(xsdExclude.Value);
            }

            if (xsdExclude.DependOnSlotSpecified) {
                indexType.DependOnSlot = xsdExclude.DependOnSlot;
            }
            
            if (xsdExclude.DependOnSlotGroupSpecified) {
                indexType.DependOnSlotGroup = xsdExclude.DependOnSlotGroup;
            }

            return indexType;
        }
        
        /// <summary>
        /// Converts one PDO entry: flags, index with slot dependencies, subindex, bit length,
        /// names, comment and data type.
        /// </summary>
        private static IEntryType GetEntryType(PdoTypeEntry xsdPdoTypeEntry) {
            Structure.ESI.EntryType entryType = new Structure.ESI.EntryType();

            if (xsdPdoTypeEntry.FixedSpecified) {
                entryType.Fixed = xsdPdoTypeEntry.Fixed;
            }
            
            if (xsdPdoTypeEntry.SafetyConnNumberSpecified) {
                entryType.SafetyConnNumber = xsdPdoTypeEntry.SafetyConnNumber;
            }

            IndexType index = new IndexType();

            if (string.IsNullOrWhiteSpace(xsdPdoTypeEntry.Index.Value) == false) {
                index.Value = (uint)EsiConvert.ParseHexDecValue(xsdPdoTypeEntry.Index.Value);
            }

            if (xsdPdoTypeEntry.Index.DependOnSlotSpecified) {
                index.DependOnSlot = xsdPdoTypeEntry.Index.DependOnSlot;
            }
            
            if (xsdPdoTypeEntry.Index.DependOnSlotGroupSpecified) {
                index.DependOnSlotGroup = xsdPdoTypeEntry.Index.DependOnSlotGroup;
            }

            entryType.Index = index;
            
            if (string.IsNullOrWhiteSpace(xsdPdoTypeEntry.SubIndex) == false) {
                // A blank subindex leaves the default, which padding entries without a subindex
                // rely on.
                entryType.Subindex = (uint)EsiConvert.ParseHexDecValue(xsdPdoTypeEntry.SubIndex);
            }

            entryType.BitLen = xsdPdoTypeEntry.BitLen;

            if (xsdPdoTypeEntry.Name != null) {
                entryType.NameList = GetNameTypeList(xsdPdoTypeEntry.Name);
            }
            
            entryType.Comment = xsdPdoTypeEntry.Comment;

            // Entries without a DataType keep a null Datatype.
            if (xsdPdoTypeEntry.DataType != null) {
                Structure.ESI.EntryTypeDataType dataType = new Structure.ESI.EntryTypeDataType();
                dataType.Value = xsdPdoTypeEntry.DataType.Value;

                if (xsdPdoTypeEntry.DataType.DScaleSpecified) {
                    // Reads the XmlEnum attribute of the enum member so that Dscale holds the
                    // spelling used in the XML file rather than the C# member name; a member
                    // without that attribute yields null.
                    dataType.Dscale = xsdPdoTypeEntry.DataType.DScale.GetType()
                                                     .GetMember(xsdPdoTypeEntry.DataType.DScale.ToString())
                                                     .FirstOrDefault()?
                                                     .GetCustomAttributes(false)
                                                     .OfType<XmlEnumAttribute>()
                                                     .FirstOrDefault()?
                                                     .Name;
                }

                if (xsdPdoTypeEntry.DataType.SwapDataSpecified) {
                    dataType.SwapData = EsiConvert.ToPdoSwapData(xsdPdoTypeEntry.DataType.SwapData);
                }

                entryType.Datatype = dataType;
            }
            
            return entryType;
        }

        /// <summary>
        /// Converts a module's CoE mailbox. Unlike the device mailbox, InitCmd is always set, to an
        /// empty list when there are no commands, and the command index keeps slot dependencies.
        /// </summary>
        private static IModuleCoeInfo GetCoeInfo(ModuleTypeMailboxCoE xsdCoe) {
            var moduleCoeInfo = new ModuleCoeInfo()
                                {
                                    EdsFile = xsdCoe.EdsFile
                                };
            
            if (xsdCoe.ModuleODSpecified) {
                moduleCoeInfo.ModuleOd = xsdCoe.ModuleOD;    
            }
            
            // Created before the null check so that InitCmd is never null on the result.
            var moduleInitCmdInfoList = new List<ModuleInitCmdInfo>();

            if (xsdCoe.InitCmd != null) {
                foreach (var xsdCoeInitCmd in xsdCoe.InitCmd) {
                    var item = new ModuleInitCmdInfo();

                    if (xsdCoeInitCmd.CompleteAccessSpecified) {
                        item.CompleteAccess = xsdCoeInitCmd.CompleteAccess;
                    }

                    var transitionList = new List<Transition>();
                    foreach (var transition in xsdCoeInitCmd.Transition) {
                        transitionList.Add(EsiConvert.ToTransition(transition));
                    }
                    item.TransitionList = transitionList;

                    // The index value is parsed without a blank check, so every module init
                    // command is expected to give one.
                    IndexType index = new IndexType()
                                      {
                                          Value = (uint)EsiConvert.ParseHexDecValue(xsdCoeInitCmd.Index.Value)
                                      };
                    
                    if (xsdCoeInitCmd.Index.DependOnSlotSpecified) {
                        index.DependOnSlot = xsdCoeInitCmd.Index.DependOnSlot;
                    }
                    
                    if (xsdCoeInitCmd.Index.DependOnSlotGroupSpecified) {
                        index.DependOnSlotGroup = xsdCoeInitCmd.Index.DependOnSlotGroup;
                    }
                    
                    item.Index = index;
                    
                    item.SubIndex = (uint)EsiConvert.ParseHexDecValue(xsdCoeInitCmd.SubIndex);

                    var data = new InitCmdData()
                               {
                                   Value = xsdCoeInitCmd.Data.Value,
                               };

                    if (xsdCoeInitCmd.Data.AdaptAutomaticallySpecified) {
                        data.AdaptAutomatically = xsdCoeInitCmd.Data.AdaptAutomatically;
                    }

                    item.Data = data;

                    if (string.IsNullOrEmpty(xsdCoeInitCmd.Comment) == false) {
                        item.Comment = xsdCoeInitCmd.Comment;    
                    }

                    moduleInitCmdInfoList.Add(item);
                }
            }

            moduleCoeInfo.InitCmd = moduleInitCmdInfoList;
            
            return moduleCoeInfo;
        }
        
        /// <summary>
        /// Builds a profile from three independent XML choices: Items holds a channel count or
        /// channel infos, Item holds a dictionary or its file name, and Items1 holds diagnostics or
        /// their file names.
        /// </summary>
        private static IProfileType GetProfile(string filePath,
                                               ProfileType xsdProfileType,
                                               ref List<string> warningMessageList) {
            if (xsdProfileType == null) {
                return null;
            }

            var profileType = new Structure.ESI.ProfileType();

            if (xsdProfileType.AddInfoSpecified) {
                profileType.AddInfo = xsdProfileType.AddInfo;
            }

            if (xsdProfileType.ProfileNoSpecified) {
                profileType.ProfileNo = xsdProfileType.ProfileNo;
            }

            // Profile is passed by ref only for the helper's signature; the same object is filled
            // in place.
            SetChannelInfoList(xsdProfileType.Items, ref profileType);
            
            SetDictionary(filePath, xsdProfileType.Item, ref profileType, ref warningMessageList);
            
            SetDiagnostics(filePath, xsdProfileType.Items1, ref profileType, ref warningMessageList);

            return profileType;
        }

        /// <summary>
        /// The first item decides the form: an int is the channel count, channel info elements
        /// become the channel list; the two forms are not mixed.
        /// </summary>
        private static void SetChannelInfoList(object[] items, ref Structure.ESI.ProfileType profileType) {
            if (items == null) {
                return;
            }

            // Items is indexed directly, so a non-null array is expected to have at least one
            // element.
            var firstItem = items[0];
            switch (firstItem) {
                // Only the first int is used as the channel count.
                case int _:
                    if (firstItem is int channelCount) {
                        profileType.ChannelCount = channelCount;
                    }
                    break; 
                
                // Every channel info in the array is converted, skipping items of any other type.
                case ProfileTypeChannelInfo _: {
                    if (firstItem is ProfileTypeChannelInfo) {
                        var channelInfoTypes = new List<IChannelInfoType>();
                        foreach (var item in items) {
                            if (item is ProfileTypeChannelInfo typeChannelInfo) {
                                channelInfoTypes.Add(GetChannelInfoType(typeChannelInfo));    
                            }
                        }
                        
                        profileType.ChannelInfoList = channelInfoTypes;
                    }
                    break;   
                }
            }
        }
        
        /// <summary>
        /// Converts one channel description, keeping its profile number, optional group, additional
        /// info and display names.
        /// </summary>
        private static IChannelInfoType GetChannelInfoType(ProfileTypeChannelInfo xsdChannelInfoType) {
            var channelInfoType = new Structure.ESI.ChannelInfoType();

            var overwrittenByModuleSpecified = xsdChannelInfoType.OverwrittenByModuleSpecified;
            if (overwrittenByModuleSpecified) {
                channelInfoType.OverwrittenByModule = xsdChannelInfoType.OverwrittenByModule;
            }

            if (string.IsNullOrWhiteSpace(xsdChannelInfoType.ChannelGroup) == false) {
                // ChannelGroup is parsed with int.TryParse, which accepts decimal text only; text
                // that does not parse leaves the group unset without a warning.
                if (int.TryParse(xsdChannelInfoType.ChannelGroup, out int num)) {
                    channelInfoType.ChannelGroup = num;        
                }
            }

            channelInfoType.ProfileNo = xsdChannelInfoType.ProfileNo;

            if (xsdChannelInfoType.AddInfoSpecified) {
                channelInfoType.AddInfo = xsdChannelInfoType.AddInfo;
            }

            if (xsdChannelInfoType.DisplayName != null) {
                channelInfoType.DisplayNameList = GetNameTypeList(xsdChannelInfoType.DisplayName);
            }

            return channelInfoType;
        }
        
        /// <summary>
        /// Fills profileType.Dictionary from either an inline dictionary or a dictionary file named
        /// relative to the ESI file. A missing or unreadable file becomes a warning and the profile
        /// is left without a dictionary.
        /// </summary>
        private static void SetDictionary(string filePath,
                                         object xsdDictionary, 
                                         ref Structure.ESI.ProfileType profileType,
                                         ref List<string> warningMessageList) {
            DictionaryType dictionaryType = null;
            
            // Any other object, including null, leaves dictionaryType null and the method returns
            // without a change.
            switch (xsdDictionary) {
                case string _:
                    if (xsdDictionary is string) {
                        // The name is joined with the ESI folder, so a relative name such as a
                        // plain file name is looked up next to the ESI file.
                        string fileName = Path.Combine(Path.GetDirectoryName(filePath), (string)xsdDictionary);
                        if (File.Exists(fileName) == false) {
                            warningMessageList.Add(Message.FileNotFound + " : " + fileName);
                            return;
                        }

                        MyResult<EtherCATDict> etherCatDictResult = EsiHandler.GetEtherCATDict(fileName);
                        if (etherCatDictResult.Result == false) {
                            warningMessageList.Add(etherCatDictResult.ErrorMessage);
                            return;
                        }

                        dictionaryType = etherCatDictResult.ReturnValue.Dictionary;
                    }
                    
                    break; 
                
                // An embedded dictionary is used directly without any file access.
                case DictionaryType _: {
                    if (xsdDictionary is DictionaryType typeDictionary) {
                        dictionaryType = typeDictionary;
                    }
                    break;   
                }
            }

            // Reached with null when a non-matching item or no item was given.
            if (dictionaryType == null) {
                return;
            }
                 
            profileType.Dictionary = GetDictionaryType(dictionaryType, ref warningMessageList);
        }

        /// <summary>
        /// Converts a dictionary by building its data types first and then linking each object to
        /// the data type named by its Type.
        /// </summary>
        private static IDictionaryType GetDictionaryType(DictionaryType xsdDictionaryType,
                                                         ref List<string> warningMessageList) {
            // Data types must exist before objects, because each object is resolved against this
            // list by name.
            var dataTypeList = GetDataTypeTypeList(xsdDictionaryType.DataTypes, ref warningMessageList);
            
            var dictionaryType = new Structure.ESI.DictionaryType();

            var objectList = new List<IObjectType>();
            // Objects is iterated without a null check, so every dictionary is expected to have an
            // Objects element.
            foreach (var xsdObjects in xsdDictionaryType.Objects) {
                var dataTypeType = dataTypeList.FirstOrDefault(x => x.Name == xsdObjects.Type);
                if (dataTypeType != null) {
                    var objectType = GetObjectType(dataTypeType, xsdObjects);
                    objectList.Add(objectType);
                } else {
                    // An object whose data type is unknown is left out of the result; the warning
                    // names the object by its first name entry.
                    warningMessageList.Add("Object(" + xsdObjects.Name[0].Value +
                                 ") cannot found data type : " + xsdObjects.Type);
                }
            }
            
            dictionaryType.ObjectList = objectList;
            
            return dictionaryType;
        }
        
        /// <summary>
        /// Converts all data types in two passes. The first pass converts each type and gathers the
        /// sub items declared in the XML; the second resolves each sub item's Type by name across
        /// the full list, so a sub item may refer to a type declared later in the file.
        /// </summary>
        private static IReadOnlyList<IDataTypeType> GetDataTypeTypeList(DataTypeType[] xsdDataTypeTypeList,
                                                                        ref List<string> warningMessageList) {
            var dataTypeTypeList = new List<Structure.ESI.DataTypeType>();
            
            // Holds, for each data type with declared sub items, its name and the raw XML sub
            // items awaiting the second pass.
            var subItemTypeCollection = new List<(string DataTypeName, List<Xml.ESI.SubItemType> SubItemList)>();

            // Types are added in XML order, which matters for array types whose element type is
            // looked up among the types already added.
            foreach (DataTypeType xsdDataTypeType in xsdDataTypeTypeList) {
                var result = GetDataTypeType(xsdDataTypeType, dataTypeTypeList, out var subItemInfo);

                // A data type that fails conversion is skipped with a warning, so objects and sub
                // items that name it are dropped later.
                if (result.Result == false) {
                    warningMessageList.Add(result.ErrorMessage);
                    continue;
                } 

                // Only types declared with SubItem children enter the second pass; array and enum
                // types do not.
                if (subItemInfo.SubItemList.Any()) {
                    subItemTypeCollection.Add(subItemInfo);
                }
                
                dataTypeTypeList.Add(result.ReturnValue);
            }

            // With duplicate type names, FirstOrDefault links sub items to the first type of that
            // name.
            foreach (var (dataTypeName, xsdDataTypeList) in subItemTypeCollection) {
                var dataType = dataTypeTypeList.FirstOrDefault(x => x.Name == dataTypeName);
                if (dataType != null) {
                    var subItemTypeList = new List<ISubItemType>();
                    foreach (var xsdSubItem in xsdDataTypeList) {
                        // A sub item whose type name is not found is dropped without a warning.
                        Structure.ESI.DataTypeType baseDataType = dataTypeTypeList.FirstOrDefault(x => x.Name == xsdSubItem.Type);
                        if (baseDataType != null) {
                            subItemTypeList.Add(GetSubItemType(xsdSubItem, baseDataType));
                        }
                    }
                    
                    // The resolved declared sub items are placed before any sub items the type
                    // already held.
                    subItemTypeList.AddRange(dataType.SubItemList);
                    dataType.SubItemList = subItemTypeList;
                }
            }
            
            return dataTypeTypeList;
        }
        
        /// <summary>
        /// Converts one declared sub item, linking it to its already resolved data type and copying
        /// subindex, names, comments, bit size, bit offset and flags.
        /// </summary>
        private static ISubItemType GetSubItemType(Xml.ESI.SubItemType xsdSubItemType,
                                                   IDataTypeType dataTypeType) {
            var subItemType = new Structure.ESI.SubItemType()
                              {
                                  Name = xsdSubItemType.Name,
                                  Type = dataTypeType
                              };

            if (string.IsNullOrWhiteSpace(xsdSubItemType.SubIdx) == false) {
                subItemType.SubIdx = (uint)EsiConvert.ParseHexDecValue(xsdSubItemType.SubIdx);
            }

            if (xsdSubItemType.DisplayName != null) {
                subItemType.DisplayNameList = GetNameTypeList(xsdSubItemType.DisplayName);
            }

            if (xsdSubItemType.Comment != null) {
                subItemType.CommentList = GetNameTypeList(xsdSubItemType.Comment);    
            }

            subItemType.BitSize = xsdSubItemType.BitSize;
            subItemType.BitOffs = xsdSubItemType.BitOffs;

            if (xsdSubItemType.Flags != null) {
                subItemType.Flags = GetFlagInfo(xsdSubItemType.Flags);
            }

            return subItemType;
        }

        /// <summary>
        /// Converts the access flags of a sub item; PDO mapping is read only when an Access element
        /// exists.
        /// </summary>
        private static IFlagInfo GetFlagInfo(SubItemTypeFlags xsdSubItemTypeFlags) {
            var flagInfo = new Structure.ESI.FlagInfo();
            
            if (xsdSubItemTypeFlags.Access != null) {
                FlagAccess flagAccess = new FlagAccess();
                
                if(string.IsNullOrWhiteSpace(xsdSubItemTypeFlags.Access.Value) == false) {
                    flagAccess.Value = EsiConvert.ToAccessType(xsdSubItemTypeFlags.Access.Value);    
                }

                if (xsdSubItemTypeFlags.Access.ReadRestrictionsSpecified) {
                    flagAccess.ReadRestriction = EsiConvert.ToReadRestriction(xsdSubItemTypeFlags.Access.ReadRestrictions);
                }
                
                if (xsdSubItemTypeFlags.Access.WriteRestrictionsSpecified) {
                    flagAccess.WriteRestriction = EsiConvert.ToWriteRestriction(xsdSubItemTypeFlags.Access.WriteRestrictions);
                }

                flagInfo.Access = flagAccess;

                if (xsdSubItemTypeFlags.PdoMappingSpecified) {
                    flagInfo.PdoMapping = EsiConvert.ToPdoMapping(xsdSubItemTypeFlags.PdoMapping);    
                }
            }

            return flagInfo;
        }
        
        /// <summary>
        /// Converts one XML data type. Array types with a lower bound above zero get generated sub
        /// items; enum types get converted enum lists; sub item types hand back their raw XML sub
        /// items through subItemInfo for resolution by GetDataTypeTypeList. A negative lower bound
        /// or a failing enum value makes the whole type fail.
        /// </summary>
        private static MyResult<Structure.ESI.DataTypeType> GetDataTypeType(DataTypeType xsdDataTypeType,
                                                                            List<Structure.ESI.DataTypeType> dataTypeTypeList,
                                                                            out (string DataTypeName, List<Xml.ESI.SubItemType> SubItemList) subItemInfo) {
            string             name                = string.Empty;
            List<Xml.ESI.SubItemType> xsdSubItemList = new List<Xml.ESI.SubItemType>();
            // The out parameter is assigned before any return path, so failures still give the
            // caller a tuple, holding an empty name and an empty list.
            subItemInfo = (name, xsdSubItemList);
            
            var dataTypeType = new Structure.ESI.DataTypeType();
            
            if (string.IsNullOrWhiteSpace(xsdDataTypeType.Index) == false) {
                dataTypeType.Index = (uint)EsiConvert.ParseHexDecValue(xsdDataTypeType.Index);    
            }

            dataTypeType.Name = xsdDataTypeType.Name;

            name = dataTypeType.Name;
            
            dataTypeType.BaseType = xsdDataTypeType.BaseType;

            if (xsdDataTypeType.Comment != null) {
                dataTypeType.CommentList = GetNameTypeList(xsdDataTypeType.Comment);
            }
            
            dataTypeType.BitSize = xsdDataTypeType.BitSize;

            if (xsdDataTypeType.Items != null) {
                // The first item decides which kind of type this is; the XML schema does not mix
                // array, enum and sub item children.
                switch (xsdDataTypeType.Items[0]) {
                    case ArrayInfoType _: {
                        if (xsdDataTypeType.Items[0] is ArrayInfoType typeArray) {
                            var arrayInfoList = new List<IArrayInfoType>();

                            // Int32.Parse accepts decimal text only and throws on anything else,
                            // including hex spellings.
                            var arrayInfo = new Structure.ESI.ArrayInfoType
                                            {
                                                LBound   = Int32.Parse(typeArray.LBound),
                                                Elements = Int32.Parse(typeArray.Elements)
                                            };
                            
                            // A negative lower bound always fails; the message wording only
                            // depends on whether the name starts with ARRAY or ends with AR or
                            // ARR.
                            if(arrayInfo.LBound < 0) {
                                if (xsdDataTypeType.Name.ToUpper().EndsWith("ARR") || xsdDataTypeType.Name.ToUpper().EndsWith("AR")) {
                                    return MyResult<Structure.ESI.DataTypeType>.Failure("DataType : " + xsdDataTypeType.Name + ", ArrayInfo.LBound should greater than zero.");
                                }
                                if (xsdDataTypeType.Name.ToUpper().StartsWith("ARRAY")) {
                                    return MyResult<Structure.ESI.DataTypeType>.Failure("DataType : " + xsdDataTypeType.Name + ", ArrayInfo.LBound equal to zero.");
                                }
                                
                                return MyResult<Structure.ESI.DataTypeType>.Failure("DataType : " + xsdDataTypeType.Name + ", ArrayInfo.LBound out of range.");
                            }

                            arrayInfoList.Add(arrayInfo);

                            dataTypeType.ArrayInfoList = arrayInfoList;

                            // A lower bound of zero keeps the array info but adds no generated sub
                            // items.
                            if (arrayInfo.LBound == 0) {
                                break;    
                            }

                            // Only types converted earlier in the file are found here, so an array
                            // of a later-declared type gets sub items without a Type.
                            var parentDataType = dataTypeTypeList.FirstOrDefault(x => x.Name == xsdDataTypeType.BaseType);
                            var subItemList = new List<Structure.ESI.SubItemType>();
                            
                            // Generates Elements sub items starting at LBound; for example LBound
                            // 1 and Elements 3 yield subindexes 1, 2 and 3 named SubIndex 001,
                            // SubIndex 002 and SubIndex 003.
                            for (int subIndex = arrayInfo.LBound; 
                                 subIndex < (arrayInfo.Elements + arrayInfo.LBound);
                                 subIndex++) {
                                
                                // The d3 format pads to three digits, so subindex 12 becomes
                                // SubIndex 012; values of 1000 and above get four digits.
                                var subItem = new Structure.ESI.SubItemType()
                                              {
                                                  Name = ("SubIndex " + subIndex.ToString("d3"))
                                              };

                                if (parentDataType != null) {
                                    subItem.Type = parentDataType;    
                                }
                                
                                subItem.SubIdx = (uint) subIndex;
                                
                                subItemList.Add(subItem);
                            }
                            
                            dataTypeType.SubItemList = subItemList;
                        }
                            
                        break;
                    }
                    
                    // Every enum value is converted, and the first value that fails to parse fails
                    // the whole data type.
                    case EnumInfoType _: {
                        if (xsdDataTypeType.Items[0] is EnumInfoType) {
                            var enumInfoList = new List<IEnumInfoType>();
                            foreach (var item in xsdDataTypeType.Items) {
                                if (item is EnumInfoType typeEnumInfoType) {
                                    var result = GetEnumInfoType(typeEnumInfoType);
                                    // The returned message names the data type and includes the
                                    // parse error of the enum value.
                                    if (result.Result == false) {
                                        return MyResult<Structure.ESI.DataTypeType>.Failure("DataType : " + xsdDataTypeType.Name + ", " + result.ErrorMessage);
                                    }
                                    
                                    enumInfoList.Add(result.ReturnValue);    
                                }    
                            }
                            
                            dataTypeType.EnumInfoList = enumInfoList;
                        }
                        break;
                    }

                    // Sub items are only collected here; their types are resolved once all data
                    // types exist.
                    case SubItemType _: {
                        if (xsdDataTypeType.Items[0] is SubItemType ) {
                            foreach (var item in xsdDataTypeType.Items) {
                                if (item is SubItemType typeSubItemType) {
                                    xsdSubItemList.Add(typeSubItemType);    
                                }    
                            }
                        }

                        break;
                    }
                }
            }

            // Reassigned at the end so the tuple carries the final name and the filled sub item
            // list.
            subItemInfo = (name, xsdSubItemList);
            
            return MyResult<Structure.ESI.DataTypeType>.OK(dataTypeType);
        }
        
        /// <summary>
        /// Converts one enum value, storing its number as decimal text together with its texts and
        /// optional comments.
        /// </summary>
        private static MyResult<IEnumInfoType> GetEnumInfoType(EnumInfoType xsdEnumInfoType) {
            var parseResult = EsiConvert.ParseHexDecValueToDecimal(xsdEnumInfoType.Enum);
            if (parseResult.Result == false) {
                return MyResult<IEnumInfoType>.Failure(parseResult.ErrorMessage);
            }

            // The parsed number is stored as decimal text, so a value that parses to 16 is kept as
            // the string 16 however it was written in the XML.
            string enumFinalValue = parseResult.ReturnValue.ToString();
            
            var enumInfoType = new Structure.ESI.EnumInfoType()
                               {
                                   TextList = GetNameTypeList(xsdEnumInfoType.Text),
                                   Enum = enumFinalValue
                               };

            if (xsdEnumInfoType.Comment != null) {
                enumInfoType.CommentList = GetNameTypeList(xsdEnumInfoType.Comment);
            }

            return MyResult<IEnumInfoType>.OK(enumInfoType);
        }
        
        /// <summary>
        /// Converts one dictionary object, linking it to the resolved data type and copying index,
        /// names, comments, bit size, flags and info.
        /// </summary>
        private static IObjectType GetObjectType(IDataTypeType dataTypeType, 
                                                 Xml.ESI.ObjectType xsdObjectType) {
            var objectType = new Structure.ESI.ObjectType();

            var objectTypeIndex = new Structure.ESI.ObjectTypeIndex();
            
            if (xsdObjectType.Index.DependOnSlotGroupSpecified) {
                objectTypeIndex.DependOnSlotGroup = xsdObjectType.Index.DependOnSlotGroup;
            }
            
            if (xsdObjectType.Index.DependOnSlotSpecified) {
                objectTypeIndex.DependOnSlot = xsdObjectType.Index.DependOnSlot;
            }
            
            if (xsdObjectType.Index.OverwrittenByModuleSpecified) {
                objectTypeIndex.OverwrittenByModule = xsdObjectType.Index.OverwrittenByModule;
            }

            // The index value stays a full ulong and is parsed without a blank check, so every
            // object is expected to have an index.
            objectTypeIndex.Value = EsiConvert.ParseHexDecValue(xsdObjectType.Index.Value);

            objectType.Index = objectTypeIndex;
            
            objectType.NameList = GetNameTypeList(xsdObjectType.Name);

            if (xsdObjectType.Comment != null) {
                objectType.CommentList = GetNameTypeList(xsdObjectType.Comment);
            }
            
            objectType.Type = dataTypeType;
            objectType.BitSize = xsdObjectType.BitSize;

            if (xsdObjectType.Flags != null) {
                objectType.Flags = GetObjectTypeFlagInfo(xsdObjectType.Flags);
            }

            if (xsdObjectType.Info != null) {
                objectType.Info = GetObjectInfoType(xsdObjectType.Info);
            }

            return objectType;
        }
        
        /// <summary>
        /// Converts object access flags exactly as GetFlagInfo does for sub items; PDO mapping is
        /// read only inside an Access element.
        /// </summary>
        private static IFlagInfo GetObjectTypeFlagInfo(ObjectTypeFlags xsdFlags) {
            var flagInfo = new Structure.ESI.FlagInfo();
            
            if (xsdFlags.Access != null) {
                FlagAccess flagAccess = new FlagAccess();
                
                if(string.IsNullOrWhiteSpace(xsdFlags.Access.Value) == false) {
                    flagAccess.Value = EsiConvert.ToAccessType(xsdFlags.Access.Value);    
                }

                if (xsdFlags.Access.ReadRestrictionsSpecified) {
                    flagAccess.ReadRestriction = EsiConvert.ToReadRestriction(xsdFlags.Access.ReadRestrictions);
                }
                
                if (xsdFlags.Access.WriteRestrictionsSpecified) {
                    flagAccess.WriteRestriction = EsiConvert.ToWriteRestriction(xsdFlags.Access.WriteRestrictions);
                }

                flagInfo.Access = flagAccess;

                if (xsdFlags.PdoMappingSpecified) {
                    flagInfo.PdoMapping = EsiConvert.ToPdoMapping(xsdFlags.PdoMapping);    
                }
            }
            
            return flagInfo;
        }
        
        /// <summary>
        /// Converts an object's Info element, copying display name and unit, then reading its
        /// default, minimum, maximum and sub item entries. Items and ItemsElementName are parallel
        /// arrays from XML serialization: the element name at each position tells what the item at
        /// the same position is.
        /// </summary>
        private static IObjectInfoType GetObjectInfoType(Xml.ESI.ObjectInfoType xsdInfo) {
            var objectInfoType = new Structure.ESI.ObjectInfoType();

            if (!string.IsNullOrEmpty(xsdInfo.DisplayName)) {
                objectInfoType.DisplayName = xsdInfo.DisplayName;
            }

            if (string.IsNullOrWhiteSpace(xsdInfo.Unit) == false) {
                objectInfoType.Unit = (uint) EsiConvert.ParseHexDecValue(xsdInfo.Unit);
            }

            if (xsdInfo.Items != null) {
                // The first element name fixes the kind of the info; later entries only fill
                // values on that one object.
                var itemsChoiceType = xsdInfo.ItemsElementName[0];

                Structure.ESI.ObjectInfoTypeType type     = null;
                List<IObjectInfoTypeSubItem>      subItem = null;

                // Data entries, value entries, strings and sub items give four kinds; any other
                // element name throws ArgumentException.
                switch (itemsChoiceType) {
                    case ItemsChoiceType1.DefaultString:
                        type = new Structure.ESI.ObjectInfoTypeType(ObjectInfoType.DefaultString);        
                        break;                    
                    case ItemsChoiceType1.DefaultData:
                    case ItemsChoiceType1.MaxData:
                    case ItemsChoiceType1.MinData:
                        type = new Structure.ESI.ObjectInfoTypeType(ObjectInfoType.SequenceData);        
                        break;
                    case ItemsChoiceType1.DefaultValue:
                    case ItemsChoiceType1.MaxValue:
                    case ItemsChoiceType1.MinValue:
                        type = new Structure.ESI.ObjectInfoTypeType(ObjectInfoType.SequenceValue);        
                        break;
                    case ItemsChoiceType1.SubItem:
                        subItem = new List<IObjectInfoTypeSubItem>();
                        type    = new Structure.ESI.ObjectInfoTypeType(ObjectInfoType.SubItem);        
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown ItemsElementName : {0}", itemsChoiceType));
                }
                
                // Each item is read by its own element name, so a minimum and maximum listed after
                // a default value all land on the same object.
                for (var index = 0; index < xsdInfo.Items.Length; index++) {
                    var item = xsdInfo.Items[index];
                    
                    // The element name is re-read per index, keeping item and name in step.
                    itemsChoiceType = xsdInfo.ItemsElementName[index];
                    
                    switch (itemsChoiceType) {
                        case ItemsChoiceType1.DefaultString:
                            if (item is string defaultString) {
                                type.DefaultString = defaultString;
                            }
                            break;                    
                    
                        case ItemsChoiceType1.DefaultData:
                            if (item is byte[] defaultData) {
                                type.DefaultData = defaultData;
                            }
                            break;
                    
                        case ItemsChoiceType1.MaxData:
                            if (item is byte[] maxData) {
                                type.MaxData = maxData;
                            }
                            break;
                        
                        case ItemsChoiceType1.MinData:
                            if (item is byte[] minData) {
                                type.MinData = minData;
                            }
                            break;               
                        
                        case ItemsChoiceType1.DefaultValue:
                            if (item is string defaultValue) {
                                type.DefaultValue = defaultValue;
                            }
                            break;                    
                    
                        case ItemsChoiceType1.MaxValue:
                            if (item is string maxValue) {
                                type.MaxValue = maxValue;
                            }
                            break;

                        case ItemsChoiceType1.MinValue:
                            if (item is string minValue) {
                                type.MinValue = minValue;
                            }
                            break;               
                        
                        // Sub items are collected only when the first entry was a sub item, since
                        // only then is the list created; each sub item's own Info is converted
                        // recursively with this method.
                        case ItemsChoiceType1.SubItem:
                            if (item is ObjectInfoTypeSubItem objectInfoTypeSubItem) {
                                if (subItem != null) {
                                    var sub = new Structure.ESI.ObjectInfoTypeSubItem
                                              {
                                                  Name = objectInfoTypeSubItem.Name,
                                                  Info = GetObjectInfoType(objectInfoTypeSubItem.Info)
                                              };

                                    subItem.Add(sub);
                                }
                            }

                            break;
                        
                        default:
                            throw new ArgumentException(string.Format("Unknown ItemsChoiceType1 : {0}", itemsChoiceType));
                    }
                }

                // Sub items are attached only for the sub item kind.
                if (subItem != null) {
                    type.SubItemList = subItem;
                }
                
                objectInfoType.InfoType = type;
            }
            
            return objectInfoType;
        }
        
        #region === <<< Diagnostics >>> ===

        /// <summary>
        /// Fills profileType.DiagnosticsType from the first Items1 entry, which is either a
        /// diagnostics file name relative to the ESI file or an inline diagnostics element. A file
        /// that cannot be loaded becomes a warning and the profile keeps no diagnostics.
        /// </summary>
        private static void SetDiagnostics(string filePath,
                                           object[] xsdDiagnostics, 
                                           ref Structure.ESI.ProfileType profileType,
                                           ref List<string> warningMessageList) {
            if (xsdDiagnostics == null) {
                return;
            }
            
            // Only the first entry is used; further diagnostics entries in Items1 are not
            // converted.
            var obj             = xsdDiagnostics[0];
            // Starts as an empty diagnostics object, so an entry of any other type still produces
            // an empty converted structure instead of null.
            var diagnosticsType = new DiagnosticsType();
            switch (obj) {
                case string _:
                    if (obj is string) {
                        // Unlike SetDictionary there is no separate existence check; a missing
                        // file is reported through the loader's failure message.
                        MyResult<EtherCATDiag> etherCatDiagResult = EsiHandler.GetEtherCATDiag(Path.Combine(Path.GetDirectoryName(filePath), (string)obj));
                        if (etherCatDiagResult.Result == false) {
                            warningMessageList.Add(etherCatDiagResult.ErrorMessage);
                            return;
                        }

                        diagnosticsType = etherCatDiagResult.ReturnValue.DiagMessages;
                    }
                    
                    break; 
                
                case DiagnosticsType _: {
                    if (obj is DiagnosticsType typeDiagnosticsType) {
                        diagnosticsType = typeDiagnosticsType;
                    }
                    break;   
                }
            }

            // Replaces any diagnostics already on the profile.
            profileType.DiagnosticsType = GetDiagnosticsType(diagnosticsType, ref warningMessageList);
        }
        
        /// <summary>
        /// Converts diagnostics: the reset, reaction and type enum lists, then the messages.
        /// Returns null only when given null.
        /// </summary>
        private static IDiagnosticsType GetDiagnosticsType(DiagnosticsType xsdDiagnosticsType,
                                                           ref List<string> warningMessageList) {

            if (xsdDiagnosticsType == null) {
                return null;
            }
            
            var diagnosticsType = new Structure.ESI.DiagnosticsType();

            // Each enum list stops at its first entry that fails to parse, keeping the entries
            // converted before it and adding one warning.
            if (xsdDiagnosticsType.DiagReset != null) {
                var list = new List<IEnumInfoType>();
                foreach (var diag in xsdDiagnosticsType.DiagReset) {
                    var result = GetEnumInfoType(diag);
                    // The warning names the entry by its first text element and adds the parse
                    // error.
                    if (result.Result == false) {
                        warningMessageList.Add(string.Format("DiagReset : {0}, {1}", diag.Text[0], result.ErrorMessage));
                        break;
                    }
                    
                    list.Add(result.ReturnValue);
                }

                diagnosticsType.DiagResetList = list;
            }
            
            if (xsdDiagnosticsType.DiagReaction != null) {
                var list = new List<IEnumInfoType>();
                foreach (var diag in xsdDiagnosticsType.DiagReaction) {
                    var result = GetEnumInfoType(diag);
                    if (result.Result == false) {
                        warningMessageList.Add(string.Format("DiagReaction : {0}, {1}", diag.Text[0], result.ErrorMessage));
                        break;
                    }
                    
                    list.Add(result.ReturnValue);
                }

                diagnosticsType.DiagReactionList = list;
            }
            
            if (xsdDiagnosticsType.DiagType != null) {
                var list = new List<IEnumInfoType>();
                foreach (var diag in xsdDiagnosticsType.DiagType) {
                    var result = GetEnumInfoType(diag);
                    if (result.Result == false) {
                        warningMessageList.Add(string.Format("DiagType : {0}, {1}", diag.Text[0], result.ErrorMessage));
                        break;
                    }
                    
                    list.Add(result.ReturnValue);
                }

                diagnosticsType.DiagTypeList = list;
            }

            // Every message is converted; messages have no failure path here.
            if (xsdDiagnosticsType.DiagMessage != null) {
                var list = new List<IDiagMessageType>();
                foreach (DiagnosticsTypeDiagMessage xsdDiag in xsdDiagnosticsType.DiagMessage) {
                    list.Add(GetDiagMessageType(xsdDiag));
                }

                diagnosticsType.DiagMessageType = list;
            }

            return diagnosticsType;
        }

        /// <summary>
        /// Converts one diagnostic message: its text id, message texts, optional descriptions,
        /// flags, causes with remedies and info texts.
        /// </summary>
        private static IDiagMessageType GetDiagMessageType(DiagnosticsTypeDiagMessage xsdDiagnosticsTypeDiagMessage) {
            var diagMessageType = new Structure.ESI.DiagMessageType();

            diagMessageType.TextId = xsdDiagnosticsTypeDiagMessage.TextId;

            diagMessageType.MessageTextList = GetNameTypeList(xsdDiagnosticsTypeDiagMessage.MessageText);

            if (xsdDiagnosticsTypeDiagMessage.Description != null) {
                diagMessageType.DescriptionList = GetNameTypeList(xsdDiagnosticsTypeDiagMessage.Description);   
            }

            if (xsdDiagnosticsTypeDiagMessage.Flags != null) {
                var flags = new Structure.ESI.DiagMessageFlagsType();
                
                // The class is mapped only when present; a value other than message, warning or
                // event throws ArgumentException.
                if(xsdDiagnosticsTypeDiagMessage.Flags.DiagClassSpecified) {
                    switch (xsdDiagnosticsTypeDiagMessage.Flags.DiagClass) {
                        case DiagnosticsTypeDiagMessageFlagsDiagClass.MESSAGE:
                            flags.DiagClass = DiagClassType.MESSAGE;
                            break;
                        
                        case DiagnosticsTypeDiagMessageFlagsDiagClass.WARNING:
                            flags.DiagClass = DiagClassType.WARNING;
                            break;
                        
                        case DiagnosticsTypeDiagMessageFlagsDiagClass.EVENT:
                            flags.DiagClass = DiagClassType.EVENT;
                            break;

                        default:
                            throw new ArgumentException(string.Format("Unknown DiagClass : DiagClass {0}",
                                                                       xsdDiagnosticsTypeDiagMessage.Flags.DiagClass));
                    }    
                }
                
                if (xsdDiagnosticsTypeDiagMessage.Flags.DiagResetSpecified) {
                    flags.DiagReset = xsdDiagnosticsTypeDiagMessage.Flags.DiagReset;
                }
                
                if (xsdDiagnosticsTypeDiagMessage.Flags.DiagReactionSpecified) {
                    flags.DiagReaction = xsdDiagnosticsTypeDiagMessage.Flags.DiagReaction;
                }

                if (xsdDiagnosticsTypeDiagMessage.Flags.DiagTypeSpecified) {
                    flags.DiagType = xsdDiagnosticsTypeDiagMessage.Flags.DiagType;
                }

                diagMessageType.Flags = flags;
            }

            // Cause and remedy pairs keep their index and XML order.
            if (xsdDiagnosticsTypeDiagMessage.CauseRemedy != null) {
                var list = new List<IDiagMessageCauseRemedyType>();
                foreach (DiagnosticsTypeDiagMessageCauseRemedy xsdDiagnosticsTypeDiagMessageCauseRemedy in
                         xsdDiagnosticsTypeDiagMessage.CauseRemedy) {
                    var item = new Structure.ESI.DiagMessageCauseRemedyType();
                    item.Idx = xsdDiagnosticsTypeDiagMessageCauseRemedy.Idx;

                    if (xsdDiagnosticsTypeDiagMessageCauseRemedy.Cause != null) {
                        item.CauseList = GetNameTypeList(xsdDiagnosticsTypeDiagMessageCauseRemedy.Cause);
                    }

                    if (xsdDiagnosticsTypeDiagMessageCauseRemedy.Remedy != null) {
                        item.RemedyList = GetNameTypeList(xsdDiagnosticsTypeDiagMessageCauseRemedy.Remedy);
                    }

                    list.Add(item);
                }

                diagMessageType.CauseRemedyList = list;
            }

            if (xsdDiagnosticsTypeDiagMessage.Info != null) {
                diagMessageType.InfoList = GetNameTypeList(xsdDiagnosticsTypeDiagMessage.Info);    
            }

            if (xsdDiagnosticsTypeDiagMessage.Hint != null) {
                GetNameTypeList(xsdDiagnosticsTypeDiagMessage.Hint);
            }
            
            if (xsdDiagnosticsTypeDiagMessage.URL != null) {
                GetNameTypeList(xsdDiagnosticsTypeDiagMessage.URL);
            }

            return diagMessageType;
        }
        
        #endregion === <<< Diagnostics >>> ===

        /// <summary>
        /// Converts XML name elements into name and language-id pairs using
        /// EsiConvert.GetNameByNameType, keeping XML order; the input array is iterated directly,
        /// so callers pass a non-null array or guard first.
        /// </summary>
        private static List<INameType> GetNameTypeList(NameType[] xsdNameTypeAry) {
            var nameTypeList = new List<INameType>();

            foreach (var xsdNameType in xsdNameTypeAry) {
                var namePair = EsiConvert.GetNameByNameType(xsdNameType);
                string value = namePair.nameValue;
                int      lcId  = namePair.langId;
                
                var nameType = new Structure.ESI.NameType()
                               {
                                   Value = value, 
                                   LcId  = lcId
                               };
                
                nameTypeList.Add(nameType);
            }

            return nameTypeList;
        }

        #endregion

        /// <summary>
        /// The file most recently loaded by GetEsiDevice or GetModules; private conversion helpers
        /// read groups, module references and embedded modules from it, so it must be set before
        /// they run.
        /// </summary>
        private static EtherCATInfo _etherCATInfo = null;

        /// <summary>
        /// Converted module lists keyed by ESI file path; entries are only added, so a changed file
        /// at the same path keeps returning the first converted list.
        /// </summary>
        private static Dictionary<string, IReadOnlyList<IModule>> _cacheModulesInfoMap = new Dictionary<string, IReadOnlyList<IModule>>();
    }
}
