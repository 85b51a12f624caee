/*
 * Reads an ENI XML document and gathers its slaves, the copy ranges of the cyclic commands and the
 * process image variables, then works out how slaves are linked through those copy ranges.
 * Parse(string) opens the file and hands it to Parse(Stream), which buffers the bytes, checks the
 * restriction status, passes the bytes through EcEniEngineOem.ParseEni and then runs
 * ParseInternal, CalculateSlaveToSlaveLinks and MergeVariables in that order. ParseInternal fills
 * the four shared lists, and the two later steps only read them or update the slave objects they
 * hold. Failures are reported through EniFile.EniEngine.Notify and end with a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Esi;
using static EcEniEngine.Xml.Eni.EcEniImport;

namespace EcEniEngine.Xml.Eni
{
    // parser for extended network information file format
    internal class EcEniParser
    {
        /// <summary>
        /// Gives the parser its language tag for serialization info and the engine that receives
        /// error notifications.
        /// </summary>
        public EcEniEngine.EcEniFile EniFile { get; private set; }

        /// <summary>
        /// One entry per Slave element, in document order; later steps sort copies of it and attach
        /// links to the entries.
        /// </summary>
        public List<EcEniParserSlave> SlaveList { get; private set; }
        /// <summary>
        /// Copy ranges from every Cmd of every Frame, merged into one list, so the frame and
        /// command they came from is no longer kept.
        /// </summary>
        public List<EcEniParserSlave.CopyInfo> CopyInfos { get; private set; }

        /// <summary>
        /// Filled from ProcessImage/Inputs and ProcessImage/Outputs; variables without a Name
        /// element are left out.
        /// </summary>
        public List<Variable> InputVariables { get; private set; }
        public List<Variable> OutputVariables { get; private set; }

        /// <summary>
        /// When true, the config schema set is not added to the reader settings, so the document is
        /// read without those schemas.
        /// </summary>
        public bool NoSchemaCheck { get; set; }
        /// <summary>
        /// Handed to every slave's Parse call; the constructor sets it to EEni.
        /// </summary>
        public EFormat Format { get; set; }

        #region Constructor
        public EcEniParser(EcEniEngine.EcEniFile eniFile)
        {
            // The constructor returns before any list is created when AssertArgument returns true.
            if (DraneZa.Logger.InternalError.AssertArgument(eniFile != null, "EcEniParser: eniFile is null")) return;

            EniFile = eniFile;
            SlaveList = new List<EcEniParserSlave>();
            CopyInfos = new List<EcEniParserSlave.CopyInfo>();
            InputVariables = new List<Variable>();
            OutputVariables = new List<Variable>();
            Format = EFormat.EEni;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Exceptions from File.OpenRead, such as a missing file, are not caught here; only the
        /// stream overload catches and reports errors.
        /// </summary>
        public bool Parse(string eniFileName)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(!String.IsNullOrEmpty(eniFileName), "Parse: eniFileName is null"))
                return false;

            // parse ENI file
            using (var eniStream = File.OpenRead(eniFileName))
            {
                return Parse(eniStream);
            }
        }
        #endregion

        #region Parse file
        /// <summary>
        /// Tries each config schema set in turn over the same bytes. A pass that finishes returns
        /// true at once, so a later set is only used after a schema validation exception in an
        /// earlier pass; with no schema sets the method returns true without reading anything.
        /// </summary>
        private bool ParseInternal(byte[] eniBytes)
        {
            var schemaErrorHandler = new EcSchemaErrorHandler();
            var schemaSets = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EConfig);
            foreach (var schemaSet in schemaSets)
            {
                // Ignoring comments keeps XML comments written between commands out of the node
                // stream.
                var xmlReaderSettings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,
                    ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                };
                if (!NoSchemaCheck)
                {
                    xmlReaderSettings.Schemas.Add(schemaSet);
                }

                // Declared outside the try so the catch block can read its line position and the
                // finally block can close it.
                XmlReader reader = null;

                try
                {
                    // One serialization info is shared by every slave, cyclic and process image
                    // parse in this pass.
                    var serInfo = new EcEsiSerializationInfo
                    {
                        FileType = EcEsiSerializationInfo.EFileType.EEni,
                        LanguageTag = EniFile.LanguageTag
                    };
                    // A fresh MemoryStream over the buffered bytes makes each retry read from the
                    // start of the document.
                    reader = XmlReader.Create(new MemoryStream(eniBytes), xmlReaderSettings);

                    reader.MoveToContent();
                    // Each handled element is loaded whole through ReadSubtree, so its nested
                    // elements are consumed there and never reach this switch.
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;

                        switch (reader.Name)
                        {
                            case "Slave":
                                // The XPathDocument root is the document node; selecting "Slave"
                                // moves to the element so child paths in the slave parser are
                                // relative to it.
                                XPathNavigator slaveNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                slaveNode = slaveNode.SelectSingleNode("Slave");

                                var slave = new EcEniParserSlave();
                                slave.Parse(serInfo, slaveNode, Format);
                                SlaveList.Add(slave);

                                break;
                            case "Cyclic":
                                XPathNavigator cyclicNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                cyclicNode = cyclicNode.SelectSingleNode("Cyclic");
                                // Adds the copy ranges of this Cyclic block to CopyInfos.
                                ParseCyclic(serInfo, cyclicNode);
                                break;
                            case "ProcessImage":
                                XPathNavigator processImageNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                processImageNode = processImageNode.SelectSingleNode("ProcessImage");
                                ParseProcessImage(serInfo, processImageNode);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Line and column stay 0 when no line information exists, for example when
                    // reader is still null because XmlReader.Create failed.
                    var line = 0;
                    var col = 0;
                    var info = reader as IXmlLineInfo;
                    if (info != null && info.HasLineInfo())
                    {
                        line = info.LineNumber;
                        col = info.LinePosition;
                    }
                    schemaErrorHandler.Add(line, col, ex);
                    // A schema validation failure with another schema set still to try does not
                    // end parsing: the partial results are cleared and the next set is tried.
                    if (schemaSet != schemaSets[schemaSets.Length - 1] && ex is XmlSchemaValidationException)
                    {
                        // Clearing prevents slaves and copy ranges from the failed pass being
                        // listed twice after the retry.
                        SlaveList.Clear();
                        CopyInfos.Clear();
                        InputVariables.Clear();
                        OutputVariables.Clear();
                        continue;
                    }

                    // The line, column and exception that are reported come from the error
                    // handler, not directly from this catch block.
                    schemaErrorHandler.Get(out line, out col, out ex);
                    EniFile.EniEngine.Notify(EcEniEngineCode.EErrParsingEniFileFailed, ex.Message, line, col);
                    return false;
                }
                finally
                {
                    // Runs on normal exit, on continue and on return, so each pass closes its own
                    // reader.
                    if (reader != null) reader.Close();
                }
                return true; //<=== Restrict processing to only 1st "for"-cycle pass
            }
            return true;
        }

        /// <summary>
        /// Inputs and Outputs are each optional; a missing one leaves its list unchanged.
        /// </summary>
        private void ParseProcessImage(EcEsiSerializationInfo serInfo, XPathNavigator processImageNode)
        {
            var inputVariablesNode = processImageNode.SelectSingleNode("Inputs");
            if (inputVariablesNode != null) ParseVariables(serInfo, inputVariablesNode, InputVariables);

            var outputVariablesNode = processImageNode.SelectSingleNode("Outputs");
            if (outputVariablesNode != null) ParseVariables(serInfo, outputVariablesNode, OutputVariables);
        }

        #region ProcessImage/Inputs and ProcessImage/Outputs
        private static void ParseVariables(EcEsiSerializationInfo serInfo, XPathNavigator variablesNode, List<Variable> variables)
        {
            var variableNodes = variablesNode.Select("Variable");
            while (variableNodes.MoveNext())
            {
                var variable = ParseVariable(serInfo, variableNodes.Current);
                if (variable != null) variables.Add(variable);
            }
        }

        /// <summary>
        /// Name is required, otherwise null is returned and the variable is dropped; DataType stays
        /// null and BitSize and BitOffs stay 0 when their elements are missing.
        /// </summary>
        private static Variable ParseVariable(EcEsiSerializationInfo serInfo, XPathNavigator variableNode)
        {
            var nameNode = variableNode.SelectSingleNode("Name");
            if (nameNode == null) return null;

            var variable = new Variable
            {
                Name = nameNode.Value
            };

            var dataTypeNode = variableNode.SelectSingleNode("DataType");
            if (dataTypeNode != null) variable.DataType = dataTypeNode.Value;

            var bitSizeNode = variableNode.SelectSingleNode("BitSize");
            if (bitSizeNode != null) variable.BitSize = EcXmlUtility.ParseUint(serInfo, bitSizeNode);

            var bitOffsNode = variableNode.SelectSingleNode("BitOffs");
            if (bitOffsNode != null) variable.BitOffs = EcXmlUtility.ParseUint(serInfo, bitOffsNode);

            return variable;
        }
        #endregion

        #region Cyclic
        /// <summary>
        /// A frame with no Cmd elements adds nothing.
        /// </summary>
        private void ParseCyclic(EcEsiSerializationInfo serInfo, XPathNavigator cyclicNode)
        {
            var frameNodes = cyclicNode.Select("Frame");
            while (frameNodes.MoveNext())
            {
                if (frameNodes.Current == null) continue;

                var cmdNodes = frameNodes.Current.Select("Cmd");
                while (cmdNodes.MoveNext())
                {
                    ParseCmd(serInfo, cmdNodes.Current);
                }
            }
        }

        /// <summary>
        /// Only the CopyInfos/CopyInfo children of a command are read here; its other elements are
        /// not used by this parser.
        /// </summary>
        private void ParseCmd(EcEsiSerializationInfo serInfo, XPathNavigator cmdNode)
        {
            var copyInfoNodes = cmdNode.Select("CopyInfos/CopyInfo");
            while (copyInfoNodes.MoveNext())
            {
                var copyInfo = new EcEniParserSlave.CopyInfo();
                copyInfo.Parse(serInfo, copyInfoNodes.Current);
                CopyInfos.Add(copyInfo);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Load ENI file from stream, checks intializes slave-to-slave links
        /// </summary>
        /// <param name="eniStream">ENI file stream</param> 
        /// <returns>Success</returns> 
        public bool Parse(Stream eniStream)
        {
            // Any exception from buffering, restriction check, decoding or the later steps is
            // reported with line and column 0 and gives false.
            try
            {
                // if file is OEM specific decrypt here
                byte[] eniBytes;
                using (var eniMemoryStream = new MemoryStream())
                {
                    // Buffering the whole stream lets ParseInternal reread the same bytes for each
                    // schema pass.
                    EcXmlUtility.CopyStream(eniStream, eniMemoryStream);
                    eniBytes = eniMemoryStream.ToArray();
                }
                object pcOemKey;
                // The four listed valid statuses continue; any other status reports
                // EErrRestrictedVersionWithoutEniExport and fails before any XML is read.
                var restrictionStatus = EcEniEngineApp.CheckRestrictions(null, out pcOemKey);
                switch (restrictionStatus)
                {
                    case EcEniEngineApp.Restriction.EStatus.EValidOem:
                    case EcEniEngineApp.Restriction.EStatus.EValidLess7Days:
                    case EcEniEngineApp.Restriction.EStatus.EValidUntil:
                    case EcEniEngineApp.Restriction.EStatus.EValid:
                        break;
                    default:
                        EniFile.EniEngine.Notify(EcEniEngineCode.EErrRestrictedVersionWithoutEniExport);
                        return false;
                }
                // The returned bytes replace the buffer and are what the XML reader parses.
                eniBytes = EcEniEngineOem.ParseEni(eniBytes, pcOemKey);

                if (!ParseInternal(eniBytes))
                    return false;

                // Needs the slaves and copy ranges collected by ParseInternal, so it must come
                // after it.
                if (!CalculateSlaveToSlaveLinks())
                    return false;

                // merge input and output variables according to pdo entries and variable list in ENI
                MergeVariables();
            }
            catch (Exception ex)
            {
                EniFile.EniEngine.Notify(EcEniEngineCode.EErrParsingEniFileFailed, ex.Message, 0, 0);
                return false;
            }

            return true;
        }
        #region Slave to Slave

        /// <summary>
        /// Returns the devices whose process data range overlaps the copy range. For input the range
        /// is the device's Recv area against the source offset; for output it is the Send area
        /// against the destination offset. Example: Recv 100..164 and a copy from 150 with 32 bits
        /// matches because 150 &lt; 164 and 100 &lt; 182.
        /// </summary>
        private static IEnumerable<EcEniParserSlave> MatchSlaves(EcEniParserSlave.CopyInfo copyInfo, IEnumerable<EcEniParserSlave> slavesSorted, EcPdoType dir)
        {
            // The ranges are half-open, so a copy that ends exactly where a slave area begins does
            // not match. The query is deferred and runs again on every enumeration, keeping the
            // sorted order of slavesSorted.
            var slaveLastCopyInfoEnds = from slave in slavesSorted
                                        let slavePdi = (dir == EcPdoType.EInput) ? slave.Recv : slave.Send
                                        let slaveStart = slavePdi.BitStart
                                        let slaveEnd = slaveStart + slavePdi.BitLength
                                        let copyStart = (dir == EcPdoType.EInput) ? copyInfo.SrcBitOffs : copyInfo.DstBitOffs
                                        let copyEnd = copyStart + copyInfo.BitSize
                                        where copyStart < slaveEnd && slaveStart < copyEnd
                                        select slave;

            return slaveLastCopyInfoEnds;
        }

        /// <summary>
        /// For each copy range, every slave whose Recv area overlaps the source gets one link to
        /// every slave whose Send area overlaps the destination. For example, a range spanning two
        /// receiving and two sending slaves yields four links, two on each source slave. The links
        /// are then given relocated ranges.
        /// </summary>
        private bool CalculateSlaveToSlaveLinks()
        {
            // Slaves without a Recv or Send area cannot take part in a link; sorting by start bit
            // makes the relocation walk the source slaves in ascending bit order.
            var slavesSortedRecv = SlaveList.Where(slave => slave.Recv != null).OrderBy(slave => slave.Recv.BitStart).ToList();
            var slavesSortedSend = SlaveList.Where(slave => slave.Send != null).OrderBy(slave => slave.Send.BitStart).ToList();

            foreach (var copyInfo in CopyInfos)
            {
                var matchRecvSlaves = MatchSlaves(copyInfo, slavesSortedRecv, EcPdoType.EInput);

                foreach (var srcSlave in matchRecvSlaves)
                {
                    var matchSendSlaves = MatchSlaves(copyInfo, slavesSortedSend, EcPdoType.EOutput);

                    foreach (var dstSlave in matchSendSlaves)
                    {
                        srcSlave.SlaveToSlaveCopyLinks.Add(new EcEniParserSlave.SlaveLink(srcSlave)
                        {
                            Dst = dstSlave,
                            EniCopyInfo = copyInfo
                        });
                    }
                }
            }

            // Relocate CopyInfo's so that our implementation of conversion from hard real-time core format to little endian which works on 8 bit granularity
            //  does not corrupt data.

            var slavesWithSendPorts = slavesSortedRecv.Where(slave => slave.SlaveToSlaveCopyLinks.Count > 0).ToList();
            // Running absolute bit positions on the source and destination side, carried across
            // consecutive links of the same copy range.
            uint relocatedEnd = 0;
            uint relocatedStart = 0;
            EcEniParserSlave.CopyInfo copyInfoLast = null;
            foreach (var srcSlave in slavesWithSendPorts)
            {
                foreach (var link in srcSlave.SlaveToSlaveCopyLinks)
                {
                    // relocate CopyInfo to be non-overlapping and consecutive
                    var srcBitOffs = Math.Max(link.EniCopyInfo.SrcBitOffs, link.Src.Recv.BitStart);
                    // Clips the copy range to the intersection with the source slave's Recv area
                    // and the destination slave's Send area.
                    var srcBitEnd = Math.Min(link.EniCopyInfo.SrcBitOffs + link.EniCopyInfo.BitSize, link.Src.Recv.BitStart + link.Src.Recv.BitLength);
                    var dstBitOffs = Math.Max(link.EniCopyInfo.DstBitOffs, link.Dst.Send.BitStart);
                    var dstBitEnd = Math.Min(link.EniCopyInfo.DstBitOffs + link.EniCopyInfo.BitSize, link.Dst.Send.BitStart + link.Dst.Send.BitLength);

                    // A link of a different copy range restarts the running positions at its own
                    // clipped start.
                    if (copyInfoLast != link.EniCopyInfo)
                    {
                        relocatedStart = srcBitOffs;
                        relocatedEnd = dstBitOffs;
                    }
                    // The shorter of the two clipped lengths is used. Example: copy Src 150, Dst
                    // 400, size 32, Recv 100..164, Send 390..500 gives 14 source bits and 32
                    // destination bits, so copySize is 14, relocated Src 50 and Dst 10; the
                    // positions then advance to 164 and 414.
                    uint copySize = Math.Min(dstBitEnd - dstBitOffs, srcBitEnd - srcBitOffs);
                    // Skipping leaves this link without a RelocatedCopyInfo and keeps the running
                    // positions and copyInfoLast unchanged.
                    if (copySize == 0) // e.g. submodule without PDO entries
                        continue;

                    // Stored offsets are relative to the start of each slave's own area, while the
                    // running positions stay absolute.
                    link.RelocatedCopyInfo = new EcEniParserSlave.CopyInfo
                    {
                        BitSize = copySize,
                        SrcBitOffs = relocatedStart - link.Src.Recv.BitStart,
                        DstBitOffs = relocatedEnd - link.Dst.Send.BitStart,
                    };
                    relocatedStart += link.RelocatedCopyInfo.BitSize;
                    relocatedEnd += link.RelocatedCopyInfo.BitSize;
                    copyInfoLast = link.EniCopyInfo;
                }
            }
            return true;
        }

        #endregion

        #region PDO variable matching
        /// <summary>
        /// A PDO entry without a data type counts as alignment padding.
        /// </summary>
        private static bool IsAlignmentPdoEntry(EcInfoPdoEntry pdoEntry)
        {
            return String.IsNullOrEmpty(pdoEntry.Datatype);
        }

        /// <summary>
        /// Handles the inputs and then the outputs of each slave against the matching variable
        /// list.
        /// </summary>
        private void MergeVariables()
        {
            foreach (var slave in SlaveList)
            {
                MergeVariables(slave, true);
                MergeVariables(slave, false);
            }
        }

        /// <summary>
        /// Marks a PDO entry, and the alignment entries right after it, as one variable when the
        /// variable named slave.pdo.entry is larger than the entry and the sizes add up exactly.
        /// Entries the same size as their variable or larger are left unmarked.
        /// </summary>
        private void MergeVariables(EcEniParserSlave slave, bool inputs)
        {
            var pdoList = inputs ? slave.InputPdoList : slave.OutputPdoList;
            var variables = inputs ? InputVariables : OutputVariables;

            foreach (var pdo in pdoList)
            {
                for (var i = 0; i < pdo.PdoEntries.Count; ++i)
                {
                    var pdoEntry = pdo.PdoEntries[i];

                    // skip alignment elements
                    if (IsAlignmentPdoEntry(pdoEntry)) continue;

                    // entry already assigned to a variable, stop with this PDO
                    if (!String.IsNullOrEmpty(pdoEntry.RootVarName)) break;

                    // try to find variable name
                    var varName = slave.Name + "." + pdo.Name + "." + pdoEntry.Name;
                    // Ordinal, case-sensitive comparison, and the first variable with that name
                    // wins. Name is never null because ParseVariable drops variables without a
                    // Name.
                    var variable = variables.FirstOrDefault(v => v.Name.Equals(varName));

                    // are we done?
                    if (variable == null || variable.BitSize <= pdoEntry.BitLen) continue; // skip

                    // variable is larger, try to build from next pdo entries
                    var structureElements = new List<EcInfoPdoEntry>();
                    // Collects only the alignment entries directly after the matched entry,
                    // stopping at the first typed or already assigned entry.
                    for (var j = i + 1; j < pdo.PdoEntries.Count; ++j)
                    {
                        var structurePdoEntry = pdo.PdoEntries[j];

                        if (!IsAlignmentPdoEntry(structurePdoEntry)) break;
                        if (!String.IsNullOrEmpty(structurePdoEntry.RootVarName)) break;
                        structureElements.Add(structurePdoEntry);
                    }

                    // is sum equal to variable size?
                    if (pdoEntry.BitLen +
                        (ulong)structureElements.Sum(e => e.BitLen) !=
                        variable.BitSize)
                        continue;

                    // matched
                    pdoEntry.RootVarName = pdoEntry.Name;
                    // Example: variable BitSize 16, entry BitLen 8 followed by one 8-bit alignment
                    // entry gives 8 + 8 = 16, so both entries get the entry's name as RootVarName.
                    foreach (var structureEntry in structureElements)
                    {
                        structureEntry.RootVarName = pdoEntry.Name; // mark PDO entries that are part of a variable as child of the variable
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// One process image variable as read from the ENI; BitSize and BitOffs are 0 when the
        /// document omits them.
        /// </summary>
        public class Variable
        {
            public string Name { get; set; }
            public string DataType { get; set; }

            public uint BitSize { get; set; }
            public uint BitOffs { get; set; }
        }
    }
}
