/*
 * Acts as the client side of a request/response exchange over a local named pipe. GetData turns
 * one command enum value and its parameters into an XML request. GetDataFromIPCServer sends that
 * request and gathers a reply that arrives in acknowledged chunks, and RespStrToObj parses the
 * reply into a CTDrvIPC_RespData object. Every call opens a fresh pipe connection and closes it
 * before returning, so the only instance state is the pipe name given to the constructor. Request
 * and reply share one vocabulary of element and attribute names held in the constants below, and
 * malformed replies raise exceptions instead of returning a half-filled object.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Pipes;
using System.Xml;
using PelreLin.DranoVel.UIFramework.Helpers;


namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    /// <summary>
    /// Holds only the pipe name; building the request, moving it over the pipe and parsing the
    /// reply all happen inside each GetData call.
    /// </summary>
    public class CTDrvIPC_Client
    {
        private const string KEYWORD_TRUE = "true";
        private const string KEYWORD_FALSE = "false";

        /// <summary>
        /// Values of the id attribute on each Item element inside a GetServerSWbasicData reply;
        /// RespStrToObj maps each one to a field of the response object and to one slot of its
        /// six-flag completeness check.
        /// </summary>
        private const string ITEM_PLC_DRI_NAME = "PLC_DriverName";
        private const string ITEM_PLC_DRI_ID = "PLC_DriverID";
        private const string ITEM_PLC_IP = "PLC_IP";
        private const string ITEM_PLC_STATION_NUMBER = "PLC_StationNumber";
        private const string ITEM_PLC_MACHINE_ID = "PLC_MachineID";
        private const string ITEM_MULTI_LANG = "MultiLang";

        /// <summary>
        /// Envelope names: a request is built as CommissionToolProtocol, then Request, then one
        /// command element, and a reply must contain exactly one Response element, found at any
        /// depth in the document.
        /// </summary>
        private const string XML_TAG_COMMISSION_TOOL_PROTOCOL = "CommissionToolProtocol";
        private const string XML_TAG_REQ = "Request";
        private const string XML_TAG_RESP = "Response";
        private const string XML_TAG_ITEM = "Item";

        //Request
        //============================================
        //Request to DriverService

        private const string XML_TAG_GET_SERVER_DATA = "GetServerSWbasicData";

        /// <summary>
        /// Command element names also name the matching sections of a reply; RespStrToObj looks
        /// each one up under Response to decide which fields of the result to fill.
        /// </summary>
        private const string XML_TAG_PROG_NAME_LIST = "GetProgNameList";
        private const string XML_TAG_PROG_NAME = "ProgName";

        private const string XML_TAG_STATE = "State";
        private const string XML_TAG_SOURCE_NAME = "SourceName";

        private const string XML_TAG_INTELLISENSE = "GetIntelliSenseHints";
        private const string XML_TAG_HINT = "Hint";

        private const string XML_TAG_GET_VAR_INFO = "GetVarInfoByVarName";
        private const string XML_TAG_GET_VAR_INFO_FROM_STRUCT = "GetVarInfoesFromStructuredVar";
        private const string XML_TAG_CHK_USER_VISIBLE_REGISTER = "ChkUserVisibleRegister";
        /// <summary>
        /// Child elements of each VarInfo in a reply; each must occur exactly once under the
        /// element being parsed, otherwise parsing throws.
        /// </summary>
        private const string XML_TAG_FULL_VAR_NAME = "FullVarName";
        private const string XML_TAG_VAR_NAME = "VarName";
        private const string XML_TAG_VAR_ADDR = "VarAddr";
        private const string XML_TAG_VAR_DATATYPE = "VarDataType";
        private const string XML_TAG_VAR_COMMENT = "VarComment";

        /// <summary>
        /// The two list commands carry no parameters; their replies are flat lists of TableName or
        /// Namespace elements copied in document order.
        /// </summary>
        private const string XML_TAG_GVL_NAMES = "GetGlobalVarTableNames";
        private const string XML_TAG_GET_NAMESPACE_LIST = "GetNamespaceList";
        private const string XML_TAG_TABLE_NAME = "TableName";
        private const string XML_TAG_NAMESPACE = "Namespace";

        /// <summary>
        /// Register and variable browsing commands; GetData checks their request parameters, and
        /// their reply sections are parsed in the second half of RespStrToObj.
        /// </summary>
        private const string XML_TAG_CHK_REGISTER = "ChkRegisterName";
        private const string XML_TAG_GET_VARIABLES = "GetVariables";
        private const string XML_TAG_GET_STRUCTURED_VARIABLES = "GetStructuredVariables";
        private const string XML_TAG_GET_PS_CURRENT_FUNC_STATE = "GetPScurrentFuncState";

        /// <summary>
        /// Children of a RegisterInfo reply; SrcTypes wraps any number of Type elements, while the
        /// others hold single values.
        /// </summary>
        private const string XML_TAG_REGISTER_NAME = "RegisterName";
        private const string XML_TAG_SOURCE_TYPES = "SrcTypes";
        private const string XML_TAG_TYPE = "Type";
        private const string XML_TAG_MODBUS_ADDR = "ModbusAddr";
        private const string XML_TAG_REGISTER_COMMENT = "RegComment";

        private const string XML_TAG_LITE_VAR_INFO = "LiteVarInfo";
        /// <summary>
        /// Children of each SimpleVarInfo in GetVariables and GetStructuredVariables replies; the
        /// flag elements must hold text that bool.TryParse accepts.
        /// </summary>
        private const string XML_TAG_SIMPLE_VAR_INFO = "SimpleVarInfo";
        private const string XML_TAG_IS_STRUCTURED_VAR = "IsStructuredVar";
        private const string XML_TAG_HAS_CHILD_STRUCTURED_VAR = "HasChildStructuredVar";

        private const string XML_TAG_VAR_INFO = "VarInfo";
        private const string XML_TAG_VAR_INFOES = "VarInfoes";

        private const string XML_TAG_REGISTER_INFO = "RegisterInfo";

        private const string XML_TAG_IS_OUT_OF_RANGE = "IsOutOfRange";
        private const string XML_TAG_USER_VISIBLE = "UserVisible";

        /// <summary>
        /// Array description inside a SimpleVarInfo; BeginIndex, EndIndex and MemberDataType are
        /// read only when IsArrayInstance parses as true, and the indices are kept as text, not
        /// numbers.
        /// </summary>
        private const string XML_TAG_IS_ARRAY_INSTANCE = "IsArrayInstance";
        private const string XML_TAG_ARRAY_MEMBER_DESC = "ArrayMemberDesc";
        private const string XML_TAG_BEGIN_INDEX = "BeginIndex";
        private const string XML_TAG_END_INDEX = "EndIndex";
        private const string XML_TAG_MEMBER_DATA_TYPE = "MemberDataType";
        /// <summary>
        /// ReadToEnd is a boolean element in a GetVarInfoesFromStructuredVar reply, searched
        /// anywhere under that section.
        /// </summary>
        private const string XML_TAG_READ_TO_END = "ReadToEnd";

        private const string XML_TAG_SIMPLE_REGISTER_INFO = "SimpleRegisterInfo";



        /// <summary>
        /// Attribute names set on the request's command element; the path, maxCnt, registerName,
        /// registerCount and func attributes are also read back from the reply section into the
        /// Asking fields.
        /// </summary>
        private const string XML_ATTR_VERSION = "version";
        private const string XML_ATTR_TYPE = "type";
        private const string XML_ATTR_ID = "id";
        private const string XML_ATTR_INPUT = "input";
        private const string XML_ATTR_REGISTER_NAME = "registerName";
        private const string XML_ATTR_REGISTER_COUNT = "registerCount";
        private const string XML_ATTR_PATH = "path";
        private const string XML_ATTR_MAX_CNT = "maxCnt";
        private const string XML_ATTR_CNT = "cnt";
        private const string XML_ATTR_VAR_SCR = "varSrc";
        private const string XML_ATTR_VAR_FUNC = "func";

        //Current IPC Protocol version
        private const string CURR_PROTOCOL_VERSION = "1.0";

        //PS online state check source
        public const string FUNC_PS_ONLINE_STATE = "PSonlineState";
        /// <summary>
        /// A caller passes one of these as the single parameter of CTDIPC_GetPScurrentFuncState,
        /// and RespStrToObj compares the reply's func attribute against them to decide whether
        /// State is parsed as a boolean (compiled check) or kept as text (online state).
        /// </summary>
        public const string FUNC_PRJ_OF_PS_IS_COMPILED = "PrjOfPSisCompiled";
        //============================================

        private string pipeName = "";
        /// <summary>
        /// Read-only view of the pipe name given to the constructor; there is no setter, so an
        /// instance always talks to the same pipe.
        /// </summary>
        public string NamePipe { get { return pipeName; } }


        /// <summary>
        /// Stores the pipe name only; nothing connects until GetData runs, so a wrong or unserved
        /// name surfaces later as a connect timeout.
        /// </summary>
        public CTDrvIPC_Client(string pipeName)
        {
            this.pipeName = pipeName;
        }


        //Send data to xmlr ipc server
        private string GetDataFromIPCServer(string reqStr)
        {
            // Connects to the pipe on the local machine (".") for reading and writing; one stream
            // is opened per request and closed in the finally block below, whether the exchange
            // succeeds or throws.
            NamedPipeClientStream aCSPipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
            string respStr = "";
            try
            {
                // Waits at most 100 milliseconds for the server; if none accepts in time,
                // NamedPipeClientStream throws TimeoutException, which passes through the finally
                // block to the caller of GetData.
                aCSPipe.Connect(100);
                // StreamString wraps the pipe and supplies the string framing used by WriteString
                // and ReadString, so both ends must use the same framing.
                StreamString objSSStream = new StreamString(aCSPipe);

                //Send request
                objSSStream.WriteString(reqStr);

                //Recev response
                while (true)
                {
                    // Each chunk begins with a header of the form {remainedBytes=N} followed by a
                    // slice of the reply. Trim removes whitespace at both ends of the chunk,
                    // including any at the edges of its payload. A blank chunk ends the loop with
                    // whatever has been collected, so a blank first chunk yields an empty string.
                    string strbuffer = objSSStream.ReadString().Trim();

                    if (string.IsNullOrEmpty(strbuffer))
                        break;

                    // Example: for the chunk "{remainedBytes=5}abc" the first } is at index 16,
                    // the header substring is "{remainedBytes=5}", the two Replace calls leave
                    // "5", and the payload taken below is "abc". A chunk with no } gives index -1
                    // and an empty header, and int.Parse then throws FormatException.
                    int idxOfBracket = strbuffer.IndexOf("}");
                    int remainedBytes = int.Parse(strbuffer.Substring(0, idxOfBracket + 1)
                                                                .Replace("{remainedBytes=", "")
                                                                .Replace("}", ""));

                    // The finally block appends the payload on every path, so the last chunk,
                    // whose header says zero, is kept even though the loop breaks before sending
                    // an acknowledgement.
                    try
                    {
                        if (remainedBytes == 0)
                            break;

                        // A non-zero count means more data follows; sending OK asks the server for
                        // the next chunk, and the loop then blocks on the next ReadString.
                        objSSStream.WriteString("OK");
                    }
                    finally
                    {
                        // Payloads are concatenated in arrival order; headers never become part of
                        // the result.
                        respStr = respStr + strbuffer.Substring(idxOfBracket + 1);
                    }                    
                }
            }
            finally
            {
                // Runs even when Connect, a read or int.Parse throws, so the pipe is released on
                // every path.
                aCSPipe.Close();
            }

            // Returns the joined payloads, or an empty string when the first chunk read was blank.
            return respStr;
        }


        //Transfer xml response string to object
        private CTDrvIPC_RespData RespStrToObj(string respStr)
        {
            // LoadXml throws XmlException for text that is not well-formed XML, for example a
            // reply cut short, and nothing in this method catches it.
            XmlDocument xmlReq = new XmlDocument();
            xmlReq.LoadXml(respStr);


            //Parsing the Resp xml file ...
            CTDrvIPC_RespData respObj = new CTDrvIPC_RespData();
            // GetElementsByTagName searches all descendants, so the single Response element may
            // sit at any depth; zero or several of them throw before any field is filled.
            XmlNodeList respList = xmlReq.GetElementsByTagName(XML_TAG_RESP);

            if (respList == null || respList.Count != 1)
            {
                throw new Exception("Resp format error ...");
            }

            XmlElement respNode = (XmlElement)respList.Item(0);


            //Response for GetServerSWbasicData
            //Get target's driver info data
            XmlNodeList basicServerDataList = respNode.GetElementsByTagName(XML_TAG_GET_SERVER_DATA);
            // Each section below is optional and checked on its own, so one reply may fill several
            // groups of fields in the same object. A section that does appear must appear exactly
            // once, or the whole parse throws. Sections are read in a fixed order, so when two of
            // them set the same field the later one wins.
            if (basicServerDataList != null && basicServerDataList.Count > 0)
            {
                if (basicServerDataList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlNodeList itemList = ((XmlElement)basicServerDataList.Item(0)).GetElementsByTagName(XML_TAG_ITEM);
                if (itemList != null)
                {
                    // One flag per expected item, in the order DriverName, DriverID, IP,
                    // StationNumber, MachineID, MultiLang; HasResp_ServerSWData below is true only
                    // when all six are set.
                    bool[] hasExistedArray = new bool[6];

                    foreach (XmlElement item in itemList)
                    {
                        // Items are matched on their id attribute; unknown ids fall through every
                        // test and are ignored, and a repeated id overwrites the earlier value.
                        string itemID = item.GetAttribute(XML_ATTR_ID);
                        if (itemID.Equals(ITEM_PLC_DRI_NAME))
                        {
                            respObj.PLC_DriverName = item.InnerText;
                            hasExistedArray[0] = true;

                            continue;
                        }

                        if (itemID.Equals(ITEM_PLC_DRI_ID))
                        {
                            respObj.PLC_DriverID = item.InnerText;
                            hasExistedArray[1] = true;

                            continue;
                        }

                        if (itemID.Equals(ITEM_PLC_IP))
                        {
                            respObj.PLC_IP = item.InnerText;
                            hasExistedArray[2] = true;

                            continue;
                        }

                        if (itemID.Equals(ITEM_PLC_STATION_NUMBER))
                        {
                            // The station number must parse as an int: "12" sets the field to 12
                            // and sets its flag, while "abc" or an empty element throws.
                            string strStationNum = item.InnerText;
                            int stationNum = 0;

                            if (int.TryParse(strStationNum, out stationNum))
                            {
                                respObj.PLC_StationNumber = stationNum;
                                hasExistedArray[3] = true;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }

                            continue;
                        }

                        if (itemID.Equals(ITEM_PLC_MACHINE_ID))
                        {
                            respObj.PLC_MachineID = item.InnerText;
                            // MachineID and MultiLang count as present only when their text is not
                            // blank, so an element holding only spaces is stored but keeps
                            // HasResp_ServerSWData false.
                            hasExistedArray[4] = !string.IsNullOrEmpty(respObj.PLC_MachineID.Trim());

                            continue;
                        }

                        if (itemID.Equals(ITEM_MULTI_LANG))
                        {
                            respObj.MultiLang = item.InnerText;
                            hasExistedArray[5] = !string.IsNullOrEmpty(respObj.MultiLang.Trim());

                            continue;
                        }
                    }

                    // Example: a reply with all six items but an empty MultiLang stores every
                    // value yet reports false here.
                    respObj.HasResp_ServerSWData = hasExistedArray[0] && hasExistedArray[1] &&
                                                   hasExistedArray[2] && hasExistedArray[3] &&
                                                   hasExistedArray[4] && hasExistedArray[5];
                }
            }


            //Response for GetGlobalVarTableNames
            XmlNodeList gvlNamesList = respNode.GetElementsByTagName(XML_TAG_GVL_NAMES);
            if (gvlNamesList != null && gvlNamesList.Count > 0)
            {
                if (gvlNamesList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                // Table names are copied in document order, duplicates included; an empty section
                // adds nothing.
                XmlNodeList tableNameList = ((XmlElement)gvlNamesList.Item(0)).GetElementsByTagName(XML_TAG_TABLE_NAME);
                if (tableNameList != null)
                {
                    foreach (XmlNode tableName in tableNameList)
                    {
                        respObj.GlobalVarTableNameList.Add(tableName.InnerText);
                    }
                }
            }


            //Response for GetNamespaceList
            XmlNodeList namespaceList = respNode.GetElementsByTagName(XML_TAG_GET_NAMESPACE_LIST);
            if (namespaceList != null && namespaceList.Count > 0)
            {
                if (namespaceList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                // Namespaces are copied the same way, one entry per Namespace element found
                // anywhere under the section.
                XmlNodeList namespacesList = ((XmlElement)namespaceList.Item(0)).GetElementsByTagName(XML_TAG_NAMESPACE);
                if (namespacesList != null)
                {
                    foreach (XmlNode name in namespacesList)
                    {
                        respObj.NamespaceList.Add(name.InnerText);
                    }
                }
            }


            //Response for GetProgNameList
            XmlNodeList progNameList = respNode.GetElementsByTagName(XML_TAG_PROG_NAME_LIST);
            if (progNameList != null && progNameList.Count > 0)
            {
                if (progNameList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                // Program names are copied in document order, one entry per ProgName element under
                // the section.
                XmlNodeList progNames = ((XmlElement)progNameList.Item(0)).GetElementsByTagName(XML_TAG_PROG_NAME);
                if (progNames != null)
                {
                    foreach (XmlNode progName in progNames)
                    {
                        respObj.ProgNameList.Add(progName.InnerText);
                    }
                }
            }


            //Response for GetIntelliSenseHints
            XmlNodeList intelHintList = respNode.GetElementsByTagName(XML_TAG_INTELLISENSE);
            if (intelHintList != null && intelHintList.Count > 0)
            {
                if (intelHintList.Count != 1)                                                 
                {
                    throw new Exception("Resp format error ...");
                }

                // Hints are copied in document order, one entry per Hint element, with no
                // filtering or sorting.
                XmlNodeList hints = ((XmlElement)intelHintList.Item(0)).GetElementsByTagName(XML_TAG_HINT);
                if (hints != null)
                {
                    foreach (XmlNode hint in hints)
                    {
                        respObj.IntelliSenseHints.Add(hint.InnerText);
                    }
                }
            }


            //Response for GetVarInfoByVarName
            XmlNodeList varInfoList = respNode.GetElementsByTagName(XML_TAG_GET_VAR_INFO);
            if (varInfoList != null && varInfoList.Count > 0)
            {
                if (varInfoList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement varInfoElem = (XmlElement)varInfoList.Item(0);
                // The path attribute goes into AskingVarName before the body is checked, so the
                // caller can match the reply to the name it asked about even when no VarInfo came
                // back.
                respObj.AskingVarName = varInfoElem.GetAttribute(XML_ATTR_PATH);

                varInfoList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_INFO);
                // No VarInfo, or more than one, counts as a not-found result and not as an error:
                // the detail fields are reset to empty strings and HasResp_VarInfo is false.
                if (varInfoList == null || varInfoList.Count != 1)
                {
                    respObj.SourceName = "";
                    respObj.FullVarName = "";
                    respObj.VarAddr = "";
                    respObj.VarDataType = "";
                    respObj.VarComment = "";
                    respObj.HasResp_VarInfo = false;
                }
                else
                {
                    // The five detail elements are searched under the whole section, not just
                    // under VarInfo, and each must occur exactly once; a missing or repeated one
                    // throws.
                    XmlNodeList srcNameList = varInfoElem.GetElementsByTagName(XML_TAG_SOURCE_NAME);
                    if (srcNameList == null || srcNameList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList fullVarNameList = varInfoElem.GetElementsByTagName(XML_TAG_FULL_VAR_NAME);
                    if (fullVarNameList == null || fullVarNameList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    // varInfoList is reused here to hold the VarAddr matches, and the address read
                    // below comes from this reused list.
                    varInfoList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_ADDR);
                    if (varInfoList == null || varInfoList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList dataTypeList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_DATATYPE);
                    if (dataTypeList == null || dataTypeList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList varCommentList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_COMMENT);
                    if (varCommentList == null || varCommentList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlElement srcNameElem = (XmlElement)srcNameList.Item(0);
                    respObj.SourceName = srcNameElem.InnerText;
                    XmlElement fullVarElem = (XmlElement)fullVarNameList.Item(0);
                    respObj.FullVarName = fullVarElem.InnerText;
                    XmlElement varAddrElem = (XmlElement)varInfoList.Item(0);
                    respObj.VarAddr = varAddrElem.InnerText;
                    XmlElement dataTypeElem = (XmlElement)dataTypeList.Item(0);
                    respObj.VarDataType = dataTypeElem.InnerText;
                    XmlElement varCommentElem = (XmlElement)varCommentList.Item(0);
                    respObj.VarComment = varCommentElem.InnerText;

                    // Set only after all five values have been stored.
                    respObj.HasResp_VarInfo = true;
                }
            }


            //Response for GetVarInfoesFromStructuredVar
            XmlNodeList varInfoesList = respNode.GetElementsByTagName(XML_TAG_GET_VAR_INFO_FROM_STRUCT);
            if (varInfoesList != null && varInfoesList.Count > 0)
            {
                // This section requires a count of exactly 1 for this tag name.
                if (varInfoesList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement varInfoesElem = (XmlElement)varInfoesList.Item(0);
                // Path and maxCnt are copied back as text; maxCnt is not parsed as a number here.
                respObj.AskingStructVarPath = varInfoesElem.GetAttribute(XML_ATTR_PATH);
                respObj.AskingMaxCnt = varInfoesElem.GetAttribute(XML_ATTR_MAX_CNT);
                
                varInfoesList = varInfoesElem.GetElementsByTagName(XML_TAG_VAR_INFOES);
                // A missing or repeated VarInfoes element means no members: ReadToEnd false, count
                // zero and the member list cleared.
                if (varInfoesList == null || varInfoesList.Count != 1)
                {
                    respObj.ReadToEnd = false;
                    respObj.VarInfoesCnt = 0;
                    respObj.StructVarInfoes.Clear();
                }
                else
                {
                    // ReadToEnd is searched under the whole section and must occur once, with text
                    // bool.TryParse accepts such as "true" or "False"; anything else throws.
                    XmlNodeList readToEndList = varInfoesElem.GetElementsByTagName(XML_TAG_READ_TO_END);
                    if (readToEndList == null || readToEndList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlElement readToEndElem = (XmlElement)readToEndList.Item(0);
                    bool readToEnd = false;

                    if (bool.TryParse(readToEndElem.InnerText, out readToEnd))
                    {
                        respObj.ReadToEnd = readToEnd;
                    }
                    else
                    {
                        throw new Exception("Resp format error ...");
                    }

                    // The cnt attribute sits on the section element itself, not on VarInfoes, and
                    // must parse as an int; a missing attribute gives an empty string, which fails
                    // to parse and throws.
                    string strCnt = varInfoesElem.GetAttribute(XML_ATTR_CNT);
                    int cnt = 0;

                    if (int.TryParse(strCnt, out cnt))
                    {
                        respObj.VarInfoesCnt = cnt;
                    }
                    else
                    {
                        throw new Exception("Resp format error ...");
                    }


                    //VarInfoes of structuredVar info, to show child struct members 
                    foreach (XmlNode varInfoChildNode in ((XmlElement)varInfoesList.Item(0)).GetElementsByTagName(XML_TAG_VAR_INFO))
                    {
                        // Each VarInfo under VarInfoes becomes one VarInfo object, with the same
                        // five child elements required exactly once per entry, appended in
                        // document order. VarInfoesCnt comes from the attribute, not from this
                        // loop, so the two are not compared.
                        if (varInfoChildNode is XmlElement)
                        {
                            XmlElement varInfoElem = (XmlElement)varInfoChildNode;
                            XmlNodeList srcNameList = varInfoElem.GetElementsByTagName(XML_TAG_SOURCE_NAME);
                            if (srcNameList == null || srcNameList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList fullVarNameList = varInfoElem.GetElementsByTagName(XML_TAG_FULL_VAR_NAME);
                            if (fullVarNameList == null || fullVarNameList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList varAddrList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_ADDR);
                            if (varAddrList == null || varAddrList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList dataTypeList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_DATATYPE);
                            if (dataTypeList == null || dataTypeList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList varCommentList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_COMMENT);
                            if (varCommentList == null || varCommentList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            // A new object per entry, so no value carries over from the previous
                            // member.
                            VarInfo varInfoBuff = new VarInfo();

                            XmlElement srcNameElem = (XmlElement)srcNameList.Item(0);
                            varInfoBuff.SourceName = srcNameElem.InnerText;
                            XmlElement fullVarElem = (XmlElement)fullVarNameList.Item(0);
                            varInfoBuff.FullVarName = fullVarElem.InnerText;
                            XmlElement varAddrElem = (XmlElement)varAddrList.Item(0);
                            varInfoBuff.VarAddr = varAddrElem.InnerText;
                            XmlElement dataTypeElem = (XmlElement)dataTypeList.Item(0);
                            varInfoBuff.VarDataType = dataTypeElem.InnerText;
                            XmlElement varCommentElem = (XmlElement)varCommentList.Item(0);
                            varInfoBuff.VarComment = varCommentElem.InnerText;

                            respObj.StructVarInfoes.Add(varInfoBuff);
                        }
                    }
                }
            }


            //Response for ChkUserVisibleRegister
            XmlNodeList regInfoesList = respNode.GetElementsByTagName(XML_TAG_CHK_USER_VISIBLE_REGISTER);
            if (regInfoesList != null && regInfoesList.Count > 0)
            {
                if (regInfoesList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement regInfoesElem = (XmlElement)regInfoesList.Item(0);
                // registerName is copied back as text, and registerCount must parse as an int,
                // otherwise the parse throws before any register is read.
                respObj.AskingRegName = regInfoesElem.GetAttribute(XML_ATTR_REGISTER_NAME);
                string strCnt = regInfoesElem.GetAttribute(XML_ATTR_REGISTER_COUNT);
                int cnt = 0;

                if (int.TryParse(strCnt, out cnt))
                {
                    respObj.AskingRegCount = cnt;
                }
                else
                {
                    throw new Exception("Resp format error ...");
                }

                
                regInfoesList = regInfoesElem.GetElementsByTagName(XML_TAG_SIMPLE_REGISTER_INFO);
                // With no SimpleRegisterInfo elements RegisterInfoes is cleared; otherwise every
                // one found anywhere under the section is parsed.
                if (regInfoesList == null || regInfoesList.Count < 1)
                {
                    respObj.RegisterInfoes.Clear();
                }
                else
                {
                    foreach (XmlNode regInfoNode in regInfoesList)
                    {
                        if (regInfoNode is XmlElement)
                        {
                            XmlElement regInfoElem = (XmlElement)regInfoNode;

                            // Each entry needs exactly one RegisterName and one IsOutOfRange, and
                            // the flag must be text bool.TryParse accepts.
                            XmlNodeList regNameList = regInfoElem.GetElementsByTagName(XML_TAG_REGISTER_NAME);
                            if (regNameList == null || regNameList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList isOutOfRangeList = regInfoElem.GetElementsByTagName(XML_TAG_IS_OUT_OF_RANGE);
                            if (isOutOfRangeList == null || isOutOfRangeList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            SimpleRegisterInfo regInfoBuff = new SimpleRegisterInfo();

                            XmlElement regNameElem = (XmlElement)regNameList.Item(0);
                            regInfoBuff.RegisterName = regNameElem.InnerText;

                            XmlElement isOuteOfRangeElem = (XmlElement)isOutOfRangeList.Item(0);
                            bool isOutOfRange = false;

                            if (bool.TryParse(isOuteOfRangeElem.InnerText, out isOutOfRange))
                            {
                                regInfoBuff.IsOutOfRange = isOutOfRange;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }

                            // Entries are appended in document order, one per SimpleRegisterInfo.
                            respObj.RegisterInfoes.Add(regInfoBuff);
                        }
                    }
                }
            }


            //Response for GetPScurrentFuncState
            XmlNodeList psFuncStateList = respNode.GetElementsByTagName(XML_TAG_GET_PS_CURRENT_FUNC_STATE);
            if (psFuncStateList != null && psFuncStateList.Count > 0)
            {
                if (psFuncStateList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement psFuncStateElem = (XmlElement)psFuncStateList.Item(0);
                // The func attribute decides how the State text is read, so it must equal one of
                // the public FUNC_ constants exactly; the == comparison is ordinal and
                // case-sensitive.
                respObj.AskingFuncName = psFuncStateElem.GetAttribute(XML_ATTR_VAR_FUNC);

                XmlNodeList psStateList = psFuncStateElem.GetElementsByTagName(XML_TAG_STATE);

                if (psStateList != null && psStateList.Count > 0)
                {
                    // Only the first State element is used; any later ones are ignored.
                    XmlElement psStateElement = (XmlElement)psStateList.Item(0);

                    // For the compiled check, State must parse as a boolean or the parse throws;
                    // for the online check the text is kept as received. Any other func name
                    // stores nothing and leaves HasResp_PSFuncState untouched.
                    if (respObj.AskingFuncName == FUNC_PRJ_OF_PS_IS_COMPILED)
                    {
                        bool psIsCompiled = false;

                        if (bool.TryParse(psStateElement.InnerText, out psIsCompiled))
                        {
                            respObj.PrjOfPSisCompiled = psIsCompiled;
                            respObj.HasResp_PSFuncState = true;
                        }
                        else
                        {
                            throw new Exception("Resp format error ...");
                        }
                    }
                    else if (respObj.AskingFuncName == FUNC_PS_ONLINE_STATE)
                    {
                        respObj.PSonlineState = psStateElement.InnerText;
                        respObj.HasResp_PSFuncState = true;
                    }
                }
                else
                {
                    respObj.HasResp_RegInfo = false;
                }
            }


            //Response for ChkRegisterName
            XmlNodeList regList = respNode.GetElementsByTagName(XML_TAG_CHK_REGISTER);
            if (regList != null && regList.Count > 0)
            {
                if (regList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement regElem = (XmlElement)regList.Item(0);
                // When both register sections are present, this later section overwrites the
                // AskingRegName set by the ChkUserVisibleRegister section.
                respObj.AskingRegName = regElem.GetAttribute(XML_ATTR_REGISTER_NAME);

                XmlNodeList regInfoList = regElem.GetElementsByTagName(XML_TAG_REGISTER_INFO);

                // A missing or repeated RegisterInfo is the not-found case: name, address and
                // comment are emptied, IsOutOfRange becomes true, UserVisible false, SourceTypes
                // is cleared and HasResp_RegInfo is false.
                if (regInfoList == null || regInfoList.Count != 1)
                {
                    respObj.RegName = "";
                    respObj.IsOutOfRange = true;
                    respObj.UserVisible = false;
                    respObj.SourceTypes.Clear();
                    respObj.ModbusAddr = "";
                    respObj.RegComment = "";
                    respObj.HasResp_RegInfo = false;

                }
                else
                {
                    // The six detail elements are searched under the whole ChkRegisterName section
                    // and each must occur exactly once; regInfoList is reused to hold the
                    // RegisterName matches.
                    regInfoList = regElem.GetElementsByTagName(XML_TAG_REGISTER_NAME);
                    if (regInfoList == null || regInfoList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList isOutOfRangeList = regElem.GetElementsByTagName(XML_TAG_IS_OUT_OF_RANGE);
                    if (isOutOfRangeList == null || isOutOfRangeList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList userVisibleList = regElem.GetElementsByTagName(XML_TAG_USER_VISIBLE);
                    if (userVisibleList == null || userVisibleList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList srcTypeList = regElem.GetElementsByTagName(XML_TAG_SOURCE_TYPES);
                    if (srcTypeList == null || srcTypeList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList modbusAddrList = regElem.GetElementsByTagName(XML_TAG_MODBUS_ADDR);
                    if (modbusAddrList == null || modbusAddrList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlNodeList regCommentList = regElem.GetElementsByTagName(XML_TAG_REGISTER_COMMENT);
                    if (regCommentList == null || regCommentList.Count != 1)
                    {
                        throw new Exception("Resp format error ...");
                    }


                    XmlElement regNameElem = (XmlElement)regInfoList.Item(0);
                    respObj.RegName = regNameElem.InnerText;

                    XmlElement isOuteOfRangeElem = (XmlElement)isOutOfRangeList.Item(0);
                    bool isOutOfRange = false;

                    // IsOutOfRange and UserVisible must each hold text bool.TryParse accepts,
                    // otherwise the parse throws.
                    if (bool.TryParse(isOuteOfRangeElem.InnerText, out isOutOfRange))
                    {
                        respObj.IsOutOfRange = isOutOfRange;
                    }
                    else
                    {
                        throw new Exception("Resp format error ...");
                    }

                    XmlElement usrVisEleme = (XmlElement)userVisibleList.Item(0);
                    bool userVisible = false;

                    if (bool.TryParse(usrVisEleme.InnerText, out userVisible))
                    {
                        respObj.UserVisible = userVisible;
                    }
                    else
                    {
                        throw new Exception("Resp format error ...");
                    }

                    // SrcTypes may hold any number of Type elements, none included; each text is
                    // appended to SourceTypes in document order.
                    XmlNodeList srcTypes = ((XmlElement)srcTypeList.Item(0)).GetElementsByTagName(XML_TAG_TYPE);
                    if (srcTypes != null)
                    {
                        foreach (XmlNode srcType in srcTypes)
                        {
                            respObj.SourceTypes.Add(srcType.InnerText);
                        }
                    }

                    XmlElement modbusElem = (XmlElement)modbusAddrList.Item(0);
                    respObj.ModbusAddr = modbusElem.InnerText;
                    XmlElement regCommElem = (XmlElement)regCommentList.Item(0);
                    respObj.RegComment = regCommElem.InnerText;


                    // Set only after every register detail has been stored.
                    respObj.HasResp_RegInfo = true;
                }
            }


            //Response for GetVariables
            XmlNodeList simpVarInfoesList = respNode.GetElementsByTagName(XML_TAG_GET_VARIABLES);
            if (simpVarInfoesList != null && simpVarInfoesList.Count > 0)
            {
                if (simpVarInfoesList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement simpVarInfoesElem = (XmlElement)simpVarInfoesList.Item(0);
                // The requested path is copied into AskingVarPath; the SimpleVarInfo list may be
                // empty, in which case nothing is added to Variables.
                respObj.AskingVarPath = simpVarInfoesElem.GetAttribute(XML_ATTR_PATH);
                
                XmlNodeList simpVarInfoList = simpVarInfoesElem.GetElementsByTagName(XML_TAG_SIMPLE_VAR_INFO);
                if (simpVarInfoList != null)
                {
                    foreach (XmlNode simpVarInfoNode in simpVarInfoList)
                    {
                        if (simpVarInfoNode is XmlElement)
                        {
                            XmlElement simpVarInfoElem = (XmlElement)simpVarInfoNode;
                            // VarName, IsStructuredVar, HasChildStructuredVar, IsArrayInstance and
                            // ArrayMemberDesc must each occur exactly once per entry, while
                            // VarDataType is optional.
                            XmlNodeList varNameList = simpVarInfoElem.GetElementsByTagName(XML_TAG_VAR_NAME);
                            if (varNameList == null || varNameList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            // When VarDataType is absent, Item(0) returns null and the data type
                            // below falls back to an empty string.
                            XmlNodeList dataTypeList = simpVarInfoElem.GetElementsByTagName(XML_TAG_VAR_DATATYPE);

                            XmlNodeList isStructToolList = simpVarInfoElem.GetElementsByTagName(XML_TAG_IS_STRUCTURED_VAR);
                            if (isStructToolList == null || isStructToolList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList hasChildStructList = simpVarInfoElem.GetElementsByTagName(XML_TAG_HAS_CHILD_STRUCTURED_VAR);
                            if (hasChildStructList == null || hasChildStructList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList isArrayInstList = simpVarInfoElem.GetElementsByTagName(XML_TAG_IS_ARRAY_INSTANCE);
                            if (isArrayInstList == null || isArrayInstList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList arrayMemDescList = simpVarInfoElem.GetElementsByTagName(XML_TAG_ARRAY_MEMBER_DESC);
                            if (arrayMemDescList == null || arrayMemDescList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }


                            SimpleVarInfo simpVarInfo = new SimpleVarInfo();


                            XmlElement varNameElem = (XmlElement)varNameList.Item(0);
                            simpVarInfo.VarName = varNameElem.InnerText;

                            XmlElement dataTypeElem = (XmlElement)dataTypeList.Item(0);
                            simpVarInfo.VarDataType = dataTypeElem != null ? dataTypeElem.InnerText : string.Empty;

                            XmlElement isStructEleme = (XmlElement)isStructToolList.Item(0);
                            bool isStructTool = false;

                            if (bool.TryParse(isStructEleme.InnerText, out isStructTool))
                            {
                                simpVarInfo.IsStructuredVar = isStructTool;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlElement hasChildStructEleme = (XmlElement)hasChildStructList.Item(0);
                            bool hasChildStructTool = false;

                            if (bool.TryParse(hasChildStructEleme.InnerText, out hasChildStructTool))
                            {
                                simpVarInfo.HasChildStructuredVar = hasChildStructTool;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlElement isArrayInstEleme = (XmlElement)isArrayInstList.Item(0);
                            bool isArrayInstTool = false;

                            if (bool.TryParse(isArrayInstEleme.InnerText, out isArrayInstTool))
                            {
                                simpVarInfo.IsArrayInstance = isArrayInstTool;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }


                            // Array bounds are read only for array instances; for other variables
                            // BeginIndex, EndIndex and ArrayMemDataType are not set here, although
                            // ArrayMemberDesc is still required above.
                            if (isArrayInstTool)
                            {
                                XmlElement arrayMemDescElem = (XmlElement)arrayMemDescList.Item(0);
                                XmlNodeList beginIndexList = arrayMemDescElem.GetElementsByTagName(XML_TAG_BEGIN_INDEX);
                                XmlNodeList endIndexList = arrayMemDescElem.GetElementsByTagName(XML_TAG_END_INDEX);
                                XmlNodeList memDataTypeList = arrayMemDescElem.GetElementsByTagName(XML_TAG_MEMBER_DATA_TYPE);

                                if (beginIndexList == null && beginIndexList.Count != 1 &&
                                    endIndexList == null && endIndexList.Count != 1)
                                {
                                    throw new Exception("Resp format error ...");
                                }

                                // Indices are stored as text exactly as received, for example "0"
                                // and "9"; nothing converts or compares them.
                                XmlElement beginIndexElem = (XmlElement)beginIndexList.Item(0);
                                simpVarInfo.BeginIndex = beginIndexElem.InnerText;

                                XmlElement endIndexList_2 = (XmlElement)endIndexList.Item(0);
                                simpVarInfo.EndIndex = endIndexList_2.InnerText;

                                XmlElement memDataTypeElem = (XmlElement)memDataTypeList.Item(0);
                                // MemberDataType is optional, and a missing one gives an empty
                                // string.
                                simpVarInfo.ArrayMemDataType = memDataTypeElem != null ? memDataTypeElem.InnerText : string.Empty;
                            }         

                            // Entries are appended in document order.
                            respObj.Variables.Add(simpVarInfo);
                        }
                    }
                }
            }


            //Response for GetStructuredVariables
            XmlNodeList simpStructVarInfoesList = respNode.GetElementsByTagName(XML_TAG_GET_STRUCTURED_VARIABLES);
            if (simpStructVarInfoesList != null && simpStructVarInfoesList.Count > 0)
            {
                if (simpStructVarInfoesList.Count != 1)
                {
                    throw new Exception("Resp format error ...");
                }

                XmlElement simpStructVarInfoesElem = (XmlElement)simpStructVarInfoesList.Item(0);
                // This writes the same AskingStructVarPath field as the
                // GetVarInfoesFromStructuredVar section; if a reply holds both, this later value
                // wins.
                respObj.AskingStructVarPath = simpStructVarInfoesElem.GetAttribute(XML_ATTR_PATH);
                
                XmlNodeList structVarInfoList = simpStructVarInfoesElem.GetElementsByTagName(XML_TAG_SIMPLE_VAR_INFO);
                if (structVarInfoList != null)
                {
                    foreach (XmlNode varInfoNode in structVarInfoList)
                    {
                        if (varInfoNode is XmlElement)
                        {
                            XmlElement varInfoElem = (XmlElement)varInfoNode;
                            // Entries follow the same rules as in GetVariables, except that
                            // ArrayMemberDesc is required only when IsArrayInstance is true.
                            XmlNodeList varNameList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_NAME);
                            if (varNameList == null || varNameList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList dataTypeList = varInfoElem.GetElementsByTagName(XML_TAG_VAR_DATATYPE);

                            XmlNodeList isStructToolList = varInfoElem.GetElementsByTagName(XML_TAG_IS_STRUCTURED_VAR);
                            if (isStructToolList == null || isStructToolList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList hasChildStructList = varInfoElem.GetElementsByTagName(XML_TAG_HAS_CHILD_STRUCTURED_VAR);
                            if (hasChildStructList == null || hasChildStructList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlNodeList isArrayInstList = varInfoElem.GetElementsByTagName(XML_TAG_IS_ARRAY_INSTANCE);
                            if (isArrayInstList == null || isArrayInstList.Count != 1)
                            {
                                throw new Exception("Resp format error ...");
                            }


                            SimpleVarInfo varInfo = new SimpleVarInfo();


                            XmlElement varNameElem = (XmlElement)varNameList.Item(0);
                            varInfo.VarName = varNameElem.InnerText;

                            XmlElement dataTypeElem = (XmlElement)dataTypeList.Item(0);
                            varInfo.VarDataType = dataTypeElem != null ? dataTypeElem.InnerText : string.Empty;

                            XmlElement isStructEleme = (XmlElement)isStructToolList.Item(0);
                            bool isStructTool = false;

                            if (bool.TryParse(isStructEleme.InnerText, out isStructTool))
                            {
                                varInfo.IsStructuredVar = isStructTool;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlElement hasChildStructEleme = (XmlElement)hasChildStructList.Item(0);
                            bool hasChildStructTool = false;

                            if (bool.TryParse(hasChildStructEleme.InnerText, out hasChildStructTool))
                            {
                                varInfo.HasChildStructuredVar = hasChildStructTool;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }

                            XmlElement isArrayInstEleme = (XmlElement)isArrayInstList.Item(0);
                            bool isArrayInstTool = false;

                            if (bool.TryParse(isArrayInstEleme.InnerText, out isArrayInstTool))
                            {
                                varInfo.IsArrayInstance = isArrayInstTool;
                            }
                            else
                            {
                                throw new Exception("Resp format error ...");
                            }


                            if (isArrayInstTool)
                            {
                                // For array instances ArrayMemberDesc must occur exactly once; its
                                // bounds are kept as text and MemberDataType falls back to an
                                // empty string.
                                XmlNodeList arrayMemDescList = varInfoElem.GetElementsByTagName(XML_TAG_ARRAY_MEMBER_DESC);
                                if (arrayMemDescList == null || arrayMemDescList.Count != 1)
                                {
                                    throw new Exception("Resp format error ...");
                                }

                                XmlElement varNameChildElem = (XmlElement)arrayMemDescList.Item(0);
                                XmlNodeList beginIndexList = varNameChildElem.GetElementsByTagName(XML_TAG_BEGIN_INDEX);
                                XmlNodeList endIndexList = varNameChildElem.GetElementsByTagName(XML_TAG_END_INDEX);
                                XmlNodeList memDataTypeList = varNameChildElem.GetElementsByTagName(XML_TAG_MEMBER_DATA_TYPE);

                                if (beginIndexList == null && beginIndexList.Count != 1 &&
                                    endIndexList == null && endIndexList.Count != 1)
                                {
                                    throw new Exception("Resp format error ...");
                                }

                                XmlElement beginIndexElem = (XmlElement)beginIndexList.Item(0);
                                varInfo.BeginIndex = beginIndexElem.InnerText;

                                XmlElement endIndexList_2 = (XmlElement)endIndexList.Item(0);
                                varInfo.EndIndex = endIndexList_2.InnerText;

                                XmlElement memDataTypeElem = (XmlElement)memDataTypeList.Item(0);
                                varInfo.ArrayMemDataType = memDataTypeElem != null ? memDataTypeElem.InnerText : string.Empty;

                            }                      

                            // Results go to StructVariables, kept apart from the Variables list
                            // that GetVariables fills.
                            respObj.StructVariables.Add(varInfo);
                        }
                    }
                }
            }


            // Returned only if every section present parsed; any throw above discards the object.
            return respObj;
        }


        //AP use this function to get data from driver
        public CTDrvIPC_RespData GetData( CTDrvIPCProtocolCmds cmd, params object[] paramList )
        {
            // Builds the request document, sends it and parses the reply. The parameters must
            // match the case for the command exactly in count and runtime type, or an exception is
            // thrown before anything is sent.
            XmlDocument xmlReq = new XmlDocument();

            //Create XML declaration, add to xmlReq doc
            XmlDeclaration xmlDeclaration = xmlReq.CreateXmlDeclaration(CURR_PROTOCOL_VERSION, Encoding.Default.HeaderName, null);
            xmlReq.AppendChild(xmlDeclaration);

            //Create xmlReq node, add to xmlReq doc
            XmlElement cmdProtoElem = xmlReq.CreateElement(XML_TAG_COMMISSION_TOOL_PROTOCOL);
            cmdProtoElem.SetAttribute(XML_ATTR_VERSION, CURR_PROTOCOL_VERSION);
            xmlReq.AppendChild(cmdProtoElem);

            //Create request type
            XmlElement rootElem = xmlReq.CreateElement(XML_TAG_REQ);
            // Every command is sent as a Get request with its command element as the only child.
            // Example for CTDIPC_ChkRegisterName with "R1": CommissionToolProtocol version="1.0",
            // then Request type="Get", then ChkRegisterName registerName="R1".
            rootElem.SetAttribute(XML_ATTR_TYPE, "Get");
            cmdProtoElem.AppendChild(rootElem);

            switch (cmd)
            {
                // Commands without parameters never look at paramList, so extra arguments are not
                // rejected.
                case CTDrvIPCProtocolCmds.CTDIPC_GetServerSWbasicData:
                    XmlElement getServerSWbasicDataElem = xmlReq.CreateElement(XML_TAG_GET_SERVER_DATA);
                    rootElem.AppendChild(getServerSWbasicDataElem);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetProgNameList:
                    XmlElement progNameList = xmlReq.CreateElement(XML_TAG_PROG_NAME_LIST);
                    rootElem.AppendChild(progNameList);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetGlobalVarTableNames:
                    XmlElement gvlNames = xmlReq.CreateElement(XML_TAG_GVL_NAMES);
                    rootElem.AppendChild(gvlNames);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetNamespaceList:
                    XmlElement namespaceList = xmlReq.CreateElement(XML_TAG_GET_NAMESPACE_LIST);
                    rootElem.AppendChild(namespaceList);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetIntelliSenseHints:
                    // Expects exactly a VarSrc_Types value followed by the typed input string; a
                    // null string fails the is-string test and throws.
                    if (paramList == null || paramList.Length != 2 || !(paramList[0] is VarSrc_Types) || !(paramList[1] is string))
                    {
                        throw new Exception("Get IntelliSense format error ...");
                    }

                    XmlElement intHints = xmlReq.CreateElement(XML_TAG_INTELLISENSE);
                    // The enum value is sent as the text EnumHelper.GetDescription returns for it.
                    string intHintsVarSrc = PelreLin.DranoVel.UIFramework.Helpers.EnumHelper.GetDescription((VarSrc_Types)paramList[0]);
                    intHints.SetAttribute(XML_ATTR_VAR_SCR, intHintsVarSrc);
                    intHints.SetAttribute(XML_ATTR_INPUT, (string)paramList[1]);
                    rootElem.AppendChild(intHints);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetVarInfoByVarName:
                    if (paramList == null || paramList.Length != 2 || !(paramList[0] is VarSrc_Types) || !(paramList[1] is string))
                    {
                        throw new Exception("Get Var Addr format error ...");
                    }

                    XmlElement varInfp = xmlReq.CreateElement(XML_TAG_GET_VAR_INFO);
                    string varInfoVarSrc = PelreLin.DranoVel.UIFramework.Helpers.EnumHelper.GetDescription((VarSrc_Types)paramList[0]);
                    varInfp.SetAttribute(XML_ATTR_VAR_SCR, varInfoVarSrc);
                    varInfp.SetAttribute(XML_ATTR_PATH, (string)paramList[1]);
                    rootElem.AppendChild(varInfp);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetVarInfoesFromStructuredVar:
                    // Three parameters: source, path and the maximum count, which must already be
                    // a string; an int in that slot fails the type test.
                    if (paramList == null || paramList.Length != 3 || !(paramList[0] is VarSrc_Types) || !(paramList[1] is string) || !(paramList[2] is string))
                    {
                        throw new Exception("Get Var Infoes From Structured Var format error ...");
                    }

                    XmlElement varInfoes = xmlReq.CreateElement(XML_TAG_GET_VAR_INFO_FROM_STRUCT);
                    string varInfoesVarSrc = PelreLin.DranoVel.UIFramework.Helpers.EnumHelper.GetDescription((VarSrc_Types)paramList[0]);
                    varInfoes.SetAttribute(XML_ATTR_VAR_SCR, varInfoesVarSrc);
                    varInfoes.SetAttribute(XML_ATTR_PATH, (string)paramList[1]);
                    varInfoes.SetAttribute(XML_ATTR_MAX_CNT, (string)paramList[2]);
                    rootElem.AppendChild(varInfoes);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_ChkUserVisibleRegister:
                    // Register name then count; the count must be a boxed int and is written with
                    // ToString, so 8 becomes "8".
                    if (paramList == null || paramList.Length != 2 || !(paramList[0] is string) || !(paramList[1] is int))
                    {
                        throw new Exception("Get Var Infoes From Structured Var format error ...");
                    }

                    XmlElement regChkList = xmlReq.CreateElement(XML_TAG_CHK_USER_VISIBLE_REGISTER);
                    regChkList.SetAttribute(XML_ATTR_REGISTER_NAME, (string)paramList[0]);

                    int regCnt = (int)paramList[1];
                    regChkList.SetAttribute(XML_ATTR_REGISTER_COUNT, regCnt.ToString());
                    rootElem.AppendChild(regChkList);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_ChkRegisterName:
                    if (paramList == null || paramList.Length != 1 || !(paramList[0] is string))
                    {
                        throw new Exception("Check Register Name format error ...");
                    }

                    XmlElement regList = xmlReq.CreateElement(XML_TAG_CHK_REGISTER);
                    regList.SetAttribute(XML_ATTR_REGISTER_NAME, (string)paramList[0]);
                    rootElem.AppendChild(regList);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetPScurrentFuncState:
                    // GetData accepts any string here, but the reply's State is only interpreted
                    // when the string is one of the FUNC_ constants.
                    if (paramList == null || paramList.Length != 1 || !(paramList[0] is string))
                    {
                        throw new Exception("Get PS Current Func State format error ...");
                    }

                    XmlElement psStateList = xmlReq.CreateElement(XML_TAG_GET_PS_CURRENT_FUNC_STATE);
                    psStateList.SetAttribute(XML_ATTR_VAR_FUNC, (string)paramList[0]);
                    rootElem.AppendChild(psStateList);
                    break;

                // GetVariables and GetStructuredVariables take the same two parameters and differ
                // only in the command element, and therefore in which reply list gets filled.
                case CTDrvIPCProtocolCmds.CTDIPC_GetVariables:
                    if (paramList == null || paramList.Length != 2 || !(paramList[0] is VarSrc_Types) || !(paramList[1] is string))
                    {
                        throw new Exception("Get Variables format error ...");
                    }

                    XmlElement varList = xmlReq.CreateElement(XML_TAG_GET_VARIABLES);
                    string varListVarSrc = PelreLin.DranoVel.UIFramework.Helpers.EnumHelper.GetDescription((VarSrc_Types)paramList[0]);
                    varList.SetAttribute(XML_ATTR_VAR_SCR, varListVarSrc);
                    varList.SetAttribute(XML_ATTR_PATH, (string)paramList[1]);
                    rootElem.AppendChild(varList);
                    break;

                case CTDrvIPCProtocolCmds.CTDIPC_GetStructuredVariables:
                    if (paramList == null || paramList.Length != 2 || !(paramList[0] is VarSrc_Types) || !(paramList[1] is string))
                    {
                        throw new Exception("Get Structured Variables format error ...");
                    }

                    XmlElement structVarList = xmlReq.CreateElement(XML_TAG_GET_STRUCTURED_VARIABLES);
                    string structVarListVarSrc = PelreLin.DranoVel.UIFramework.Helpers.EnumHelper.GetDescription((VarSrc_Types)paramList[0]);
                    structVarList.SetAttribute(XML_ATTR_VAR_SCR, structVarListVarSrc);
                    structVarList.SetAttribute(XML_ATTR_PATH, (string)paramList[1]);
                    rootElem.AppendChild(structVarList);
                    break;

                default:
                    // Any enum value without a case throws before a pipe is opened.
                    throw new Exception("not a defined enum member ...");
            }


            // OuterXml serialises the whole document, declaration included, as one string with no
            // added line breaks.
            string strReq = xmlReq.OuterXml;
            // Blocks until the chunked reply is complete, or until a connect or read error throws.
            string respStr = GetDataFromIPCServer(strReq);


            //空字串代表無法連到同一PC的AP .
            if( respStr.Trim().Length == 0 )
            {
                // An empty reply returns a fresh response object without parsing, so every
                // HasResp_ flag keeps whatever the constructor gives it; callers detect this case
                // through those flags, not through an exception.
                return new CTDrvIPC_RespData();
            }
            else
            {
                // Any other reply must be well-formed XML with one Response element, or
                // RespStrToObj throws.
                return RespStrToObj(respStr);
            }
            
        }
    }
}
