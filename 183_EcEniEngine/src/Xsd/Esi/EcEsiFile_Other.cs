/*
 * Converts ESI profile, slot, module PDO group, slot group data, CoE init command and module ident
 * data in both directions between the XSD-generated serialization classes and the engine's
 * EcEsiInfo model. On read, a profile either hands its embedded ProfileXml to
 * EcEsiInfoProfile.DeserializeXml or is rebuilt from channel items, an object dictionary (data
 * types, then objects) and diagnostic messages. On write, UpdateCacheData runs first, and a
 * non-null Xml is embedded as a string; otherwise the same structure is rebuilt. XmlNodeToDoc and
 * XmlNodeFromDoc move the untyped ProfileXml content between a string or XmlNode array and an
 * XmlDocument. The other helpers come in overload pairs, one per direction, and build new lists or
 * arrays in source order.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Linq;
using EcEniEngine.Xsd.Generated;
using EcEniEngine.Xml.Esi;
using System.Xml;
using System.IO;
using DraneZa;

namespace EcEniEngine.Xsd.Esi
{
    /// <summary>
    /// Handles Read, Writing of EtherCAT Slave Information
    /// </summary>
    public partial class EcEsiFile
    {
        /// <summary>
        /// Turns the untyped ProfileXml content into a standalone document. A string is parsed as
        /// XML text, and an XmlNode array with exactly one node is deep-copied into a new document.
        /// Anything else, including an empty array or one with several nodes, returns null.
        /// </summary>
        static System.Xml.XmlDocument XmlNodeToDoc(object node)
        {
            // just a xml string?
            string str = node as string;
            System.Xml.XmlNode[] elements;
            XmlDocument doc;
            
            if (str != null)
            {
                doc = new XmlDocument();
                // LoadXml throws XmlException when the string is not well-formed XML, so a
                // malformed embedded profile fails here.
                doc.LoadXml(str);
                return doc;
            }
            else
            {
                elements = node as System.Xml.XmlNode[];
                // An XmlDocument holds only one root element, so only a single-node array can
                // become a document.
                if (elements != null  && (elements.Length == 1))
                {
                    doc = new XmlDocument();
                    // ImportNode with deep set to true copies the node and all its descendants
                    // into doc. A node owned by another document cannot be appended directly;
                    // AppendChild would throw.
                    System.Xml.XmlNode newNode = doc.ImportNode(elements[0], true);
                    doc.AppendChild(newNode);
                    return doc;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Reverse of XmlNodeToDoc. Serializes doc to text, then returns that text when binary is
        /// true. When binary is false it reparses the text and returns the root element in a
        /// one-element array, which is the array shape XmlNodeToDoc accepts back.
        /// </summary>
        private static object XmlNodeFromDoc(System.Xml.XmlDocument doc, bool binary)
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                // Writes the whole document, including its root element, into the in-memory
                // writer.
                doc.Save(stringWriter);
                if (binary)
                {
                    // just return a simple string
                    return stringWriter.ToString();
                }
                else
                {
                    // return an array of xml nodes
                    XmlDocument newDoc = new XmlDocument();
                    // Reparsing produces a document separate from doc, so the returned element is
                    // not tied to the caller's document.
                    newDoc.LoadXml(stringWriter.ToString());

                    return new System.Xml.XmlElement[] { newDoc.DocumentElement };
                }
            }
        }

        /// <summary>
        /// Returns null for a null profile and otherwise passes straight through to
        /// ConvertProfileNoCache; nothing is cached on this path.
        /// </summary>
        EcEsiInfoProfile ConvertProfile(ProfileType profile)
        {
            if (profile == null) return null;

            return ConvertProfileNoCache(profile);
        }

        /// <summary>
        /// Builds an EcEsiInfoProfile from the generated type. Embedded ProfileXml takes priority:
        /// when it is present, none of the structured members (Items, Item, Items1) are read.
        /// </summary>
        private EcEsiInfoProfile ConvertProfileNoCache(ProfileType profile)
        {
            if (profile == null) return null;

            EcEsiInfoProfile profileInfo;

            // check if we have some binary profile data
            if (profile.ProfileXml != null)
            {
                // instead of using a complex converter just leverage all the class hierarchy to parse the (here simple) data
                EcEsiSerializationInfo info = new EcEsiSerializationInfo
                {
                    FileType = EcEsiSerializationInfo.EFileType.EEsi,
                    LanguageTag = ""
                };

                // load the xml data into a navigator
                XmlDocument xmlBinaryData = XmlNodeToDoc(profile.ProfileXml);
                // The navigator starts at the document node, so the relative path below looks for
                // a root element named Profile.
                XPathNavigator nav = xmlBinaryData.CreateNavigator();
                if (nav == null)
                    return null;
                // If the root element is not named Profile, navProfile is null and that null is
                // handed to DeserializeXml.
                XPathNavigator navProfile = nav.SelectSingleNode("Profile");
                // The embedded profile is parsed by the same deserializer as the rest of the class
                // hierarchy, using the settings object built above.
                return EcEsiInfoProfile.DeserializeXml(info, navProfile);
            }
            else
            {
                // provide a normal profile
                profileInfo = new EcEsiInfoProfile()
                {
                    ProfileNo = profile.ProfileNoSpecified ? ConvertEcEsiInfoProfileNo(profile.ProfileNo) : default(EcEsiInfoProfileNo),
                    AddInfo = profile.AddInfoSpecified ? profile.AddInfo : null
                };

                // Add Additional channel info
                if (profile.Items != null)
                    foreach (object objItem in profile.Items)
                    {
                        // An int item means only a channel count is given. ChannelCount is read
                        // from Items[0] and the scan stops, so nothing after that int is read.
                        if (objItem is int)
                        {
                            // Only channel count available
                            profileInfo.ChannelCount = Convert.ToUInt32(profile.Items[0]);
                            break;
                        }

                        // Channel infos are appended in document order. A channel whose
                        // AddInfoSpecified flag is false gets a null AddInfo.
                        if (objItem is ProfileTypeChannelInfo)
                        {
                            ProfileTypeChannelInfo channelInfo = (ProfileTypeChannelInfo)objItem;
                            EcEsiInfoProfileChannelInfo channelInfoNew = new EcEsiInfoProfileChannelInfo()
                            {
                                ProfileNo = ConvertEcEsiInfoProfileNo(channelInfo.ProfileNo),
                                AddInfo = channelInfo.AddInfoSpecified ? channelInfo.AddInfo : null,
                                DisplayName = ConvertNameType(channelInfo.DisplayName)
                            };
                            profileInfo.ChannelInfo.Add(channelInfoNew);
                        }
                    }

                // Add obect dictionary        
                DictionaryType dictionaryType = profile.Item;
                // profile.Item holds the optional object dictionary. When it is present, all data
                // types are converted before any object.
                if (dictionaryType != null)
                {
                    profileInfo.ObjectDictionary = new EcEsiInfoOd();

                    // The kind of data type is chosen from Items: null means a simple type.
                    // Otherwise the type of the first item selects array, enum or complex (sub
                    // items). A data type whose first item is none of these is not added.
                    foreach (DataTypeType dataType in dictionaryType.DataTypes)
                    {
                        // Simple Data Type
                        if (dataType.Items == null)
                        {
                            // Simple types carry only a name, a bit size and their properties.
                            EcEsiInfoOdDataTypeSimple odDataType = new EcEsiInfoOdDataTypeSimple(profileInfo.ObjectDictionary) { Name = dataType.Name, BitSize = Convert.ToUInt32(dataType.BitSize) };
                            odDataType.Properties.AddRange(ConvertProperties(dataType.Properties));
                            profileInfo.ObjectDictionary.DataTypes.Add(odDataType);
                        }
                        else
                        {
                            // Array info data
                            if (dataType.Items[0] is ArrayInfoType)
                            {
                                // Array dimensions fill Dim in order of their ArrayInfo items. For
                                // example, two ArrayInfo entries fill Dim[0] and Dim[1]. Items of
                                // other types are skipped and do not advance indx.
                                EcEsiInfoOdDataTypeArray odDataType = new EcEsiInfoOdDataTypeArray(profileInfo.ObjectDictionary) { Name = dataType.Name, BitSize = (uint)dataType.BitSize, BaseTypeName = dataType.BaseType };

                                int indx = 0;
                                foreach (object item in dataType.Items)
                                {
                                    ArrayInfoType arrayInfoType = item as ArrayInfoType;
                                    if (arrayInfoType != null)
                                    {
                                        odDataType.Dim[indx] = new EcEsiInfoOdDataTypeArrayInfo() { Elements = Convert.ToUInt32(arrayInfoType.Elements), LBound = Convert.ToUInt32(arrayInfoType.LBound) };

                                        indx++;
                                    }
                                }
                                                                                                
                                odDataType.Properties.AddRange(ConvertProperties(dataType.Properties));
                                profileInfo.ObjectDictionary.DataTypes.Add(odDataType);
                            }
                            else
                            // Enum info data
                            if (dataType.Items[0] is EnumInfoType)
                            {
                                // Enum constants are appended in document order, each with its
                                // integer value and localized text.
                                EcEsiInfoOdDataTypeEnum odDataType = new EcEsiInfoOdDataTypeEnum(profileInfo.ObjectDictionary) { Name = dataType.Name, BitSize = (uint)dataType.BitSize, BaseTypeName = dataType.BaseType };

                                foreach (object item in dataType.Items)
                                {
                                    EnumInfoType enumInfoType = item as EnumInfoType;
                                    if (enumInfoType != null)
                                    {
                                        odDataType.Constants.Add(new EcEsiInfoOdDataTypeEnumConstant() { Enum = Convert.ToInt32(enumInfoType.Enum), Text = ConvertNameType(enumInfoType.Text) });
                                    }
                                }
                                odDataType.Properties.AddRange(ConvertProperties(dataType.Properties));
                                profileInfo.ObjectDictionary.DataTypes.Add(odDataType);
                            }
                            else
                            if (dataType.Items[0] is SubItemType)
                            {
                                // Data comprises subitems
                                EcEsiInfoOdDataTypeComplex odDataType = new EcEsiInfoOdDataTypeComplex(profileInfo.ObjectDictionary) { Name = dataType.Name, BitSize = (uint)dataType.BitSize };

                                // Fallback dictionary key for sub items without SubIdx. It
                                // advances for every sub item, not only unnumbered ones. With hex
                                // SubIdx 1, none and 3, the keys are 1, 0x10001 and 3.
                                uint subItemNo = 0x10000;
                                foreach (object item in dataType.Items)
                                {
                                    SubItemType subItemType = item as SubItemType;
                                    if (subItemType != null)
                                    {
                                        EcEsiInfoOdDataTypeSubItem subItem = new EcEsiInfoOdDataTypeSubItem(odDataType) { Flags = ConvertFlagsSub(subItemType.Flags), BitOffs = (uint)subItemType.BitOffs, BitSize = (uint)subItemType.BitSize, Name = subItemType.Name, TypeName = subItemType.Type, Parent = odDataType };
                                        // A missing or empty SubIdx leaves SubIndex null, which is
                                        // why the key falls back to subItemNo.
                                        subItem.SubIndex = string.IsNullOrEmpty(subItemType.SubIdx) ? null : EcXmlUtility.ParseHexUInt32(subItemType.SubIdx);
                                        odDataType.SubItems.Add(subItem.SubIndex.HasValue ? subItem.SubIndex.Value : subItemNo, subItem);

                                        subItemNo++;
                                    }
                                }
                                // Properties are attached after the sub items, the same as for the
                                // array and enum kinds.
                                odDataType.Properties.AddRange(ConvertProperties(dataType.Properties));
                                profileInfo.ObjectDictionary.DataTypes.Add(odDataType);
                            }
                        }
                    }

                    // Add an entry for every object
                    foreach (ObjectType objectType in dictionaryType.Objects)
                    {
                        // Every object gets a name, a type name and a bit size. Flags, index data
                        // and info are set only when the source has them.
                        EcEsiInfoOdObject odObject = new EcEsiInfoOdObject(profileInfo.ObjectDictionary) { Name = ConvertNameType(objectType.Name), TypeName = objectType.Type, BitSize = Convert.ToUInt32(objectType.BitSize) };
                        
                        // Flags
                        if (objectType.Flags != null)
                        {
                            odObject.Flags = ConvertFlags(objectType.Flags);
                        }
                        // Index
                        if (objectType.Index != null)
                        {
                            // The index is parsed from hex text. The slot dependency attributes
                            // from the same Index element are copied alongside it.
                            odObject.Index = EcXmlUtility.ParseHexUInt32(objectType.Index.Value);
                            odObject.DependOnSlot =  objectType.Index.DependOnSlot;
                            odObject.DependOnSlotGroup = objectType.Index.DependOnSlotGroup;
                            odObject.OverwrittenByModule = objectType.Index.OverwrittenByModule;
                        }
                        // Additional info 
                        if (objectType.Info != null)
                            odObject.Info = ConvertInfo(objectType.Info);

                        // Objects are keyed by their parsed index.
                        profileInfo.ObjectDictionary.Objects.Add(odObject.Index, odObject);
                    }
                }

                // Add diagmessages    
                object[] items1 = profile.Items1;
                // Diagnostics are read only when Items1 holds exactly one element and that element
                // is a DiagnosticsType.
                if (items1 != null && items1.Length == 1)
                {
                    DiagnosticsType diagnositcsType = items1[0] as DiagnosticsType;
                    if (diagnositcsType != null)
                    {
                        foreach (DiagnosticsTypeDiagMessage diagMessage in diagnositcsType.DiagMessage)
                        {
                            string textId = diagMessage.TextId;
                            EcEsiText message = ConvertNameType(diagMessage.MessageText);

                            // Messages lacking a TextId or text are dropped. The rest are keyed by
                            // the TextId parsed as hex.
                            if (textId != null && message != null)
                                profileInfo.DiagMessages.Add(EcXmlUtility.ParseHexUInt32(textId), message);
                        }
                    }
                }
                return profileInfo;
            }
        }

        /// <summary>
        /// Returns null for a null model profile. Otherwise it creates an empty ProfileType and
        /// fills it through the overload below.
        /// </summary>
        private ProfileType ConvertProfile(EcEsiInfoProfile profile)
        {
            if (profile == null) return null;

            ProfileType newProfile = new ProfileType();
            ConvertProfile(profile, newProfile);
            return newProfile;
        }

        private void ConvertProfile(EcEsiInfoProfile profile, ProfileType newProfile)
        {
            // Runs before profile.Xml is read, because that value decides which branch is taken.
            profile.UpdateCacheData();
            if (profile.Xml != null)
            {
                XmlDocument doc = new XmlDocument();
                // The stored XML is parsed and then written back as a string (binary = true). This
                // is the string form that XmlNodeToDoc accepts when the profile is read again.
                // Malformed Xml throws here.
                doc.LoadXml(profile.Xml);
                newProfile.ProfileXml = XmlNodeFromDoc(doc, true);
            }
            else
            {
                newProfile.ProfileNo = GetProfileIdName(profile.ProfileNo);
                // A ProfileNo that converts to 0 is marked unspecified, so it is left out of the
                // output.
                newProfile.ProfileNoSpecified = Convert.ToInt32(profile.ProfileNo) != 0;
                newProfile.AddInfo = profile.AddInfo.GetValueOrDefault();
                // A null AddInfo is written as 0 with AddInfoSpecified false, the reverse of the
                // read side.
                newProfile.AddInfoSpecified = profile.AddInfo.HasValue;

                // Add additional information
                // Just a channel count?
                if (profile.ChannelCount.HasValue)
                {
                    // ChannelCount takes precedence: when it has a value, ChannelInfo is not
                    // written even if it has entries.
                    newProfile.Items = new object[1];
                    newProfile.Items[0] = (int)profile.ChannelCount.Value;
                }
                else
                // A complex profile?
                if (profile.ChannelInfo != null && profile.ChannelInfo.Count > 0)
                {
                    // Provide a list of all channels
                    List<object> channelInfoList = new List<object>();
                    // Each model channel becomes a generated ProfileTypeChannelInfo with its
                    // profile number, optional AddInfo and display name.
                    foreach (EcEsiInfoProfileChannelInfo channelInfo in profile.ChannelInfo)
                    {
                        ProfileTypeChannelInfo channelInfoNew = new ProfileTypeChannelInfo()
                        {
                            ProfileNo = GetProfileIdName(channelInfo.ProfileNo),
                            AddInfo = channelInfo.AddInfo.GetValueOrDefault(),
                            AddInfoSpecified = channelInfo.AddInfo.HasValue,
                            DisplayName = ConvertNameType(channelInfo.DisplayName)
                        };
                        channelInfoList.Add(channelInfoNew);
                    }
                    // Channel infos keep their list order. A null AddInfo is written as 0 with the
                    // Specified flag false.
                    newProfile.Items = channelInfoList.ToArray();
                }
                // Add Object dictionary
                if (profile.ObjectDictionary != null)
                {
                    // Data types are converted before objects, the same order as on read, and each
                    // list is stored as an array.
                    DictionaryType dictionaryType = new DictionaryType();

                    // Convert data type descriptions

                    List<DataTypeType> dataTypeList = new List<DataTypeType>();

                    foreach (EcEsiInfoOdDataType odDataType in profile.ObjectDictionary.DataTypes.Entries)
                    {
                        // Each data type, whatever its kind, goes through ConvertDataType.
                        DataTypeType dataType = ConvertDataType(odDataType);
                        dataTypeList.Add(dataType);
                    }

                    dictionaryType.DataTypes = dataTypeList.ToArray();

                    // Convert object type descriptions

                    List<ObjectType> objectTypeList = new List<ObjectType>();

                    // Convert class info
                    foreach (KeyValuePair<uint, EcEsiInfoOdObject> odObject in profile.ObjectDictionary.Objects)
                    {
                        // Unlike the read side, where Index is optional, every object is written
                        // with an Index element holding the index from ToHexDec and its slot
                        // dependency attributes.
                        ObjectType objectType = new ObjectType()
                        {
                            BitSize = Convert.ToInt32(odObject.Value.BitSize),
                            Name = ConvertNameType(odObject.Value.Name),
                            Type = odObject.Value.TypeName,
                            Index = new ObjectTypeIndex() { Value = EcXmlUtility.ToHexDec(odObject.Value.Index), DependOnSlot = odObject.Value.DependOnSlot, DependOnSlotGroup = odObject.Value.DependOnSlotGroup, OverwrittenByModule = odObject.Value.OverwrittenByModule }
                        };

                        // Flags and Info are written only when set, mirroring the null checks on
                        // read.
                        if (odObject.Value.Flags != null)
                        {
                            objectType.Flags = ConvertFlags(odObject.Value.Flags);
                        }
                        if (odObject.Value.Info != null)
                            objectType.Info = ConvertInfo(odObject.Value.Info);

                        objectTypeList.Add(objectType);
                    }

                    dictionaryType.Objects = objectTypeList.ToArray();

                    newProfile.Item = dictionaryType;
                }

                // Add diag messages
                if (profile.DiagMessages != null && profile.DiagMessages.Count > 0)
                {
                    // All messages go into one DiagnosticsType, which becomes the only element of
                    // Items1. That is the single-element shape the read side requires.
                    List<DiagnosticsTypeDiagMessage> diagMessages = new List<DiagnosticsTypeDiagMessage>();

                    foreach (KeyValuePair<uint, EcEsiText> kvp in profile.DiagMessages)
                    {
                        // TextId is formatted with ToHexDec; on read it is parsed with
                        // ParseHexUInt32.
                        DiagnosticsTypeDiagMessage diagMessage = new DiagnosticsTypeDiagMessage() { TextId = EcXmlUtility.ToHexDec(kvp.Key), MessageText = ConvertNameType(kvp.Value) };
                        diagMessages.Add(diagMessage);
                    }

                    List<object> items = new List<object>();
                    items.Add(new DiagnosticsType() { DiagMessage = diagMessages.ToArray() });

                    newProfile.Items1 = items.ToArray();
                }
            }
        }
        /// <summary>
        /// Convert slave mailbox info type
        /// </summary>
        private ModuleTypeMailbox ConvertModuleMailbox(List<EcEsiInfoCoeInitCommand> initCmds)
        {
            // The CoE section is always created, so an empty command list gives a mailbox with an
            // empty InitCmd array.
            ModuleTypeMailbox mailbox = new ModuleTypeMailbox() { CoE = new ModuleTypeMailboxCoE() };
            List<ModuleTypeMailboxCoEInitCmd> initCmdList = new List<ModuleTypeMailboxCoEInitCmd>();

            foreach (EcEsiInfoCoeInitCommand initCmd in initCmds)
            {
                // Index is formatted with ToHexDec together with its slot dependency flags.
                // SubIndex uses plain ToString, and Data is wrapped in its generated element type.
                ModuleTypeMailboxCoEInitCmd initCmdNew = new ModuleTypeMailboxCoEInitCmd()
                {
                    Transition = ConvertTransitionCoeModule(initCmd.Transition),
                    Index = new ModuleTypeMailboxCoEInitCmdIndex() { DependOnSlot = initCmd.DependOnSlot, DependOnSlotGroup = initCmd.DependOnSlotGroup, Value = EcXmlUtility.ToHexDec(initCmd.Index) },
                    SubIndex = initCmd.SubIndex.ToString(),
                    Data = new ModuleTypeMailboxCoEInitCmdData {Value = initCmd.Data},
                    Comment = initCmd.Comment,
                    Fixed = initCmd.Fixed,
                    CompleteAccess = initCmd.CompleteAccess
                };

                // Commands keep the order of the input list.
                initCmdList.Add(initCmdNew);
            }

            mailbox.CoE.InitCmd = initCmdList.ToArray();

            return mailbox;
        }
        /// <summary>
        /// Convert slave mailbox info type
        /// </summary>
        private List<EcEsiInfoCoeInitCommand> ConvertModuleMailbox(ModuleTypeMailbox mailbox)
        {
            // A null mailbox gives an empty list. For a non-null mailbox, CoE and its InitCmd
            // array are read without checks.
            List <EcEsiInfoCoeInitCommand> initCmds = new List<EcEsiInfoCoeInitCommand>();

            if (mailbox != null)
            {
                foreach (ModuleTypeMailboxCoEInitCmd initCmd in mailbox.CoE.InitCmd)
                {
                    // Index and SubIndex are both parsed with ParseHexUInt32, and the Data value
                    // is taken from its wrapper element.
                    EcEsiInfoCoeInitCommand initCmdNew = new EcEsiInfoCoeInitCommand()
                    {
                        Transition = ConvertTransitionCoeModule(initCmd.Transition),
                        Index = EcXmlUtility.ParseHexUInt32(initCmd.Index.Value),
                        DependOnSlot = initCmd.Index.DependOnSlot,
                        DependOnSlotGroup = initCmd.Index.DependOnSlotGroup,
                        SubIndex = EcXmlUtility.ParseHexUInt32(initCmd.SubIndex),
                        Data = initCmd.Data.Value,
                        Comment = initCmd.Comment,
                        Fixed = initCmd.Fixed,
                        CompleteAccess = initCmd.CompleteAccess
                    };

                    initCmds.Add(initCmdNew);
                }
            }
            return initCmds;
        }
        /// <summary>
        /// Turns model PDO groups into the generated array. A missing Alignment is written as 0
        /// with AlignmentSpecified false, and null RxPdo or TxPdo stays null instead of becoming
        /// text.
        /// </summary>
        private DeviceTypeSlotsModulePdoGroup[] ConvertSlotModulePdoGroup(List<EcEsiInfoModulePdoGroup> pdoGroups)
        {
            List<DeviceTypeSlotsModulePdoGroup> modulePdoGroups = new List<DeviceTypeSlotsModulePdoGroup>();

            foreach (EcEsiInfoModulePdoGroup pdoGroup in pdoGroups)
            {
                DeviceTypeSlotsModulePdoGroup entry = new DeviceTypeSlotsModulePdoGroup()
                {
                    Alignment = pdoGroup.Alignment.HasValue ? (int)pdoGroup.Alignment.Value : 0,
                    AlignmentSpecified = pdoGroup.Alignment.HasValue,
                    RxPdo = pdoGroup.RxPdo == null ? null : pdoGroup.RxPdo.ToString(),
                    TxPdo = pdoGroup.TxPdo == null ? null : pdoGroup.TxPdo.ToString()
                };

                // Entries keep their input order.
                modulePdoGroups.Add(entry);
            }

            return modulePdoGroups.ToArray();
        }
        /// <summary>
        /// A null array gives an empty list. RxPdo and TxPdo are parsed with Convert.ToUInt32,
        /// which expects decimal text.
        /// </summary>
        private List<EcEsiInfoModulePdoGroup> ConvertSlotModulePdoGroup(DeviceTypeSlotsModulePdoGroup[] pdoGroups)
        {
            List <EcEsiInfoModulePdoGroup> slotPdoGroups = new List<EcEsiInfoModulePdoGroup>();

            if (pdoGroups == null)
                return slotPdoGroups;

            foreach (DeviceTypeSlotsModulePdoGroup pdoGroup in pdoGroups)
            {
                EcEsiInfoModulePdoGroup entry = new EcEsiInfoModulePdoGroup()
                {
                    Alignment = pdoGroup.AlignmentSpecified ? (uint?)pdoGroup.Alignment : null,
                    RxPdo = pdoGroup.RxPdo == null ? null : Convert.ToUInt32(pdoGroup.RxPdo),
                    TxPdo = pdoGroup.TxPdo == null ? null : Convert.ToUInt32(pdoGroup.TxPdo)
                };

                slotPdoGroups.Add(entry);

            }

            return slotPdoGroups;
        }

        /// <summary>
        /// Each slot group is written with its number as ToString text, its localized name and the
        /// image data passed through unchanged.
        /// </summary>
        private DeviceTypeSlotsSlotGroupData[] ConvertSlotGroupData(List<EcEsiInfoSlotGroupData> groupDatas)
        {
            List<DeviceTypeSlotsSlotGroupData> slotGroupDatas = new List<DeviceTypeSlotsSlotGroupData>();

            foreach (EcEsiInfoSlotGroupData groupData in groupDatas)
            {
                DeviceTypeSlotsSlotGroupData entry = new DeviceTypeSlotsSlotGroupData()
                {
                    SlotGroup = groupData.SlotGroup.ToString(),
                    Name = ConvertNameType(groupData.Name),
                    Item = groupData.ImageData
                };

                slotGroupDatas.Add(entry);
            }

            return slotGroupDatas.ToArray();
        }
        /// <summary>
        /// A null array gives an empty list. SlotGroup is parsed with Convert.ToUInt32, which
        /// returns 0 for a null string.
        /// </summary>
        private List<EcEsiInfoSlotGroupData> ConvertSlotGroupData(DeviceTypeSlotsSlotGroupData[] groupDatas)
        {
            List<EcEsiInfoSlotGroupData> slotGroupDatas = new List<EcEsiInfoSlotGroupData>();

            if (groupDatas == null)
                return slotGroupDatas;

            foreach (DeviceTypeSlotsSlotGroupData groupData in groupDatas)
            {
                EcEsiInfoSlotGroupData entry = new EcEsiInfoSlotGroupData()
                {
                    SlotGroup = Convert.ToUInt32(groupData.SlotGroup),
                    Name = ConvertNameType(groupData.Name),
                    ImageData = groupData.Item
                };

                slotGroupDatas.Add(entry);
            }

            return slotGroupDatas;
        }

        /// <summary>
        /// Builds model slots that refer to slotList. The slots are returned for the caller and not
        /// added to slotList here. Missing increment attributes become 0, and the others are parsed
        /// as hex.
        /// </summary>
        private IEnumerable<EcEsiInfoSlot> ConvertSlot(SlotType[] slots, EcEsiInfoSlotList slotList)
        {
            List<EcEsiInfoSlot> slotsList = new List<EcEsiInfoSlot>();

            foreach (SlotType slot in slots)
            {
                EcEsiInfoSlot entry = new EcEsiInfoSlot(slotList)
                {
                    SlotGroup = Convert.ToUInt32(slot.SlotGroup),
                    MinInstances = Convert.ToUInt32(slot.MinInstances),
                    MaxInstances = Convert.ToUInt32(slot.MaxInstances),
                    SlotPdoIncrement = slot.SlotPdoIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(slot.SlotPdoIncrement),
                    SlotGroupPdoIncrement = slot.SlotGroupPdoIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(slot.SlotGroupPdoIncrement),
                    SlotIndexIncrement = slot.SlotIndexIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(slot.SlotIndexIncrement),
                    SlotGroupIndexIncrement = slot.SlotGroupIndexIncrement == null ? 0 : EcXmlUtility.ParseHexUInt32(slot.SlotGroupIndexIncrement),
                    TreeviewType = ConvertTreeView(slot.TreeView),
                    Name = ConvertNameType(slot.Name),
                    ImageData16X14 = slot.Item
                };

                if (slot.Items != null)
                {
                    // The type of the first item decides whether Items is read as module classes
                    // or as module idents. Other item types leave both untouched.
                    if (slot.Items[0] is SlotTypeModuleClass)
                    {
                        // Classes
                        entry.ModuleClasses = ConvertModuleClasses(slot.Items);
                    }
                    else
                    if (slot.Items[0] is SlotTypeModuleIdent)
                    {
                        // Idents
                        entry.ModuleIdents = ConvertModuleIdents(slot.Items);
                    }
                }
                // Slots are collected in input order.
                slotsList.Add(entry);
            }
            return slotsList;
        }

        /// <summary>
        /// Writes each slot's numeric fields as ToString text. Zero increments are written too,
        /// since the model stores no absence for them.
        /// </summary>
        private SlotType[] ConvertSlot(EcEsiInfoSlotList slots)
        {
            List <SlotType> slotsList  =  new List<SlotType>();
            
            foreach (EcEsiInfoSlot slot in slots)
            {
                SlotType entry = new SlotType()
                {
                    SlotGroup =  slot.SlotGroup.ToString(), 
                    MinInstances = slot.MinInstances.ToString(),
                    MaxInstances = slot.MaxInstances.ToString(),
                    SlotPdoIncrement =  slot.SlotPdoIncrement.ToString(), 
                    SlotGroupPdoIncrement =  slot.SlotGroupPdoIncrement.ToString(),
                    SlotIndexIncrement = slot.SlotIndexIncrement.ToString(), 
                    SlotGroupIndexIncrement = slot.SlotGroupIndexIncrement.ToString(),
                    TreeView = ConvertTreeView(slot.TreeviewType),
                    Name = ConvertNameType(slot.Name), 
                    Item = slot.ImageData16X14
                };

                // Module classes win: idents are written only when the slot has no classes.
                if (slot.ModuleClasses.Count > 0)
                {
                    entry.Items = ConvertModuleClasses(slot.ModuleClasses);
                }
                else
                if (slot.ModuleIdents.Count > 0)
                {
                    entry.Items = ConvertModuleIdents(slot.ModuleIdents);
                }
                slotsList.Add(entry);
            }

            return slotsList.ToArray();
        }

        /// <summary>
        /// Each ident becomes a SlotTypeModuleIdent with the number and the Default flag both as
        /// ToString text. Items are collected as object because the slot's Items array holds either
        /// classes or idents.
        /// </summary>
        private object[] ConvertModuleIdents(List<EcEsiInfoModuleIdent> moduleIdents)
        {
            List <object> items  =  new List<object>();

            foreach (EcEsiInfoModuleIdent moduleIdent in  moduleIdents)
            {
                SlotTypeModuleIdent entry = new SlotTypeModuleIdent()
                {
                    Value = moduleIdent.Ident.ToString(),
                    Default = moduleIdent.Default.ToString()
                };
                items.Add(entry);
            }

            return items.ToArray();
        }

        /// <summary>
        /// Items that are not SlotTypeModuleIdent are skipped, so a mixed array still converts. The
        /// ident is parsed as hex and Default with ParseBoolean.
        /// </summary>
        private List<EcEsiInfoModuleIdent> ConvertModuleIdents(object[] p)
        {
            List<EcEsiInfoModuleIdent> moduleIdents = new List<EcEsiInfoModuleIdent>();

            foreach (object val in p)
            {
                SlotTypeModuleIdent slotTypeModuleIdent = val as SlotTypeModuleIdent;
                if (slotTypeModuleIdent == null)
                {
                    continue;
                }

                EcEsiInfoModuleIdent moduleIdent = new EcEsiInfoModuleIdent()
                {
                    Ident =  EcXmlUtility.ParseHexUInt32( slotTypeModuleIdent.Value ),
                    Default =  EcXmlUtility.ParseBoolean( slotTypeModuleIdent.Default)
                };

                moduleIdents.Add(moduleIdent);
            }     

            return moduleIdents;
        }
    }
}
