/*
 * Talks to a server on a local named pipe using small XML messages. GetData builds one request
 * element for the chosen command. GetDataFromIPCServer sends it and gathers the reply, which may
 * arrive in several chunks. RespStrToObj turns the reply XML into a ScopeIPCRespData. Each call
 * opens, uses and closes its own connection, and the pipe name is the only state kept between
 * calls. Bad arguments and malformed replies are raised as plain Exceptions.
 */
using System;
using System.Text;

using System.IO.Pipes;
using System.Security.Principal;

using System.Xml;

namespace ScopeIPC
{
    /// <summary>
    /// Each member maps to one request element in GetData. GetIntelliSenseHints needs one string
    /// argument, GetVarInfo needs two, and the other members take none.
    /// </summary>
    public enum ScopeIPCProtocolCmds
    {
        GetISPSoftData,
        GetProgNameList,
        GetIntelliSenseHints,
        GetVarInfo,
    }

    public class ScopeIPC_Client
    {
        #region : Const Strings

        private const string ITEM_PLC_DRI_NAME = "PLC_DriverName";
        private const string ITEM_PLC_DRI_ID = "PLC_DriverID";
        private const string ITEM_PLC_IP = "PLC_IP";
        private const string ITEM_PLC_MACHINE_ID = "PLC_MachineID";
        private const string ITEM_ISPSOFT_LANG = "ISPSoft_Language";

        private const string XML_TAG_SIMPLE_SCOPE_PROTOCOL = "SimpleScopeProtocol";
        private const string XML_TAG_REQ = "Request";
        private const string XML_TAG_RESP = "Response";
        private const string XML_TAG_ITEM = "Item";
        private const string XML_TAG_GET_ISPSOFT_DATA = "GetISPSoftData";
        private const string XML_TAG_PROG_NAME_LIST = "ProgNameList";
        private const string XML_TAG_PROG_NAME = "ProgName";
        /// <summary>
        /// Element names must match the server's byte for byte, so keep this value as written.
        /// </summary>
        private const string XML_TAG_INTELLISENSE = "IntelliSence";
        private const string XML_TAG_CONSTRUCT_HINTS = "ConstructHintList";
        private const string XML_TAG_HINT = "Hint";
        private const string XML_TAG_GET_VAR_INFO = "GetVarInfo";
        private const string XML_TAG_VAR_NAME = "VarName";
        private const string XML_TAG_VAR_ADDR = "VarAddr";
        private const string XML_TAG_VAR_DATATYPE = "VarDataType";
        private const string XML_TAG_VAR_COMMENT = "VarComment";

        private const string XML_ATTR_VERSION = "version";
        private const string XML_ATTR_TYPE = "type";
        private const string XML_ATTR_ID = "id";
        private const string XML_ATTR_INPUT = "input";
        private const string XML_ATTR_BY_VAR_NAME = "byVarName";
        private const string XML_ATTR_BY_DEV_NAME = "byDevName";

        /// <summary>
        /// Also passed to CreateXmlDeclaration, which accepts only "1.0" as the XML version, so
        /// changing this constant would make GetData throw.
        /// </summary>
        private const string CURR_PROTOCOL_VERSION = "1.0";
        #endregion

        private string pipeName = "";

        public ScopeIPC_Client(string pipeName)
        {
            this.pipeName = pipeName;
        }

        #region : Functions

