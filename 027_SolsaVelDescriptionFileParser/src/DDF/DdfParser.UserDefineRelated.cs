/*
 * Reads the user-defined part of an XML description file into a shared UserDefineRelated object,
 * then joins that data with mode-based mapping rows to build physical port structures. Each
 * SetDdfUserDefine_ method walks the children of one element, checks that the mandatory attributes
 * are present, and appends one typed row per entry to a list on userDefineRelated. Where a
 * required attribute or an allowed tag is missing, it returns a failed MyResult with a message.
 * GetPhysicalPortList uses PhysicalPortList, SupportProtocolList and FunctionCardList through its
 * lookups, so the matching Set methods must have filled userDefineRelated before it is called. It
 * gathers port ids for a mode from the mapping, then attaches each port's data exchanges,
 * protocols and function cards, sorted by id.
 */
namespace SolsaVel.DescriptionFile.Parser.DDF
{
    #region using

    //******************************************
    // Extra
    //******************************************
    using Common.Utility;
    using Common.Utility.Extension;
    using Define;
    using Common.Interface.DescriptionFile;
    using ProjectFile.V0008;
    using Structure;
    using Structure.DDF.UserDefine.Mapping;
    using Structure.DDF.UserDefine.XML;
    using DataExchangeMenu = SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML.DataExchangeMenu;
    using ParamMenu = SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML.ParamMenu;
    using InterfaceType = SolsaVel.Define.Enum.InterfaceType;
    using System;
    using System.Collections.Generic;
    //******************************************
    // Extra
    //******************************************
    using System.Linq;
    using System.Xml.Linq;

    #endregion using

    public static partial class DdfParser
    {
        #region Private Function

