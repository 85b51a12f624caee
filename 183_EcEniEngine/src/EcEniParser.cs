/*
 * Reads an EtherCAT configuration document from a file or stream, building device entries from
 * each Slave element and copy rules from the CopyInfo elements under Cyclic frames, then links
 * devices through those rules. The stream path buffers all bytes, turns an encrypted-root variant
 * into the plain root, and tries each configuration schema version in turn until one validates.
 * Each copy rule is then matched against the devices whose input and output bit ranges it
 * overlaps. Each matched pair gets a link whose copy offsets are relative to the two devices' own
 * ranges. Failures are reported through the engine's Notify call, and Parse returns false.
 */
using DraneZa.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine
{
    internal class EcEniParser
    {
        public EcEniFile EniFile { get; private set; }                                   ///< The resulting classes
        /// <summary>
        /// Filled with one entry per Slave element. It is cleared only when a schema attempt fails,
        /// so repeated Parse calls on one instance add to it.
        /// </summary>
        public List<EcEniParserSlave> SlaveList { get; private set; }
        /// <summary>
        /// Copy rules gathered from every Cmd of every Frame in the Cyclic section, in document
        /// order.
        /// </summary>
        public List<EcEniParserSlave.CopyInfo> CopyInfos { get; private set; }

        /// <summary>
        /// When set, no schema is added to the reader settings, but the loop in ParseInternal still
        /// runs once per available schema version.
        /// </summary>
        public bool NoSchemaCheck { get; set; }

        public EcEniParser(EcEniFile eniFile)
        {
            // When the check returns true, the constructor returns before any property is
            // assigned, so EniFile and both lists stay null.
            if (InternalError.AssertArgument(eniFile != null, "EcEniParser: eniFile is null"))
                return;

            EniFile = eniFile;
            SlaveList = new List<EcEniParserSlave>();
            CopyInfos = new List<EcEniParserSlave.CopyInfo>();
        }

        public bool Parse(string eniFileName)
        {
            if (InternalError.AssertArgument(!String.IsNullOrEmpty(eniFileName), "Parse: eniFileName is null"))
                return false;

            // The file stream is disposed once the stream overload has copied it into memory.
            using (var fs = File.OpenRead(eniFileName))
                return Parse(fs);
        }

        private bool ParseInternalWithEncryption(byte[] eniBytes)
        {
            // ISO-8859-1 maps each byte to exactly one character, so decoding, editing and
            // re-encoding leaves all untouched bytes as they were.
            var encoding = Encoding.GetEncoding("ISO-8859-1");
            var str = encoding.GetString(eniBytes);
            // Node "EncryptedEtherCATConfig" is replaced by "EtherCATConfig"
            if (str.IndexOf("EncryptedEtherCATConfig") != -1)
            {
                // Replace changes every occurrence, so both the opening and closing root tags are
                // renamed.
                str = str.Replace("EncryptedEtherCATConfig", "EtherCATConfig");
                // Node "EncryptionVersion" is removed
                if (str.IndexOf("EncryptionVersion") != -1)
                {
                    // Takes the 22 characters (17 for the name plus 5) starting at the first
                    // occurrence, then removes every occurrence of that exact text.
                    var encryptedVersion = str.Substring(str.IndexOf("EncryptionVersion"), "EncryptionVersion".Length + 5);
                    str = str.Replace(encryptedVersion, "");
                }
                // Node "Manufacturer" is removed
                if (str.IndexOf("<Manufacturer") != -1)
                {
                    // The span runs from the first "<Manufacturer" to the end of the first closing
                    // tag, with the extra 1 covering the closing '>'.
                    string foundManufacturerEncrypted = str.Substring(str.IndexOf("<Manufacturer"), str.IndexOf("</Manufacturer") - str.IndexOf("<Manufacturer") + "</Manufacturer".Length + 1);
                    str = str.Replace(foundManufacturerEncrypted, "");
                }

                // Bytes are re-encoded only when the encrypted root was found; otherwise the
                // original array is passed on unchanged.
                eniBytes = encoding.GetBytes(str);
            }
            return ParseInternal(eniBytes);
        }

        private bool ParseInternal(byte[] eniBytes)
        {
            var schemaErrorHandler = new EcSchemaErrorHandler();

            // Each schema version gets a full parse with fresh reader settings. The first pass
            // that reaches the end of the document wins.
            var vs = EcEsiCache.Instance.GetSchema(EcEsiCache.ESchemaType.EConfig);
            foreach (var schema in vs)
            {
                var readerSettings = new XmlReaderSettings
                    {
                        ValidationType = ValidationType.Schema,
                        ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
                        IgnoreWhitespace = true,
                        IgnoreComments = true,
                    };


                if (!NoSchemaCheck)
                    readerSettings.Schemas.Add(schema);

                XmlReader reader = null;
                try
                {
                    var serInfo = new EcSerializationInfo
                        {
                            FileType = EcSerializationInfo.EFileType.EEni,
                            LanguageTag = EniFile.LanguageTag
                        };

                    reader = XmlReader.Create(new MemoryStream(eniBytes), readerSettings);
                    // Moves to the root element; the loop below then reads its descendants, so the
                    // root itself is never dispatched.
                    reader.MoveToContent();

                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                var nodeName = reader.Name;

                                switch (nodeName)
                                {
                                    case "Slave":
                                        {
                                            // ReadSubtree copies only this element into a
                                            // standalone document, and the outer reader continues
                                            // after its end tag.
                                            var doc = new XPathDocument(reader.ReadSubtree());
                                            var navigator = doc.CreateNavigator();
                                            navigator = navigator.SelectSingleNode("Slave");
                                            var eniSlave = new EcEniParserSlave();
                                            eniSlave.Parse(serInfo, navigator);
                                            SlaveList.Add(eniSlave);
                                        }
                                        break;

                                    case "Cyclic":
                                        {
                                            var doc = new XPathDocument(reader.ReadSubtree());
                                            var navigator = doc.CreateNavigator();
                                            navigator = navigator.SelectSingleNode("Cyclic");
                                            ParseCyclic(serInfo, navigator);
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                    // Returns on the first schema that reads through without an exception, so
                    // later schema versions are not tried.
                    return true;
                }
                catch (Exception ex)
                {
                    int lNum = 0;
                    int lPos = 0;

                    // Line and position stay 0 when the reader was never created or has no line
                    // information.
                    var lineInfo = reader as IXmlLineInfo;
                    if (lineInfo != null && lineInfo.HasLineInfo())
                    {
                        lNum = lineInfo.LineNumber;
                        lPos = lineInfo.LinePosition;
                    }
                    schemaErrorHandler.Add(lNum, lPos, ex);

                    // A schema validation failure moves on to the next schema version. Any other
                    // exception, or a failure on the last schema, ends parsing and reports one
                    // error from the collected handler. Devices and copy rules added before the
                    // failure are cleared, so a later schema attempt starts from empty lists.
                    if (schema != vs[vs.Length - 1] && ex is XmlSchemaValidationException)
                    {
                        SlaveList.Clear();
                        CopyInfos.Clear();
                        continue;
                    }

                    // The error reported is the one the handler returns, not necessarily the
                    // exception caught in this pass.
                    schemaErrorHandler.Get(out lNum, out lPos, out ex);
                    EniFile.EniEngine.Notify(EcEniEngineCode.EErrParsingEniFileFailed, ex.Message, lNum, lPos);
                    return false;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            // Reached only when the schema list is empty, in which case nothing is parsed and the
            // result is still true.
            return true;
        }

        private void ParseCyclic(EcSerializationInfo serInfo, XPathNavigator cyclicNode)
        {
            // Frames, and the Cmd nodes within them, are visited in document order, so CopyInfos
            // keeps that order.
            var frameIter = cyclicNode.Select("Frame");

            while (frameIter.MoveNext())
            {
                if (frameIter.Current != null)
                {
                    var cmdIter = frameIter.Current.Select("Cmd");

                    while (cmdIter.MoveNext())
                        ParseCmd(serInfo, cmdIter.Current);
                }
            }
        }

        private void ParseCmd(EcSerializationInfo serInfo, XPathNavigator cmdNode)
        {
            // A Cmd without a CopyInfos element adds nothing.
            var copyInfoIter = cmdNode.Select("CopyInfos/CopyInfo");

            while (copyInfoIter.MoveNext())
            {
                var copyinfo = new EcEniParserSlave.CopyInfo();
                copyinfo.Parse(serInfo, copyInfoIter.Current);
                CopyInfos.Add(copyinfo);
            }
        }

        public bool Parse(Stream eniStream)
        {
            try
            {
                byte[] eniBytes;

                using (var ms = new MemoryStream())
                {
                    // The whole input is buffered because each schema attempt needs to re-read it
                    // from the start.
                    EcXmlUtility.CopyStream(eniStream, ms);
                    eniBytes = ms.ToArray();
                }

                if (!ParseInternalWithEncryption(eniBytes))
                    return false;

                // Linking runs only after a successful parse, since it needs both the device list
                // and the copy rules.
                if (!CalculateSlaveToSlaveLinks())
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                EniFile.EniEngine.Notify(EcEniEngineCode.EErrParsingEniFileFailed, ex.Message, 0, 0);
                return false;
            }
        }

        /// <summary>
        /// Inputs compare the device's Recv range with the rule's source offset, and outputs
        /// compare the Send range with its destination offset. Example: Recv BitStart 16, BitLength
        /// 8 gives [16,24); a rule with SrcBitOffs 20 and BitSize 8 covers [20,28), and 20&lt;24
        /// and 16&lt;28, so it matches.
        /// </summary>
        private IEnumerable<EcEniParserSlave> MatchSlaves(EcEniParserSlave.CopyInfo copyInfo, IEnumerable<EcEniParserSlave> slavesSorted, EcPdoType dir)
        {
            // The test keeps devices whose bit range overlaps the copy range. The end test uses
            // <, so a device that starts exactly at copyEnd does not match.
            return from slave in slavesSorted
                   let slavePdi = dir == EcPdoType.EInput ? slave.Recv : slave.Send
                   let slaveStart = slavePdi.BitStart
                   let slaveEnd = slaveStart + slavePdi.BitLength
                   let copyStart = dir == EcPdoType.EInput ? copyInfo.SrcBitOffs : copyInfo.DstBitOffs
                   let copyEnd = copyStart + copyInfo.BitSize
                   where copyStart < slaveEnd && slaveStart < copyEnd
                   select slave;
        }
        private bool CalculateSlaveToSlaveLinks()
        {
            // Devices without a Recv or Send range are left out, so they can never be a link
            // source or target.
            var slavesWithRecvSorted = (from slave in SlaveList where slave.Recv != null orderby slave.Recv.BitStart select slave).ToList();
            var slavesWithSendSorted = (from slave in SlaveList where slave.Send != null orderby slave.Send.BitStart select slave).ToList();

            // create for each slave copyinfo links to working counter linked slaves
            foreach (var copyInfo in CopyInfos)
            {
                // Every overlapping source is paired with every overlapping target, and each link
                // is stored on its source device.
                foreach (var srcSlave in MatchSlaves(copyInfo, slavesWithRecvSorted, EcPdoType.EInput))
                {
                    foreach (var dstSlave in MatchSlaves(copyInfo, slavesWithSendSorted, EcPdoType.EOutput))
                    {
                        var link = new EcEniParserSlave.SlaveLink(srcSlave)
                            {
                                Dst = dstSlave,
                                EniCopyInfo = copyInfo
                            };
                        srcSlave.SlaveToSlaveCopyLinks.Add(link);
                    }
                }
            }


            // Kept in Recv order, so links from one rule are processed from the lowest source bit
            // upward.
            var slavesWithLinksSorted = (from slave in slavesWithRecvSorted where slave.SlaveToSlaveCopyLinks.Count > 0 select slave).ToList();

            // Validate links and create relocated CopyInfos
            uint dstStart = 0;
            // Running source and target bit positions for the rule being processed. They advance
            // by each link's size so consecutive pieces of one rule are placed end to end.
            uint srcStart = 0;
            EcEniParserSlave.CopyInfo eniCopyInfo = null;

            foreach (var slave in slavesWithLinksSorted)
            {
                foreach (var link in slave.SlaveToSlaveCopyLinks)
                {
                    // Clips the rule's source range to this source device's Recv range; the next
                    // lines clip the target range to the target's Send range.
                    var srcOffs = Math.Max(link.EniCopyInfo.SrcBitOffs, link.Src.Recv.BitStart);
                    var srcEnd = Math.Min(link.EniCopyInfo.SrcBitOffs + link.EniCopyInfo.BitSize, link.Src.Recv.BitStart + link.Src.Recv.BitLength);

                    var dstOffs = Math.Max(link.EniCopyInfo.DstBitOffs, link.Dst.Send.BitStart);
                    var dstEnd = Math.Min(link.EniCopyInfo.DstBitOffs + link.EniCopyInfo.BitSize, link.Dst.Send.BitStart + link.Dst.Send.BitLength);

                    // Positions reset whenever a different rule starts, including when one device
                    // holds links from several rules.
                    if (eniCopyInfo != link.EniCopyInfo)
                    { // change processed CopyInfo, start with first position
                        srcStart = srcOffs;
                        dstStart = dstOffs;
                    }

                    // Example: rule Src 0, Dst 100, size 16; device A Recv [0,8), B Recv [8,16),
                    // target C Send [100,116). A gives size 8 at Src 0, Dst 0 and moves positions
                    // to 8 and 108. B then gives Src 8-8=0, Dst 108-100=8.
                    var bitSize = Math.Min(dstEnd - dstOffs, srcEnd - srcOffs);

                    if (0 < bitSize)
                    {
                        // Offsets are made relative to each device's own range start, taken from
                        // the running positions rather than the clipped starts.
                        link.RelocatedCopyInfo = new EcEniParserSlave.CopyInfo
                            {
                                BitSize = bitSize,
                                SrcBitOffs = srcStart - link.Src.Recv.BitStart,
                                DstBitOffs = dstStart - link.Dst.Send.BitStart,
                            };
                        srcStart += link.RelocatedCopyInfo.BitSize;
                        dstStart += link.RelocatedCopyInfo.BitSize;

                        // save last processed original CopyInfo
                        eniCopyInfo = link.EniCopyInfo;
                    }

                }
            }

            // Always succeeds; links whose overlap yields no bits are kept but get no relocated
            // copy info.
            return true;
        }


    }
}