        /// <summary>
        /// Sends reqStr, then reads reply chunks until one reports no remaining bytes or a read
        /// comes back empty. It returns the concatenated chunk bodies with their length prefixes
        /// stripped, or "" if the server sent nothing.
        /// </summary>
        private string GetDataFromIPCServer(string reqStr)
        {
            NamedPipeClientStream npStream = new NamedPipeClientStream(
                "."/*local machine*/, 
                pipeName, 
                System.IO.Pipes.PipeDirection.InOut
                );

            string responseStr = "";
            try
            {
                // Waits at most 100 ms for a server and throws TimeoutException if none answers;
                // the finally block still closes the stream.
                npStream.Connect(100);

                StreamString ioStreamString = new StreamString(npStream);
                ioStreamString.WriteString(reqStr);

                while (true)
                {
                    // One ReadString returns what a single Read produced, up to 8192 bytes. An
                    // empty result means nothing more arrived and ends the loop.
                    string dataStr = ioStreamString.ReadString().Trim();
                    if (string.IsNullOrEmpty(dataStr))
                    {
                        break;
                    }

                    // Each chunk starts with a "{remainedBytes=N}" header. For
                    // "{remainedBytes=12}<Resp…" the first "}" is at index 17, the header is the
                    // first 18 characters, N is 12, and the body starts at index 18.
                    int this_cmdLen_index = dataStr.IndexOf("}");
                    string cmdLenStr = dataStr.Substring(0, this_cmdLen_index + 1);
                    // If the header is missing, int.Parse receives text that is not a number and
                    // throws FormatException, which propagates out of GetData.
                    int remainedBytesNum = int.Parse(cmdLenStr.Replace("{remainedBytes=", "").Replace("}", ""));

                    // The finally block appends the body on both the break and the continue path,
                    // so the last chunk, whose header says 0, is kept as well.
                    try
                    {
                        if (remainedBytesNum == 0)
                        {
                            break;
                        }
                        else
                        {
                            ioStreamString.WriteString("OK");     // start the remained bytes transfer
                            continue;
                        }
                    }
                    finally
                    {
                        responseStr += dataStr.Substring(this_cmdLen_index + 1);
                    }
                }
            }
            finally
            {
                // Runs after success, timeout or a parse failure, so no connection outlives a
                // call.
                npStream.Close();
            }
            return responseStr;
        }