        /// <summary>
        /// Expects only Input and Output groups under the given element, and turns each entry
        /// inside a group into a NormalExchangeInput or NormalExchangeOutput row on
        /// userDefineRelated. It stops at the first missing mandatory attribute or unknown group
        /// tag with a failed MyResult. Rows appended before that point stay in the lists, so on
        /// failure userDefineRelated is partly filled.
        /// </summary>
        private static MyResult SetDdfUserDefine_NormalExchange(XElement normalExchangeTag, UserDefineRelated userDefineRelated)
        {
            // These holders are declared once and reused for every entry. Each iteration assigns
            // all of them before building its row, so no value carries over from a previous entry.
            string itemId = string.Empty;
            string name = string.Empty;
            string dataUnit = string.Empty;
            string wordBegin = string.Empty;
            string bitBegin = string.Empty;
            string length = string.Empty;
            string nameCHT = string.Empty;
            string nameCHS = string.Empty;
            foreach (var grandChildTag in normalExchangeTag.Elements())
            {
                // LocalName drops any XML namespace, so a namespaced Input element still matches
                // this case.
                switch (grandChildTag.Name.LocalName)
                {
                    case "Input":
                        {
                            // The names of the entry elements inside a group are not checked;
                            // every child element is read as an entry.
                            foreach (var grandGrandChildTag in grandChildTag.Elements())
                            {
                                // LINQ to XML attribute names are case-sensitive, so an attribute
                                // written as "id" counts as missing and fails the whole parse.
                                var attribute = grandGrandChildTag.Attribute("Id");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> Id is mandatory." };
                                }
                                itemId = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Name");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> Name is mandatory." };
                                }
                                name = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("DataUnit");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> DataUnit is mandatory." };
                                }
                                dataUnit = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("WordBegin");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> WordBegin is mandatory." };
                                }
                                wordBegin = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("BitBegin");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> BitBegin is mandatory." };
                                }
                                bitBegin = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Length");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> Length is mandatory." };
                                }
                                length = attribute.Value;
                                // Name_CHT and Name_CHS are optional and fall back to Name only
                                // when the attribute is absent. For example, Name="Speed" with no
                                // Name_CHT gives NameCHT "Speed", but Name_CHT="" keeps an empty
                                // string.
                                attribute = grandGrandChildTag.Attribute("Name_CHT");
                                if (null == attribute)
                                {
                                    nameCHT = name;
                                }
                                else
                                {
                                    nameCHT = attribute.Value;
                                }
                                attribute = grandGrandChildTag.Attribute("Name_CHS");
                                if (null == attribute)
                                {
                                    nameCHS = name;
                                }
                                else
                                {
                                    nameCHS = attribute.Value;
                                }
                                // Only ItemId becomes a number here; WordBegin, BitBegin and
                                // Length are stored as the raw attribute text. Convert.ToInt64
                                // throws FormatException for values such as "" or "A1", and
                                // OverflowException beyond the long range. That exception leaves
                                // the method instead of becoming a failed MyResult.
                                NormalExchangeInput newRow = new NormalExchangeInput
                                {
                                    ItemId = Convert.ToInt64(itemId),
                                    Name = name,
                                    DataUnit = dataUnit,
                                    WordBegin = wordBegin,
                                    BitBegin = bitBegin,
                                    Length = length,
                                    NameCHT = nameCHT,
                                    NameCHS = nameCHS
                                };
                                userDefineRelated.NormalExchangeInputList.Add(newRow);
                            }
                            break;
                        }
                    // Follows the Input branch attribute for attribute and differs only in the
                    // error prefix and the target list. A change to one branch usually needs the
                    // same change in the other.
                    case "Output":
                        {
                            foreach (var grandGrandChildTag in grandChildTag.Elements())
                            {
                                var attribute = grandGrandChildTag.Attribute("Id");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> Id is mandatory." };
                                }
                                itemId = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Name");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> Name is mandatory." };
                                }
                                name = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("DataUnit");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> DataUnit is mandatory." };
                                }
                                dataUnit = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("WordBegin");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> WordBegin is mandatory." };
                                }
                                wordBegin = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("BitBegin");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> BitBegin is mandatory." };
                                }
                                bitBegin = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Length");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> Length is mandatory." };
                                }
                                length = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Name_CHT");
                                if (null == attribute)
                                {
                                    nameCHT = name;
                                }
                                else
                                {
                                    nameCHT = attribute.Value;
                                }
                                attribute = grandGrandChildTag.Attribute("Name_CHS");
                                if (null == attribute)
                                {
                                    nameCHS = name;
                                }
                                else
                                {
                                    nameCHS = attribute.Value;
                                }
                                // Builds the output row the same way as the input row: ItemId is
                                // converted to long and the word, bit and length values are kept
                                // as strings.
                                NormalExchangeOutput newRow = new NormalExchangeOutput
                                {
                                    ItemId = Convert.ToInt64(itemId),
                                    Name = name,
                                    DataUnit = dataUnit,
                                    WordBegin = wordBegin,
                                    BitBegin = bitBegin,
                                    Length = length,
                                    NameCHT = nameCHT,
                                    NameCHS = nameCHS
                                };
                                userDefineRelated.NormalExchangeOutputList.Add(newRow);
                            }
                            break;
                        }
                    default:
                        {
                            // Any other group name ends parsing here. Rows from groups handled
                            // earlier remain in userDefineRelated.
                            return new MyResult() { Result = false, ErrorMessage = string.Format("{0} is Unknown tag.", grandChildTag.Name.LocalName) };
                        }
                }
            }

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Same Input/Output group layout as the normal exchange parser, but each entry carries Id,
        /// Type, Size and FillSize, and all four are mandatory. No attribute is optional, so there
        /// is no fallback logic here.
        /// </summary>
        private static MyResult SetDdfUserDefine_DeviceRange(XElement deviceRangeTag, UserDefineRelated userDefineRelated)
        {
            string itemId = string.Empty;
            string type = string.Empty;
            string size = string.Empty;
            string fillSize = string.Empty;
            foreach (var grandChildTag in deviceRangeTag.Elements())
            {
                switch (grandChildTag.Name.LocalName)
                {
                    case "Input":
                        {
                            // Entries are appended in document order. Duplicate Ids are not
                            // detected, so two entries with the same Id both end up in
                            // DeviceRangeInputList.
                            foreach (var grandGrandChildTag in grandChildTag.Elements())
                            {
                                var attribute = grandGrandChildTag.Attribute("Id");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> Id is mandatory." };
                                }
                                itemId = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Type");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> Type is mandatory." };
                                }
                                type = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Size");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> Size is mandatory." };
                                }
                                size = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("FillSize");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Input -> FillSize is mandatory." };
                                }
                                fillSize = attribute.Value;
                                // Id, Size and FillSize all become long, while Type stays text.
                                // Size="16" and FillSize="0" give 16 and 0. Size="0x10" throws
                                // FormatException, because Convert.ToInt64(string) accepts only
                                // decimal digits with an optional sign.
                                DeviceRangeInput newRow = new DeviceRangeInput
                                {
                                    ItemId = Convert.ToInt64(itemId),
                                    Type = type,
                                    Size = Convert.ToInt64(size),
                                    FillSize = Convert.ToInt64(fillSize),
                                };
                                userDefineRelated.DeviceRangeInputList.Add(newRow);
                            }
                            break;
                        }
                    case "Output":
                        {
                            foreach (var grandGrandChildTag in grandChildTag.Elements())
                            {
                                var attribute = grandGrandChildTag.Attribute("Id");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> Id is mandatory." };
                                }
                                itemId = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Type");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> Type is mandatory." };
                                }
                                type = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("Size");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> Size is mandatory." };
                                }
                                size = attribute.Value;
                                attribute = grandGrandChildTag.Attribute("FillSize");
                                if (null == attribute)
                                {
                                    return new MyResult() { Result = false, ErrorMessage = "Output -> FillSize is mandatory." };
                                }
                                fillSize = attribute.Value;
                                // Same conversion as the input row, so a non-numeric Size or
                                // FillSize here also throws rather than returning a failed
                                // MyResult.
                                DeviceRangeOutput newRow = new DeviceRangeOutput
                                {
                                    ItemId = Convert.ToInt64(itemId),
                                    Type = type,
                                    Size = Convert.ToInt64(size),
                                    FillSize = Convert.ToInt64(fillSize),
                                };
                                userDefineRelated.DeviceRangeOutputList.Add(newRow);
                            }
                            break;
                        }
                    default:
                        {
                            // This message format differs from the normal exchange parser's "{0}
                            // is Unknown tag.". Any code matching on error text must allow for
                            // both.
                            return new MyResult() { Result = false, ErrorMessage = $"Unknown Tag in DDF file: {grandChildTag.Name.LocalName}" };
                        }
                }
            }

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Unlike the exchange parsers, there is no group level: every direct child of the element
        /// is one menu entry. A child with any element name is accepted.
        /// </summary>
        private static MyResult SetDdfUserDefine_DataExchangeMenu(XElement dataExchangeMenuTag, UserDefineRelated userDefineRelated)
        {
            // itemId is converted as soon as Id is read, so a non-numeric Id throws before the
            // Name check runs.
            long itemId = -1;
            string name = string.Empty;
            string nameCHT = string.Empty;
            string nameCHS = string.Empty;
            foreach (var childTag in dataExchangeMenuTag.Elements())
            {
                var attribute = childTag.Attribute("Id");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Id is mandatory." };
                }
                itemId = Convert.ToInt64(attribute.Value);
                attribute = childTag.Attribute("Name");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Name is mandatory." };
                }
                name = attribute.Value;
                attribute = childTag.Attribute("NameCHT");
                // These attributes are named NameCHT and NameCHS, without the underscore used by
                // exchange entries. Whitespace-only values also fall back to Name: NameCHT="  "
                // with Name="Menu" gives "Menu".
                if (null == attribute || string.IsNullOrWhiteSpace(attribute.Value))
                {
                    nameCHT = name;
                }
                else
                {
                    nameCHT = attribute.Value;
                }
                attribute = childTag.Attribute("NameCHS");

                if (null == attribute || string.IsNullOrWhiteSpace(attribute.Value))
                {
                    nameCHS = name;
                }
                else
                {
                    nameCHS = attribute.Value;
                }
                DataExchangeMenu newRow = new DataExchangeMenu
                {
                    ItemId = itemId,
                    Name = name,
                    NameCHT = nameCHT,
                    NameCHS = nameCHS
                };
                // Rows are appended in document order; they are not sorted or de-duplicated by
                // ItemId.
                userDefineRelated.DataExchangeMenuList.Add(newRow);
            }

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Each child element is one function card and needs both CardNo and ModuleId. CardNo is
        /// converted to long; ModuleId is kept as text.
        /// </summary>
        private static MyResult SetDdfUserDefine_FunctionCard(XElement functionCardTag, UserDefineRelated userDefineRelated)
        {
            string cardNo = string.Empty;
            string moduleId = string.Empty;
            foreach (var childTag in functionCardTag.Elements())
            {
                var attribute = childTag.Attribute("CardNo");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "CardNo is mandatory." };
                }
                cardNo = attribute.Value;
                attribute = childTag.Attribute("ModuleId");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "ModuleId is mandatory." };
                }
                moduleId = attribute.Value;
                // Fully qualified because FunctionCard is also reachable through the other
                // imported namespaces. A non-numeric CardNo throws FormatException here.
                Structure.DDF.UserDefine.XML.FunctionCard newRow = new Structure.DDF.UserDefine.XML.FunctionCard
                {
                    CardNo = Convert.ToInt64(cardNo),
                    ModuleId = moduleId
                };
                userDefineRelated.FunctionCardList.Add(newRow);
            }
            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Reads the same attributes as the data exchange menu parser, but the CHT and CHS fallback
        /// applies only when the attribute is absent. NameCHT="" keeps an empty string here,
        /// whereas the data exchange menu parser would substitute Name.
        /// </summary>
        private static MyResult SetDdfUserDefine_ParamMenu(XElement paramMenuTag, UserDefineRelated userDefineRelated)
        {
            string itemId = string.Empty;
            string name = string.Empty;
            string nameCHT = string.Empty;
            string nameCHS = string.Empty;
            foreach (var childTag in paramMenuTag.Elements())
            {
                var attribute = childTag.Attribute("Id");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Id is mandatory." };
                }
                itemId = attribute.Value;
                attribute = childTag.Attribute("Name");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Name is mandatory." };
                }
                name = attribute.Value;
                attribute = childTag.Attribute("NameCHT");
                if (null == attribute)
                {
                    nameCHT = name;
                }
                else
                {
                    nameCHT = attribute.Value;
                }
                attribute = childTag.Attribute("NameCHS");
                if (null == attribute)
                {
                    nameCHS = name;
                }
                else
                {
                    nameCHS = attribute.Value;
                }
                // ItemId is converted only after all attributes are read, so a missing Name is
                // reported even when Id is not numeric.
                ParamMenu newRow = new ParamMenu
                {
                    ItemId = Convert.ToInt64(itemId),
                    Name = name,
                    NameCHT = nameCHT,
                    NameCHS = nameCHS
                };
                userDefineRelated.ParamMenuList.Add(newRow);
            }
            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Each child becomes one port row with PortId as long and Type as text.
        /// GetPhysicalPortList later looks these rows up by PortId, so this must run before it.
        /// </summary>
        private static MyResult SetDdfUserDefine_PhysicalPort(XElement physicalPortTag, UserDefineRelated userDefineRelated)
        {
            string portId = string.Empty;
            string type = string.Empty;
            foreach (var childTag in physicalPortTag.Elements())
            {
                var attribute = childTag.Attribute("Id");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Id is mandatory." };
                }
                portId = attribute.Value;
                attribute = childTag.Attribute("Type");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Type is mandatory." };
                }
                type = attribute.Value;
                // PortId is kept as long here and is only narrowed to ushort when the port
                // structure is built.
                Structure.DDF.UserDefine.XML.PhysicalPort newRow = new Structure.DDF.UserDefine.XML.PhysicalPort
                {
                    PortId = Convert.ToInt64(portId),
                    Type = type
                };
                userDefineRelated.PhysicalPortList.Add(newRow);
            }
            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Same shape as the physical port parser: each child needs Id and Type, and Id is stored
        /// as a long ProtocolId.
        /// </summary>
        private static MyResult SetDdfUserDefine_SupportProtocol(XElement supportProtocolTag, UserDefineRelated userDefineRelated)
        {
            string protocolId = string.Empty;
            string type = string.Empty;
            foreach (var childTag in supportProtocolTag.Elements())
            {
                var attribute = childTag.Attribute("Id");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Id is mandatory." };
                }
                protocolId = attribute.Value;
                attribute = childTag.Attribute("Type");
                if (null == attribute)
                {
                    return new MyResult() { Result = false, ErrorMessage = "Type is mandatory." };
                }
                type = attribute.Value;
                // A non-numeric Id throws FormatException here, after both attributes have been
                // found.
                Structure.DDF.UserDefine.XML.SupportProtocol newRow = new Structure.DDF.UserDefine.XML.SupportProtocol
                {
                    ProtocolId = Convert.ToInt64(protocolId),
                    Type = type
                };
                userDefineRelated.SupportProtocolList.Add(newRow);
            }
            return new MyResult() { Result = true };
        }

        /// <summary>
        /// 取得一個符合條件的列表。
        /// </summary>
        /// <param name="modeId"></param>
        /// <param name="mappingData"></param>
        /// <param name="relatedData"></param>
        /// <param name="dataExchangeList"></param>
        /// <returns></returns>
        private static List<IPhysicalPort> GetPhysicalPortList(
            long modeId,
            Mapping mappingData,
            UserDefineRelated relatedData,
            IEnumerable<IDataExchange> dataExchangeList)
        {
            // An empty list, not null, is returned when the mapping has no port ids for this mode.
            List<IPhysicalPort> retValue = new List<IPhysicalPort>();
            // Port ids come only from mapping rows for modeId. A port present in PhysicalPortList
            // but never mapped for this mode is left out of the result.
            var idList = GetPhysicalPortIdList(modeId, mappingData);
            if (false == idList.Any())
            {
                return retValue;
            }

            foreach (var physicalPortId in idList)
            {
                // Every mapped port id is expected to have a PhysicalPortList row with the same
                // PortId. Otherwise related is null and reading its PortId throws
                // NullReferenceException. If several rows share a PortId, the first one is used.
                var related = relatedData.PhysicalPortList.FirstOrDefault(x => x.PortId == physicalPortId);
                // Each nested list is filtered by both modeId and the current port id. The cast to
                // ushort keeps only the low 16 bits unless overflow checking is enabled: PortId
                // 65537 becomes Id 1.
                var row = new Structure.PhysicalPort()
                {
                    Id = (ushort)related.PortId,
                    Type = related.Type.GetEnumValueFromPrimaryKeyword<InterfaceType>(),
                    DataExchangeList = GetDataExchangeList(modeId, physicalPortId, mappingData, dataExchangeList),
                    SupportProtocolList = GetProtocolListByPhysicalId(modeId, physicalPortId, mappingData, relatedData),
                    FunctionCardList = GetFunctionCardList(modeId, physicalPortId, mappingData, relatedData)
                };
                retValue.Add(row);
            }
            // idList is already ascending, so sorting by the ushort Id changes the order only when
            // the cast wraps a large PortId to a smaller value.
            return retValue.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// 由 mapping 把 Physical Port Id 給取得出來。
        /// </summary>
        /// <param name="modeId"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        private static List<long> GetPhysicalPortIdList(long modeId, Mapping mapping)
        {
            // Collects the distinct port ids used by this mode across the three mapping lists,
            // keeping the first occurrence of each id.
            List<long> retValue = new List<long>();

            // Where is deferred, so each filter is evaluated when Any or the loop enumerates it.
            var dataExchangeRows = mapping.PhysicalPortDataExchangeList.Where(x => x.ModeId == modeId);
            var functionCardRows = mapping.PhysicalPortFunctionCardList.Where(x => x.ModeId == modeId);
            var supportProtocolRows = mapping.PhysicalPortSupportProtocolList.Where(x => x.ModeId == modeId);

            // 開始收集 Id .
            if (dataExchangeRows.Any())
            {
                foreach (var row in dataExchangeRows)
                {
                    var id = row.PhysicalPortId;
                    // The duplicate check scans retValue linearly for each row. A port mapped to
                    // several data exchanges is therefore added only once.
                    if (false == retValue.Any(x => x.Equals(id)))
                    {
                        retValue.Add(id);
                    }
                }
            }
            if (functionCardRows.Any())
            {
                foreach (var row in functionCardRows)
                {
                    var id = row.PhysicalPortId;
                    // Ports that only carry function cards are picked up here even when they have
                    // no data exchange mapping.
                    if (false == retValue.Any(x => x.Equals(id)))
                    {
                        retValue.Add(id);
                    }
                }
            }
            if (supportProtocolRows.Any())
            {
                foreach (var row in supportProtocolRows)
                {
                    var id = row.PhysicalPortId;
                    // Ports that only carry protocols are added here as well, so a port needs just
                    // one mapping row of any kind to appear.
                    if (false == retValue.Any(x => x.Equals(id)))
                    {
                        retValue.Add(id);
                    }
                }
            }
            // Example: data exchange rows for ports 3 and 1, plus function card rows for 1 and 2,
            // collect as [3, 1, 2] and return [1, 2, 3].
            return retValue.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// 取得符合 modeId ,physicalPortId 的 List
        /// </summary>
        /// <param name="modeId"></param>
        /// <param name="physicalPortId"></param>
        /// <param name="mappingData"></param>
        /// <param name="dataExchangeList"></param>
        /// <returns></returns>
        private static List<IDataExchange> GetDataExchangeList(
            long modeId, long physicalPortId, Mapping mappingData,
            IEnumerable<IDataExchange> dataExchangeList)
        {
            // Resolves the mapping's DataExchangeId values for this mode and port into objects
            // from dataExchangeList.
            List<IDataExchange> retValue = new List<IDataExchange>();

            // 先找出比對的 PhysicalPortDataExchange
            var dataExchangeRows =
                            mappingData
                            .PhysicalPortDataExchangeList
                            .Where(x => x.ModeId == modeId && x.PhysicalPortId == physicalPortId);
            // No mapping rows gives an empty list, which callers can tell apart from the null
            // returned below.
            if (false == dataExchangeRows.Any())
            {
                return retValue;
            }

            foreach (var mapping in dataExchangeRows)
            {
                // Matches on Id only; if dataExchangeList holds several items with the same Id,
                // the first one is used.
                var dataExchangeRow = dataExchangeList.FirstOrDefault(x => x.Id == mapping.DataExchangeId);
                if (null == dataExchangeRow)
                {
                    // A single unresolved DataExchangeId discards every match found so far and
                    // returns null for the whole port.
                    return null;
                }
                // Duplicate mapping rows that point at the same DataExchangeId add only one entry.
                if (false == retValue.Any(x => x.Id == dataExchangeRow.Id))
                {
                    retValue.Add(dataExchangeRow);
                }
            }

            // Example: mapped ids 5, 2 and 5 resolve to two items, returned in the order [2, 5].
            return retValue.OrderBy(x => x.Id).ToList();
        }

        #endregion Private Function

    }
}
