/*
 * Turns the user-defined sections of a description file, given as XML elements, into structure
 * objects: data exchanges, EDS and ESI external links, a purchase list, communication parameters,
 * parameter read/write items and slots. Each method walks its element sequence in document order,
 * reads the required attributes and fills one new object per element, or a single aggregate for
 * the purchase list and communication parameters. The first missing mandatory attribute stops the
 * whole call with a MyResult Failure whose message names that attribute, and anything built so far
 * is discarded. The methods share no state; GetDdfUserDefineParamRW also calls CheckParameterExist
 * to confirm parameter numbers when asked to.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    /// <summary>
    /// DDFParser
    /// </summary>
    public static partial class DdfParser
    {
        #region User Defince 項目解析

        /// <summary>
        /// 取得自定義DataExchange.
        /// </summary>
        /// <param name="dataExchangeTag">dataExchangeTag.</param>
        /// <returns>設定值.</returns>
        static MyResult<List<IDataExchange>> GetDdfUserDefineDataExchange(IEnumerable<XElement> dataExchangeTag)
        {
            // Entries are added in input order; an empty input sequence gives OK with an empty
            // list rather than a Failure.
            var dataExchangeList = new List<IDataExchange>();

            foreach (var item in dataExchangeTag)
            {
                var dataExchange = new DataExchange();

                // id
                var attributeId = item.Attribute("Id");

                // Fail-fast check: one DataExchange element without Id aborts the call, even if
                // earlier elements parsed fine.
                if (attributeId == null)
                {
                    return MyResult<List<IDataExchange>>.Failure("\"Id\" is mandatory.");
                }

                // UInt16.Parse accepts 0..65535; text such as "70000" raises OverflowException and
                // "abc" raises FormatException, which propagate to the caller instead of becoming
                // a Failure result.
                dataExchange.Id = UInt16.Parse(attributeId.Value);

                // name
                var attributeName = item.Attribute("Name");

                if (attributeName == null)
                {
                    return MyResult<List<IDataExchange>>.Failure("\"Name\" is mandatory.");
                }

                dataExchange.Name = attributeName.Value;

                // areaCode
                var attributeAreaCode = item.Attribute("AreaCode");

                if (attributeAreaCode == null)
                {
                    return MyResult<List<IDataExchange>>.Failure("\"AreaCode\" is mandatory.");
                }

                dataExchange.AreaCode = attributeAreaCode.Value;

                // address
                var attributeAddress = item.Attribute("Address");

                if (attributeAddress == null)
                {
                    return MyResult<List<IDataExchange>>.Failure("\"Address\" is mandatory.");
                }

                dataExchange.Address = attributeAddress.Value;

                // protocol_type
                var attributeProtocolType = item.Attribute("ProtocolType");

                if (attributeProtocolType == null)
                {
                    return MyResult<List<IDataExchange>>.Failure("\"ProtocolType\" is mandatory.");
                }

                // The ProtocolType enum member is found through EnumExtension's primary-keyword
                // lookup on the attribute text rather than through Enum.Parse.
                dataExchange.ProtocolType = EnumExtension.GetEnumValueFromPrimaryKeyword<ProtocolType>(attributeProtocolType.Value);

                // connections
                var attributeConnections = item.Attribute("Connections");

                if (attributeConnections == null)
                {
                    return MyResult<List<IDataExchange>>.Failure("\"Connections\" is mandatory.");
                }

                // Connections is stored as the raw attribute string in MaxConnections, with no
                // numeric conversion or range check.
                dataExchange.MaxConnections = attributeConnections.Value;

                // Reached only when all six attributes were present, so every listed DataExchange
                // has all of its fields set.
                dataExchangeList.Add(dataExchange);
            }

            return MyResult<List<IDataExchange>>.OK(dataExchangeList);
        }

        /// <summary>
        /// 取得自定義EDS.
        /// </summary>
        /// <param name="edsTags">edsTags.</param>
        /// <returns>設定值.</returns>
        static MyResult<List<IEds>> GetDdfUserDefineExternalLinkEds(IEnumerable<XElement> edsTags)
        {
            var edsList = new List<IEds>();

            foreach (var item in edsTags)
            {
                var eds = new Eds();

                // vendor_Code
                var attributeVendorCode = item.Attribute("VendCode");

                if (attributeVendorCode == null)
                {
                    return MyResult<List<IEds>>.Failure("\"VendCode\" is mandatory.");
                }

                // VendCode, ProdType and ProdCode are each parsed as UInt16 (0..65535); a bad
                // value throws from Parse instead of returning Failure.
                eds.VendCode = UInt16.Parse(attributeVendorCode.Value);

                // prod_Type
                var attributeProdType = item.Attribute("ProdType");

                if (attributeProdType == null)
                {
                    return MyResult<List<IEds>>.Failure("\"ProdType\" is mandatory.");
                }

                eds.ProdType = UInt16.Parse(attributeProdType.Value);

                // prod_Code
                var attributeProdCode = item.Attribute("ProdCode");

                if (attributeProdCode == null)
                {
                    return MyResult<List<IEds>>.Failure("\"ProdCode\" is mandatory.");
                }

                eds.ProdCode = UInt16.Parse(attributeProdCode.Value);

                // MajRev
                var attributeMajRev = item.Attribute("MajRev");

                if (attributeMajRev == null)
                {
                    return MyResult<List<IEds>>.Failure("\"MajRev\" is mandatory.");
                }

                // Revisions are parsed as Byte, so only 0..255 is accepted; "256" raises
                // OverflowException.
                eds.MajRev = Byte.Parse(attributeMajRev.Value);

                // MinRev
                var attributeMinRev = item.Attribute("MinRev");

                if (attributeMinRev == null)
                {
                    return MyResult<List<IEds>>.Failure("\"MinRev\" is mandatory.");
                }

                eds.MinRev = Byte.Parse(attributeMinRev.Value);

                // Added only after all five identity attributes were read.
                edsList.Add(eds);
            }

            return MyResult<List<IEds>>.OK(edsList);
        }

        /// <summary>
        /// 取得自定義ESI.
        /// </summary>
        /// <param name="esiTags">esiTags.</param>
        /// <returns>設定值.</returns>
        static MyResult<List<IEsi>> GetDdfUserDefineExternalLinkEsi(IEnumerable<XElement> esiTags)
        {
            var esiList = new List<IEsi>();

            foreach (var item in esiTags)
            {
                var esi = new Esi();

                // vendor_id
                var attributeVendorId = item.Attribute("VendorId");

                if (attributeVendorId == null)
                {
                    return MyResult<List<IEsi>>.Failure("\"VendorId\" is mandatory.");
                }

                // ESI identity values are parsed as UInt32 (0..4294967295), a wider range than the
                // UInt16 fields used for EDS.
                esi.VendorId = UInt32.Parse(attributeVendorId.Value);

                // product_code
                var attributeProdCode = item.Attribute("ProdCode");

                if (attributeProdCode == null)
                {
                    return MyResult<List<IEsi>>.Failure("\"ProdCode\" is mandatory.");
                }

                // The XML attribute is named ProdCode, but it is stored in the ProductCode
                // property.
                esi.ProductCode = UInt32.Parse(attributeProdCode.Value);

                // revision_No
                var attributeRevisionNo = item.Attribute("RevisionNo");

                if (attributeRevisionNo == null)
                {
                    return MyResult<List<IEsi>>.Failure("\"RevisionNo\" is mandatory.");
                }

                esi.RevisionNo = UInt32.Parse(attributeRevisionNo.Value);

                esiList.Add(esi);
            }

            return MyResult<List<IEsi>>.OK(esiList);
        }

        /// <summary>
        /// 取得自定義PurchaseList.
        /// </summary>
        /// <param name="purchListTags">purchListTags</param>
        /// <returns>設定值.</returns>
        static MyResult<IPurchaseList> GetDdfUserDefinePurchaseList(IEnumerable<XElement> purchListTags)
        {
            // One PurchaseList is filled across all input elements; a category whose element never
            // appears keeps whatever value a new PurchaseList gives it.
            var purchaseList = new PurchaseList();

            // The input is three levels deep: a top element such as Relay, Transistor or
            // NecessaryItems, then category children such as Cable or Board, then the item
            // elements inside each category.
            foreach (var item in purchListTags)
            {
                // 讀取該節點內的屬性是否可編輯 edit
                var edit = item.Attribute("Edit");

                if (edit == null)
                {
                    // Error messages build up the element path, for example "[Relay] -> [Cable] ->
                    // \"Count\" is mandatory.", so the faulty node can be found.
                    return MyResult<IPurchaseList>.Failure("[" + item.Name + "] -> \"Edit\" is mandatory.");
                }

                // 封裝一個內含所有購買項目的容器
                var purchase = new Purchase
                {
                    IsEdit = edit.Value == "1"
                };

                // 讀取節點下分類購買項目
                foreach (var item2 in item.Elements())
                {
                    // 讀取分類購買項目內的子屬性
                    var purchaseType = new PurchaseType();

                    // 讀取此分類購買項目內的次數限制
                    var count = item2.Attribute("Count");

                    // Every category child must carry Count; the check comes before any of its
                    // items are read.
                    if (count == null)
                    {
                        return MyResult<IPurchaseList>.Failure("[" + item.Name + "] -> [" + item2.Name +"] -> \"Count\" is mandatory.");
                    }

                    // Convert.ToUInt32 throws FormatException or OverflowException on non-numeric
                    // or out-of-range text, for example "-1", instead of producing a Failure.
                    purchaseType.Count = Convert.ToUInt32(count.Value);

                    var purchaseItemList = new List<IPurchaseItem>();
                    // 讀取此分類購買項目內的購買內容
                    foreach (var item3 in item2.Elements())
                    {
                        // A new PurchaseItem is made for every child of the category, whatever
                        // that child's element name is.
                        var purchaseItem = new PurchaseItem();

                        var id = item3.Attribute("Id");

                        if (id == null)
                        {
                            return MyResult<IPurchaseList>.Failure("[" + item.Name + "] -> [" + item2.Name + "] -> [" + item3.Name + "] -> \"Id\" is mandatory.");
                        }

                        // Id is converted with the same UInt32 rules as Count.
                        purchaseItem.Id = Convert.ToUInt32(id.Value);

                        var name = item3.Attribute("Name");

                        if (name == null)
                        {
                            return MyResult<IPurchaseList>.Failure("[" + item.Name + "] -> [" + item2.Name + "] -> [" + item3.Name + "] -> \"Name\" is mandatory.");
                        }

                        purchaseItem.Name = name.Value;

                        // The description names in all three languages are optional; when the
                        // attribute is absent the property stays at its default.
                        var descrNameENG = item3.Attribute("DescrName");
                        if (descrNameENG!=null)
                        {
                            purchaseItem.DescrNameENG = descrNameENG.Value;
                        }

                        var descrNameCHT = item3.Attribute("DescrName_CHT");
                        if (descrNameCHT != null)
                        {
                            purchaseItem.DescrNameCHT = descrNameCHT.Value;
                        }

                        var descrNameCHS = item3.Attribute("DescrName_CHS");
                        if (descrNameCHS != null)
                        {
                            purchaseItem.DescrNameCHS = descrNameCHS.Value;
                        }

                        var detailNameENG = item3.Attribute("DetailName");

                        // Unlike the description names, the English DetailName is mandatory; the
                        // Chinese variants after it are optional again.
                        if (detailNameENG == null)
                        {
                            return MyResult<IPurchaseList>.Failure("[" + item.Name + "] -> [" + item2.Name + "] -> [" + item3.Name + "] -> \"DetailName\" is mandatory.");
                        }

                        purchaseItem.DetailNameENG = detailNameENG.Value;

                        var detailNameCHT = item3.Attribute("DetailName_CHT");
                        if (detailNameCHT != null)
                        {
                            purchaseItem.DetailNameCHT = detailNameCHT.Value;
                        }

                        var detailNameCHS = item3.Attribute("DetailName_CHS");
                        if (detailNameCHS != null)
                        {
                            purchaseItem.DetailNameCHS = detailNameCHS.Value;
                        }

                        // The list keeps document order, and duplicate Ids are not rejected.
                        purchaseItemList.Add(purchaseItem);
                    }

                    // 將分類購買項目內的購買內容封裝到子屬性內
                    purchaseType.PurchaseItemList = purchaseItemList;
                    
                    // 讀取此分類購買項目是否為線材 / 模組
                    if (item2.Name.LocalName.Equals("Cable"))
                    {
                        // 把此次購買項目加入到子屬性內
                        purchase.Cable = purchaseType;
                    }
                    else if (item2.Name.LocalName.Equals("Board"))
                    {
                        // The category is matched by LocalName; a child named other than Cable or
                        // Board is still parsed but not attached to the Purchase.
                        purchase.Board = purchaseType;
                    }

                    // 讀取此購買項目類型
                    switch (item.Name.ToString())
                    {
                        // This switch runs once for each category child, so a Relay element with
                        // both Cable and Board assigns the same Purchase twice, and a top element
                        // with no children is never assigned to the list at all.
                        case "Relay":
                            // 把整個項目類型加入到購買列表內
                            purchaseList.Relay = purchase;
                            break;

                        case "Transistor":
                            // 把整個項目類型加入到購買列表內
                            purchaseList.Transistor = purchase;
                            break;

                        case "NecessaryItems":
                            // 把整個項目類型加入到購買列表內
                            purchaseList.NecessaryItems = purchase;
                            break;

                        default:
                            // An unknown top-level name throws NotImplementedException instead of
                            // returning Failure, and only when that element has at least one
                            // category child.
                            throw new NotImplementedException();
                    }
                }
            }            

            // Missing top-level categories do not cause a Failure here; the caller gets whatever
            // subset was present.
            return MyResult<IPurchaseList>.OK(purchaseList);
        }

        /// <summary>
        /// 取得自定義ParamComm.
        /// </summary>
        /// <param name="paramCommTags">paramCommTags.</param>
        /// <returns>設定值.</returns>
        static MyResult<IParamComm> GetDdfUserDefineParamComm(IEnumerable<XElement> paramCommTags)
        {
            // COM and Ethernet entries are gathered in local lists and placed on paramComm only
            // after the loop.
            var paramComm = new ParamComm();
            var comList = new List<ICom>();
            var ethList = new List<IEth>();

            foreach (var item in paramCommTags)
            {
                // The element name prefixes every error message in this method so the failing port
                // or display can be identified.
                string hint = "[" + item.Name + "] ";

                // The switch uses LocalName, so the element names are matched without any XML
                // namespace.
                switch (item.Name.LocalName)
                {
                    case "Display":
                        var display = new Display();

                        var label = item.Attribute("Label");

                        if (label == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"Label\" is mandatory.");
                        }

                        display.Label = label.Value;
                        // When more than one Display element appears, the last one wins because
                        // each overwrites paramComm.Display.
                        paramComm.Display = display;
                        break;

                    case "COM1":
                    // COM1 and COM2 share one parser, and the port name itself is not kept on the
                    // Com object; the two are told apart only by their order in comList.
                    case "COM2":
                        var com = new Com();

                        var iface = item.Attribute("Interface");

                        if (iface == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"Interface\" is mandatory.");
                        }

                        com.Interface = iface.Value;

                        var baudRate = item.Attribute("BaudRate");
                        if (baudRate == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"BaudRate\" is mandatory.");
                        }

                        // All COM settings, BaudRate included, are stored as raw strings without
                        // numeric validation.
                        com.BaudRate = baudRate.Value;

                        var dataFormat = item.Attribute("DataFormat");
                        if (dataFormat == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"DataFormat\" is mandatory.");
                        }
                        com.DataFormat = dataFormat.Value;

                        var stationNum = item.Attribute("StationNum");
                        if (stationNum == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"StationNum\" is mandatory.");
                        }
                        com.StationNum = stationNum .Value;

                        var mode = item.Attribute("Mode");
                        if (mode == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"Mode\" is mandatory.");
                        }

                        com.Mode = mode.Value;

                        // Reached only after Interface, BaudRate, DataFormat, StationNum and Mode
                        // were all present.
                        comList.Add(com);
                        break;

                    case "Eth1":
                    // Eth1 and Eth2 share one parser; as with COM ports, the element name is not
                    // stored.
                    case "Eth2":
                        var eth = new Eth();

                        var Mode = item.Attribute("Mode");
                        if (Mode == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"Mode\" is mandatory.");
                        }

                        eth.Mode = Mode.Value;

                        var ip = item.Attribute("IP");
                        if (ip == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"IP\" is mandatory.");
                        }

                        // IP, Mask and Port are kept as text; their address or port format is not
                        // checked here.
                        eth.IP = ip.Value;

                        var mask = item.Attribute("Mask");
                        if (mask == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"Mask\" is mandatory.");
                        }

                        eth.Mask = mask.Value;

                        var port = item.Attribute("Port");
                        if (port == null)
                        {
                            return MyResult<IParamComm>.Failure($"{hint}-> \"Port\" is mandatory.");
                        }

                        eth.Port = port.Value;

                        ethList.Add(eth);
                        break;

                    default:
                        // Elements with any other name are skipped without error, so unknown
                        // sections do not fail the parse.
                        break;
                }
            }

            // Both lists are assigned even when empty, so callers get empty lists rather than null
            // when no ports are defined.
            paramComm.ComList = comList;
            paramComm.EthList = ethList;

            return MyResult<IParamComm>.OK(paramComm);
        }

        /// <summary>
        /// 取得自定義ParamRW.
        /// </summary>
        /// <param name="paramRWTags">paramRWTags.</param>
        /// <param name="parameterInfoList">parameterInfoList</param>
        /// <param name="validateParameterExistence">是否需確認"Parameter No"內容正確?</param>
        /// <returns>設定值.</returns>
        static MyResult<List<IParamRW>> GetDdfUserDefineParamRW(IEnumerable<XElement> paramRWTags, IEnumerable<IParameterInfo> parameterInfoList, bool validateParameterExistence)
        {
            var paramRWList = new List<IParamRW>();

            foreach (var paramRW in paramRWTags)
            {
                var value = new ParamRW();

                // The Id comes from the element name: "Item-12" becomes "12" after the prefix is
                // removed and parses to 12, while "Item-A" or "Item-70000" fails TryParse.
                if (UInt16.TryParse(paramRW.Name.ToString().Replace("Item-", string.Empty), out UInt16 mappingAddress))
                {
                    value.Id = mappingAddress;
                }
                else
                {
                    // A name without a usable number is reported as a Failure here, unlike the
                    // Parse calls elsewhere that throw.
                    return MyResult<List<IParamRW>>.Failure($"-> [{paramRW.Name}] is mandatory.");
                }

                // name
                var attributeName = paramRW.Attribute("Name");

                if (attributeName == null)
                {
                    return MyResult<List<IParamRW>>.Failure($"-> [{paramRW.Name}] -> \"Name\" is mandatory.");
                }

                value.Name = attributeName.Value;

                // cmd_Read
                var attributeReadFunc = paramRW.Attribute("ReadFunc");

                if (attributeReadFunc == null)
                {
                    return MyResult<List<IParamRW>>.Failure($"-> [{paramRW.Name}] -> \"ReadFunc\" is mandatory.");
                }

                // ReadFunc and WriteFunc are kept as raw strings, with no lookup or conversion.
                value.ReadFunc = attributeReadFunc.Value;

                // cmd_Write
                var attributeWriteFunc = paramRW.Attribute("WriteFunc");

                if (attributeWriteFunc == null)
                {
                    return MyResult<List<IParamRW>>.Failure($"-> [{paramRW.Name}] -> \"WriteFunc\" is mandatory.");
                }

                value.WriteFunc = attributeWriteFunc.Value;

                // area_Code
                var attributeAreaCode = paramRW.Attribute("AreaCode");

                if (attributeAreaCode == null)
                {
                    return MyResult<List<IParamRW>>.Failure($"-> [{paramRW.Name}] -> \"AreaCode\" is mandatory.");
                }

                value.AreaCode = attributeAreaCode.Value;

                // parameter_no
                var attributeParameterNo = paramRW.Attribute("ParamNo");

                if (attributeParameterNo == null)
                {
                    return MyResult<List<IParamRW>>.Failure($"-> [{paramRW.Name}] -> \"ParamNo\" is mandatory.");
                }

                // ParamNo is mandatory as an attribute but may be empty; the existence check below
                // applies only to non-blank values.
                value.ParamNo = attributeParameterNo.Value;

                // The check runs only when the caller asks for it and ParamNo has visible text, so
                // an empty or whitespace ParamNo passes even with validation on.
                if (validateParameterExistence && (!String.IsNullOrWhiteSpace(value.ParamNo)))
                {
                    // 檢查parameter_no是否存在於參數清單中
                    var result = CheckParameterExist(parameterInfoList, value.ParamNo);

                    if (!result.Result)
                    {
                        return MyResult<List<IParamRW>>.Failure(result.ErrorMessage);
                    }
                }

                // Added only after all attributes were read and, when required, the parameter
                // number was confirmed.
                paramRWList.Add(value);
            }

            // Items keep document order, and duplicate Ids from repeated element names are not
            // rejected.
            return MyResult<List<IParamRW>>.OK(paramRWList);
        }

        /// <summary>
        /// 取得自定義Slots.
        /// </summary>
        /// <param name="slotTags">slotTags.</param>
        /// <returns>設定值.</returns>
        static MyResult<List<ISlot>> GetDdfUserDefineSlots(IEnumerable<XElement> slotTags)
        {
            var slotList = new List<ISlot>();

            foreach (var slot in slotTags)
            {
                var value = new Slot();

                //id
                var attributeId = slot.Attribute("Id");

                if (attributeId == null)
                {
                    return MyResult<List<ISlot>>.Failure($"[{slot.Name}] -> \"Id\" is mandatory.");
                }

                // Slot Id is parsed as UInt16; malformed or out-of-range text throws rather than
                // returning Failure.
                value.Id = UInt16.Parse(attributeId.Value);

                var attributeModuleId = slot.Attribute("ModuleId");
                // ModuleId is optional and stored as raw text; when it is absent the property
                // keeps its default.
                if (attributeModuleId != null)
                {
                    value.ModuleId = attributeModuleId.Value;
                }

                var detailMoudleTypeList = new List<DetailModuleType>();
                foreach (var item in slot.Elements())
                {
                    // Every child of a slot must be named exactly "Item" by its full XName; any
                    // other child fails the whole parse, not just that slot.
                    if (item.Name.ToString() != "Item")
                    {
                        return MyResult<List<ISlot>>.Failure($"[{slot.Name}] -> [{item.Name}] is not implement.");
                    }
                    else
                    {
                        var itemType = item.Attribute("Type");
                        if (itemType == null)
                        {
                            return MyResult<List<ISlot>>.Failure($"[{slot.Name}] -> [Item] -> \"Type\" is mandatory.");
                        }

                        // The Type text is mapped to a DetailModuleType through the same
                        // primary-keyword lookup used for ProtocolType.
                        var detailMoudleType = itemType.Value.GetEnumValueFromPrimaryKeyword<DetailModuleType>();

                        // Types keep their document order, and repeats are kept, so a slot can
                        // list the same module type more than once.
                        detailMoudleTypeList.Add(detailMoudleType);
                    }
                }

                // A slot with no Item children gets an empty TypeList rather than null.
                value.TypeList = detailMoudleTypeList;

                slotList.Add(value);
            }

            // Slots are returned in document order, and duplicate Ids are not checked here.
            return MyResult<List<ISlot>>.OK(slotList);
        }
        #endregion

    }
}