        /// <summary>
        /// Every section is optional, but any section that is present must appear exactly once.
        /// Missing sections leave their fields null and their flags false, and a section in the
        /// wrong shape throws.
        /// </summary>
        private ScopeIPCRespData RespStrToObj(string respStr)
        {
            XmlDocument respDoc = new XmlDocument();
            // With no resolver, the reply's DTD and external entity references are not fetched
            // while loading.
            respDoc.XmlResolver = null;
            respDoc.LoadXml(respStr);

            ScopeIPCRespData respData = new ScopeIPCRespData();

            // GetElementsByTagName searches all descendants, so there must be exactly one Response
            // element anywhere in the document.
            XmlNodeList respNodes = respDoc.GetElementsByTagName(XML_TAG_RESP);
            if (respNodes == null || respNodes.Count != 1)
                throw new Exception("Resp format error ...");
            XmlElement respElem = (XmlElement)respNodes.Item(0);

            XmlNodeList ispSoftDataNodes = respElem.GetElementsByTagName(XML_TAG_GET_ISPSOFT_DATA);
            if (ispSoftDataNodes != null && ispSoftDataNodes.Count > 0)
            {
                if (ispSoftDataNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlElement ispSoftDataElem = (XmlElement)ispSoftDataNodes.Item(0);
                XmlNodeList itemNodes = ispSoftDataElem.GetElementsByTagName(XML_TAG_ITEM);
                if (itemNodes != null)
                {
                    // Slots 0 to 4 follow the five item ids in the order they are tested below.
                    bool[] itemsFound = new bool[5];
                    foreach (XmlNode itemNode in itemNodes)
                    {
                        XmlElement itemElem = (XmlElement)itemNode;
                        string itemId = itemElem.GetAttribute(XML_ATTR_ID);
                        if (itemId.Equals(ITEM_PLC_DRI_NAME))
                        {
                            respData.PLC_DriverName = itemElem.InnerText;
                            itemsFound[0] = true;
                        }
                        else if (itemId.Equals(ITEM_PLC_DRI_ID))
                        {
                            respData.PLC_DriverID = itemElem.InnerText;
                            itemsFound[1] = true;
                        }
                        else if (itemId.Equals(ITEM_PLC_IP))
                        {
                            respData.PLC_IP = itemElem.InnerText;
                            itemsFound[2] = true;
                        }
                        else if (itemId.Equals(ITEM_PLC_MACHINE_ID))
                        {
                            respData.PLC_MachineID = itemElem.InnerText;
                            // Counts as found only when the value is non-blank, so "  " leaves
                            // slot 3 false. A repeated item overwrites the earlier value.
                            itemsFound[3] = !string.IsNullOrEmpty(respData.PLC_MachineID.Trim());
                        }
                        else if (itemId.Equals(ITEM_ISPSOFT_LANG))
                        {
                            respData.ISPSoft_Language = itemElem.InnerText;
                            itemsFound[4] = !string.IsNullOrEmpty(respData.ISPSoft_Language.Trim());
                        }
                    }
                    // All five slots must be true. If one is missing, the other fields stay filled
                    // but the flag is false.
                    respData.HasResp_ISPSoftData = itemsFound[0] && itemsFound[1] && itemsFound[2] && itemsFound[3] && itemsFound[4];
                }
            }

            XmlNodeList progNameListNodes = respElem.GetElementsByTagName(XML_TAG_PROG_NAME_LIST);
            if (progNameListNodes != null && progNameListNodes.Count > 0)
            {
                if (progNameListNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlElement progNameListElem = (XmlElement)progNameListNodes.Item(0);
                // Searches only below the ProgNameList element, so the ProgName inside GetVarInfo
                // is not added here.
                XmlNodeList progNameNodes = progNameListElem.GetElementsByTagName(XML_TAG_PROG_NAME);
                if (progNameNodes != null)
                {
                    foreach (XmlNode progNameNode in progNameNodes)
                    {
                        respData.ProgNameList.Add(progNameNode.InnerText);
                    }
                }
            }

            XmlNodeList intelliSenseNodes = respElem.GetElementsByTagName(XML_TAG_INTELLISENSE);
            if (intelliSenseNodes != null && intelliSenseNodes.Count > 0)
            {
                if (intelliSenseNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlElement intelliSenseElem = (XmlElement)intelliSenseNodes.Item(0);
                XmlNodeList constructHintsNodes = intelliSenseElem.GetElementsByTagName(XML_TAG_CONSTRUCT_HINTS);
                // Unlike the other sections, an IntelliSence element without exactly one
                // ConstructHintList is an error rather than being skipped.
                if (constructHintsNodes == null || constructHintsNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlElement constructHintsElem = (XmlElement)constructHintsNodes.Item(0);
                // GetAttribute yields "" when the input attribute is absent, so this never stays
                // null once the section exists.
                respData.IntelliSenseInput = constructHintsElem.GetAttribute(XML_ATTR_INPUT);
                XmlNodeList hintNodes = constructHintsElem.GetElementsByTagName(XML_TAG_HINT);
                if (hintNodes != null)
                {
                    foreach (XmlNode hintNode in hintNodes)
                    {
                        respData.IntelliSenseHints.Add(hintNode.InnerText);
                    }
                }
            }

            XmlNodeList varInfoNodes = respElem.GetElementsByTagName(XML_TAG_GET_VAR_INFO);
            if (varInfoNodes != null && varInfoNodes.Count > 0)
            {
                if (varInfoNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlElement varInfoElem = (XmlElement)varInfoNodes.Item(0);
                // Echoes the names the request asked by, which GetData sent as attributes with the
                // same names.
                respData.AskingVarName = varInfoElem.GetAttribute(XML_ATTR_BY_VAR_NAME);
                respData.AskingDevName = varInfoElem.GetAttribute(XML_ATTR_BY_DEV_NAME);

                XmlNodeList progNameNodes = varInfoElem.GetElementsByTagName(XML_TAG_PROG_NAME);
                if (progNameNodes == null || progNameNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlNodeList varNameNodes = varInfoElem.GetElementsByTagName(XML_TAG_VAR_NAME);
                if (varNameNodes == null || varNameNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlNodeList varAddrNodes = varInfoElem.GetElementsByTagName(XML_TAG_VAR_ADDR);
                if (varAddrNodes == null || varAddrNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlNodeList varDataTypeNodes = varInfoElem.GetElementsByTagName(XML_TAG_VAR_DATATYPE);
                if (varDataTypeNodes == null || varDataTypeNodes.Count != 1)
                    throw new Exception("Resp format error ...");
                XmlNodeList varCommentNodes = varInfoElem.GetElementsByTagName(XML_TAG_VAR_COMMENT);
                if (varCommentNodes == null || varCommentNodes.Count != 1)
                    throw new Exception("Resp format error ...");

                // Assigned only after all five count checks pass, so HasResp_VarInfo is never true
                // with some of these fields unset.
                respData.ProgNameOfVar = ((XmlElement)progNameNodes.Item(0)).InnerText;
                respData.VarName = ((XmlElement)varNameNodes.Item(0)).InnerText;
                respData.VarAddr = ((XmlElement)varAddrNodes.Item(0)).InnerText;
                respData.VarDataType = ((XmlElement)varDataTypeNodes.Item(0)).InnerText;
                respData.VarComment = ((XmlElement)varCommentNodes.Item(0)).InnerText;
                respData.HasResp_VarInfo = true;
            }

            return respData;
        }

        /// <summary>
        /// Builds a Declaration → SimpleScopeProtocol → Request(type="Get") → command element
        /// document, sends it and parses the reply. paramList must be empty for the first two
        /// commands, one string for GetIntelliSenseHints, and the variable name then the device
        /// name for GetVarInfo.
        /// </summary>
        public ScopeIPCRespData GetData(ScopeIPCProtocolCmds cmd, params object[] paramList)
        {
            XmlDocument reqDoc = new XmlDocument();
            // The declared encoding is Encoding.Default, the same encoding StreamString uses to
            // turn the text into bytes.
            XmlDeclaration xmlDecl = reqDoc.CreateXmlDeclaration(CURR_PROTOCOL_VERSION, Encoding.Default.HeaderName, null);
            reqDoc.AppendChild(xmlDecl);

            XmlElement protocolElem = reqDoc.CreateElement(XML_TAG_SIMPLE_SCOPE_PROTOCOL);
            protocolElem.SetAttribute(XML_ATTR_VERSION, CURR_PROTOCOL_VERSION);
            reqDoc.AppendChild(protocolElem);

            XmlElement reqElem = reqDoc.CreateElement(XML_TAG_REQ);
            reqElem.SetAttribute(XML_ATTR_TYPE, "Get");
            protocolElem.AppendChild(reqElem);

            switch (cmd)
            {
                case ScopeIPCProtocolCmds.GetISPSoftData:
                    {
                        XmlElement ispSoftDataElem = reqDoc.CreateElement(XML_TAG_GET_ISPSOFT_DATA);
                        reqElem.AppendChild(ispSoftDataElem);
                    }
                    break;
                case ScopeIPCProtocolCmds.GetProgNameList:
                    {
                        XmlElement progNameListElem = reqDoc.CreateElement(XML_TAG_PROG_NAME_LIST);
                        reqElem.AppendChild(progNameListElem);
                    }
                    break;
                case ScopeIPCProtocolCmds.GetIntelliSenseHints:
                    {
                        // Exactly one argument, a string, is accepted. It becomes the input
                        // attribute, which the reply echoes back.
                        if (paramList == null || paramList.Length != 1 || !(paramList[0] is string))
                            throw new Exception("Get IntelliSense format error ...");
                        XmlElement intelliSenseElem = reqDoc.CreateElement(XML_TAG_INTELLISENSE);
                        XmlElement constructHintsElem = reqDoc.CreateElement(XML_TAG_CONSTRUCT_HINTS);
                        constructHintsElem.SetAttribute(XML_ATTR_INPUT, (string)paramList[0]);
                        intelliSenseElem.AppendChild(constructHintsElem);
                        reqElem.AppendChild(intelliSenseElem);
                    }
                    break;
                case ScopeIPCProtocolCmds.GetVarInfo:
                    {
                        // Both arguments must be strings. The order matters: index 0 becomes
                        // byVarName and index 1 becomes byDevName.
                        if (paramList == null || paramList.Length != 2 || !(paramList[0] is string) || !(paramList[1] is string))
                            throw new Exception("Get Var Addr format error ...");
                        XmlElement varInfoElem = reqDoc.CreateElement(XML_TAG_GET_VAR_INFO);
                        varInfoElem.SetAttribute(XML_ATTR_BY_VAR_NAME, (string)paramList[0]);
                        varInfoElem.SetAttribute(XML_ATTR_BY_DEV_NAME, (string)paramList[1]);
                        reqElem.AppendChild(varInfoElem);
                    }
                    break;
                default:
                    throw new Exception("not a defined enum member ...");
            }

            // OuterXml includes the declaration, so the server receives the encoding name along
            // with the request.
            string reqStr = reqDoc.OuterXml;
            string respStr = GetDataFromIPCServer(reqStr);

            // A blank reply gives an empty object with every HasResp_ flag false instead of an XML
            // load error.
            if (respStr.Trim().Length == 0)
                return new ScopeIPCRespData();
            else
                return RespStrToObj(respStr);
        }
        #endregion
    }
}
