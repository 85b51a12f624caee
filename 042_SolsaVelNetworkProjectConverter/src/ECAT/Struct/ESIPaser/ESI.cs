/*
 * Reads an EtherCAT slave information XML document into vendor, group, device and module lists,
 * and writes one device's description out as an INI file. A static constructor compiles one schema
 * set per version folder, once, and all instances share them. Constructing an ESI parses at once:
 * it tries those schema sets in order until one attempt succeeds and stores the outcome in
 * ParseResult. Parsing streams the document with an XmlReader and copies each InfoReference,
 * Vendor, Group, Device and Module element into its own XPath document, which a chain of private
 * Parse* methods turns into model objects. ParseModuleInfoReferenceXML relies on InfoReference
 * from that first parse and appends modules from a referenced file, and WriteIni combines the
 * parsed Vendor with a device passed in to produce Vendor, Device, OpMode, PDO and init-command
 * sections.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Common.Communication;
    using SolsaVel.Define.Enum;
    using IniParser;
    using IniParser.Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using static SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser.Utility;

    using LOG = SolsaVel.Common.Logger.Log;

    /// <summary>
    /// Holds the parsed contents of one ESI document. The public lists are filled during
    /// construction, so a caller reads them after checking ParseResult rather than calling a
    /// separate load method.
    /// </summary>
    public class ESI
    {
        /// <summary>
        /// EtherCAT Base Schema
        /// </summary>
        private const string EtherCatBaseSchema = "EtherCATBase.xsd";

        /// <summary>
        /// EtherCAT Info Data Schema
        /// </summary>
        private const string EtherCatInfoSchema = "EtherCATInfo.xsd";

        /// <summary>
        /// EtherCAT Module Schema
        /// </summary>
        private const string EtherCatModuleSchema = "EtherCATModule.xsd";

        /// <summary>
        /// EtherCAT Dict Schema
        /// </summary>
        private const string EtherCatDictSchema = "EtherCATDict.xsd";

        /// <summary>
        /// EtherCAT Config Schema
        /// </summary>
        private const string EtherCatConfigSchema = "EtherCATConfig.xsd";

        /// <summary>
        /// EtherCAT Input Schema
        /// </summary>
        private const string EtherCatInputSchema = "EtherCATInput.xsd";

        /// <summary>
        /// EtherCAT Diagnos Schema
        /// </summary>
        private const string EtherCatDiagSchema = "EtherCATDiag.xsd";

        /// <summary>
        /// EtherCATInfo Version File Path
        /// </summary>
        private static readonly string[] EtherCatSchemas = { "01","02" };

        /// <summary>
        /// Caps how many characters of a failing Device or Module element's text go into a log
        /// message. For example, an element whose concatenated text is 250 characters long is
        /// logged as its first 100 characters.
        /// </summary>
        private static readonly int MaxDeviceValueLength = 100;

        /// <summary>
        /// Shared by every instance and filled once by the static constructor, in the order of
        /// EtherCatSchemas. An entry can carry a null schema set when loading or compiling that
        /// version failed; the parsers then read without adding any schema.
        /// </summary>
        private static List<EsiSchema> _schemas = new List<EsiSchema>();

        /// <summary>
        /// Per-instance collector of schema validation failures. Each entry pairs the reader's line
        /// and position with the exception that was caught in either parse routine.
        /// </summary>
        private readonly EcSchemaErrorHandler _schemaErrorHandler;

        /// <summary>
        /// Builds one compiled schema set per version folder from the base, info, module and
        /// dictionary schema files. Because it runs before any instance is created, every
        /// constructor call can rely on _schemas already holding one entry per version.
        /// </summary>
        static ESI()
        {
            string[] schemaFiles =
            {
                EtherCatBaseSchema, EtherCatInfoSchema, EtherCatModuleSchema,
                EtherCatDictSchema
            };

            // The order of EtherCatSchemas is the order in which both parse routines try versions,
            // so "01" is attempted before "02" and the first version that succeeds wins.
            foreach (string version in EtherCatSchemas)
            {
                XmlSchemaSet schemaSet = LoadSchema(schemaFiles, version);
                _schemas.Add(new EsiSchema(version, schemaSet));
            }
        }

        /// <summary>
        /// Stores the path, starts every collection empty and parses immediately, so the object is
        /// fully populated or marked failed before the constructor returns. ParseResult is false
        /// when the file is missing, when no version succeeds, or when parsing throws a
        /// non-validation exception.
        /// </summary>
        public ESI(string esiFilePath)
        {
            EsiFilePath = esiFilePath;
            InfoReference = new List<string>();
            Vendor = new VendorInfo();
            Groups = new List<GroupInfo>();
            Devices = new List<DeviceInfo>();
            Modules = new List<ModuleType>();
            // Created before Parse runs, because a validation failure inside Parse records its
            // position through this handler.
            _schemaErrorHandler = new EcSchemaErrorHandler();
            ParseResult = Parse();
        }

        public List<string> InfoReference { get; set; }

        public VendorInfo Vendor { get; set; }

        public List<GroupInfo> Groups { get; set; }

        public List<DeviceInfo> Devices { get; set; }

        public List<ModuleType> Modules { get; set; }

        public bool ParseResult { get; }

        public string EsiFilePath { get; }

        /// <summary>
        /// Loads Module elements from a module file named by the first InfoReference entry,
        /// resolved against the ESI document's directory, and appends them to Modules. It must be
        /// called after construction, since InfoReference is only filled by the constructor's
        /// parse. True means either success or nothing to read; false means every schema version
        /// failed or an exception occurred.
        /// </summary>
        public bool ParseModuleInfoReferenceXML()
        {
            // Only the first reference is considered. An empty list or a first entry that is blank
            // returns true without reading anything; for example, ["", "mods.xml"] is treated as
            // having no reference.
            if (!(InfoReference.Any() && !string.IsNullOrWhiteSpace(InfoReference.FirstOrDefault())))
            {
                return true;
            }

            // The reference is taken as relative to the folder holding the ESI document. If the
            // reference is itself a rooted path, Path.Combine returns it unchanged.
            string referenceFilePath = Path.Combine(Path.GetDirectoryName(EsiFilePath), InfoReference.First());

            // One attempt with one schema version. The root must be EtherCATModule, otherwise the
            // attempt fails. Each Module element is parsed on its own, and a module that fails is
            // logged and skipped rather than ending the attempt. Only a schema validation
            // exception makes the attempt return false so the caller can move to the next version.
            bool Parse(EsiSchema esiSchema)
            {
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,
                    ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };
                // A null set means LoadSchema failed for this version, so the reader is created
                // without any schema added.
                if (esiSchema.XmlSchemaSet != null)
                {
                    settings.Schemas.Add(esiSchema.XmlSchemaSet);
                }

                // The reader is created outside the try block, so an error opening the file is not
                // caught here. It reaches the caller's catch instead, which logs it and stops
                // trying further versions.
                XmlReader reader = XmlReader.Create(referenceFilePath, settings);

                try
                {
                    reader.MoveToContent();
                    if (!string.Equals(reader.Name, "EtherCATModule", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }

                    // Elements named Module are matched at any depth. ReadSubtree hands
                    // XPathDocument only that element, so the loop resumes after the module rather
                    // than walking into its children.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element &&  reader.Name == "Module")
                        {                           
                            XPathDocument xDoc = new XPathDocument(reader.ReadSubtree());
                            XPathNavigator xNav = xDoc.CreateNavigator();

                            // From the root of the copied subtree, selecting "Module" yields the
                            // module element itself, which is the node ParseModule expects.
                            xNav = xNav.SelectSingleNode("Module");
                            try
                            {
                                // ParseModule adds to Modules only as its last step, so a module
                                // rejected here leaves no partial entry behind.
                                if (!ParseModule(xNav))
                                {
                                    string moduleDisplayStr = xNav.Value.Length > MaxDeviceValueLength?
                                        xNav.Value.Substring(0, MaxDeviceValueLength) : xNav.Value;
                                    LogLogEsiParser("ESI Path: "+EsiFilePath+" 無法匯入Module: "+moduleDisplayStr);
                                }
                            }
                            catch
                            {
                                string moduleDisplayStr = xNav.Value.Length > MaxDeviceValueLength ?
                                        xNav.Value.Substring(0, MaxDeviceValueLength) : xNav.Value;
                                LogLogEsiParser("ESI Path: " + EsiFilePath + " 無法匯入Module: " + moduleDisplayStr);
                            }

                        }
                    }

                    return true;
                }
                catch (XmlSchemaValidationException ex)
                {
                    // Position stays 0,0 unless the reader exposes line information. The values
                    // are both stored in the error handler and written to the log.
                    int line = 0, linePos = 0;
                    IXmlLineInfo xmlLineInfo = reader as IXmlLineInfo;
                    if (xmlLineInfo != null && xmlLineInfo.HasLineInfo())
                    {
                        line = xmlLineInfo.LineNumber;
                        linePos = xmlLineInfo.LinePosition;
                    }

                    _schemaErrorHandler.Add(line, linePos, ex);
                    LogLogEsiParser(
                        $"ESI.Parse(Name='{EsiFilePath}', SchemaVer='{esiSchema.Version}', Line={line}, Pos={linePos} , Exception={ex.Message})");

                    // Returning false here hands control back to the version loop, which discards
                    // modules from this attempt and tries the next schema version.
                    return false;
                }
                finally
                {
                    reader?.Close();
                }
            }

            // A missing reference file counts as success, unlike a missing ESI document, which
            // makes the constructor's parse fail.
            if (!File.Exists(referenceFilePath))
            {
                return true;
            }

            try
            {
                // Modules added by a version that fails partway are removed before the next
                // attempt. Modules already in the list are kept.
                foreach (EsiSchema schema in _schemas)
                {
                    int moduleCount = Modules.Count;
                    if (Parse(schema))
                    {
                        return true;
                    }

                    Modules.RemoveRange(moduleCount, Modules.Count - moduleCount);
                }

                // Reached only when every schema version failed validation. By then each failed
                // attempt's modules have been removed, so Modules holds what it held before the
                // call.
                return false;
            }
            catch (Exception ex)
            {
                LogLogEsiParser($"ESI.Parse(Name='{referenceFilePath}', Exception={ex.Message})");

                return false;
            }
        }

        /// <summary>
        /// Writes a fresh INI for one device: any existing file is deleted first, then Vendor and
        /// Device keys, OpMode keys when the device has DC data, Tx and Rx PDO sections, and
        /// init-command sections are written. Vendor comes from this instance's parse, so the
        /// device is expected to come from the same document. The method returns true on
        /// completion; exceptions are not caught.
        /// </summary>
        public bool WriteIni(string fileName, DeviceInfo device)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            FileIniDataParser iniFile = new FileIniDataParser();
            IniData ini = new IniData();

            // Numeric values such as Id, ProductCode and RevisionNo are written with ToString, so
            // they appear in decimal; for example, a product code of 0x10 is written as 16.
            ini["Vendor"]["Id"] = Vendor.Id.ToString();
            ini["Vendor"]["Name"] = Vendor.Name;
            ini["Device"]["Physics"] = device.Physics.ToString();
            ini["Device"]["ProductCode"] = device.ProductCode.ToString();
            ini["Device"]["RevisionNo"] = device.RevisionNo.ToString();
            ini["Device"]["Type"] = device.Name.ToString();
            ini["Device"]["Name"] = device.DetailName.ToString();
            ini["Device"]["GroupType"] = device.GroupType.ToString();
            // The OpMode section is written only for devices that had a Dc element. WriteDcIni
            // still writes its three keys, as empty strings, when that element held no OpMode
            // entries.
            if (device.Dc != null)
            {
                WriteDcIni(ini, device.Dc.OpModes);
            }

            // Tx PDOs are written before Rx PDOs. Both calls use the device's SmList, so a PDO's
            // Sm number is turned into the text of the matching Sm element.
            WritePdoIni(ini, device.SmList, device.TxPdos, PdoType.TxPdo);
            WritePdoIni(ini, device.SmList, device.RxPdos, PdoType.RxPdo);
            WriteInitCmd(ini, device);

            // Encoding.Unicode writes the INI as UTF-16 little-endian text.
            iniFile.WriteFile(fileName, ini, Encoding.Unicode);

            return true;
        }

        /// <summary>
        /// Loads each schema file from embedded resources under the version folder and compiles
        /// them into one set. Any missing or unreadable file, or a compile failure, makes the
        /// method return null, and callers then read without validation for that version.
        /// </summary>
        private static XmlSchemaSet LoadSchema(string[] files, string resourceDir)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            // With no resolver, includes and imports are not fetched from outside. Everything the
            // set needs must come from the files added in the loop below.
            schemaSet.XmlResolver = null;
            foreach (string file in files)
            {
                Stream schemaStream = null;
                string schemaPath = string.Empty;
                try
                {
                    // Resource names join a fixed prefix, the version folder and the file name.
                    // When that lookup fails, the form with an underscore before the folder is
                    // tried next, because build tooling prefixes folder names that start with a
                    // digit with an underscore.
                    schemaPath = "Obledex.ESIPaser.Schemas." + resourceDir + "." + file;
                    schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaPath);
                    if (schemaStream == null)
                    {
                        schemaPath = "Obledex.ESIPaser.Schemas._" + resourceDir + "." + file;
                        schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaPath);
                    }

                    if (schemaStream == null)
                    {
                        throw (new FileNotFoundException("Schema '" + resourceDir + "." + file + "' not found"));
                    }

                    // Passing null as the target namespace makes the set take the namespace from
                    // the schema document itself.
                    schemaSet.Add(null, XmlReader.Create(new StreamReader(schemaStream)));
                }
                catch (Exception ex)
                {
                    LogLogEsiParser("ESIPaser.LoadSchema('" + schemaPath + "') " + ex.Message);
                    // The first failing file ends loading for the whole version. Schemas already
                    // added are dropped with the set, and the finally block still closes the
                    // stream.
                    return null;
                }
                finally
                {
                    schemaStream?.Close();
                }
            }

            try
            {
                // Compile checks the four schemas together. A failure here returns null without
                // logging, unlike a load failure above.
                schemaSet.Compile();
            }
            catch (Exception)
            {
                return null;
            }

            return schemaSet;
        }

        /// <summary>
        /// Every message from this class is logged at Error level, including the skipped-device and
        /// skipped-module notices.
        /// </summary>
        private static void LogLogEsiParser(string msg)
        {
            LOG.Write(Level.Error, msg);
        }

        /// <summary>
        /// Tries each schema version in turn and returns true at the first attempt that succeeds. A
        /// missing file returns false at once. Any exception other than schema validation also
        /// returns false, without logging and without trying the remaining versions.
        /// </summary>
        private bool Parse()
        {
            // One parse attempt with one schema version. Vendor or Group failures and validation
            // errors end the attempt with false. Device and Module failures are only logged.
            bool Parse(EsiSchema esiSchema)
            {
                // All five public collections are replaced at the start of each attempt. A version
                // that failed partway therefore leaves nothing behind when the next version is
                // tried.
                InfoReference = new List<string>();
                Vendor = new VendorInfo();
                Groups = new List<GroupInfo>();
                Devices = new List<DeviceInfo>();
                Modules = new List<ModuleType>();

                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,
                    ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };
                if (esiSchema.XmlSchemaSet != null)
                {
                    settings.Schemas.Add(esiSchema.XmlSchemaSet);
                }

                XmlReader reader = XmlReader.Create(this.EsiFilePath, settings);

                try
                {
                    // A root element other than EtherCATInfo (compared ignoring case) ends the
                    // attempt with true. The version loop then stops, and ParseResult is true with
                    // empty collections.
                    reader.MoveToContent();
                    if (!string.Equals(reader.Name, "EtherCATInfo", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }

                    // Elements are matched by name at any depth. Container elements that are not
                    // in the switch, such as the ones wrapping groups or devices, are walked into,
                    // so their Group, Device and Module children are still found.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "InfoReference":
                                    XPathDocument xInfoReferenceDoc = new XPathDocument(reader.ReadSubtree());
                                    XPathNavigator xInfoReferenceNav = xInfoReferenceDoc.CreateNavigator();

                                    xInfoReferenceNav = xInfoReferenceNav.SelectSingleNode("InfoReference");
                                    // References are collected in document order. Only the first
                                    // one is used later, by ParseModuleInfoReferenceXML.
                                    InfoReference.Add(xInfoReferenceNav.Value);
                                    break;
                                case "Vendor":
                                    XPathDocument xVendorDocs = new XPathDocument(reader.ReadSubtree());
                                    XPathNavigator xVendorNav = xVendorDocs.CreateNavigator();

                                    xVendorNav = xVendorNav.SelectSingleNode("Vendor");
                                    // A malformed Vendor fails the whole attempt, unlike a
                                    // malformed Device or Module. If every version fails on it,
                                    // ParseResult ends up false.
                                    if (!this.ParseVendor(xVendorNav))
                                    {
                                        return false;
                                    }

                                    break;
                                case "Group":
                                    XPathDocument xGroupDoc = new XPathDocument(reader.ReadSubtree());
                                    XPathNavigator xGroupNav = xGroupDoc.CreateNavigator();

                                    xGroupNav = xGroupNav.SelectSingleNode("Group");
                                    // A Group missing its Type fails the whole attempt, in the
                                    // same way a malformed Vendor does.
                                    if (!this.ParseGroup(xGroupNav))
                                    {
                                        return false;
                                    }

                                    break;
                                case "Device":
                                    XPathDocument xDocDevice = new XPathDocument(reader.ReadSubtree());
                                    XPathNavigator xNavDevice = xDocDevice.CreateNavigator();

                                    xNavDevice = xNavDevice.SelectSingleNode("Device");
                                    try
                                    {
                                        // A device that returns false, including one rejected for
                                        // a missing required element, is logged and left out, and
                                        // parsing continues with the rest of the document.
                                        // Invisible devices return true, so they are skipped
                                        // without a log entry.
                                        if (!this.ParseDevice(xNavDevice))
                                        {
                                            string deviceDisplayStr = xNavDevice.Value.Length > MaxDeviceValueLength ?
                                                xNavDevice.Value.Substring(0, MaxDeviceValueLength) : xNavDevice.Value;
                                            LogLogEsiParser("ESI Path: " + EsiFilePath + " 無法匯入Device: " + deviceDisplayStr);
                                        }
                                    }
                                    catch
                                    {
                                        string deviceDisplayStr = xNavDevice.Value.Length > MaxDeviceValueLength ?
                                                xNavDevice.Value.Substring(0, MaxDeviceValueLength) : xNavDevice.Value;
                                        LogLogEsiParser("ESI Path: " + EsiFilePath + " 無法匯入Device: " + deviceDisplayStr);
                                    }
                                    

                                    break;
                                case "Module":
                                    XPathDocument xModuleDoc = new XPathDocument(reader.ReadSubtree());
                                    XPathNavigator xModuleNav = xModuleDoc.CreateNavigator();

                                    xModuleNav = xModuleNav.SelectSingleNode("Module");
                                    try
                                    {
                                        // Modules in the main document go through the same
                                        // ParseModule as modules in a referenced file. A failure
                                        // is logged and the module is skipped.
                                        if (!this.ParseModule(xModuleNav))
                                        {
                                            string moduleDisplayStr = xModuleNav.Value.Length > MaxDeviceValueLength ?
                                                    xModuleNav.Value.Substring(0, MaxDeviceValueLength) : xModuleNav.Value;
                                            LogLogEsiParser("ESI Path: "+EsiFilePath+" 無法匯入Module: "+moduleDisplayStr);
                                        }
                                    }
                                    catch
                                    {
                                        string moduleDisplayStr = xModuleNav.Value.Length > MaxDeviceValueLength ?
                                                    xModuleNav.Value.Substring(0, MaxDeviceValueLength) : xModuleNav.Value;
                                        LogLogEsiParser("ESI Path: " + EsiFilePath + " 無法匯入Module: " + moduleDisplayStr);
                                    }
                                    break;
                            }
                        }
                    }

                    return true;
                }
                catch (XmlSchemaValidationException ex)
                {
                    // The position is taken from the reader at the moment validation failed. When
                    // no line information is available it is reported as 0,0.
                    int line = 0, linePos = 0;
                    if (reader is IXmlLineInfo xmlLineInfo && xmlLineInfo.HasLineInfo())
                    {
                        line = xmlLineInfo.LineNumber;
                        linePos = xmlLineInfo.LinePosition;
                    }

                    _schemaErrorHandler.Add(line, linePos, ex);
                    LogLogEsiParser(
                        $"ESI.Parse(Name='{EsiFilePath}', SchemaVer='{esiSchema.Version}', Line={line}, Pos={linePos} , Exception={ex.Message})");

                    // False makes the outer loop try the next version, whose attempt starts by
                    // clearing all collections again.
                    return false;
                }
                finally
                {
                    reader?.Close();
                }
            }

            // Unlike the reference file in ParseModuleInfoReferenceXML, a missing ESI document
            // counts as failure.
            if (!File.Exists(EsiFilePath))
            {
                return false;
            }

            try
            {
                foreach (EsiSchema schema in _schemas)
                {
                    if (Parse(schema))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes comma-joined lists of op mode names and descriptions, and the first mode's
        /// description as SelectDesc. For modes A ("desc a") and B ("desc b") this gives NameList
        /// "A,B", DescList "desc a,desc b" and SelectDesc "desc a".
        /// </summary>
        private void WriteDcIni(IniData ini, List<OpModeInfo> opModeList)
        {
            // The three keys are written empty first, so the OpMode section and its keys exist
            // even when the device has no op modes and the method returns early.
            ini["OpMode"]["NameList"] = string.Empty;
            ini["OpMode"]["DescList"] = string.Empty;
            ini["OpMode"]["SelectDesc"] = string.Empty;
            if (!opModeList.Any())
            {
                return;
            }

            string descList = string.Empty;
            string nameList = string.Empty;

            foreach (OpModeInfo opMode in opModeList)
            {
                // Every mode except the last gets a trailing comma. The last one is found by
                // comparing against opModeList.Last(), so a single mode yields just its name, with
                // no comma.
                if (opMode != opModeList.Last())
                {
                    descList += (opMode.Description + ",");
                    nameList += (opMode.Name + ",");
                }
                else
                {
                    descList += opMode.Description;
                    nameList += opMode.Name;
                }
            }

            ini["OpMode"]["SelectDesc"] = opModeList.First().Description;
            ini["OpMode"]["NameList"] = nameList;
            ini["OpMode"]["DescList"] = descList;
        }

        /// <summary>
        /// Writes one INI section per init command and lists their names under
        /// Device/InitCmdSections. Section names use decimal index and subindex: an Index of 0x6060
        /// and SubIndex 0 gives "InitCmd_24672_0". Two commands with the same index and subindex
        /// share one section, so the later one overwrites its keys and the name is listed twice.
        /// </summary>
        private void WriteInitCmd(IniData ini, DeviceInfo device)
        {
            List<InitCmdInfo> initcmdList = device.InitCmd;
            List<string> iniInitCmdSections = new List<string>();

            for (int i = 0; i < initcmdList.Count; i++)
            {
                InitCmdInfo initCmd = initcmdList.ToArray()[i];
                string initCmdSection = $"InitCmd_{initCmd.Index}_{initCmd.SubIndex}";
                ini[initCmdSection]["Symbol"] = string.Empty;
                ini[initCmdSection]["Transition"] = initCmd.InitCmdTrans.ToString();
                ini[initCmdSection]["Index"] = initCmd.Index.ToString();
                ini[initCmdSection]["SubIndex"] = initCmd.SubIndex.ToString();
                // The type comes from the device's dictionary through FindInitCmdType. It is an
                // empty string when the device has no profile or the index is not among its
                // objects.
                ini[initCmdSection]["Type"] = this.FindInitCmdType(device, initCmd.Index, initCmd.SubIndex);
                ini[initCmdSection]["Data"] = initCmd.Data.ToString();
                ini[initCmdSection]["MyNativeInitCmd"] = "T";
                ini[initCmdSection]["Ccs"] = "1"; // Download: 1 Upload: 2
                if (initCmd.Comment != null)
                {
                    // Comment and CompleteAccess keys are written only when the parser found them.
                    // Their absence leaves the key out of the section rather than writing an empty
                    // value.
                    ini[initCmdSection]["Comment"] = initCmd.Comment.RemoveNewlineCharacter();
                }

                if (initCmd.CompleteAccess != null)
                {
                    ini[initCmdSection]["CompleteAccess"] = initCmd.CompleteAccess.ToString();
                }

                iniInitCmdSections.Add(initCmdSection);
            }

            string strInitCmdSections = string.Empty;
            foreach (string initCmdSection in iniInitCmdSections)
            {
                strInitCmdSections += initCmdSection + ",";
            }

            // Removes the trailing comma left by the loop. With no init commands the value becomes
            // an empty string.
            strInitCmdSections = strInitCmdSections.TrimEnd(',');
            ini["Device"]["InitCmdSections"] = strInitCmdSections;
            // Set on every call, whether or not the device has any init commands.
            ini["MyObjectCheck"]["ObjectExist"] = "Y";
        }

        /// <summary>
        /// Looks up an init command's data type in the device profile. The object is matched by
        /// index, and its type is returned unless a data type with that name has subitems. In that
        /// case the type of the subitem with a matching SubIdx replaces it. For example, object
        /// type "DT1C12" with subitem SubIdx 1 typed "UINT" gives "UINT" for subindex 1, but
        /// "DT1C12" for a subindex with no subitem.
        /// </summary>
        private string FindInitCmdType(DeviceInfo device, uint index, uint subIdx)
        {
            string type = string.Empty;
            if (device.Profile != null)
            {
                // Find returns the first object with this index. Objects skipped by ParseObjects
                // because of OverwrittenByModule are never in the list, so such an index yields an
                // empty type.
                DicObjectInfo dicObject = device.Profile.Objects.Find(x => x.Index == index);
                if (dicObject == null)
                {
                    return type;
                }

                type = dicObject.Type;
                DicDataTypeInfo dicDataType = device.Profile.DataTypes.Find(y => y.Name == type);
                if (dicDataType == null || dicDataType.SubItems.Count == 0)
                {
                    return type;
                }

                SubItemInfo subItem = dicDataType.SubItems.Find(z => z.SubIdx == subIdx);
                if (subItem != null)
                {
                    type = subItem.Type;
                }
            }

            return type;
        }

        /// <summary>
        /// Writes one section per PDO, named by its position in the list rather than its object
        /// index ("TxPdo_0", "TxPdo_1" and so on), with entry sections named "TxPdo_0_Entry_0" and
        /// so on. The section names are joined into Device/TxPdoSections or Device/RxPdoSections.
        /// </summary>
        private void WritePdoIni(IniData ini, List<string> smList, List<PdoInfo> pdos, PdoType pdoType)
        {
            List<string> iniPdoSections = new List<string>();
            for (int i = 0; i < pdos.Count; i++)
            {
                PdoInfo pdo = pdos[i];
                string pdoSection;
                if (pdoType == PdoType.RxPdo)
                {
                    pdoSection = "RxPdo_" + i;
                }
                else
                {
                    pdoSection = "TxPdo_" + i;
                }

                iniPdoSections.Add(pdoSection);
                
                ini[pdoSection]["Symbol"] = string.Empty;
                ini[pdoSection]["Fixed"] = pdo.Fixed.ToString();
                ini[pdoSection]["Mandatory"] = pdo.Mandatory.ToString();
                if (pdo.Sm == null)
                {
                    ini[pdoSection]["Sm"] = string.Empty;
                }
                else
                {
                    // The PDO's Sm number is used as a position in smList, which holds the text of
                    // the device's Sm elements in document order. For example, Sm=2 writes the
                    // third Sm element's text. A number at or beyond the list's count throws.
                    ini[pdoSection]["Sm"] = smList[(int)pdo.Sm.Value];
                }

                ini[pdoSection]["MyNativePdo"] = "T";
                ini[pdoSection]["Index"] = pdo.Index.ToString();
                ini[pdoSection]["Name"] = pdo.Name;
                string excludes = string.Empty;
                // Excluded PDO indexes are written in decimal and comma-joined; for example,
                // 0x1A01 and 0x1A02 become "6657,6658".
                foreach (uint exclude in pdo.Excludes)
                {
                    excludes += exclude.ToString() + ",";
                }

                if (!string.IsNullOrWhiteSpace(excludes))
                {
                    excludes = excludes.Remove(excludes.Length - 1);
                }

                ini[pdoSection]["Exclude"] = excludes;

                List<string> iniPdoEntrySections = new List<string>();
                Dictionary<string, uint> iniPdoEntryNames = new Dictionary<string, uint>();
                for (int k = 0; k < pdo.PdoEntries.Count; k++)
                {
                    PdoEntryInfo pdoEntry = pdo.PdoEntries[k];
                    string pdoEntrySection = pdoSection + "_Entry_" + k;

                    iniPdoEntrySections.Add(pdoEntrySection);
                    // A missing name is replaced with an empty string on the entry object itself,
                    // so the dictionary lookups below never see null.
                    if (string.IsNullOrEmpty(pdoEntry.Name))
                    {
                        pdoEntry.Name = string.Empty;
                    }

                    string pdoEntryName = pdoEntry.Name;
                    // Repeated entry names within one PDO get a counter suffix. Three entries
                    // named "Status" become "Status", "Status_1" and "Status_2": the first stores
                    // a count of 1, and each repeat appends the current count and then increments
                    // it. Empty names are numbered the same way, giving "" and "_1".
                    if (iniPdoEntryNames.ContainsKey(pdoEntry.Name))
                    {
                        pdoEntryName = pdoEntryName
                            + "_" + iniPdoEntryNames[pdoEntryName];
                        iniPdoEntryNames[pdoEntry.Name] += 1;
                    }
                    else
                    {
                        iniPdoEntryNames[pdoEntryName] = 1;
                    }

                    ini[pdoEntrySection]["Index"] = pdoEntry.Index.ToString();
                    ini[pdoEntrySection]["SubIndex"] = pdoEntry.Subindex.ToString();
                    ini[pdoEntrySection]["MyNativePdo"] = "T";
                    ini[pdoEntrySection]["BitLen"] = pdoEntry.BitLen.ToString();
                    ini[pdoEntrySection]["Name"] = pdoEntryName;
                    ini[pdoEntrySection]["DataType"] = pdoEntry.Datatype;
                    ini[pdoEntrySection]["Symbol"] = string.Empty;
                    ini[pdoEntrySection]["Comment"] = pdoEntry.Comment.RemoveNewlineCharacter();
                }

                string entrySections = string.Empty;
                foreach (string iniPdoEntrySection in iniPdoEntrySections)
                {
                    entrySections += iniPdoEntrySection + ",";
                }

                if (!string.IsNullOrWhiteSpace(entrySections))
                {
                    entrySections = entrySections.Remove(entrySections.Length - 1);
                }

                // Trailing commas are removed from the entry list above. A PDO with no entries
                // gets an empty EntrySections value.
                ini[pdoSection]["EntrySections"] = entrySections;
            }

            string pdoSections = string.Empty;
            foreach (string iniPdoSection in iniPdoSections)
            {
                pdoSections += iniPdoSection + ",";
            }

            if (!string.IsNullOrWhiteSpace(pdoSections))
            {
                pdoSections = pdoSections.Remove(pdoSections.Length - 1);
            }

            // The joined section list goes under the Device key for this PDO direction, so the Tx
            // and Rx calls do not overwrite each other.
            if (pdoType == PdoType.RxPdo)
            {
                ini["Device"]["RxPdoSections"] = pdoSections;
            }
            else
            {
                ini["Device"]["TxPdoSections"] = pdoSections;
            }
        }

        /// <summary>
        /// Fills the shared Vendor from a Vendor element. Id and Name are required and a missing
        /// one returns false, which fails the whole parse attempt. The image is optional.
        /// </summary>
        private bool ParseVendor(XPathNavigator vendorNode)
        {
            XPathNavigator xIdNav = vendorNode.SelectSingleNode("Id");
            if (xIdNav == null)
            {
                return false;
            }

            this.Vendor.Id = (uint)Utility.ParseHexDecValue(xIdNav.Value);
            xIdNav = vendorNode.SelectSingleNode("Name");
            if (xIdNav == null)
            {
                return false;
            }

            this.Vendor.Name = xIdNav.Value;
            xIdNav = vendorNode.SelectSingleNode("ImageData16x14");
            if (xIdNav != null)
            {
                this.Vendor.ImageData16x14 = xIdNav.Value;
            }

            return true;
        }

        /// <summary>
        /// Builds one group and appends it to Groups. Type is required. Every Name and Comment
        /// child is kept together with its LcId, and the three image fields are optional.
        /// </summary>
        private bool ParseGroup(XPathNavigator groupNode)
        {
            GroupInfo group = new GroupInfo();
            XPathNavigator xTypeNav = groupNode.SelectSingleNode("Type");
            if (xTypeNav == null)
            {
                return false;
            }

            group.Type = xTypeNav.Value;
            group.NameList = this.ParseNameType(groupNode, "Name");
            group.CommentList = this.ParseNameType(groupNode, "Comment");
            xTypeNav = groupNode.SelectSingleNode("Image16x14");
            if (xTypeNav != null)
            {
                group.Image16x14 = xTypeNav.Value;
            }

            xTypeNav = groupNode.SelectSingleNode("ImageFile16x14");
            if (xTypeNav != null)
            {
                group.ImageFile16x14 = xTypeNav.Value;
            }

            xTypeNav = groupNode.SelectSingleNode("ImageData16x14");
            if (xTypeNav != null)
            {
                group.ImageData16x14 = xTypeNav.Value;
            }

            this.Groups.Add(group);
            return true;
        }

        /// <summary>
        /// Collects every child element named by tag, in document order, with its text and optional
        /// LcId. An LcId that is not an integer makes int.Parse throw, which propagates to the
        /// caller.
        /// </summary>
        private List<NameTypeInfo> ParseNameType(XPathNavigator node, string tag)
        {
            List<NameTypeInfo> nameTypeList = new List<NameTypeInfo>();
            XPathNodeIterator xNodeIterate = node.Select(tag);
            while (xNodeIterate.MoveNext())
            {
                if (xNodeIterate.Current != null)
                {
                    XPathNavigator xNodeNav = xNodeIterate.Current;
                    NameTypeInfo nameType = new NameTypeInfo();
                    string lcid = xNodeNav.GetAttribute("LcId", string.Empty);
                    if (!string.IsNullOrEmpty(lcid))
                    {
                        nameType.LcId = int.Parse(lcid);
                    }

                    nameType.Name = xNodeNav.Value;
                    nameTypeList.Add(nameType);
                }
            }

            return nameTypeList;
        }

        /// <summary>
        /// Builds a DeviceInfo and appends it to Devices only after all required parts parse.
        /// Physics, Type, Name and GroupType are required. Info, Profile, Slots and Dc are
        /// optional, but if one of them is present and fails to parse, the device is rejected.
        /// </summary>
        private bool ParseDevice(XPathNavigator deviceNode)
        {
            DeviceInfo device = new DeviceInfo();
            string invisible = deviceNode.GetAttribute("Invisible", string.Empty);
            // Only the exact value "1" hides a device. It returns true so the caller neither adds
            // it nor logs it as a failure.
            if (invisible == "1")
            {
                return true;
            }

            string strPhysics = deviceNode.GetAttribute("Physics", string.Empty);
            if (string.IsNullOrEmpty(strPhysics))
            {
                return false;
            }

            device.Physics = strPhysics;
            XPathNavigator xTypeNav = deviceNode.SelectSingleNode("Type");
            if (xTypeNav == null)
            {
                return false;
            }

            if (!this.ParseType(device, xTypeNav))
            {
                return false;
            }

            // Only the first Name element is read, whatever its language, and it becomes
            // DetailName; the text of Type becomes the device's Name.
            xTypeNav = deviceNode.SelectSingleNode("Name");
            if (xTypeNav == null)
            {
                return false;
            }

            device.DetailName = xTypeNav.Value;
            xTypeNav = deviceNode.SelectSingleNode("Info");
            if (xTypeNav != null)
            {
                InfoTypeInfo infoType = new InfoTypeInfo();
                if (!this.ParseInfoType(infoType, xTypeNav))
                {
                    return false;
                }

                device.InfoType = infoType;
            }

            xTypeNav = deviceNode.SelectSingleNode("GroupType");
            if (xTypeNav == null)
            {
                return false;
            }

            device.GroupType = xTypeNav.Value;
            xTypeNav = deviceNode.SelectSingleNode("Profile");
            if (xTypeNav != null)
            {
                ProfileInfo profile = new ProfileInfo();
                if (!this.ParseProfile(profile, xTypeNav))
                {
                    return false;
                }

                device.Profile = profile;
            }

            xTypeNav = deviceNode.SelectSingleNode("ImageData16x14");
            if (xTypeNav != null)
            {
                device.DeviceImageData16x14 = xTypeNav.Value;
            }

            xTypeNav = deviceNode.SelectSingleNode("Slots");
            if (xTypeNav != null)
            {
                Slots slots = new Slots();
                if (!this.ParseSlots(slots, xTypeNav))
                {
                    return false;
                }

                device.Slots = slots;
            }

            // ParseSm always succeeds. It must run before the PDO lists are written, because
            // WritePdoIni turns each PDO's Sm number into a position in this list.
            if (!this.ParseSm(device.SmList, deviceNode, "Sm"))
            {
                return false;
            }

            if (!this.ParsePdos(device.RxPdos, deviceNode, "RxPdo"))
            {
                return false;
            }

            if (!this.ParsePdos(device.TxPdos, deviceNode, "TxPdo"))
            {
                return false;
            }

            // Init commands are read only from the CoE mailbox. A device without Mailbox/CoE keeps
            // an empty InitCmd list.
            xTypeNav = deviceNode.SelectSingleNode("Mailbox/CoE");
            if (xTypeNav != null && !this.ParseInitCmd(device.InitCmd, xTypeNav))
            {
                return false;
            }

            xTypeNav = deviceNode.SelectSingleNode("Dc");
            if (xTypeNav != null)
            {
                DCInfo dc = new DCInfo();
                if (!this.ParseDcInfo(dc, xTypeNav))
                {
                    return false;
                }

                device.Dc = dc;
            }

            this.Devices.Add(device);
            return true;
        }

        /// <summary>
        /// Builds a ModuleType and appends it to Modules only at the end. Type with a ModuleIdent
        /// attribute is required. PDO lists, init commands and the profile are parsed the same way
        /// as for devices, and each of them can reject the module.
        /// </summary>
        private bool ParseModule(XPathNavigator moduleNode)
        {
            ModuleType module = new ModuleType();
            XPathNavigator xTypeNav = moduleNode.SelectSingleNode("Type");

            if (xTypeNav == null)
            {
                return false;
            }

            if (!this.ParseType(module, xTypeNav))
            {
                return false;
            }

            module.DetailNameList = this.ParseNameType(moduleNode, "Name");
            if (!this.ParsePdos(module.RxPdos, moduleNode, "RxPdo"))
            {
                return false;
            }

            if (!this.ParsePdos(module.TxPdos, moduleNode, "TxPdo"))
            {
                return false;
            }

            // SafetyParaMapping entries go through ParsePdos. Since the node name is not "RxPdo",
            // each of them is created with the TxPdo type.
            if (!this.ParsePdos(module.SafetyParaMapping, moduleNode, "SafetyParaMapping"))
            {
                return false;
            }

            xTypeNav = moduleNode.SelectSingleNode("Mailbox/CoE");
            if (xTypeNav != null)
            {
                if (!this.ParseInitCmd(module.InitCmd, xTypeNav))
                {
                    return false;
                }
            }

            xTypeNav = moduleNode.SelectSingleNode("Profile");
            if (xTypeNav != null)
            {
                ProfileInfo profile = new ProfileInfo();
                if (!this.ParseProfile(profile, xTypeNav))
                {
                    return false;
                }

                module.Profile = profile;
            }

            xTypeNav = moduleNode.SelectSingleNode("DcOpModeName");
            if (xTypeNav != null)
            {
                module.DcOpModeName = xTypeNav.Value;
            }

            xTypeNav = moduleNode.SelectSingleNode("ImageData16x14");
            if (xTypeNav != null)
            {
                module.ModuleImageData16x14 = xTypeNav.Value;
            }

            this.Modules.Add(module);
            return true;
        }

        /// <summary>
        /// ProductCode and RevisionNo are optional and keep their defaults when absent. The element
        /// text becomes the device's Name. This overload always returns true.
        /// </summary>
        private bool ParseType(DeviceInfo device, XPathNavigator typeNode)
        {
            string strProductCode = typeNode.GetAttribute("ProductCode", string.Empty);
            if (!string.IsNullOrEmpty(strProductCode))
            {
                device.ProductCode = (uint)Utility.ParseHexDecValue(strProductCode);
            }

            string strRevisionNo = typeNode.GetAttribute("RevisionNo", string.Empty);
            if (!string.IsNullOrEmpty(strRevisionNo))
            {
                device.RevisionNo = (uint)Utility.ParseHexDecValue(strRevisionNo);
            }

            device.Name = typeNode.Value;
            return true;
        }

        /// <summary>
        /// Unlike the device overload, this one requires ModuleIdent and returns false without it.
        /// ModuleClass and ModulePdoGroup are optional.
        /// </summary>
        private bool ParseType(ModuleType module, XPathNavigator typeNode)
        {
            string strModuleIdent = typeNode.GetAttribute("ModuleIdent", string.Empty);
            if (string.IsNullOrEmpty(strModuleIdent))
            {
                return false;
            }

            module.ModuleIdent = (uint)Utility.ParseHexDecValue(strModuleIdent);
            string strModuleClass = typeNode.GetAttribute("ModuleClass", string.Empty);
            if (!string.IsNullOrEmpty(strModuleClass))
            {
                module.ModuleClass = strModuleClass;
            }

            string strModulePdoGroup = typeNode.GetAttribute("ModulePdoGroup", string.Empty);
            if (!string.IsNullOrEmpty(strModulePdoGroup))
            {
                module.ModulePdoGroup = (int)Utility.ParseHexDecValue(strModulePdoGroup);
            }

            module.Name = typeNode.Value;
            return true;
        }

        /// <summary>
        /// Reads Port elements in order into PortA to PortD; any port beyond the fourth is ignored.
        /// Each port needs a Type, which Enum.Parse matches to PortType case-sensitively; an
        /// unknown name throws, and the device-level catch handles it.
        /// </summary>
        private bool ParseInfoType(InfoTypeInfo infoType, XPathNavigator infoTypeNode)
        {
            XPathNodeIterator xNodePortIterate = infoTypeNode.Select("Port");
            List<InfoTypePortInfo> infoTypePortList = new List<InfoTypePortInfo>();
            while (xNodePortIterate.MoveNext())
            {
                if (xNodePortIterate.Current != null)
                {
                    InfoTypePortInfo infoTypePort = new InfoTypePortInfo();
                    XPathNavigator xPortNav = xNodePortIterate.Current;
                    XPathNavigator xTypeNav = xPortNav.SelectSingleNode("Type");
                    if (xTypeNav == null)
                    {
                        return false;
                    }

                    infoTypePort.Type = (PortType)Enum.Parse(typeof(PortType), xTypeNav.Value);
                    xTypeNav = xPortNav.SelectSingleNode("Connector");
                    if (xTypeNav != null)
                    {
                        infoTypePort.Connector = xTypeNav.Value;
                    }

                    xTypeNav = xPortNav.SelectSingleNode("Label");
                    if (xTypeNav != null)
                    {
                        infoTypePort.Label = xTypeNav.Value;
                    }

                    xTypeNav = xPortNav.SelectSingleNode("RxDelay");
                    if (xTypeNav != null)
                    {
                        infoTypePort.RxDelay = int.Parse(xTypeNav.Value);
                    }

                    xTypeNav = xPortNav.SelectSingleNode("TxDelay");
                    if (xTypeNav != null)
                    {
                        infoTypePort.TxDelay = int.Parse(xTypeNav.Value);
                    }

                    infoTypePortList.Add(infoTypePort);
                }
            }

            if (infoTypePortList.Count > 0 && infoTypePortList[0] != null)
            {
                infoType.PortA = infoTypePortList[0];
            }

            if (infoTypePortList.Count > 1 && infoTypePortList[1] != null)
            {
                infoType.PortB = infoTypePortList[1];
            }

            if (infoTypePortList.Count > 2 && infoTypePortList[2] != null)
            {
                infoType.PortC = infoTypePortList[2];
            }

            if (infoTypePortList.Count > 3 && infoTypePortList[3] != null)
            {
                infoType.PortD = infoTypePortList[3];
            }

            return true;
        }

        /// <summary>
        /// Parses an inline Dictionary first, then an external DictionaryFile, and both add to the
        /// same profile lists. When both are present, the result returned is the file's. A DiagFile
        /// element must name a file that exists beside the ESI document, or the profile fails.
        /// </summary>
        private bool ParseProfile(ProfileInfo profile, XPathNavigator profileNode)
        {
            XPathNavigator xTypeNav = profileNode.SelectSingleNode("DictionaryFile");
            XPathNavigator xTypeNavDic = profileNode.SelectSingleNode("Dictionary");
            XPathNavigator xTypeNavDiag = profileNode.SelectSingleNode("DiagFile");
            bool result = true;
            if (xTypeNavDic != null)
            {
                result = this.ParseDictionary(profile, xTypeNavDic);
            }

            if (xTypeNav != null)
            {
                result = this.ParseDictionaryFile(profile, xTypeNav);
            }

            if (xTypeNavDiag != null)
            {
                profile.DiagFile = xTypeNavDiag.Value;
                if (!File.Exists(Path.Combine(Path.GetDirectoryName(this.EsiFilePath), profile.DiagFile)))
                {
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads an external dictionary file, resolved against the ESI document's directory,
        /// without schema validation. The file must exist and its root must be EtherCATDict. Each
        /// Dictionary element is parsed into the profile, and any exception, including malformed
        /// XML, returns false.
        /// </summary>
        private bool ParseDictionaryFile(ProfileInfo profile, XPathNavigator dictionaryFileNode)
        {
            if (dictionaryFileNode != null)
            {
                profile.DictionaryFile = dictionaryFileNode.Value;
                string dictionaryDir = Path.GetDirectoryName(this.EsiFilePath);
                if (!File.Exists(Path.Combine(dictionaryDir, profile.DictionaryFile)))
                {
                    return false;
                }

                try
                {
                    using (XmlTextReader dictReader =
                        new XmlTextReader(Path.Combine(dictionaryDir, profile.DictionaryFile)))
                    {
                        // With no resolver, external DTDs and entities referenced by the
                        // dictionary file are not loaded.
                        dictReader.XmlResolver = null;
                        dictReader.MoveToContent();
                        if (!string.Equals(dictReader.Name, "EtherCATDict", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return false;
                        }

                        while (dictReader.Read())
                        {
                            if (dictReader.NodeType == XmlNodeType.Element && dictReader.Name == "Dictionary")
                            {
                                XPathDocument xDocDictionary = new XPathDocument(dictReader.ReadSubtree());
                                XPathNavigator xPathDictionary = xDocDictionary.CreateNavigator();
                                xPathDictionary = xPathDictionary.SelectSingleNode("Dictionary");
                                if (!this.ParseDictionary(profile, xPathDictionary))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// DataTypes must be parsed before Objects: object subitem parsing looks up the object's
        /// type in profile.DataTypes and fails when it is not there.
        /// </summary>
        private bool ParseDictionary(ProfileInfo profile, XPathNavigator dictionaryNode)
        {
            if (dictionaryNode != null)
            {
                XPathNavigator xTypeNav = dictionaryNode.SelectSingleNode("DataTypes");
                if (xTypeNav != null)
                {
                    if (!this.ParseDataTypes(profile.DataTypes, xTypeNav))
                    {
                        return false;
                    }
                }

                XPathNavigator xObjNav = dictionaryNode.SelectSingleNode("Objects");
                if (!this.ParseObjects(profile, xObjNav))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills an object's Info values. The *Data elements go through ParseDefaultData, which
        /// decodes strings or byte-ordered hex, while the *Value elements go through
        /// Utility.ParseHexDecValue with the data type. Every element is optional and the method
        /// always returns true.
        /// </summary>
        private bool ParseObjectInfoTypeInfo(string dataType, ObjectInfoTypeInfo objectInfoTypeInfo, XPathNavigator objectInfoTypeNode)
        {
            XPathNavigator xTypeNav = objectInfoTypeNode.SelectSingleNode("DefaultString");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.DefaultString = xTypeNav.Value;
            }

            xTypeNav = objectInfoTypeNode.SelectSingleNode("MinData");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.MinData = this.ParseDefaultData(dataType, xTypeNav.Value);
            }

            xTypeNav = objectInfoTypeNode.SelectSingleNode("MaxData");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.MaxData = this.ParseDefaultData(dataType, xTypeNav.Value);
            }

            xTypeNav = objectInfoTypeNode.SelectSingleNode("DefaultData");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.DefaultData = this.ParseDefaultData(dataType, xTypeNav.Value);
            }

            xTypeNav = objectInfoTypeNode.SelectSingleNode("MinValue");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.MinValue = Utility.ParseHexDecValue(xTypeNav.Value, dataType);
            }

            xTypeNav = objectInfoTypeNode.SelectSingleNode("MaxValue");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.MaxValue = Utility.ParseHexDecValue(xTypeNav.Value, dataType);
            }

            xTypeNav = objectInfoTypeNode.SelectSingleNode("DefaultValue");
            if (xTypeNav != null)
            {
                objectInfoTypeInfo.DefaultValue = Utility.ParseHexDecValue(xTypeNav.Value, dataType);
            }

            return true;
        }

        /// <summary>
        /// Appends each init command under the node to initlist. Commands flagged
        /// OverwrittenByModule are skipped. Transition, Index, SubIndex and Data are required, and
        /// a missing one returns false at once, leaving the commands already appended in the list.
        /// </summary>
        private bool ParseInitCmd(List<InitCmdInfo> initlist, XPathNavigator deviceNode)
        {
            XPathNodeIterator xNodeInitCmdIterate = deviceNode.Select("InitCmd");
            while (xNodeInitCmdIterate.MoveNext())
            {
                InitCmdInfo initcmdInfo = new InitCmdInfo();
                if (xNodeInitCmdIterate.Current != null)
                {
                    XPathNavigator xInitCmdNav = xNodeInitCmdIterate.Current;
                    string overwrittenByModule = xInitCmdNav.GetAttribute("OverwrittenByModule", string.Empty);
                    if (!string.IsNullOrEmpty(overwrittenByModule))
                    {
                        initcmdInfo.OverwrittenByModule = Utility.ParseBoolean(overwrittenByModule);
                    }

                    // A flagged command is dropped before its other elements are read, so it may
                    // lack required elements without failing.
                    if (initcmdInfo.OverwrittenByModule == 1)
                    {
                        continue;
                    }

                    // Only the first Transition element is read when a command lists several.
                    XPathNavigator xTransitionNav = xInitCmdNav.SelectSingleNode("Transition");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    initcmdInfo.InitCmdTrans = this.ParseInitCmdTransition(xTransitionNav.Value);
                    xTransitionNav = xInitCmdNav.SelectSingleNode("Index");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    initcmdInfo.Index = (uint)Utility.ParseHexDecValue(xTransitionNav.Value);
                    xTransitionNav = xInitCmdNav.SelectSingleNode("SubIndex");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    initcmdInfo.SubIndex = (uint)Utility.ParseHexDecValue(xTransitionNav.Value);
                    xTransitionNav = xInitCmdNav.SelectSingleNode("Data");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    initcmdInfo.Data = xTransitionNav.Value;
                    xTransitionNav = xInitCmdNav.SelectSingleNode("Comment");
                    if (xTransitionNav != null)
                    {
                        initcmdInfo.Comment = xTransitionNav.Value;
                    }

                    string completeAccess = xInitCmdNav.GetAttribute("CompleteAccess", string.Empty);
                    if (!string.IsNullOrWhiteSpace(completeAccess))
                    {
                        initcmdInfo.CompleteAccess = Utility.ParseBoolean(completeAccess);
                    }

                    initlist.Add(initcmdInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends each OpMode with its Name and AssignActivate, both required, and an optional
        /// description. The mere presence of CycleTimeSync0 or CycleTimeSync1 sets the matching
        /// Latch flag; their values are not read.
        /// </summary>
        private bool ParseDcInfo(DCInfo dc, XPathNavigator dcNode)
        {
            XPathNodeIterator xNodeOpModeIterate = dcNode.Select("OpMode");
            while (xNodeOpModeIterate.MoveNext())
            {
                OpModeInfo opMode = new OpModeInfo();
                if (xNodeOpModeIterate.Current != null)
                {
                    XPathNavigator xOpModeNav = xNodeOpModeIterate.Current;
                    XPathNavigator xNameNav = xOpModeNav.SelectSingleNode("Name");
                    if (xNameNav == null)
                    {
                        return false;
                    }

                    opMode.Name = xNameNav.Value;
                    xNameNav = xOpModeNav.SelectSingleNode("AssignActivate");
                    if (xNameNav == null)
                    {
                        return false;
                    }

                    opMode.AssignActivate = (uint)Utility.ParseHexDecValue(xNameNav.Value);
                    xNameNav = xOpModeNav.SelectSingleNode("Desc");
                    if (xNameNav != null)
                    {
                        opMode.Description = xNameNav.Value;
                    }

                    xNameNav = xOpModeNav.SelectSingleNode("CycleTimeSync0");
                    if (xNameNav != null)
                    {
                        opMode.Latch0Enabled = true;
                    }

                    xNameNav = xOpModeNav.SelectSingleNode("CycleTimeSync1");
                    if (xNameNav != null)
                    {
                        opMode.Latch1Enabled = true;
                    }

                    dc.OpModes.Add(opMode);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends each DataType with its required Name and BitSize plus optional enum values, base
        /// type, array bounds and subitems. A missing required element returns false, which rejects
        /// the whole dictionary.
        /// </summary>
        private bool ParseDataTypes(List<DicDataTypeInfo> dataTypes, XPathNavigator dataTypesNode)
        {
            XPathNodeIterator xNodeDataTypeIterate = dataTypesNode.Select("DataType");
            while (xNodeDataTypeIterate.MoveNext())
            {
                DicDataTypeInfo dataType = new DicDataTypeInfo();
                dataType.EnumInfo = new Dictionary<string, string>();
                if (xNodeDataTypeIterate.Current != null)
                {
                    XPathNavigator xDataTypeNav = xNodeDataTypeIterate.Current;
                    XPathNavigator xTypeNav = xDataTypeNav.SelectSingleNode("Name");
                    if (xTypeNav == null)
                    {
                        return false;
                    }

                    dataType.Name = xTypeNav.Value;
                    xTypeNav = xDataTypeNav.SelectSingleNode("BitSize");
                    if (xTypeNav == null)
                    {
                        return false;
                    }

                    dataType.BitSize = int.Parse(xTypeNav.Value);

                    // Data Type EnumInfo
                    this.PasrserEnumInfo(dataType.EnumInfo, xDataTypeNav);

                    // BaseType
                    xTypeNav = xDataTypeNav.SelectSingleNode("BaseType");
                    if (xTypeNav != null)
                    {
                        dataType.BaseType = xTypeNav.Value;
                    }

                    // LBound and Elements come from the ArrayInfo child. Both stay at their
                    // defaults for non-array types, and text that is not an integer makes
                    // int.Parse throw.
                    xTypeNav = xDataTypeNav.SelectSingleNode("ArrayInfo/LBound");
                    if (xTypeNav != null)
                    {
                        dataType.LBound = int.Parse(xTypeNav.Value);
                    }

                    xTypeNav = xDataTypeNav.SelectSingleNode("ArrayInfo/Elements");
                    if (xTypeNav != null)
                    {
                        dataType.Elements = int.Parse(xTypeNav.Value);
                    }

                    // Data Type SubItemInfo
                    this.ParseSubItem(dataType.SubItems, xDataTypeNav);
                    dataTypes.Add(dataType);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps each enum value to its text. Values are normalized through int.TryParse, so "01" is
        /// stored under "1", and non-integer values all fall back to "0". Two entries with the same
        /// key make Dictionary.Add throw.
        /// </summary>
        private bool PasrserEnumInfo(Dictionary<string, string> enumInfo, XPathNavigator dataTypeNode)
        {
            XPathNodeIterator xNodeEnumInfoIterater = dataTypeNode.Select("EnumInfo");
            while (xNodeEnumInfoIterater.MoveNext())
            {
                if (xNodeEnumInfoIterater.Current != null)
                {
                    XPathNavigator xEnumInfoNav = xNodeEnumInfoIterater.Current;
                    string strText = string.Empty;
                    string strEnum = string.Empty;
                    XPathNavigator enumTypeNav = xEnumInfoNav.SelectSingleNode("Text");
                    if (enumTypeNav == null)
                    {
                        return false;
                    }

                    strText = enumTypeNav.Value;
                    enumTypeNav = xEnumInfoNav.SelectSingleNode("Enum");
                    if (enumTypeNav == null)
                    {
                        return false;
                    }

                    strEnum = int.TryParse(enumTypeNav.Value, out int result) ? result.ToString() : "0";

                    enumInfo.Add(strEnum, strText);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends each SubItem of a data type. SubIdx is optional, while Name, Type, BitSize and
        /// BitOffs are required. Access and PdoMapping flags are translated by ParseFlagsAccess and
        /// ParseFlagsPdoMapping.
        /// </summary>
        private bool ParseSubItem(List<SubItemInfo> subItemlist, XPathNavigator dataTypeNode)
        {
            XPathNodeIterator xNodeSubItemIterate = dataTypeNode.Select("SubItem");
            while (xNodeSubItemIterate.MoveNext())
            {
                SubItemInfo subItem = new SubItemInfo();
                if (xNodeSubItemIterate.Current != null)
                {
                    XPathNavigator xDataTypeNav = xNodeSubItemIterate.Current;
                    XPathNavigator xSubItemNav = xDataTypeNav.SelectSingleNode("SubIdx");
                    if (xSubItemNav != null)
                    {
                        subItem.SubIdx = (uint)Utility.ParseHexDecValue(xSubItemNav.Value);
                    }

                    xSubItemNav = xDataTypeNav.SelectSingleNode("Name");
                    if (xSubItemNav == null)
                    {
                        return false;
                    }

                    subItem.Name = xSubItemNav.Value;
                    xSubItemNav = xDataTypeNav.SelectSingleNode("Type");
                    if (xSubItemNav == null)
                    {
                        return false;
                    }

                    subItem.Type = xSubItemNav.Value;
                    xSubItemNav = xDataTypeNav.SelectSingleNode("BitSize");
                    if (xSubItemNav == null)
                    {
                        return false;
                    }

                    subItem.BitSize = int.Parse(xSubItemNav.Value);
                    xSubItemNav = xDataTypeNav.SelectSingleNode("BitOffs");
                    if (xSubItemNav == null)
                    {
                        return false;
                    }

                    subItem.BitOffs = int.Parse(xSubItemNav.Value);
                    xSubItemNav = xDataTypeNav.SelectSingleNode("Flags/Access");
                    if (xSubItemNav != null)
                    {
                        subItem.FlagsAccess = this.ParseFlagsAccess(xSubItemNav.Value);
                    }

                    xSubItemNav = xDataTypeNav.SelectSingleNode("Flags/PdoMapping");
                    if (xSubItemNav != null)
                    {
                        subItem.FlagsPdoMapping = this.ParseFlagsPdoMapping(xSubItemNav.Value);
                    }

                    subItemlist.Add(subItem);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends each Object to the profile. The Index element is required and also carries the
        /// OverwrittenByModule, DependOnSlot and DependOnSlotGroup attributes. Name, Type and
        /// BitSize are required. When Info is present, its values and subitems are parsed using the
        /// object's Type.
        /// </summary>
        private bool ParseObjects(ProfileInfo profile, XPathNavigator objectsNode)
        {
            XPathNodeIterator xNodeObjectsIterate = objectsNode.Select("Object");
            while (xNodeObjectsIterate.MoveNext())
            {
                DicObjectInfo dicObject = new DicObjectInfo();
                if (xNodeObjectsIterate.Current != null)
                {
                    XPathNavigator xObjectNav = xNodeObjectsIterate.Current;
                    XPathNavigator xIndexNav = xObjectNav.SelectSingleNode("Index");
                    if (xIndexNav == null)
                    {
                        return false;
                    }

                    dicObject.Index = (uint)Utility.ParseHexDecValue(xIndexNav.Value);
                    string overwrittenByModule = xIndexNav.GetAttribute("OverwrittenByModule", string.Empty);
                    if (!string.IsNullOrEmpty(overwrittenByModule))
                    {
                        dicObject.OverwrittenByModule = Utility.ParseBoolean(overwrittenByModule);
                    }

                    // Objects flagged as overwritten by a module are dropped before Name, Type and
                    // BitSize are checked, so they never reach profile.Objects or FindInitCmdType.
                    if (dicObject.OverwrittenByModule == 1)
                    {
                        continue;
                    }

                    string dependOnSlot = xIndexNav.GetAttribute("DependOnSlot", string.Empty);
                    if (!string.IsNullOrEmpty(dependOnSlot))
                    {
                        dicObject.DependOnSlot = Utility.ParseBoolean(dependOnSlot);
                    }

                    string dependOnSlotGroup = xIndexNav.GetAttribute("DependOnSlotGroup", string.Empty);
                    if (!string.IsNullOrEmpty(dependOnSlotGroup))
                    {
                        dicObject.DependOnSlotGroup = Utility.ParseBoolean(dependOnSlotGroup);
                    }

                    xIndexNav = xObjectNav.SelectSingleNode("Name");
                    if (xIndexNav == null)
                    {
                        return false;
                    }

                    dicObject.Name = xIndexNav.Value;
                    xIndexNav = xObjectNav.SelectSingleNode("Type");
                    if (xIndexNav == null)
                    {
                        return false;
                    }

                    dicObject.Type = xIndexNav.Value;
                    xIndexNav = xObjectNav.SelectSingleNode("BitSize");
                    if (xIndexNav == null)
                    {
                        return false;
                    }

                    dicObject.BitSize = int.Parse(xIndexNav.Value);
                    xIndexNav = xObjectNav.SelectSingleNode("Info");
                    if (xIndexNav != null)
                    {
                        dicObject.ObjectInfoTypeInfo = new ObjectInfoTypeInfo();
                        if (!ParseObjectInfoTypeInfo(dicObject.Type, dicObject.ObjectInfoTypeInfo, xIndexNav))
                        {
                            return false;
                        }

                        if (!this.ParserObjSubItem(profile, dicObject.Type, dicObject.SubItemInfoList, xIndexNav))
                        {
                            return false;
                        }
                    }

                    xIndexNav = xObjectNav.SelectSingleNode("Flags/Access");
                    if (xIndexNav != null)
                    {
                        dicObject.FlagsAccess = this.ParseFlagsAccess(xIndexNav.Value);
                    }

                    xIndexNav = xObjectNav.SelectSingleNode("Flags/PdoMapping");
                    if (xIndexNav != null)
                    {
                        dicObject.FlagsPdoMapping = this.ParseFlagsPdoMapping(xIndexNav.Value);
                    }

                    profile.Objects.Add(dicObject);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the SubItem entries of an object's Info. When a subitem has its own Info, the
        /// object's data type must already be in profile.DataTypes, or the method returns false.
        /// The matching data-type subitem is found by name, ignoring case, and its type decides how
        /// the default and limit values are decoded.
        /// </summary>
        private bool ParserObjSubItem(ProfileInfo profile, string dataType, List<ObjectInfoTypeSubItemInfo> subItemList, XPathNavigator objNode)
        {
            XPathNodeIterator xNodeDataTypeIterate = objNode.Select("SubItem");
            while (xNodeDataTypeIterate.MoveNext())
            {
                ObjectInfoTypeSubItemInfo objSubItemInfo;
                if (xNodeDataTypeIterate.Current != null)
                {
                    objSubItemInfo = new ObjectInfoTypeSubItemInfo();
                    XPathNavigator xDataTypeNav = xNodeDataTypeIterate.Current;
                    XPathNavigator xSubItemNav = xDataTypeNav.SelectSingleNode("Name");
                    objSubItemInfo.Name = xSubItemNav.Value;
                    xSubItemNav = xDataTypeNav.SelectSingleNode("Info");
                    if (xSubItemNav != null)
                    {
                        objSubItemInfo.ObjectInfoTypeInfo = new ObjectInfoTypeInfo();
                        DicDataTypeInfo dicDataType = profile.DataTypes.Find(x => x.Name == dataType);
                        if (dicDataType == null)
                        {
                            return false;
                        }

                        SubItemInfo subItem = dicDataType.SubItems.Find(x => x.Name.ToUpper() == objSubItemInfo.Name.ToUpper());
                        if (subItem == null)
                        {
                            // A subitem name with no counterpart in the data type is decoded with
                            // an empty type. ParseDefaultData then treats its data as a hex number
                            // rather than a string.
                            if (!ParseObjectInfoTypeInfo(string.Empty, objSubItemInfo.ObjectInfoTypeInfo, xSubItemNav))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (!ParseObjectInfoTypeInfo(subItem.Type, objSubItemInfo.ObjectInfoTypeInfo, xSubItemNav))
                            {
                                return false;
                            }
                        }
                        
                    }

                    subItemList.Add(objSubItemInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the text of each Sm element in document order and always returns true. The
        /// position in this list is what a PDO's Sm attribute refers to when WritePdoIni resolves
        /// it.
        /// </summary>
        private bool ParseSm(List<string> smList, XPathNavigator deviceNode, string nodeName)
        {
            XPathNodeIterator xNodeSmIterate = deviceNode.Select(nodeName);
            while (xNodeSmIterate.MoveNext())
            {
                if (xNodeSmIterate.Current != null)
                {
                    XPathNavigator xNodeSmNav = xNodeSmIterate.Current;
                    smList.Add(xNodeSmNav.Value);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends each PDO element found under nodeName. Only "RxPdo" produces RxPdo objects;
        /// every other name produces TxPdo. Index and Name are required, and an entry failure
        /// returns false with earlier PDOs already appended.
        /// </summary>
        private bool ParsePdos(List<PdoInfo> pdos, XPathNavigator deviceNode, string nodeName)
        {
            XPathNodeIterator xNodeIterate = deviceNode.Select(nodeName);
            while (xNodeIterate.MoveNext())
            {
                if (xNodeIterate.Current != null)
                {
                    XPathNavigator xNodeNav = xNodeIterate.Current;
                    PdoInfo pdoInfo;
                    if (nodeName == "RxPdo")
                    {
                        pdoInfo = new PdoInfo(PdoType.RxPdo);
                    }
                    else
                    {
                        pdoInfo = new PdoInfo(PdoType.TxPdo);
                    }

                    string strFixed = xNodeNav.GetAttribute("Fixed", string.Empty);
                    if (!string.IsNullOrEmpty(strFixed))
                    {
                        pdoInfo.Fixed = Utility.ParseBoolean(strFixed);
                    }

                    string strMandatory = xNodeNav.GetAttribute("Mandatory", string.Empty);
                    if (!string.IsNullOrEmpty(strMandatory))
                    {
                        pdoInfo.Mandatory = Utility.ParseBoolean(strMandatory);
                    }

                    string strSm = xNodeNav.GetAttribute("Sm", string.Empty);
                    if (!string.IsNullOrEmpty(strSm))
                    {
                        pdoInfo.Sm = (uint)Utility.ParseHexDecValue(strSm);
                    }

                    string overwrittenByModule = xNodeNav.GetAttribute("OverwrittenByModule", string.Empty);
                    if (!string.IsNullOrEmpty(overwrittenByModule))
                    {
                        pdoInfo.OverwrittenByModule = Utility.ParseBoolean(overwrittenByModule);
                    }

                    // A PDO flagged OverwrittenByModule is skipped and not added. The scan goes on
                    // with the next PDO of this node name.
                    if (pdoInfo.OverwrittenByModule == 1)
                    {
                        continue;
                    }

                    XPathNavigator xTransitionNav = xNodeNav.SelectSingleNode("Index");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    pdoInfo.Index = (uint)Utility.ParseHexDecValue(xTransitionNav.Value);
                    string dependOnSlot = xTransitionNav.GetAttribute("DependOnSlot", string.Empty);
                    if (!string.IsNullOrEmpty(dependOnSlot))
                    {
                        pdoInfo.DependOnSlot = Utility.ParseBoolean(dependOnSlot);
                    }

                    string dependOnSlotGroup = xTransitionNav.GetAttribute("DependOnSlotGroup", string.Empty);
                    if (!string.IsNullOrEmpty(dependOnSlotGroup))
                    {
                        pdoInfo.DependOnSlotGroup = Utility.ParseBoolean(dependOnSlotGroup);
                    }

                    xTransitionNav = xNodeNav.SelectSingleNode("Name");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    pdoInfo.Name = xTransitionNav.Value;
                    this.ParsePdoExclude(pdoInfo, xNodeNav);
                    if (!this.ParsePdoEntry(pdoInfo, xNodeNav))
                    {
                        return false;
                    }

                    pdos.Add(pdoInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds every Exclude element's index to the PDO in document order, with no check for
        /// duplicates.
        /// </summary>
        private void ParsePdoExclude(PdoInfo pdo, XPathNavigator pdoNode)
        {
            XPathNodeIterator xNodeIterate = pdoNode.Select("Exclude");

            while (xNodeIterate.MoveNext())
            {
                if (xNodeIterate.Current != null)
                {
                    uint index = (uint)Utility.ParseHexDecValue(xNodeIterate.Current.Value);
                    pdo.Excludes.Add(index);
                }
            }
        }

        /// <summary>
        /// Appends each Entry of a PDO. Index and BitLen are required. SubIndex, Name, Comment and
        /// DataType are optional and keep their defaults when absent.
        /// </summary>
        private bool ParsePdoEntry(PdoInfo pdo, XPathNavigator pdoNode)
        {
            XPathNodeIterator xNodeIterate = pdoNode.Select("Entry");
            while (xNodeIterate.MoveNext())
            {
                if (xNodeIterate.Current != null)
                {
                    PdoEntryInfo pdoEntry = new PdoEntryInfo();
                    XPathNavigator xNodeNav = xNodeIterate.Current;
                    XPathNavigator xTransitionNav = xNodeNav.SelectSingleNode("Index");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    pdoEntry.Index = (uint)Utility.ParseHexDecValue(xTransitionNav.Value);
                    string dependOnSlot = xTransitionNav.GetAttribute("DependOnSlot", string.Empty);
                    if (!string.IsNullOrEmpty(dependOnSlot))
                    {
                        pdoEntry.DependOnSlot = Utility.ParseBoolean(dependOnSlot);
                    }

                    string dependOnSlotGroup = xTransitionNav.GetAttribute("DependOnSlotGroup", string.Empty);
                    if (!string.IsNullOrEmpty(dependOnSlotGroup))
                    {
                        pdoEntry.DependOnSlotGroup = Utility.ParseBoolean(dependOnSlotGroup);
                    }

                    xTransitionNav = xNodeNav.SelectSingleNode("BitLen");
                    if (xTransitionNav == null)
                    {
                        return false;
                    }

                    pdoEntry.BitLen = (uint)Utility.ParseHexDecValue(xTransitionNav.Value);
                    xTransitionNav = xNodeNav.SelectSingleNode("SubIndex");
                    if (xTransitionNav != null)
                    {
                        pdoEntry.Subindex = (uint)Utility.ParseHexDecValue(xTransitionNav.Value);
                    }

                    xTransitionNav = xNodeNav.SelectSingleNode("Name");
                    if (xTransitionNav != null)
                    {
                        pdoEntry.Name = xTransitionNav.Value;
                    }

                    xTransitionNav = xNodeNav.SelectSingleNode("Comment");
                    if (xTransitionNav != null)
                    {
                        pdoEntry.Comment = xTransitionNav.Value;
                    }

                    xTransitionNav = xNodeNav.SelectSingleNode("DataType");
                    if (xTransitionNav != null)
                    {
                        pdoEntry.Datatype = xTransitionNav.Value;
                    }

                    pdo.PdoEntries.Add(pdoEntry);
                }
            }

            return true;
        }

        /// <summary>
        /// Decodes a default, minimum or maximum data string. Types whose name contains "STRING"
        /// (case-sensitive) are converted with DataHandling.AsciiStringToString. Other types are
        /// read as hex digits, and only lengths 2, 4 and 8 produce a number; the 4- and 8-digit
        /// forms are passed through DataHandling.ReverseBytes at 16 and 32 bits. Any other length,
        /// such as "123456" or a 10-digit string, yields "0".
        /// </summary>
        private string ParseDefaultData(string dataType, string value)
        {
            string strvalue = string.Empty;
            if (dataType.Contains("STRING"))
            {
                strvalue = DataHandling.AsciiStringToString(value);
            }
            else
            {
                uint uiValue = 0;
                int valueLength = value.Length;
                // The check accepts only even lengths up to 8. An empty string also passes but
                // matches no case, so uiValue stays 0.
                if (valueLength <= 8 && (valueLength % 2) == 0)
                {
                    value = "0x" + value;
                    DataHandling.UIntTryParse(value, out uint number);
                    switch (valueLength)
                    {
                        case 2:
                            uiValue = number;
                            break;
                        case 4:
                            uiValue = DataHandling.ReverseBytes((ushort)number);
                            break;
                        case 8:
                            uiValue = DataHandling.ReverseBytes(number);
                            break;
                        default:
                            break;
                    }
                }

                strvalue = uiValue.ToString();
            }

            return strvalue;
        }

        /// <summary>
        /// Maps a transition code to Trans. Matching is case-sensitive, and anything other than IP,
        /// PS, SO or SP, including "OS" itself, maps to Trans.OS.
        /// </summary>
        private Trans ParseInitCmdTransition(string trans)
        {
            if (trans == "IP")
            {
                return Trans.IP;
            }
            else if (trans == "PS")
            {
                return Trans.PS;
            }
            else if (trans == "SO")
            {
                return Trans.SO;
            }
            else if (trans == "SP")
            {
                return Trans.SP;
            }
            else
            {
                return Trans.OS;
            }
        }

        /// <summary>
        /// Access flags are matched case-sensitively, and anything other than "ro", "rw" or "wo"
        /// falls back to read-only.
        /// </summary>
        private Access ParseFlagsAccess(string str)
        {
            if (str == "ro")
            {
                return Access.Ro;
            }
            else if (str == "rw")
            {
                return Access.Rw;
            }
            else if (str == "wo")
            {
                return Access.Wo;
            }
            else
            {
                return Access.Ro;
            }
        }

        /// <summary>
        /// PDO mapping flags are compared after lowering case, so "T", "R", "TR" and "RT" are
        /// accepted as well. Any other text maps to PdoMapping.None.
        /// </summary>
        private PdoMapping ParseFlagsPdoMapping(string str)
        {
            if (str.ToLower() == "t")
            {
                return PdoMapping.TxPdo;
            }
            else if (str.ToLower() == "r")
            {
                return PdoMapping.RxPdo;
            }
            else if (str.ToLower() == "tr" || str.ToLower() == "rt")
            {
                return PdoMapping.TxOrRxPdo;
            }
            else
            {
                return PdoMapping.None;
            }
        }

        /// <summary>
        /// Reads the optional count and increment attributes, then each Slot. The first slot that
        /// fails returns false, and ParseDevice then rejects the whole device.
        /// </summary>
        private bool ParseSlots(Slots slots, XPathNavigator slotsNode)
        {
            string strMaxSlotCounts = slotsNode.GetAttribute("MaxSlotCount", string.Empty);
            if (!string.IsNullOrEmpty(strMaxSlotCounts))
            {
                slots.MaxSlotCount = (uint)Utility.ParseHexDecValue(strMaxSlotCounts);
            }

            strMaxSlotCounts = slotsNode.GetAttribute("MaxSlotGroupCount", string.Empty);
            if (!string.IsNullOrEmpty(strMaxSlotCounts))
            {
                slots.MaxSlotGroupCount = (uint)Utility.ParseHexDecValue(strMaxSlotCounts);
            }

            strMaxSlotCounts = slotsNode.GetAttribute("SlotPdoIncrement", string.Empty);
            
            if (!string.IsNullOrEmpty(strMaxSlotCounts))
            {
                slots.SlotPdoIncrement = (uint)Utility.ParseHexDecValue(strMaxSlotCounts);
            }

            strMaxSlotCounts = slotsNode.GetAttribute("SlotGroupPdoIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strMaxSlotCounts))
            {
                slots.SlotGroupPdoIncrement = (uint)Utility.ParseHexDecValue(strMaxSlotCounts);
            }

            strMaxSlotCounts = slotsNode.GetAttribute("SlotIndexIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strMaxSlotCounts))
            {
                slots.SlotIndexIncrement = (uint)Utility.ParseHexDecValue(strMaxSlotCounts);
            }

            strMaxSlotCounts = slotsNode.GetAttribute("SlotGroupIndexIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strMaxSlotCounts))
            {
                slots.SlotGroupIndexIncrement = (uint)Utility.ParseHexDecValue(strMaxSlotCounts);
            }

            XPathNodeIterator xNodeIterate = slotsNode.Select("Slot");
            while (xNodeIterate.MoveNext())
            {
                if (xNodeIterate.Current != null)
                {
                    XPathNavigator xSlotNav = xNodeIterate.Current;
                    Slot slot = new Slot();
                    if (!this.ParseSlot(slot, xSlotNav))
                    {
                        return false;
                    }

                    slots.SlotList.Add(slot);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads a slot's names, counts and increments, then its ModuleClass and ModuleIdent lists.
        /// MinInstances and MaxInstances are required, and any failing ModuleClass or ModuleIdent
        /// entry fails the slot.
        /// </summary>
        private bool ParseSlot(Slot slot, XPathNavigator slotNode)
        {
            slot.NameList = this.ParseNameType(slotNode, "Name");
            string strSlotGroup = slotNode.GetAttribute("SlotGroup", string.Empty);
            if (!string.IsNullOrEmpty(strSlotGroup))
            {
                slot.SlotGroup = (uint)Utility.ParseHexDecValue(strSlotGroup);
            }

            string strMinInstances = slotNode.GetAttribute("MinInstances", string.Empty);
            if (string.IsNullOrEmpty(strMinInstances))
            {
                return false;
            }

            slot.MinInstances = (uint)Utility.ParseHexDecValue(strMinInstances);
            string strMaxInstances = slotNode.GetAttribute("MaxInstances", string.Empty);
            if (string.IsNullOrEmpty(strMaxInstances))
            {
                return false;
            }

            slot.MaxInstances = (uint)Utility.ParseHexDecValue(strMaxInstances);
            string strSlotPdoIncrement = slotNode.GetAttribute("SlotPdoIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strSlotPdoIncrement))
            {
                slot.SlotPdoIncrement = (uint)Utility.ParseHexDecValue(strSlotPdoIncrement);
            }

            string strSlotGroupPdoIncrement = slotNode.GetAttribute("SlotGroupPdoIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strSlotGroupPdoIncrement))
            {
                slot.SlotGroupPdoIncrement = (uint)Utility.ParseHexDecValue(strSlotGroupPdoIncrement);
            }

            string strSlotIndexIncrement = slotNode.GetAttribute("SlotIndexIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strSlotIndexIncrement))
            {
                slot.SlotIndexIncrement = (uint)Utility.ParseHexDecValue(strSlotIndexIncrement);
            }

            string strSlotGroupIndexIncrement = slotNode.GetAttribute("SlotGroupIndexIncrement", string.Empty);
            if (!string.IsNullOrEmpty(strSlotGroupIndexIncrement))
            {
                slot.SlotGroupIndexIncrement = (uint)Utility.ParseHexDecValue(strSlotGroupIndexIncrement);
            }

            XPathNavigator xSlotImageDataNav = slotNode.SelectSingleNode("ImageData16x14");
            if (xSlotImageDataNav != null)
            {
                slot.SlotImageData16x14 = xSlotImageDataNav.Value;
            }

            XPathNodeIterator xNodeModuleClassIterate = slotNode.Select("ModuleClass");

            while (xNodeModuleClassIterate.MoveNext())
            {
                if (xNodeModuleClassIterate.Current != null)
                {
                    XPathNavigator xModuleClassNav = xNodeModuleClassIterate.Current;
                    ModuleClass moduleClass = new ModuleClass();
                    if (!this.ParseModuleClass(moduleClass, xModuleClassNav))
                    {
                        return false;
                    }

                    slot.ModuleClassList.Add(moduleClass);
                }
            }

            xNodeModuleClassIterate = slotNode.Select("ModuleIdent");
            while (xNodeModuleClassIterate.MoveNext())
            {
                if (xNodeModuleClassIterate.Current != null)
                {
                    XPathNavigator xModuleClassNav = xNodeModuleClassIterate.Current;
                    ModuleIdent moduleIdent = new ModuleIdent();
                    if (!this.ParseModuleIndent(moduleIdent, xModuleClassNav))
                    {
                        return false;
                    }

                    slot.ModuleIdentList.Add(moduleIdent);
                }
            }

            return true;
        }

        /// <summary>
        /// Class is required. Names, VendorId and the image are optional.
        /// </summary>
        private bool ParseModuleClass(ModuleClass moduleClass, XPathNavigator moduleNode)
        {
            moduleClass.NameList = this.ParseNameType(moduleNode, "Name");
            XPathNavigator xNodeClassNav = moduleNode.SelectSingleNode("Class");
            if (xNodeClassNav == null)
            {
                return false;
            }

            moduleClass.Class = xNodeClassNav.Value;
            XPathNavigator xVD = moduleNode.SelectSingleNode("VendorId");
            if (xVD != null)
            {
                moduleClass.VendorId = (uint)Utility.ParseHexDecValue(xVD.Value);
            }

            XPathNavigator xIR = moduleNode.SelectSingleNode("ImageData16x14");
            if (xIR != null)
            {
                moduleClass.ImageData16x14 = xIR.Value;
            }

            return true;
        }

        /// <summary>
        /// Any nonzero Default attribute marks the ident as the default. The element's own text is
        /// the ident value and must not be blank.
        /// </summary>
        private bool ParseModuleIndent(ModuleIdent moduleIdent, XPathNavigator moduleIndentNode)
        {
            string strDefault = moduleIndentNode.GetAttribute("Default", string.Empty);
            if (!string.IsNullOrEmpty(strDefault))
            {
                moduleIdent.Default = (uint)Utility.ParseHexDecValue(strDefault) == 0 ? false : true;
            }

            if (string.IsNullOrWhiteSpace(moduleIndentNode.Value))
            {
                return false;
            }

            moduleIdent.Ident = (uint)Utility.ParseHexDecValue(moduleIndentNode.Value);
            return true;
        }

        /// <summary>
        /// Returns the image for a group type, falling back to the first group when no group has
        /// that type. Image16x14 is preferred, then ImageData16x14, then ImageFile16x14, otherwise
        /// an empty string. With no groups at all, First throws InvalidOperationException.
        /// </summary>
        private string GetImageDataFromGroupType(string groupType)
        {
            GroupInfo groupInfo = Groups.Find(x => x.Type == groupType);
            if (groupInfo == null)
            {
                groupInfo = Groups.First();
            }

            if (!string.IsNullOrEmpty(groupInfo.Image16x14))
            {
                return groupInfo.Image16x14;
            }

            if (!string.IsNullOrEmpty(groupInfo.ImageData16x14))
            {
                return groupInfo.ImageData16x14;
            }

            if (!string.IsNullOrEmpty(groupInfo.ImageFile16x14))
            {
                return groupInfo.ImageFile16x14;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the display name of the group with this type. It prefers the name tagged LcId
        /// 1033, the Windows locale id for US English, and otherwise takes the group's first name.
        /// It returns an empty string when the type is unknown or the group has no names.
        /// </summary>
        private string GetGroupNameFromGroupType(string groupType)
        {
            GroupInfo groupInfo = this.Groups.Find(x => x.Type == groupType);
            if (groupInfo == null)
            {
                return string.Empty;
            }

            if (!groupInfo.NameList.Any())
            {
                return string.Empty;
            }

            NameTypeInfo groupName = groupInfo.NameList.Find(y => y.LcId == 1033);
            if (groupName != null)
            {
                return groupName.Name;
            }

            return groupInfo.NameList.First().Name;
        }
    }
}
