/*
 * Loads ESI XML descriptions and turns each device they describe into an EcEsiConfigSlave in
 * Slaves, with its ids, names, icon and, when the filter allows it, parsed device data. Load(path)
 * opens a stream and calls Load(stream), which calls Parse once for each default schema set until
 * the cache file reports that no further set is needed. Each Parse resets and fills EsiFile and
 * then calls ParseDevices, which asks the nested EcEsiFileDataParser for each device's XML node
 * and the module, dictionary, diag and EDS files it references. Parsed nodes go into one static
 * cache that every instance shares, and ClearNodeCache empties it. LoadFromEsiCache builds the
 * same slaves from a cache database row, and Save writes Slaves back out as XML.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using DraneZa.Logger;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Owns one engine, one reusable EsiFile and one Device, and every slave it creates is built
    /// against that Device, so Slaves belong to this instance.
    /// </summary>
    public class EcEsiFile
    {
        /// <summary>
        /// Optional. When it is null, engine notifications are received but dropped.
        /// </summary>
        private readonly EcEsiFile.IErrorHandler _errorHandler;

        // ----- Public API -----

        public EcEsiEngineApp EsiEngine { get; set; }

        /// <summary>
        /// Defaults to "1033" in the constructor. It is handed to EsiFile.Reset, used for the
        /// slave's Name text and for LoadEsiDefaults, so change it before calling Load.
        /// </summary>
        public string LanguageTag { get; set; }
        
        /// <summary>
        /// Recomputed by a full scan of Slaves on every read. Tags come back as strings in the
        /// order they are first seen.
        /// </summary>
        public string[] SupportedLanguageTags { get { return CollectLanguageTags(); } }

        /// <summary>
        /// Passed to EsiFile.Reset on every Parse or LoadFromEsiCache, so a new value takes effect
        /// on the next load.
        /// </summary>
        public IEsiManagerEsiReferenceHandler ReferenceHandler { get; set; }

        /// <summary>
        /// References to EtherCAT Information file that hold common device descriptions shared between ENI files.
        /// </summary>
        public EcEsiReferenceList InfoReferences { get; set; }

        /// <summary>
        /// Created once in the constructor and reset before each parse, so it holds only the data
        /// of the most recent file or cache row.
        /// </summary>
        public EcEsiCacheFile EsiFile { get; private set; }

        /// <summary>
        /// Parent object for every slave created by ParseDevices and CreateDummySlave.
        /// </summary>
        public EcEsiConfigDevice Device { get; set; }

        /// <summary>
        /// ParseDevices only appends to this list and nothing here clears it, so loading several
        /// files collects all of their slaves.
        /// </summary>
        public List<EcEsiConfigSlave> Slaves { get; set; }

        /// <summary>
        /// Delegates to EcEniFile's static manager. The nested parser opens ESI, reference and
        /// relative files through it.
        /// </summary>
        public static IEcDataIo GlobalIoManager
        {
            get { return EcEniFile.GlobalIoManager; }
        }


        /// <summary>
        /// The handler is subscribed before EsiFile and Device are built from the engine. Because
        /// EsiEngine has a plain setter, assigning a new engine later leaves EsiFile, Device and
        /// the subscription tied to the one created here.
        /// </summary>
        public EcEsiFile(EcEsiFile.IErrorHandler errorHandler = null)
        {
            LanguageTag = "1033";
            _errorHandler = errorHandler;
            EsiEngine = new EcEsiEngineApp();
            EsiEngine.NotificationEvent += EsiEngineNotificationHandler;
            EsiFile = new EcEsiCacheFile(EsiEngine);
            Device = EsiEngine.CreateDevice();
            Slaves = new List<EcEsiConfigSlave>();
        }


        /// <summary>
        /// Receives every engine notification with its code and arguments, as forwarded by
        /// EsiEngineNotificationHandler.
        /// </summary>
        public interface IErrorHandler
        {
            void HandleEsiEngineNotification(EcEsiEngineCode code, params object[] args);
        }


        /// <summary>
        /// Relays engine notifications to the optional handler given to the constructor.
        /// </summary>
        private void EsiEngineNotificationHandler(EcEsiEngineCode code, params object[] args)
        {
            if (_errorHandler != null)
                _errorHandler.HandleEsiEngineNotification(code, args);
        }


        /// <summary>
        /// ParseDevices calls both methods with the file's vendor id and the device's product code
        /// and revision. LoadDevice decides whether a slave is created at all, and LoadDeviceData
        /// decides whether its device XML is parsed through HitDevice.
        /// </summary>
        public interface IDeviceFilter
        {
            bool LoadDevice(uint vendorId, uint productCode, uint revisionNo);
            bool LoadDeviceData(uint vendorId, uint productCode, uint revisionNo);
        }


        /// <summary>
        /// Accepts every device. Device data is loaded only when it is constructed with withData
        /// set to true.
        /// </summary>
        public class DefaultDeviceFilter : IDeviceFilter
        {
            /// <summary>
            /// Fixed at construction and returned unchanged by LoadDeviceData.
            /// </summary>
            private readonly bool _withData;


            public bool LoadDevice(uint vendorId, uint productCode, uint revisionNo)
            {
                return true;
            }


            public bool LoadDeviceData(uint vendorId, uint productCode, uint revisionNo)
            {
                return _withData;
            }


            public DefaultDeviceFilter(bool withData)
            {
                _withData = withData;
            }
        }


        /// <summary>
        /// Matches one exact vendor, product and revision. Both methods apply the same test, so the
        /// matching device gets a slave with data and every other device is skipped.
        /// </summary>
        public class SingleDeviceFilter : IDeviceFilter
        {
            private readonly uint _vendorId;
            private readonly uint _productCode;
            private readonly uint _revisionNo;


            /// <summary>
            /// All three ids must be equal. For example, a filter built for revision 2 rejects
            /// revision 3 even when vendor and product match.
            /// </summary>
            public bool LoadDevice(uint vendorId, uint productCode, uint revisionNo)
            {
                if (_vendorId != vendorId)
                    return false;
                if (_productCode != productCode)
                    return false;
                if (_revisionNo != revisionNo)
                    return false;
                return true;
            }


            public bool LoadDeviceData(uint vendorId, uint productCode, uint revisionNo)
            {
                if (_vendorId != vendorId)
                    return false;
                if (_productCode != productCode)
                    return false;
                if (_revisionNo != revisionNo)
                    return false;
                return true;
            }


            public SingleDeviceFilter(uint vendorId, uint productCode, uint revisionNo)
            {
                _vendorId = vendorId;
                _productCode = productCode;
                _revisionNo = revisionNo;
            }
        }


        /// <summary>
        /// A file that IsEsiFile rejects returns true without loading anything, so callers see
        /// success with no new slaves. Any exception is logged and gives false.
        /// </summary>
        public bool Load(string filename, IDeviceFilter filter = null)
        {
            try
            {
                if (!EcEsiCacheFile.IsEsiFile(filename))
                    return true;

                // The stream is disposed as soon as parsing finishes, and the path serves as
                // esiName for the slaves' file name.
                using (FileStream stream = File.OpenRead(filename))
                    return Load(stream, filename, filter);
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcEsiFile.Load", e);
            }

            return false;
        }


        /// <summary>
        /// A stream that fails the argument check gives false. Otherwise each default schema set is
        /// tried in order, and any exception is logged and also gives false.
        /// </summary>
        public bool Load(Stream stream, string esiName, IDeviceFilter filter = null)
        {
            if (InternalError.AssertStreamArgument(stream, false, "EcEsiFile.Load: stream is null!"))
                return false;

            try
            {
                // The last set is flagged so the cache file knows no retry is possible after it.
                XmlSchemaSet[] schemaSets = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EDefault);

                for (int i = 0; i < schemaSets.Length; ++i)
                {
                    bool nextSchema;

                    Parse(schemaSets[i],
                        stream,
                        esiName,
                        filter,
                        (i == schemaSets.Length - 1),
                        out nextSchema);

                    // With three sets, a first pass that reports nextSchema as false ends the loop
                    // after one Parse. Each pass that does run also calls ParseDevices and so
                    // appends slaves.
                    if (!nextSchema)
                        break;
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcEsiFile.Load", e);
            }

            return false;
        }


        /// <summary>
        /// Reset must come first, because it carries the current LanguageTag, ReferenceHandler and
        /// InfoReferences into EsiFile. The ESI stream is then handed to ParseDevices, where
        /// HitDevice reads it again from the start.
        /// </summary>
        internal void Parse(XmlSchemaSet schemaSet, Stream stream, string esiName, IDeviceFilter filter, bool last, out bool nextSchema)
        {
            EsiFile.Reset(esiName, LanguageTag, ReferenceHandler, InfoReferences);

            EsiFile.Parse(schemaSet, stream, last, out nextSchema);

            ParseDevices(esiName, stream, filter);
        }


        /// <summary>
        /// Fills EsiFile with one vendor, one group and one device taken from a database row
        /// instead of XML. It then calls ParseDevices without a stream, so HitDevice opens the file
        /// by name through the IO manager. It always returns true.
        /// </summary>
        internal bool LoadFromEsiCache(EcEsiCacheDb.DeviceRow deviceRow, string filename)
        {
            EsiFile.Reset(filename, LanguageTag, ReferenceHandler, InfoReferences);
            EsiFile.Vendor.Id = deviceRow.VendorRow.VendorId;
            EsiFile.Vendor.Name = deviceRow.VendorRow.VendorName;
            EsiFile.Vendor.ImageData = deviceRow.GetImageData(deviceRow.VendorRow.ImageId);

            // The group is registered so that ParseDevices can use its image when the device has
            // none.
            EcEsiCacheFile.Group group = new EcEsiCacheFile.Group();
            group.Id = deviceRow.GroupRow.GroupId;
            group.ParentId = deviceRow.GroupRow.ParentGroupId;
            group.Description = deviceRow.GroupRow.Description;
            group.ImageData = deviceRow.GetImageData(deviceRow.GroupRow.ImageId);
            EsiFile.Groups.Add(group);

            EcEsiCacheFile.Device device = new EcEsiCacheFile.Device();
            device.ProductCode = deviceRow.ProductCode;
            device.RevisionNo = deviceRow.RevisionNo;
            device.Name = deviceRow.Name;
            // DeviceIdx is the position of the device among the file's depth-3 Device elements,
            // which ReadDeviceInt counts to find it.
            device.IdxCnt = deviceRow.DeviceIdx;
            device.Physics = deviceRow.Physics;
            device.Description = deviceRow.Description;
            device.Url = deviceRow.Url;
            device.GroupId = deviceRow.GroupId;
            device.ImageData = deviceRow.GetImageData(deviceRow.ImageId);
            device.IsSci = deviceRow.IsSci;
            EsiFile.Devices.Add(device);

            ParseDevices(filename);

            return true;
        }


        /// <summary>
        /// Creates one slave per entry in EsiFile.Devices, skipping devices the filter rejects. A
        /// null stream makes HitDevice open esiName itself, and an invalid esiName returns before
        /// any slave is added.
        /// </summary>
        public void ParseDevices(string esiName, Stream stream = null, IDeviceFilter filter = null)
        {
            if (InternalError.AssertPathArgument(esiName, "EcEsiFile.ParseDevices: esiName is null!"))
                return;

            foreach (EcEsiCacheFile.Device esiDevice in EsiFile.Devices)
            {
                // A null filter accepts every device. The vendor id always comes from the file,
                // not from the device.
                if (filter != null && !filter.LoadDevice(EsiFile.Vendor.Id, esiDevice.ProductCode, esiDevice.RevisionNo))
                    continue;
                
                EcEsiConfigSlave slave = new EcEsiConfigSlave(Device);

                EcEsiConfigSlaveId slaveId = slave.Id;
                // A rooted path is reduced to its file name and a relative one is kept, so
                // "C:\esi\a.xml" becomes "a.xml" while "sub\a.xml" stays as given.
                slaveId.EsiFileName = Path.IsPathRooted(esiName) ? Path.GetFileName(esiName) : esiName;
                slaveId.VendorId = EsiFile.Vendor.Id;
                // The vendor name and URL are stored under the fixed id 1033, while the device
                // description uses LanguageTag.
                slaveId.VendorName = new EcEsiText(EsiFile.Vendor.Name, 1033);

                // These identity fields are set from the device entry whether or not its data is
                // loaded later.
                slave.Information.ProductCode = esiDevice.ProductCode;
                slave.Information.RevisionNo = esiDevice.RevisionNo;
                slave.Information.Type = esiDevice.Name;
                slave.Information.Name = new EcEsiText(esiDevice.Description, LanguageTag);
                // A missing URL leaves Url null instead of wrapping null text.
                slave.Information.Url = (esiDevice.Url != null) ? new EcEsiText(esiDevice.Url, 1033) : null;

                // The icon falls back in order: the device image, then its group's image, then the
                // vendor image.
                if (esiDevice.ImageData != null)
                    slave.Information.IconAsBytes = esiDevice.ImageData;

                // Use group image if device image is null
                if (slave.Information.IconAsBytes == null && !String.IsNullOrEmpty(esiDevice.GroupId))
                {
                    // The first group whose Id equals the device's GroupId wins. If no group
                    // matches, the icon stays null and falls through to the vendor.
                    EcEsiCacheFile.Group groupData =
                        EsiFile.Groups.FirstOrDefault(g => g.Id == esiDevice.GroupId);

                    if (groupData != null)
                        slave.Information.IconAsBytes = groupData.ImageData;
                }

                // Use vendor image as last resort
                if (slave.Information.IconAsBytes == null && EsiFile.Vendor != null)
                {
                    // This may still leave the icon null when the vendor has no image either.
                    slave.Information.IconAsBytes = EsiFile.Vendor.ImageData;
                }
				
				// Load device data
                if (filter == null || filter.LoadDeviceData(EsiFile.Vendor.Id, esiDevice.ProductCode, esiDevice.RevisionNo))
                    slaveId.DeviceData = HitDevice(stream, esiName, esiDevice.IdxCnt, InfoReferences);

                // Defaults are applied only when a Device element was actually found. A skipped or
                // failed data load leaves the slave with identity fields only.
                if (slaveId.DeviceData != null && slaveId.DeviceData.DeviceNode != null)
                {
                    slave.LoadEsiDefaults(LanguageTag);
                }

                // The slave is added even without device data, so filtered-out data still yields a
                // slave.
                Slaves.Add(slave);
            }
        }


        /// <summary>
        /// Builds a slave carrying only vendor, product and revision, with no file name or data.
        /// The revision may be null when it is unknown.
        /// </summary>
        internal EcEsiConfigSlave CreateDummySlave(uint vendorId, uint productCode, uint? revisionNo)
        {
            EcEsiConfigSlave slave = new EcEsiConfigSlave(Device);

            slave.Id.VendorId = vendorId;
            slave.Information.ProductCode = productCode;
            slave.Information.RevisionNo = revisionNo;

            return slave;
        }


        /// <summary>
        /// A new parser is created per call, but its node cache is static, so results are shared by
        /// all calls and all instances.
        /// </summary>
        internal EcEsiDeviceData HitDevice(Stream stream, string fileName, uint deviceIdx, EcEsiReferenceList infoReferences = null)
        {
            EcEsiFileDataParser parser = new EcEsiFileDataParser();
            return parser.HitDevice(EsiEngine, stream, fileName, deviceIdx, infoReferences);
        }


        /// <summary>
        /// File.Create truncates an existing file. An exception while creating the file is not
        /// caught here and reaches the caller.
        /// </summary>
        public bool Save(string filename)
        {
            if (InternalError.AssertPathArgument(filename, "Save: filename is null!"))
                return false;

            using (FileStream stream = File.Create(filename))
                return Save(stream);
        }


        /// <summary>
        /// Writes a Device root holding one Slave/Engine element pair per slave, in Slaves order.
        /// Each slave writes its own content inside Engine, and exceptions are logged and give
        /// false.
        /// </summary>
        public bool Save(Stream stream)
        {
            if (InternalError.AssertStreamArgument(stream, true, "EcEsiFile.Save: stream is null!"))
                return false;

            try
            {
                using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Device");

                    foreach (EcEsiConfigSlave slave in Slaves)
                    {
                        writer.WriteStartElement("Slave");
                        writer.WriteStartElement("Engine");

                        slave.SaveConfiguration(writer);

                        // The first end closes Engine and the second closes Slave, matching the
                        // two start elements above.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcEsiFile.Save", e);
            }

            return false;
        }


        /// <summary>
        /// Empties the static cache of every EcEsiFile, so later loads reread files from disk.
        /// </summary>
        internal static void ClearNodeCache()
        {
            EcEsiFileDataParser.ClearCache();
        }


        /// <summary>
        /// Gathers tags from the vendor name, device name, URL and SCI name of each slave.
        /// </summary>
        private string[] CollectLanguageTags()
        {
            List<string> languageTags = new List<string>();

            foreach (EcEsiConfigSlave slave in Slaves)
            {
                CollectLanguageTags(languageTags, slave.Id.VendorName);
                CollectLanguageTags(languageTags, slave.Information.Name);
                CollectLanguageTags(languageTags, slave.Information.Url);
                CollectLanguageTags(languageTags, slave.Information.SciName);
            }

            return languageTags.ToArray();
        }


        /// <summary>
        /// Null texts are skipped. Duplicates are removed by string equality, so names in 1033 and
        /// 1031 plus a URL in 1033 give "1033" and then "1031".
        /// </summary>
        private static void CollectLanguageTags(List<string> languageTags, EcEsiText text)
        {
            if (text == null)
                return;

            foreach (EcEsiText.Language language in text.Languages)
            {
                string languageTag = language.LcId.ToString();

                if (!languageTags.Any(l => l.Equals(languageTag)))
                    languageTags.Add(languageTag);
            }
        }


        /// <summary>
        /// Resolves one device's XML node together with every file it references, and stores each
        /// result in the shared cache.
        /// </summary>
        private class EcEsiFileDataParser
        {
            /// <summary>
            /// Always reads the current global manager, so a replaced manager is picked up on the
            /// next access.
            /// </summary>
            private IEcDataIo IoManager { get { return GlobalIoManager; } }


            /// <summary>
            /// Opens reference relative to referer. A missing stream becomes a
            /// FileNotFoundException, which is caught like any other failure and reported as a
            /// warning naming the reference, with null as the result. The stream is handed back to
            /// the manager in finally on every path.
            /// </summary>
            private XPathNavigator ReadInfoReferenceFile(EcEsiEngineApp esiEngine, string reference, string referer, EcSchema.ESchemaType schemaType, string xmlTag)
            {
                Stream stream = null;

                try
                {
                    stream = IoManager.GetReadRelativeFileStream(reference, referer);
                    if (stream == null)
                    {
                        throw new FileNotFoundException();
                    }

                    return ReadInfoReferenceFile(esiEngine, stream, reference, schemaType, xmlTag);
                }
                catch (Exception e)
                {
                    if (esiEngine != null)
                        esiEngine.Notify(EcEsiEngineCode.EWrnProcessingExtModuleFailed, reference, e.Message);
                }
                finally
                {
                    IoManager.ReleaseStream(stream);
                }
                return null;
            }


            /// <summary>
            /// Tries each schema set of schemaType and returns the first element named xmlTag, or
            /// null. The same stream is reused and rewound after every attempt, so it must support
            /// setting Position.
            /// </summary>
            private XPathNavigator ReadInfoReferenceFile(EcEsiEngineApp esiEngine, Stream stream, string reference, EcSchema.ESchemaType schemaType, string xmlTag)
            {
                XmlReader additionalReader = null;
                // Clears errors from earlier reads so only this file's attempts are reported.
                _esiSchemaErrorHandler.Clear();

                XmlSchemaSet[] schemaSets = EcSchema.Instance.GetSchema(schemaType);

                foreach (XmlSchemaSet schemaSet in schemaSets)
                {
                    XmlReaderSettings settings = new XmlReaderSettings
                    {
                        ValidationType = ValidationType.Schema,
                        IgnoreWhitespace = true,
                        IgnoreComments = true,
                        ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings
                    };

                    settings.Schemas.Add(schemaSet);

                    try
                    {
                        additionalReader = XmlReader.Create(stream, settings);

                        // Moves to the first xmlTag element. Validation errors raised while
                        // reading surface as exceptions handled below.
                        bool found = additionalReader.ReadToDescendant(xmlTag);
                        System.Diagnostics.Debug.Assert(found == true);

                        // The element's subtree is copied into a standalone document, so the
                        // selection from its root returns that element.
                        XPathNavigator documentNavigator = new XPathDocument(additionalReader.ReadSubtree()).CreateNavigator();
                        return documentNavigator.SelectSingleNode(xmlTag);
                    }
                    catch (Exception e)
                    {
                        if (esiEngine != null)
                        {
                            int lineNo = 0;
                            int linePos = 0;

                            // The line info stays 0/0 when the reader was never created or has no
                            // line info.
                            IXmlLineInfo lineInfo = additionalReader as IXmlLineInfo;
                            if (lineInfo != null && lineInfo.HasLineInfo())
                            {
                                lineNo = lineInfo.LineNumber;
                                linePos = lineInfo.LinePosition;
                            }

                            _esiSchemaErrorHandler.Add(lineNo, linePos, e);

                            // Only a schema validation error on a set other than the last moves to
                            // the next set. With two sets, a validation error on the first retries
                            // with the second, while any error on the second, or any other kind of
                            // error, is reported.
                            if (schemaSet != schemaSets[schemaSets.Length - 1] && e is XmlSchemaValidationException)
                            {
                                continue;
                            }

                            // The error reported comes from the handler, which has collected the
                            // errors of every attempt on this file.
                            _esiSchemaErrorHandler.Get(out lineNo, out linePos, out e);

                            esiEngine.Notify(EcEsiEngineCode.EWrnParsingExtModuleFailed, reference, e.Message, lineNo, linePos);
                        }
                    }
                    finally
                    {
                        // Rewinds so the next schema attempt, or the next reader of this stream,
                        // starts at the beginning.
                        stream.Position = 0;
                    }
                    // Reached after a reported failure, which ends the loop without trying any
                    // later set.
                    return null;
                }
                return null;
            }


            /// <summary>
            /// Resolves a Modules file named by an InfoReference. A name mapped in infoReferences
            /// is read from the mapped path and never cached. Any other name is looked up in, and
            /// stored to, the shared module cache keyed by the reference text.
            /// </summary>
            private XPathNavigator HitInfoReference(EcEsiEngineApp esiEngine, EcEsiDeviceData esiDeviceData, string reference, string referer, EcEsiReferenceList infoReferences)
            {
                if (reference == null)
                    return null;

                XPathNavigator moduleNode;

                // Try to resolve reference
                if (infoReferences != null && infoReferences.ContainsKey(reference))
                {
                    // For mapped references the reference name itself is passed as the referer,
                    // unlike the unmapped branch, which passes the real referer.
                    moduleNode = ReadInfoReferenceFile(esiEngine, infoReferences[reference], reference, EcSchema.ESchemaType.EDefault, "Modules");
                    if (moduleNode == null)
                        return null;

                    ResolveAllModulesFileReferences(esiEngine, esiDeviceData, moduleNode, referer, infoReferences);
                }
                else
                {
                    // Cache
                    EcNodeCacheXPathNavigator nodeCacheEntry = NodeCache.ModuleNodes.Find(reference) as EcNodeCacheXPathNavigator;
                    // A cache hit returns the stored node without walking its modules again, so
                    // dictionary, diag and EDS references are added only to the device data that
                    // first loaded the file.
                    if (nodeCacheEntry != null)
                        return nodeCacheEntry.Value;

                    moduleNode = ReadInfoReferenceFile(esiEngine, reference, referer, EcSchema.ESchemaType.EDefault, "Modules");
                    if (moduleNode == null)
                        return null;

                    ResolveAllModulesFileReferences(esiEngine, esiDeviceData, moduleNode, referer, infoReferences);

                    // The entry is stored only after nested references have been resolved and only
                    // for non-null nodes, so failed reads are retried next time.
                    NodeCache.ModuleNodes.Add(new EcNodeCacheXPathNavigator { Key = reference, Value = moduleNode });
                }

                return moduleNode;
            }


            /// <summary>
            /// Reads the text of Profile/DictionaryFile and records it. The reference is added even
            /// when the dictionary could not be read, in which case its XmlNode is null.
            /// </summary>
            private void ParseDictionaryFileReference(EcEsiEngineApp esiEngine, XPathNavigator profileNode, EcEsiDeviceData esiDeviceData, string referer, EcEsiReferenceList infoReferences)
            {
                XPathNavigator dictionaryFileNode = profileNode.SelectSingleNode("DictionaryFile");
                if (dictionaryFileNode == null)
                    return;

                string filename = EcXmlUtility.FixPlatformPath(dictionaryFileNode.Value);

                XPathNavigator dictionaryNode = HitObjectDictionaryFileReference(esiEngine, filename, referer, infoReferences);
                esiDeviceData.ObjectDictionaryReferences.Add(new EcEsiReference { XmlNode = dictionaryNode, Filename = filename });
            }


            /// <summary>
            /// Reads the EdsFile attribute of a CoE node. A null or empty result adds nothing, and
            /// a failed read still adds a reference with a null EdsOd.
            /// </summary>
            private void ParseEdsFileReference(EcEsiEngineApp esiEngine, XPathNavigator coeNode, EcEsiDeviceData esiDeviceData, string referer, EcEsiReferenceList infoReferences)
            {
                string filename = EcXmlUtility.FixPlatformPath(coeNode.GetAttribute("EdsFile", ""));
                if (String.IsNullOrEmpty(filename))
                    return;

                EcEsiInfoOd objectDictionary = HitObjectDictionaryFileReferenceAsEds(esiEngine, filename, referer, infoReferences);
                esiDeviceData.ObjectDictionaryReferences.Add(new EcEsiReference { EdsOd = objectDictionary, Filename = filename });
            }


            /// <summary>
            /// Records Profile/DiagFile in the same way, keeping the reference even when its node
            /// is null.
            /// </summary>
            private void ParseDiagFileReference(EcEsiEngineApp esiEngine, XPathNavigator profileNode, EcEsiDeviceData esiDeviceData, string referer, EcEsiReferenceList infoReferences)
            {
                XPathNavigator diagFileNode = profileNode.SelectSingleNode("DiagFile");
                if (diagFileNode == null)
                    return;

                string filename = EcXmlUtility.FixPlatformPath(diagFileNode.Value);
                esiDeviceData.DiagFileReferences.Add(new EcEsiReference { XmlNode = HitDiagFileReference(esiEngine, filename, referer, infoReferences), Filename = filename });
            }


            /// <summary>
            /// For each Module child, Profile supplies dictionary and diag files and Mailbox/CoE
            /// supplies an EDS file, all added to the same device data.
            /// </summary>
            private void ResolveAllModulesFileReferences(EcEsiEngineApp esiEngine, EcEsiDeviceData esiDeviceData, XPathNavigator modulesNode, string referer, EcEsiReferenceList infoReferences)
            {
                XPathNodeIterator moduleNodes = modulesNode.Select("Module");

                while (moduleNodes.MoveNext())
                {
                    if (moduleNodes.Current == null)
                    {
                        continue;
                    }

                    XPathNavigator profileNode = moduleNodes.Current.SelectSingleNode("Profile");
                    if (profileNode != null)
                    {
                        ParseDictionaryFileReference(esiEngine, profileNode, esiDeviceData, referer, infoReferences);
                        ParseDiagFileReference(esiEngine, profileNode, esiDeviceData, referer, infoReferences);
                    }

                    XPathNavigator coeNode = moduleNodes.Current.SelectSingleNode("Mailbox/CoE");
                    if (coeNode != null)
                        ParseEdsFileReference(esiEngine, moduleNodes.Current.SelectSingleNode("Mailbox/CoE"), esiDeviceData, referer, infoReferences);
                }
            }


            /// <summary>
            /// Same lookup order as HitInfoReference, but using the object dictionary schema and
            /// the Dictionary element. Mapped names skip the cache.
            /// </summary>
            private XPathNavigator HitObjectDictionaryFileReference(EcEsiEngineApp esiEngine, string reference, string referer, EcEsiReferenceList infoReferences)
            {
                if (reference == null)
                    return null;

                if (infoReferences != null && infoReferences.ContainsKey(reference))
                {
                    return ReadInfoReferenceFile(esiEngine, infoReferences[reference], referer, EcSchema.ESchemaType.EObjectDictionary, "Dictionary");
                }
                else
                {
                    // Cache
                    EcNodeCacheOdCacheEntry nodeCacheEntry = NodeCache.OdNodes.Find(reference) as EcNodeCacheOdCacheEntry;
                    if (nodeCacheEntry != null)
                        return nodeCacheEntry.Value;

                    XPathNavigator objectDictionaryNode = ReadInfoReferenceFile(esiEngine, reference, referer, EcSchema.ESchemaType.EObjectDictionary, "Dictionary");
                    if (objectDictionaryNode == null)
                        return null;

                    NodeCache.OdNodes.Add(new EcNodeCacheOdCacheEntry { Key = reference, Value = objectDictionaryNode });
                    return objectDictionaryNode;
                }
            }


            /// <summary>
            /// The EDS counterpart of HitObjectDictionaryFileReference. It shares OdNodes and reads
            /// ValueAsEds, which is null for entries stored by the XML path.
            /// </summary>
            private EcEsiInfoOd HitObjectDictionaryFileReferenceAsEds(EcEsiEngineApp esiEngine, string reference, string referer, EcEsiReferenceList infoReferences)
            {
                if (reference == null)
                    return null;

                if (infoReferences != null && infoReferences.ContainsKey(reference))
                {
                    return EcEsiInfoEdsParser.ReadEdsFile(esiEngine, infoReferences[reference], referer);
                }
                else
                {
                    // Cache
                    EcNodeCacheOdCacheEntry nodeCacheEntry = NodeCache.OdNodes.Find(reference) as EcNodeCacheOdCacheEntry;
                    if (nodeCacheEntry != null)
                        return nodeCacheEntry.ValueAsEds;

                    EcEsiInfoOd objectDictionary = EcEsiInfoEdsParser.ReadEdsFile(esiEngine, reference, referer);
                    if (objectDictionary == null)
                        return null;

                    NodeCache.OdNodes.Add(new EcNodeCacheOdCacheEntry { Key = reference, ValueAsEds = objectDictionary });
                    return objectDictionary;
                }
            }


            /// <summary>
            /// Handles a Modules element embedded in the ESI file itself, cached under the ESI file
            /// name. A hit returns the stored node without reading the element from xmlReader.
            /// </summary>
            private XPathNavigator HitModules(EcEsiEngineApp esiEngine, EcEsiDeviceData esiDeviceData, string filename, XmlReader xmlReader, EcEsiReferenceList infoReferences)
            {
                if (filename == null)
                    return null;

                // Cache
                EcNodeCacheXPathNavigator nodeCacheEntry = NodeCache.ModuleNodes.Find(filename) as EcNodeCacheXPathNavigator;
                if (nodeCacheEntry != null)
                    return nodeCacheEntry.Value;

                // ReadSubtree limits the copy to the Modules element.
                XPathNavigator documentNavigator = new XPathDocument(xmlReader.ReadSubtree()).CreateNavigator();

                XPathNavigator modulesNode = documentNavigator.SelectSingleNode("Modules");

                // The ESI file name serves as the referer, so relative files resolve against it.
                ResolveAllModulesFileReferences(esiEngine, esiDeviceData, modulesNode, filename, infoReferences);

                NodeCache.ModuleNodes.Add(new EcNodeCacheXPathNavigator { Key = filename, Value = modulesNode });

                return modulesNode;
            }


            /// <summary>
            /// Diag files follow the same pattern, with mapped names uncached and others cached in
            /// DiagFileNodes.
            /// </summary>
            private XPathNavigator HitDiagFileReference(EcEsiEngineApp esiEngine, string reference, string referer, EcEsiReferenceList infoReferences)
            {
                if (reference == null)
                    return null;

                if (infoReferences != null && infoReferences.ContainsKey(reference))
                {
                    return ReadInfoReferenceFile(esiEngine, infoReferences[reference], referer, EcSchema.ESchemaType.EDiag, "DiagMessages");
                }
                else
                {
                    EcNodeCacheXPathNavigator nodeCacheEntry = NodeCache.DiagFileNodes.Find(reference) as EcNodeCacheXPathNavigator;
                    if (nodeCacheEntry != null)
                        return nodeCacheEntry.Value;

                    XPathNavigator navigator = ReadInfoReferenceFile(esiEngine, reference, referer, EcSchema.ESchemaType.EDiag, "DiagMessages");
                    if (navigator == null)
                        return null;

                    NodeCache.DiagFileNodes.Add(new EcNodeCacheXPathNavigator { Key = reference, Value = navigator });
                    return navigator;
                }
            }


            /// <summary>
            /// Returns the cached data for this stream, file and index when present. Otherwise the
            /// device is read and the result is cached. Exceptions are logged and give null.
            /// </summary>
            public EcEsiDeviceData HitDevice(EcEsiEngineApp esiEngine, Stream stream, string fileName, uint deviceIdx, EcEsiReferenceList infoReferences = null)
            {
                // The key holds only the stream's hash code, so two different stream objects for
                // the same file give separate cache entries.
                EcDeviceKey deviceKey = new EcDeviceKey(stream, fileName, deviceIdx);

                EcNodeCacheDeviceNode nodeCacheEntry = NodeCache.DeviceNodes.Find(deviceKey) as EcNodeCacheDeviceNode;
                if (nodeCacheEntry != null)
                    return nodeCacheEntry.Value;

                EcEsiDeviceData esiDeviceData = null;

                // Only a stream opened here is closed. A caller's stream stays open, and
                // ReadDeviceInt leaves it rewound to Position 0.
                bool mustClose = stream == null;

                try
                {
                    if (stream == null)
                        stream = IoManager.GetReadEsiStream(fileName);

                    esiDeviceData = ReadDeviceInt(esiEngine, stream, fileName, deviceIdx, infoReferences);
                }
                catch (Exception e)
                {
                    LogManager.GlobalLogger.LogException("EcEsiFile.HitDevice", e);
                }
                finally
                {
                    if (mustClose && stream != null) // Only close if we opened the stream ourselves!
                        stream.Close();
                }

                // ReadDeviceInt returns its data object even after a reported read error, so
                // partially filled data is cached too.
                if (esiDeviceData != null)
                {
                    NodeCache.DeviceNodes.Add(new EcNodeCacheDeviceNode { Key = deviceKey, Value = esiDeviceData });
                }

                return esiDeviceData;
            }


            /// <summary>
            /// Scans the file element by element and collects references for the device at
            /// deviceIdx. InfoReference elements are resolved wherever they appear, depth-2 Modules
            /// are read, and each depth-3 Device is counted. Returns null only when there are no
            /// schema sets.
            /// </summary>
            private EcEsiDeviceData ReadDeviceInt(EcEsiEngineApp esiEngine, Stream stream, string filename, uint deviceIdx, EcEsiReferenceList infoReferences = null)
            {
                XmlReader esiReader = null;
                uint deviceCount = 0;

                EcEsiDeviceData esiDeviceData = new EcEsiDeviceData();

                // Validation is off, so the schemas added below do not check this read.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.None,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };

                _esiSchemaErrorHandler.Clear();

                // Schema sets are added to the same settings one per attempt, so later attempts
                // carry every earlier set as well.
                XmlSchemaSet[] schemaSets = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EConfig);

                foreach (XmlSchemaSet schemaSet in schemaSets)
                {
                    settings.Schemas.Add(schemaSet);

                    try
                    {
                        esiReader = XmlReader.Create(stream, settings);

                        while (esiReader.Read())
                        {
                            if (esiReader.NodeType != XmlNodeType.Element)
                                continue;

                            if (esiReader.Name.Equals("InfoReference"))
                            {
                                // Steps onto the element's text node, whose value is the
                                // referenced file name.
                                esiReader.Read();
                                System.Diagnostics.Debug.Assert(esiReader.NodeType == XmlNodeType.Text);

                                string reference = EcXmlUtility.FixPlatformPath(esiReader.Value);

                                EcEsiReference esiReference = new EcEsiReference
                                {
                                    XmlNode = HitInfoReference(esiEngine, esiDeviceData, reference, filename, infoReferences),
                                    Filename = reference
                                };

                                esiDeviceData.ModulesReferences.Add(esiReference);
                            }
                            else if (esiReader.Depth == 3 && esiReader.Name.Equals("Device"))
                            {
                                // The count is zero-based, so deviceIdx 2 loads the third depth-3
                                // Device, and every other Device element only advances the count.
                                if (deviceIdx == deviceCount)
                                {
                                    // ReadSubtree copies just this Device element into its own
                                    // document.
                                    XmlReader deviceReader = esiReader.ReadSubtree();
                                    XPathNavigator documentNavigator = new XPathDocument(deviceReader).CreateNavigator();
                                    esiDeviceData.DeviceNode = documentNavigator.SelectSingleNode("Device");
                                    System.Diagnostics.Debug.Assert(esiDeviceData.DeviceNode != null, "deviceData.DeviceNode != null");

                                    XPathNavigator profileNode = esiDeviceData.DeviceNode.SelectSingleNode("Profile");
                                    if (profileNode != null)
                                    {
                                        ParseDictionaryFileReference(esiEngine, profileNode, esiDeviceData, filename, infoReferences);
                                        ParseDiagFileReference(esiEngine, profileNode, esiDeviceData, filename, infoReferences);
                                    }

                                    XPathNavigator coeNode = esiDeviceData.DeviceNode.SelectSingleNode("Mailbox/CoE");
                                    if (coeNode != null)
                                        ParseEdsFileReference(esiEngine, coeNode, esiDeviceData, filename, infoReferences);
                                }

                                // Counted whether or not this device matched, so later indexes
                                // stay aligned.
                                ++deviceCount;
                            }
                            else if (esiReader.Depth == 2 && esiReader.Name.Equals("Modules"))
                            {
                                // The reference keeps only the file name, while HitModules gets
                                // the full path for resolving and caching.
                                string shortFileName = Path.GetFileName(filename);

                                EcEsiReference esiReference = new EcEsiReference
                                {
                                    XmlNode = HitModules(esiEngine, esiDeviceData, filename, esiReader, infoReferences),
                                    Filename = shortFileName
                                };

                                esiDeviceData.ModulesReferences.Add(esiReference);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Line info is not taken from the reader here, so reported errors carry
                        // 0/0.
                        int lineNo = 0;
                        int linePos = 0;

                        _esiSchemaErrorHandler.Add(lineNo, linePos, e);

                        // The same retry rule as in ReadInfoReferenceFile: only a validation error
                        // on a set before the last continues.
                        if (schemaSet != schemaSets[schemaSets.Length - 1] && e is XmlSchemaValidationException)
                        {
                            continue;
                        }

                        _esiSchemaErrorHandler.Get(out lineNo, out linePos, out e);

                        esiEngine.Notify(EcEsiEngineCode.EErrReadingEsiFileFailed, e.Message);
                    }
                    finally
                    {
                        if (esiReader != null)
                            esiReader.Close();

                        // Runs on every attempt, success or failure, so the caller's stream is
                        // left at the start.
                        stream.Position = 0;
                    }
                    // Returns after the first attempt that does not continue, so the last set
                    // always ends here.
                    return esiDeviceData;
                }
                return null;
            }


            public static void ClearCache()
            {
                NodeCache.Clear();
            }


            /// <summary>
            /// One per parser instance, and HitDevice builds a new parser per call, so error lists
            /// are never shared between calls.
            /// </summary>
            private readonly EcSchemaErrorHandler _esiSchemaErrorHandler = new EcSchemaErrorHandler();

            /// <summary>
            /// Static, so all parsers and all EcEsiFile instances read and fill the same four
            /// caches until ClearCache runs.
            /// </summary>
            private static readonly EcNodeCache NodeCache = new EcNodeCache();

            /// <summary>
            /// Identifies a device by stream hash code, file name and index. A null stream leaves
            /// the stream part null, so devices opened by name match on name and index only.
            /// </summary>
            private class EcDeviceKey
            {
                private readonly int? _stream;
                private readonly string _fileName;
                private readonly uint _deviceIdx;


                /// <summary>
                /// Two null file names match and one null does not. File names are compared with
                /// String.Equals, which is ordinal and case-sensitive.
                /// </summary>
                public static bool IsMatch(EcDeviceKey x, EcDeviceKey y)
                {
                    if (x._stream != y._stream)
                        return false;
                    if (x._fileName != null && y._fileName != null)
                    {
                        if (!x._fileName.Equals(y._fileName))
                            return false;
                    }
                    else
                    {
                        if (x._fileName != y._fileName)
                            return false;
                    }
                    return x._deviceIdx == y._deviceIdx;
                }
                

                public EcDeviceKey(Stream stream, string fileName, uint deviceIdx)
                {
                    // Only the hash code is kept, not the stream itself.
                    _stream = stream == null ? null : stream.GetHashCode();
                    _fileName = fileName;
                    _deviceIdx = deviceIdx;
                }


                /// <summary>
                /// Without a file name this gives "stream_" plus the index, for example "stream_0".
                /// </summary>
                public override string ToString()
                {
                    if (String.IsNullOrEmpty(_fileName))
                        return "stream_" + _deviceIdx;
                    
                    return _fileName + "_" + _deviceIdx;
                }
            }


            /// <summary>
            /// Cache entry for one device. It matches only when handed an EcDeviceKey.
            /// </summary>
            private class EcNodeCacheDeviceNode : EcCache.IEntry
            {
                public EcDeviceKey Key { get; set; }

                public EcEsiDeviceData Value { get; set; }


                /// <summary>
                /// Any data that is not an EcDeviceKey, including a string, never matches.
                /// </summary>
                public bool IsMatch(object data)
                {
                    EcDeviceKey key = data as EcDeviceKey;
                    if (key != null)
                        return EcDeviceKey.IsMatch(Key, key);

                    return false;
                }


                public override string ToString()
                {
                    return Key != null ? Key.ToString() : "";    
                }
            }


            /// <summary>
            /// Shared by XML dictionaries, which set Value, and EDS dictionaries, which set
            /// ValueAsEds. Only one of the two is set per entry.
            /// </summary>
            private class EcNodeCacheOdCacheEntry : EcCache.IEntry
            {
                public string Key { get; set; }

                public XPathNavigator Value { get; set; }

                public EcEsiInfoOd ValueAsEds { get; set; }


                /// <summary>
                /// Ordinal, case-sensitive comparison, so "A.xml" and "a.xml" are separate entries.
                /// </summary>
                public bool IsMatch(object data)
                {
                    string filename = data as string;
                    if(filename != null)
                        return Key.Equals(filename);

                    return false;
                }


                public override string ToString()
                {
                    return Key;
                }
            }


            /// <summary>
            /// Entry for module and diag nodes, keyed by reference or file name.
            /// </summary>
            private class EcNodeCacheXPathNavigator : EcCache.IEntry
            {
                public string Key { get; set; }

                public XPathNavigator Value { get; set; }


                public bool IsMatch(object data)
                {
                    string filename = data as string;
                    if(filename != null)
                        return Key.Equals(filename);

                    return false;
                }


                public override string ToString()
                {
                    return Key;
                }
            }


            /// <summary>
            /// Groups the four caches used by the parser. The numbers passed to EcCache are 100 for
            /// devices, 300 for modules, 300 for dictionaries and 100 for diag files.
            /// </summary>
            private class EcNodeCache
            {
                public readonly EcCache DeviceNodes;
                public readonly EcCache ModuleNodes;
                public readonly EcCache OdNodes;
                public readonly EcCache DiagFileNodes;


                public EcNodeCache()
                {
                    DeviceNodes = new EcCache(100);
                    ModuleNodes = new EcCache(300);
                    OdNodes = new EcCache(300);
                    DiagFileNodes = new EcCache(100);
                }


                /// <summary>
                /// Empties all four caches together, so no entry can outlive the device data it
                /// belongs with.
                /// </summary>
                public void Clear()
                {
                    DeviceNodes.Clear();
                    ModuleNodes.Clear();
                    OdNodes.Clear();
                    DiagFileNodes.Clear();
                }
            }
        }
    }
}
