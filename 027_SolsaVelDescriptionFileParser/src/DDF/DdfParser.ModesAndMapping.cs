/*
 * Turns the UserDefine section of a DDF XML file into a list of mode objects in two phases.
 * GetModeList first walks the section's child elements and routes each one by name. Mode entries
 * go into a shared UserDefineRelated holder, Mapping rows go into a shared Mapping holder, and the
 * other sections are passed to their own helpers along with the same UserDefineRelated instance.
 * Only after every element has been read does it build one Structure.Mode per collected mode
 * entry, asking lookup helpers for that mode's ports, protocols, menus, ranges, exchanges and
 * statuses by its Id. Because the build step runs after the loop, the order of sections in the XML
 * does not affect how modes are built. The first failing section stops parsing, and its message
 * comes back with a path prefix naming the section.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure.DDF.UserDefine.Mapping;
using SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mode = SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML.Mode;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        /// <summary>
        /// Reads every section first and then builds the modes, so a Mapping section that appears
        /// after its Mode section is still applied. On success the list follows the order in which
        /// mode entries were collected, and an empty element sequence gives an OK result with an
        /// empty list. paramRWList and dataExchangeList are not used while the sections are read;
        /// they are only handed to the lookup helpers in the build phase.
        /// </summary>
        private static MyResult<List<IMode>> GetModeList(IEnumerable<XElement> elements, IEnumerable<IParamRW> paramRWList, IEnumerable<IDataExchange> dataExchangeList)
        {
            // Both holders are created once and shared by all iterations, so two Mode or two
            // Mapping sections add to the same collections instead of replacing each other. The
            // second loop then reads the combined result.
            Mapping mapping = new Mapping();
            UserDefineRelated userDefineRelated = new UserDefineRelated();
            // Each element is one UserDefine section, and the switch chooses its parser. A section
            // whose name matches no case is skipped without error, so a misspelled section name
            // just leaves that data out.
            foreach (var ele in elements)
            {
                MyResult resultTemp;
                // The switch compares against the full XName string. An element in an XML
                // namespace renders as "{uri}Mode" and matches no case, while
                // GetDdfUserDefine_Mapping below compares LocalName.
                switch (ele.Name.ToString())
                {
                    case "Mode":
                        // A child failure is wrapped with the section path. For example, a missing
                        // Id on a mode entry is returned as "UserDefine -> Mode -> Id is
                        // mandatory."
                        resultTemp = GetDdfUserDefine_Mode(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() {  Result = false, ErrorMessage = "UserDefine -> Mode -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "Mapping":
                        // The shared mapping instance is passed in non-null, so the helper appends
                        // its rows to it rather than to an instance of its own. The build phase
                        // reads those rows.
                        resultTemp = GetDdfUserDefine_Mapping(ele, mapping);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> Mapping -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "NormalExchange":
                        // From here on, every section helper gets the same userDefineRelated
                        // instance that the build phase later passes to the lookup helpers. Each
                        // failure returns at once with the section name as the prefix.
                        resultTemp = SetDdfUserDefine_NormalExchange(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> NormalExchange -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "DeviceRange":
                        resultTemp = SetDdfUserDefine_DeviceRange(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> DeviceRange -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "DataExchangeMenu":
                        resultTemp = SetDdfUserDefine_DataExchangeMenu(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> DataExchangeMenu -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "FunctionCard":
                        resultTemp = SetDdfUserDefine_FunctionCard(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> FunctionCard -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "ParamMenu":
                        resultTemp = SetDdfUserDefine_ParamMenu(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> ParamMenu -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "PhysicalPort":
                        resultTemp = SetDdfUserDefine_PhysicalPort(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> PhysicalPort -> " + resultTemp.ErrorMessage };
                        }
                        break;
                    case "SupportProtocol":
                        resultTemp = SetDdfUserDefine_SupportProtocol(ele, userDefineRelated);
                        if (!resultTemp.Result)
                        {
                            return new MyResult<List<IMode>>() { Result = false, ErrorMessage = "UserDefine -> SupportProtocol -> " + resultTemp.ErrorMessage };
                        }
                        break;
                }
            }

            // Build phase: one output mode per entry that GetDdfUserDefine_Mode added to ModeList,
            // including duplicate Ids, which are not merged.
            List<IMode> resultList = new List<IMode>();
            // ModeList holds only entries added by the Mode section. If the document has no Mode
            // section, the loop does not run and the result is an empty list even if Mapping rows
            // exist.
            foreach (Mode modeTagList in userDefineRelated.ModeList)
            {
                Structure.Mode temp = new Structure.Mode();
                // ItemId is parsed as a long but stored as a ushort. In an unchecked context,
                // values above 65535 wrap, so an Id of 65537 is stored as 1. The lookup helpers
                // below still receive the full long value.
                temp.Id = (ushort)modeTagList.ItemId;
                // The mode's Name attribute is the key for the ModuleMode enum lookup, so the enum
                // value depends on that text.
                temp.ModuleMode = EnumExtension.GetEnumValueFromPrimaryKeyword<ModuleMode>(modeTagList.Name);
                // The raw GroupAttr text is kept as-is here, and the split form is stored in
                // GroupAttributeList below.
                temp.GroupAttribute = modeTagList.GroupAttr;
                // Each lookup gets this mode's long ItemId together with both holders. The Mapping
                // rows carry the Id of the Mapping Mode element they came from, which is how a
                // mapping row is tied to a mode entry.
                temp.PhysicalPortList = GetPhysicalPortList(modeTagList.ItemId, mapping, userDefineRelated, dataExchangeList);
                temp.ProtocolTypeList = GetProtocolListByModeId(modeTagList.ItemId, mapping, userDefineRelated);
                // Parameter menus also receive paramRWList, which is passed down from the caller
                // of GetModeList.
                temp.ParamMenuList = GetParamMenuList(modeTagList.ItemId, mapping, userDefineRelated, paramRWList);
                // Data exchange menus also receive dataExchangeList, as physical ports do above.
                temp.DataExchangeMenuList = GetDataExchangeMenuList(modeTagList.ItemId, mapping, userDefineRelated, dataExchangeList);
                // The device range, normal exchange input and output lists, and device status list
                // are looked up with only the mode Id and the two holders.
                temp.DeviceRange = GetDeviceRange(modeTagList.ItemId, mapping, userDefineRelated);
                temp.NormalExchangeInputList = GetNormalExchangeInputList(modeTagList.ItemId, mapping, userDefineRelated);
                temp.NormalExchangeOutputList = GetNormalExchangeOutputList(modeTagList.ItemId, mapping, userDefineRelated);
                temp.DeviceStatusList = GetDeviceStatusList(modeTagList.ItemId, mapping, userDefineRelated);

                // GroupAttr is never null here because GetDdfUserDefine_Mode rejects an entry
                // without it. Splitting on '|' with RemoveEmptyEntries turns "A||B|" into
                // ["A","B"], and an empty GroupAttr gives an empty list.
                temp.GroupAttributeList = modeTagList.GroupAttr.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                resultList.Add(temp);
            }

            // Reached only when every section parsed; the result carries the list built above.
            return MyResult<List<IMode>>.OK(resultList);
        }

        /// <summary>
        /// Each child element of the Mode section becomes one mode entry; the child's own element
        /// name is not checked. Id, Name and GroupAttr are all required. Entries before a failing
        /// child have already been appended to userDefineRelated.ModeList when the failure is
        /// returned.
        /// </summary>
        private static MyResult GetDdfUserDefine_Mode(XElement modeTag, UserDefineRelated userDefineRelated)
        {
            // The loop body reads one entry's attributes in the order Id, Name, GroupAttr and
            // reports the first one that is missing or invalid.
            foreach (XElement modeTagList in modeTag.Elements())
            {
                string modeName = string.Empty;
                string strGroupAttr = string.Empty;
                // The same variable is reused for each attribute lookup. It holds a single
                // XAttribute, or null when that attribute is absent.
                var xmlAttributeCollection = modeTagList.Attribute("Id");
                if (xmlAttributeCollection == null)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Id is mandatory." };
                }

                // long.TryParse with default integer styles accepts an optional sign and
                // surrounding whitespace, so " 3 " parses to 3. "3.0", an empty value or a value
                // beyond the long range fails.
                if (!long.TryParse(xmlAttributeCollection.Value, out long modeId))
                {
                    return new MyResult() { Result = false, ErrorMessage = "Id can not tryparse to long type." };
                }

                xmlAttributeCollection = modeTagList.Attribute("Name");
                if (xmlAttributeCollection == null)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Name is mandatory." };
                }

                // Name is taken as written, including an empty string. It is not validated until
                // GetModeList uses it as the enum lookup key.
                modeName = xmlAttributeCollection.Value;

                // GroupAttr must be present but may be empty. An empty value gives an empty
                // GroupAttributeList in GetModeList.
                xmlAttributeCollection = modeTagList.Attribute("GroupAttr");
                if (xmlAttributeCollection == null)
                {
                    return new MyResult() { Result = false, ErrorMessage = "GroupAttr -> Name is mandatory." };
                }

                strGroupAttr = xmlAttributeCollection.Value;

                // Ids are not checked for uniqueness, so two entries with the same Id produce two
                // output modes.
                Mode item = new Mode()
                {
                    ItemId = modeId,
                    Name = modeName,
                    GroupAttr = strGroupAttr
                };

                userDefineRelated.ModeList.Add(item);
            }

            // Also returned when the Mode section has no children, in which case nothing is added.
            return new MyResult() { Result = true };
        }

        /// <summary>
        /// 如果result傳入有值則使用傳入的值，沒有傳值才建立新的Mapping
        /// </summary>
        private static MyResult GetDdfUserDefine_Mapping(XElement mappingTag, Mapping result)
        {
            if (result == null)
            {
                result = new Mapping();
            }

            // Each child of the Mapping section is a per-mode block whose Id ties every row inside
            // it to a mode. The null-conditional passes null to TryParse when Id is absent, and
            // TryParse returns false. So a missing Id and a malformed Id both give this same
            // message.
            foreach (XElement modeTag in mappingTag.Elements())
            {
                if (!long.TryParse(modeTag.Attribute("Id")?.Value, out long modeId))
                {
                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> Mode Id can not tryparse to long type." };
                }

                // Inside a mode block, each child is a table and each of its children is one row.
                // Every row built below starts with ModeId set to the enclosing block's Id.
                foreach (XElement customizeMenu in modeTag.Elements())
                {
                    string nodeName = customizeMenu.Name.LocalName;
                    // Tables are matched by LocalName, so namespaced elements still match. A table
                    // name that matches no case is skipped without error.
                    switch (nodeName)
                    {
                        case "DataExchangeMenuDataExchange":
                            foreach (XElement dataExchangeMenuDataExchange in customizeMenu.Elements())
                            {
                                // Rows need Id, DataExchangeMenuId and DataExchangeId. Each is
                                // checked for presence and then for long parsing, and the row is
                                // appended only after all three succeed.
                                MappingDataExchangeMenuDataExchange item = new MappingDataExchangeMenuDataExchange() { ModeId = modeId };
                                var xmlAttributeCollection = dataExchangeMenuDataExchange.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = dataExchangeMenuDataExchange.Attribute("DataExchangeMenuId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeMenuId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long dataExchangeMenuId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeMenuId can not tryparse to long type." };
                                }

                                item.DataExchangeMenuId = dataExchangeMenuId;

                                xmlAttributeCollection = dataExchangeMenuDataExchange.Attribute("DataExchangeId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long dataExchangeId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeId can not tryparse to long type." };
                                }

                                item.DataExchangeId = dataExchangeId;
                                // All rows from every mode block go into one flat list; the ModeId
                                // on each row is what separates them by mode.
                                result.DataExchangeMenuDataExchangeList.Add(item);
                            }

                            break;
                        case "DeviceRange":
                            foreach (XElement deviceRange in customizeMenu.Elements())
                            {
                                // Only Id is required for a device range row. InputId and OutputId
                                // are optional, and when one is absent its property is left at
                                // whatever the row object starts with.
                                MappingDeviceRange item = new MappingDeviceRange() { ModeId = modeId };
                                var xmlAttributeCollection = deviceRange.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceRange -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceRange -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = deviceRange.Attribute("InputId");
                                // An InputId that is present but not a valid long still fails the
                                // whole Mapping section. Optional does not mean that bad values
                                // are ignored.
                                if (xmlAttributeCollection != null)
                                {
                                    if (!long.TryParse(xmlAttributeCollection.Value, out long inputId))
                                    {
                                        return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceRange -> InputId can not tryparse to long type." };
                                    }

                                    item.DeviceRangeInputId = inputId;
                                }

                                xmlAttributeCollection = deviceRange.Attribute("OutputId");
                                if (xmlAttributeCollection != null)
                                {
                                    if (!long.TryParse(xmlAttributeCollection.Value, out long outputId))
                                    {
                                        return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceRange -> OutputId can not tryparse to long type." };
                                    }

                                    item.DeviceRangeOutputId = outputId;
                                }

                                result.DeviceRangeList.Add(item);
                            }

                            break;
                        case "NormalExchange":
                            foreach (XElement nortmalExchange in customizeMenu.Elements())
                            {
                                // Only Id is required. InputId and OutputId are optional and are
                                // not parsed as single longs; each is turned into a list by
                                // SplitParamNoToList, so they can hold several parameter numbers.
                                MappingNormalExchange item = new MappingNormalExchange() { ModeId = modeId };
                                var xmlAttributeCollection = nortmalExchange.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> NormalExchange -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> NormalExchange -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = nortmalExchange.Attribute("InputId");
                                if (xmlAttributeCollection != null)
                                {
                                    // This branch has no failure path of its own, so any value the
                                    // extension method accepts is stored.
                                    var inputParamNoList = xmlAttributeCollection.Value.SplitParamNoToList();
                                    item.NormalExchangeInput = inputParamNoList;
                                }

                                xmlAttributeCollection = nortmalExchange.Attribute("OutputId");
                                if (xmlAttributeCollection != null)
                                {
                                    var outputParamNoList = xmlAttributeCollection.Value.SplitParamNoToList();
                                    item.NormalExchangeOutput = outputParamNoList;
                                }

                                result.NormalExchangeList.Add(item);
                            }

                            break;
                        case "ParamMenuParamRW":
                            foreach (XElement paramMenuParamRW in customizeMenu.Elements())
                            {
                                // Rows need Id, ParamMenuId and ParamRWId, each checked for
                                // presence and then parsed as a long.
                                MappingParamMenuParamRW item = new MappingParamMenuParamRW() { ModeId = modeId };
                                var xmlAttributeCollection = paramMenuParamRW.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = paramMenuParamRW.Attribute("ParamMenuId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamMenuId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long paramMenuId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamMenuId can not tryparse to long type." };
                                }

                                item.ParamMenuId = paramMenuId;

                                xmlAttributeCollection = paramMenuParamRW.Attribute("ParamRWId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamRWId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long paramRWId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamRWId can not tryparse to long type." };
                                }

                                item.ParamRWId = paramRWId;
                                result.ParamMenuParamRWList.Add(item);
                            }

                            break;
                        case "PhysicalPortDataExchange":
                            foreach (XElement physicalPortDataExchange in customizeMenu.Elements())
                            {
                                // Rows need Id, PhysicalPortId and DataExchangeId. These messages
                                // have no "Mapping ->" part, but GetModeList still adds its
                                // prefix, giving for example "UserDefine -> Mapping ->
                                // PhysicalPortDataExchange -> Id is mandatory."
                                MappingPhysicalPortDataExchange item = new MappingPhysicalPortDataExchange() { ModeId = modeId };
                                var xmlAttributeCollection = physicalPortDataExchange.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortDataExchange -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortDataExchange -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = physicalPortDataExchange.Attribute("PhysicalPortId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortDataExchange -> PhysicalPortId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long physicalPortId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortDataExchange -> PhysicalPortId can not tryparse to long type." };
                                }

                                item.PhysicalPortId = physicalPortId;

                                xmlAttributeCollection = physicalPortDataExchange.Attribute("DataExchangeId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortDataExchange -> DataExchangeId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long dataExchangeId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortDataExchange -> DataExchangeId can not tryparse to long type." };
                                }

                                item.DataExchangeId = dataExchangeId;
                                result.PhysicalPortDataExchangeList.Add(item);
                            }

                            break;
                        case "PhysicalPortFunctionCard":
                            foreach (XElement physicalPortFunctionCard in customizeMenu.Elements())
                            {
                                // Rows need Id, PhysicalPortId, CardNo and OccupySlotCount, all
                                // parsed as longs.
                                MappingPhysicalPortFunctionCard item = new MappingPhysicalPortFunctionCard() { ModeId = modeId };
                                var xmlAttributeCollection = physicalPortFunctionCard.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = physicalPortFunctionCard.Attribute("PhysicalPortId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> PhysicalPortId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long physicalPortId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> PhysicalPortId can not tryparse to long type." };
                                }

                                item.PhysicalPortId = physicalPortId;

                                xmlAttributeCollection = physicalPortFunctionCard.Attribute("CardNo");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> CardNo is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long cardNo))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> CardNo can not tryparse to long type." };
                                }

                                // The CardNo attribute is stored in the CardId property, so code
                                // reading the row must use CardId to get this attribute's value.
                                item.CardId = cardNo;
                                xmlAttributeCollection = physicalPortFunctionCard.Attribute("OccupySlotCount");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> OccupySlotCount is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long cardOccupySlotCount))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> OccupySlotCount can not tryparse to long type." };
                                }

                                // OccupySlotCount is only checked for being a valid long; zero or
                                // negative values are stored unchanged.
                                item.OccupySlotCount = cardOccupySlotCount;
                                result.PhysicalPortFunctionCardList.Add(item);
                            }

                            break;
                        case "PhysicalPortSupportProtocol":
                            foreach (XElement physicalPortSupportProtocl in customizeMenu.Elements())
                            {
                                // Rows need Id, PhysicalPortId and ProtocolId, checked in that
                                // order.
                                MappingPhysicalPortSupportProtocol item = new MappingPhysicalPortSupportProtocol() { ModeId = modeId };
                                var xmlAttributeCollection = physicalPortSupportProtocl.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = physicalPortSupportProtocl.Attribute("PhysicalPortId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> PhysicalPortId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long physicalPortId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> PhysicalPortId can not tryparse to long type." };
                                }

                                item.PhysicalPortId = physicalPortId;

                                xmlAttributeCollection = physicalPortSupportProtocl.Attribute("ProtocolId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> ProtocolId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long protocolId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> ProtocolId can not tryparse to long type." };
                                }

                                item.ProtocolId = protocolId;
                                result.PhysicalPortSupportProtocolList.Add(item);
                            }

                            break;
                        case "DeviceStatus":
                            foreach (XElement deviceStatus in customizeMenu.Elements())
                            {
                                // Unlike DeviceRange and NormalExchange, both attributes here are
                                // mandatory: Id and NormalExchangedInputId must be present and
                                // parse as longs.
                                MappingDeviceStatus item = new MappingDeviceStatus() { ModeId = modeId };
                                var xmlAttributeCollection = deviceStatus.Attribute("Id");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> Id is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long id))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> Id can not tryparse to long type." };
                                }

                                item.ItemId = id;

                                xmlAttributeCollection = deviceStatus.Attribute("NormalExchangedInputId");
                                if (xmlAttributeCollection == null)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> NormalExchangedInputId is mandatory." };
                                }

                                if (!long.TryParse(xmlAttributeCollection.Value, out long normalExchangedInputId))
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> NormalExchangedInputId can not tryparse to long type." };
                                }

                                item.NormalExchangedInputId = normalExchangedInputId;
                                result.DeviceStatusList.Add(item);
                            }

                            break;
                    }
                }
            }

            // Also returned when the Mapping section or its mode blocks are empty, in which case
            // no rows are added.
            return new MyResult() { Result = true };
        }
    }
}
