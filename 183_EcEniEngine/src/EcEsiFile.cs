/*
 * Reads an ESI XML stream into in-memory lists of vendor, group and device data and of referenced
 * files. Parse resets the results and walks the stream's start and end elements. CacheParseEsiTag
 * hands each element by name to a handler, and all handlers share one ParserState: the reader
 * state, the current group and device, and a running device index. Referenced paths (images,
 * dictionary, diagnostic, EDS and info references) are collected and reported to an optional
 * handler. InfoReference files are parsed inline into the same lists, retrying with each cached
 * schema on validation failure, while Parse signals its caller through nextSchema to retry with
 * another schema.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Linq;
using System.Xml.XPath;
using DraneZa.Logger;


namespace EcEniEngine
{
    public class EcEsiFile
    {
        /// <summary>
        /// Collects parse errors across schema attempts. Each failure is added, and whichever error
        /// Get returns is the one reported once no further schema is tried.
        /// </summary>
        private readonly EcSchemaErrorHandler _schemaErrorHandler;



        #region Public Fields

        /// <summary>
        /// Filled by CacheParseVendor (Id, Name, FileVersion) and by CacheParseIcon (ImageData).
        /// FileVersion stays 0 when the attribute is missing or not an integer.
        /// </summary>
        public class VendorData
        {
            public uint Id { get; set;}
            public string Name { get; set; }
            public int FileVersion { get; set; }
            public byte[] ImageData { get; set; }
        }

        /// <summary>
        /// One entry per distinct Type text. Description is the name chosen for the configured
        /// language tag.
        /// </summary>
        public class Group
        {
            public string Id { get; set; }
            public string Description { get; set; }
            public byte[] ImageData { get; set; }
        }

        public class Device
        {
            /// <summary>
            /// Attribute values are kept as raw strings, so a missing attribute gives null rather
            /// than a number.
            /// </summary>
            public class HideType
            {
                public string ProductCode { get; set; }
                public string RevisionNo { get; set; }
            }

            public class SubDevice
            {
                public string ProductCode { get; set; }
                public string RevisionNo { get; set; }
                public string PreviousDevice { get; set; }
                public string PreviousPortNo { get; set; }
            }


            /// <summary>
            /// Parsed from the Type element's ProductCode attribute, or derived from the type text
            /// for EL9 types of vendor 2 when that attribute is absent.
            /// </summary>
            public uint ProductCode { get; set; }

            public uint RevisionNo { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Value of ParserState.DeviceIdxCnt when the device was read. Skipped devices also
            /// advance the counter, so if the first device lacks a ProductCode, the next stored
            /// device gets 1 and Devices[0].IdxCnt is 1.
            /// </summary>
            public uint IdxCnt { get; set; }

            public string Physics { get; set; }

            public string Description { get; set; }

            public string Url { get; set; }

            /// <summary>
            /// Text of the first GroupType element seen after the device's Type, or an empty string
            /// when none was found.
            /// </summary>
            public string GroupId { get; set; }

            public byte[] ImageData { get; set; }

            public List<HideType> HideTypes { get; set; }

            public List<SubDevice> SubDevices { get; set; }

            public Device()
            {
                HideTypes = new List<HideType>();
                SubDevices = new List<SubDevice>();
            }
        }

        /// <summary>
        /// Private setters: Reset replaces these objects at the start of every Parse, so references
        /// taken before a later Parse call keep the old data.
        /// </summary>
        public VendorData Vendor { get; private set; }

        public List<Group> Groups { get; private set; }

        public List<Device> Devices { get; private set; }

        /// <summary>
        /// Referenced paths in discovery order. Duplicates are not removed.
        /// </summary>
        public List<string> References { get; private set; }
        #endregion



        #region Public Methods

        /// <summary>
        /// Each argument check returns early when AssertArgument reports a failure. Fields are
        /// assigned before Reset because Reset reads Name, LanguageTag and EniEngine.
        /// </summary>
        public EcEsiFile(EcEniEngineApp eniEngine, 
                        string esiName, 
                        string esiLanguageTag, 
                        EcEsiManagerEsiReferenceHandler esiReferenceHandler, 
                        EsiReferenceList infoReferences = null)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(eniEngine != null, "EcEsiFile: eniEngine is null")) return;

            if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(esiName), "EcEsiFile: esiName is null")) return;

            if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(esiLanguageTag), "EcEsiFile: esiLanguageTag is null")) return;

            EniEngine = eniEngine;
            Name = esiName;
            LanguageTag = esiLanguageTag;
            ReferenceHandler = esiReferenceHandler;
            InfoReferences = infoReferences;
            _schemaErrorHandler = new EcSchemaErrorHandler();
            Reset();
        }
        /// <summary>
        /// One instance lives for a whole Parse call and is handed to nested InfoReference parsing,
        /// so the device index keeps counting across referenced files.
        /// </summary>
        private class ParserState
        {
            public uint DeviceIdxCnt;
            public ReaderState ReaderState;
            public Group GroupRow;
            public Device DeviceRow;
        }
        /// <summary>
        /// Static and shared by every instance; it opens and releases the streams for referenced
        /// files.
        /// </summary>
        private static IEcDataIo IoManager { get { return EcEniFile.GlobalIoManager; } }



        private EcEniEngineApp EniEngine { get; set; }

        private string Name { get; set; }

        private string LanguageTag { get; set; }

        private EcEsiManagerEsiReferenceHandler ReferenceHandler { get; set; }


        private EsiReferenceList InfoReferences { get; set; }

        /// <summary>
        /// Built by Reset and passed to EcXmlUtility.ParseImage for inline image data.
        /// </summary>
        private EcSerializationInfo SerInfo  { get; set; }

        /// <summary>
        /// Runs on both the start and end tag of Vendor; the end tag only moves the state to
        /// EEndVendorRead. The attribute is read first because ReadToDescendant moves the reader
        /// off the element. Id and Name are then read as a child and its following sibling.
        /// </summary>
        private void CacheParseVendor(XmlReader xmlReader, ParserState ps)
        {
            ps.ReaderState = xmlReader.NodeType == XmlNodeType.Element ? ReaderState.EVendorRead : ReaderState.EEndVendorRead;

            //
            //  Attributes
            //

            if (xmlReader.NodeType != XmlNodeType.Element) return;

            string fileVersion = xmlReader.GetAttribute("FileVersion");

            //
            //  Id
            //

            xmlReader.ReadToDescendant("Id");

            uint id = EcXmlUtility.ParseHexInt(xmlReader.ReadString());
            Vendor.Id = id;

            //
            //  Name
            //

            xmlReader.ReadToNextSibling("Name");

            Vendor.Name = xmlReader.ReadString();

            //
            //  FileVersion
            //

            int fileVersionInt;

            // A non-numeric FileVersion is ignored and the previous value (0 after Reset) is kept.
            if (!string.IsNullOrEmpty(fileVersion) && int.TryParse(fileVersion, out fileVersionInt))
            {
                Vendor.FileVersion = fileVersionInt;
            }
        }

        /// <summary>
        /// Reuses an existing Group with the same Type text and skips its names. Otherwise it picks
        /// a Description. The first Name with a non-empty LcId is the default, and a Name whose
        /// LcId equals LanguageTag replaces it and ends the search. Example: names (1033 "A", 1031
        /// "B") give "B" for tag "1031" and "A" for tag "2057".
        /// </summary>
        private void CacheParseGroup(XmlReader xmlReader, ParserState ps)
        {
            ps.ReaderState = xmlReader.NodeType == XmlNodeType.Element ? ReaderState.EGroupRead : ReaderState.EEndGroupRead;

            //
            //  Group Type
            //

            if (xmlReader.NodeType != XmlNodeType.Element) return;

            xmlReader.ReadToDescendant("Type");

            string groupId = xmlReader.ReadString();

            // Linear search, so lookup cost grows with the number of groups.
            Group newGroupRow = Groups.FirstOrDefault(g => g.Id == groupId);

            if (newGroupRow == null)
            {
                newGroupRow = new Group { Id = groupId };

                //
                //  Name of last iteration is used as final value to satisfy backwards compatibility
                //

                string nameToUse = null;

                //
                //  Name
                //

                while (xmlReader.ReadToNextSibling("Name"))
                {
                    // The attribute must be read before ReadString, which moves the reader past
                    // the element.
                    string lcIdStr = xmlReader.GetAttribute("LcId");
                    string name = xmlReader.ReadString();

                    // Names without LcId are ignored entirely, even as the default.
                    if (string.IsNullOrEmpty(lcIdStr)) continue;

                    if (nameToUse == null)
                    {
                        //
                        //  Take the first group as default for missing names (backwards compatibility) 
                        //

                        nameToUse = name;
                    }
                    
                    //
                    //  Match?
                    //

                    if (!lcIdStr.Equals(LanguageTag))
                        continue;

                    nameToUse = name;

                    break;
                }

                // Stays null when no Name carried an LcId.
                newGroupRow.Description = nameToUse;
                Groups.Add(newGroupRow);
            }

            // Makes this group the target for image elements read while the state is EGroupRead.
            ps.GroupRow = newGroupRow;
        }

        /// <summary>
        /// Only records the state. The EModulesRead state stops later image elements from being
        /// routed to a vendor, group or device.
        /// </summary>
        private void CacheParseModules(XmlReader xmlReader, ParserState ps)
        {
            ps.ReaderState = xmlReader.NodeType == XmlNodeType.Element ? ReaderState.EModulesRead : ReaderState.EEndModulesRead;
        }

        /// <summary>
        /// Only Device elements at depth 3 count, where the root is depth 0, and end tags are
        /// ignored. Devices without a ProductCode are skipped unless the EL9 rule below supplies
        /// one. In both cases the index counter advances.
        /// </summary>
        private void CacheParseDevice(XmlReader xmlReader, ParserState ps)
        {
            if (xmlReader.Depth != 3) return;

            //
            //  Range: ('Module' > 'DeviceType') and (read only subnodes and subnodes attributes)
            //

            if (xmlReader.NodeType != XmlNodeType.Element) return;

            // Set before the product-code check, so the state is EDeviceRead even for a device
            // that is then skipped.
            ps.ReaderState = ReaderState.EDeviceRead;

            //
            //  <Device Physics="">
            //

            string physics = null;

            // Walks every attribute of Device; only Physics is kept.
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.Name.Equals("Physics"))
                {
                    physics = xmlReader.Value;
                }
            }

            //
            //  <Type ...>
            //

            xmlReader.ReadToFollowing("Type");

            // Tracks whether ProductCode was given, because 0 is also a legal parsed value.
            bool optionalProductCodeDefined = false;

            uint productCode = 0;
            uint revisionNo = 0;

            // Attributes of the first Type element after Device. Both codes are parsed by
            // EcXmlUtility.ParseHexInt.
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.Name.Equals("ProductCode"))
                {
                    optionalProductCodeDefined = true;

                    productCode = EcXmlUtility.ParseHexInt(xmlReader.Value);
                }

                if (xmlReader.Name.Equals("RevisionNo"))
                {
                    revisionNo = EcXmlUtility.ParseHexInt(xmlReader.Value);
                }
            }

            //
            //  <Type> element content
            //

            string type = xmlReader.ReadString();

            //
            //  Fix missing ProductCode
            //
            
            if (!optionalProductCodeDefined)
            {
                //
                //  Try to fix product code for KL module
                //

                if (type.StartsWith("EL9") && (Vendor.Id == 2u))
                {
                    //
                    //  Pattern: #x<type in hex><vendor id old: 0x00000002><revision number: 00050000>
                    //

                    var typeStr = type.Substring(2);

                    // The text after the first two characters must be a plain decimal number,
                    // otherwise Convert.ToUInt32 throws and the exception ends the current Parse.
                    // Example: "EL9410" gives 9410, formatted as hex "24C2", giving "#x24C23050".
                    // This relies on Vendor.Id having been read earlier in the document.
                    var typeUint = Convert.ToUInt32(typeStr);

                    typeStr = string.Format("{0:X}", typeUint);

                    productCode = EcXmlUtility.ParseHexInt("#x" + typeStr + "3050");
                }
                else
                {
                    // A skipped device still consumes an index number.
                    ps.DeviceIdxCnt++;

                    return;
                }
            }

            // Type EL9011 always gets physics "K", overriding the attribute.
            if (type.Equals("EL9011"))
            {
                physics = "K";
            }

            var deviceRow = new Device
            {
                ProductCode = productCode,
                RevisionNo = revisionNo,
                Name = type,
                IdxCnt = ps.DeviceIdxCnt,
                Physics = physics,
            };

            //
            // inner SubTree processing
            //

            //
            //  Name of last iteration is used as final value to satisfy backwards compatibility
            //
            
            string nameToUse = null;

            //
            //  The same goes for group type
            //

            string groupType = "";

            //
            //  The same goes for url
            //

            string urlToUse = null;

            // Reads onward until a GroupType element is handled or the reader runs out of nodes.
            // Every HideType, SubDevice, Name and URL element seen before that is attributed to
            // this device.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType != XmlNodeType.Element) continue;

                // Name is the element name, without attributes.
                string subTreeTypeStr = xmlReader.Name;




                #region HideType

                //
                //   <HideTypes>
                //       <HideType ProductCode="#x0" RevisionNo="#x0" />
                //   </HideType>
                //

                if (subTreeTypeStr.Equals("HideType"))
                {
                    //
                    //  '<HideType>' node
                    //

                    var newHideTypeRow = new Device.HideType
                    {
                        ProductCode = xmlReader.GetAttribute("ProductCode"),

                        RevisionNo = xmlReader.GetAttribute("RevisionNo")
                    };

                    deviceRow.HideTypes.Add(newHideTypeRow);

                    continue;
                }

                #endregion



                #region SubDevice

                //
                //  <SubDevice ProductCode="#x2c414052" PreviousDevice="#xc2" PreviousPortNo="#xb" />
                //

                if (subTreeTypeStr.Equals("SubDevice"))
                {
                    // GetAttribute returns null for attributes that are absent, so any of these
                    // fields may be null.
                    var newSubDeviceRow = new Device.SubDevice
                    {
                        ProductCode = xmlReader.GetAttribute("ProductCode"),
                        RevisionNo = xmlReader.GetAttribute("RevisionNo"),
                        PreviousDevice = xmlReader.GetAttribute("PreviousDevice"),
                        PreviousPortNo = xmlReader.GetAttribute("PreviousPortNo"),
                    };

                    deviceRow.SubDevices.Add(newSubDeviceRow);

                    continue;
                }

                #endregion



                #region Name

                //
                //  <Name LcId="2057">15 Inputs, UCon, 24 V DC, negative switching, M8</Name>
                //

                if (subTreeTypeStr.Equals("Name"))
                {
                    string lcIdStr = xmlReader.GetAttribute("LcId");
                    string name = xmlReader.ReadString();

                    // Names without LcId never become the default.
                    if (string.IsNullOrEmpty(lcIdStr)) continue;

                    if (nameToUse == null)
                    {
                        //
                        //  Take the first group as default for missing names (backwards compatibility) 
                        //

                        nameToUse = name;
                    }

                    //
                    //  Match?
                    //

                    if (!lcIdStr.Equals(LanguageTag))
                        continue;

                    nameToUse = name;

                    // Unlike group names this does not stop at a match, so a later Name with the
                    // same matching LcId overrides an earlier one.
                    continue;
                }

                #endregion



                #region URL

                //
                //  <URL LcId="1031">...</URL>
                //

                if (subTreeTypeStr.Equals("URL"))
                {
                    // Same selection rule as for Name: the first URL with an LcId is the default,
                    // and any URL matching LanguageTag replaces it.
                    string lcIdStr = xmlReader.GetAttribute("LcId");
                    string url = xmlReader.ReadString();

                    if (string.IsNullOrEmpty(lcIdStr)) continue;

                    //
                    //  Take the first one as default for missing url (same as with names)
                    //
                    
                    if (urlToUse == null)
                    {
                        urlToUse = url;
                    }
                
                    //
                    //  Match?
                    //

                    if (!lcIdStr.Equals(LanguageTag))
                        continue;

                    urlToUse = url;
                    
                    continue;
                }

                #endregion



                #region Info

                //
                //   <Info>
                //       <GroupType>EL10xx</GroupType>
                //   <Info>
                 
                if (subTreeTypeStr.Equals("Info"))
                {
                    // Skip moves past the whole Info element, so the check below looks at the node
                    // after Info, not at Info's children.
                    xmlReader.Skip();

                    if (!xmlReader.Name.Equals("GroupType"))
                        continue;

                    
                    groupType = xmlReader.ReadString();
                    
                    // Ends the device scan; the GroupType has been found.
                    break;
                }

                if (subTreeTypeStr.Equals("GroupType"))
                {
                    // A GroupType reached directly also ends the scan, so only the first one
                    // counts.
                    groupType = xmlReader.ReadString();
                    // No use to look further
                    break;
                }
                #endregion
            }


            // Description and Url are null when no Name or URL element carried an LcId.
            deviceRow.Description = nameToUse;
            deviceRow.Url = urlToUse;
            deviceRow.GroupId = groupType;

            // DeviceRow becomes the target for the next device image element, and the counter
            // advances after the index was stored.
            Devices.Add(deviceRow);
            ps.DeviceRow = deviceRow;
            ps.DeviceIdxCnt++;

        }

        /// <summary>
        /// For ImageFile16x14 with info references available, the image path is resolved against
        /// the directory of imgSearchPath and looked up there. Example: "dir/a.xml" and "img/x.bmp"
        /// give the key "dir/img/x.bmp" (platform separator). A null search path leaves just
        /// imageData. On no match or any exception it falls back to EcXmlUtility.ParseImage.
        /// </summary>
        private byte[] ParseImage(string name, string imageData, string imgSearchPath = null)
        {
            // No name or no content yields no image.
            if (name == null || imageData == null) return null;

            //
            //  Lookup image reference, so we don't have to write it as string to xml file
            //

            if (name.Equals("ImageFile16x14") && (InfoReferences != null))
            {
                try
                {
                    var imageFile = Path.Combine(Path.GetDirectoryName(imgSearchPath) ?? "", imageData);

                    if (InfoReferences.ContainsKey(imageFile))
                    {
                        var stream = new MemoryStream();
                        EcXmlUtility.CopyStream(InfoReferences[imageFile], stream);
                        return stream.ToArray();
                    }
                }
                catch (Exception)
                {}
            }

            return EcXmlUtility.ParseImage(SerInfo, name, imageData, Name);
        }

        /// <summary>
        /// Only start tags are handled. The image goes to the vendor, device or group that the
        /// current ReaderState names. After the first vendor image the state becomes
        /// EVendorImgDataRead, so later vendor images fall through the switch unused.
        /// </summary>
        private void CacheParseIcon(XmlReader xmlReader, ParserState ps)
        {
            if (xmlReader.NodeType != XmlNodeType.Element) return;

            switch (ps.ReaderState)
            {
                
            case ReaderState.EVendorRead:

                ps.ReaderState = ReaderState.EVendorImgDataRead;

                {
                    string name = xmlReader.Name;
                    string imageData = xmlReader.ReadElementContentAsString();

                    if (name.Equals("ImageFile16x14"))
                    {
                        // For ImageFile16x14 the content is a path. It is normalized and recorded
                        // as a referenced file before the image bytes are resolved.
                        imageData = EcXmlUtility.FixPlatformPath(imageData);

                        CacheHandleEsiReference(imageData);
                    }

                    Vendor.ImageData = ParseImage(name, imageData, Name);
                }
                break;


            case ReaderState.EDeviceRead:

                // An image seen before any device has been stored is dropped.
                if (ps.DeviceRow == null) break;

                {
                    string name = xmlReader.Name;
                    string imageData = xmlReader.ReadElementContentAsString();

                    if (name.Equals("ImageFile16x14"))
                    {
                        imageData = EcXmlUtility.FixPlatformPath(imageData);

                        CacheHandleEsiReference(imageData);
                    }

                    ps.DeviceRow.ImageData = ParseImage(name, imageData, Name);
                }
                break;


            case ReaderState.EGroupRead:

                // An image seen before any group has been read is dropped.
                if (ps.GroupRow == null) break;

                {
                    string name = xmlReader.Name;
                    string imageData = xmlReader.ReadElementContentAsString();

                    if (name.Equals("ImageFile16x14"))
                    {
                        imageData = EcXmlUtility.FixPlatformPath(imageData);

                        CacheHandleEsiReference(imageData);
                    }

                    ps.GroupRow.ImageData = ParseImage(name, imageData, Name);
                }
                break;
            }
        }

        /// <summary>
        /// Empty references are dropped. Others are reported to the handler first and then
        /// appended, so repeated references appear repeatedly.
        /// </summary>
        private void CacheHandleEsiReference(string reference)
        {
            if (String.IsNullOrEmpty(reference))
                return;

            if (ReferenceHandler != null)
            {
                ReferenceHandler.OnEsiReferenceFound(Name, reference);
            }

            References.Add(reference);
        }

        /// <summary>
        /// The path is recorded, then the file is opened relative to this ESI file. It is read from
        /// its Modules element onward with each default schema in turn, and its tags go through the
        /// same dispatcher and ParserState. A validation error with a schema other than the last
        /// rolls back only the devices, index and current device row from that attempt, then
        /// retries. Any other error, or failure with the last schema, is reported and stops the
        /// loop.
        /// </summary>
        private void CacheParseInfoReference(ParserState parserState, string reference)
        {
            var curXmlSource = Name;
            reference = EcXmlUtility.FixPlatformPath(reference);

            CacheHandleEsiReference(reference);

            // Clears errors left from earlier files so only this reference's attempts are
            // reported.
            _schemaErrorHandler.Clear();

            //
            //  Try to load the file with all available schemas
            //

            var schemas = EcEsiCache.Instance.GetSchema(EcEsiCache.ESchemaType.EDefault);

            foreach (var schemaSet in schemas)
            {
                var settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,

                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings
                };

                settings.Schemas.Add(schemaSet);

                XmlReader xmlReader = null;

                Stream refFile = null;

                // Snapshot taken before each attempt so a failed schema attempt can be undone
                // before the next one.
                var deviceCount = Devices.Count;
                var deviceIdxCnt = parserState.DeviceIdxCnt;
                var deviceRow = parserState.DeviceRow;

                try
                {
                    refFile = IoManager.GetReadRelativeFileStream(reference, curXmlSource);

                    // A missing file is turned into an exception so it takes the same reporting
                    // path. It is not a validation error, so no further schema is tried.
                    if (refFile == null)
                        throw new FileNotFoundException();

                    //
                    //  Can throw EXception
                    //

                    xmlReader = XmlReader.Create(refFile, settings);

                    // Everything before Modules in the referenced file is skipped.
                    xmlReader.ReadToDescendant("Modules");

                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType != XmlNodeType.Element && xmlReader.NodeType != XmlNodeType.EndElement) continue;

                        CacheParseEsiTag(xmlReader, parserState);
                    }

                    // A full read without exceptions ends the schema loop.
                    break;
                }
                catch (Exception e)
                {
                    int line = 0;
                    int pos = 0;

                    // When XmlReader.Create threw, xmlReader is null and the position stays 0, 0.
                    var lineInfo = xmlReader as IXmlLineInfo;

                    if (lineInfo != null && lineInfo.HasLineInfo())
                    {
                        line = lineInfo.LineNumber;
                        pos = lineInfo.LinePosition;
                    }

                    _schemaErrorHandler.Add(line, pos, e);

                    // Retries only for schema validation errors while schemas remain. The
                    // comparison is by reference against the last array element.
                    if (!ReferenceEquals(schemaSet, schemas[schemas.Length - 1]) && e is XmlSchemaValidationException)
                    {
                        Devices.RemoveRange(deviceCount, Devices.Count - deviceCount);
                        parserState.DeviceIdxCnt = deviceIdxCnt;
                        parserState.DeviceRow = deviceRow;
                        continue;
                    }

                    // Replaces the current error and position with the one the handler returns.
                    _schemaErrorHandler.Get(out line, out pos, out e);

                    // The reference handler takes precedence; without one, the engine is notified
                    // with a warning code.
                    if (ReferenceHandler != null)
                    {
                        ReferenceHandler.OnInvalidEsiReferenceFound(Name, reference, line, pos, e.Message);
                    }
                    else
                    {
                        if (EniEngine != null)
                        {
                            EniEngine.Notify(EcEniEngineCode.EWrnParsingExtModuleFailed, reference, e.Message, line, pos);
                        }
                    }

                    break;
                }
                finally
                {
                    // The finally block also runs on continue, so each attempt's reader and stream
                    // are released before the next schema is tried.
                    if (xmlReader != null)
                        xmlReader.Close();

                    IoManager.ReleaseStream(refFile);
                }
            }
        }

        /// <summary>
        /// Called for both start and end tags. Vendor, Group and Module use the end tag to change
        /// state, while the image and Device handlers ignore it.
        /// </summary>
        private void CacheParseEsiTag(XmlReader xmlReader, ParserState parserState)
        {
            switch (xmlReader.Name)
            {
            case "Vendor":
                CacheParseVendor(xmlReader, parserState);
                break;
            case "Group":
                CacheParseGroup(xmlReader, parserState);
                break;
            case "Device":
                CacheParseDevice(xmlReader, parserState);
                break;
            case "Module":
                CacheParseModules(xmlReader, parserState);
                break;
            // All three image element names go to the same handler. ParseImage decides from the
            // name how the content is read.
            case "Image16x14": 
            case "ImageData16x14":
            case "ImageFile16x14":
                CacheParseIcon(xmlReader, parserState);
                break;
            case "DictionaryFile":
                {
                    var dictFile = EcXmlUtility.FixPlatformPath(xmlReader.ReadString());

                    CacheHandleEsiReference(dictFile);
                }
                break;
            case "DiagFile":
                {
                    var diagFile = EcXmlUtility.FixPlatformPath(xmlReader.ReadString());

                    CacheHandleEsiReference(diagFile);
                }
                break;

            case "InfoReference":
                // The referenced file is parsed completely before the current file continues.
                string reference = xmlReader.ReadString();
                CacheParseInfoReference(parserState, reference);
                break;

            case "CoE":
                // Only the first EdsFile attribute of a CoE element is recorded.
                while (xmlReader.MoveToNextAttribute())
                {
                    if (xmlReader.Name.Equals("EdsFile"))
                    {
                        var edsFile = EcXmlUtility.FixPlatformPath(xmlReader.Value);

                        CacheHandleEsiReference(edsFile);

                        break;
                    }
                }
                break;
            }
        }




        /// <summary>
        /// Starts every parse with empty results and a new SerInfo, so data from a failed schema
        /// attempt is discarded when the caller retries. EniEngine must be set, because
        /// CreateDevice is called on it.
        /// </summary>
        private void Reset()
        {
            Vendor = new VendorData();
            Groups = new List<Group>();
            Devices = new List<Device>();
            References = new List<string>();

            SerInfo = new EcSerializationInfo 
            { 
                FileType = EcSerializationInfo.EFileType.EEsi, 
                CurrentXmlSource = Name,
                LanguageTag = LanguageTag,
                DeviceConfiguration = EniEngine.CreateDevice()
            };
        }

        /// <summary>
        /// Reads the whole stream with the given schema set. nextSchema is true only when a schema
        /// validation error occurs and last is false. The caller is then expected to call again
        /// with another schema on the same stream. Other errors, or a validation error with last
        /// set, are reported, and the lists keep what was read before the error.
        /// </summary>
        public void Parse(XmlSchemaSet schemaSet, Stream stream, bool last, out bool nextSchema)
        {
            nextSchema = false;

            Reset();

            XmlReader xmlReader = null;
            // A fresh state per call; the reader state starts as EInit, so no image has an owner
            // yet.
            var parserState = new ParserState { ReaderState = ReaderState.EInit };

            var settings = new XmlReaderSettings
            {
                ValidationType = ValidationType.Schema, ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,

                IgnoreWhitespace = true,
                IgnoreComments = true
            };

            // A null schema set adds no schemas to the reader settings.
            if (schemaSet != null)
            {
                settings.Schemas.Add(schemaSet);
            }

            try
            {
                //
                //  Can throw EXception
                //

                xmlReader = XmlReader.Create(stream, settings);

                while (xmlReader.Read())
                {
                    // Text, whitespace and other node kinds are skipped; only start and end tags
                    // reach the dispatcher.
                    if (xmlReader.NodeType != XmlNodeType.Element && xmlReader.NodeType != XmlNodeType.EndElement) continue;

                    CacheParseEsiTag(xmlReader, parserState);
                }
            }
            catch (Exception e)
            {
                int line = 0;
                int pos = 0;

                var lineInfo = xmlReader as IXmlLineInfo;

                if (lineInfo != null && lineInfo.HasLineInfo())
                {
                    line = lineInfo.LineNumber;
                    pos = lineInfo.LinePosition;
                }

                _schemaErrorHandler.Add(line, pos, e);

                // Returns before reporting so the caller can retry without an error having been
                // shown.
                if (!last && (e is XmlSchemaValidationException))
                {
                    nextSchema = true;
                    return;
                }

                _schemaErrorHandler.Get(out line, out pos, out e);

                if (ReferenceHandler != null)
                {
                    // The reference handler takes precedence; without one the error goes to the
                    // global logger with file name and position.
                    ReferenceHandler.OnInvalidEsiFound(Name, line, pos, e.Message);
                }
                else
                {
                    LogManager.GlobalLogger.LogException(
                        string.Format("EcEsiFile.Parse(Name='{0}', Line={1}, Pos={2})", Name, line, pos), e);
                }
            }
            finally
            {
                if (xmlReader != null)
                    xmlReader.Close();

                // Rewinds so the same stream can be parsed again with the next schema. This
                // requires a seekable stream.
                stream.Position = 0;
            }
        }

        #endregion



        #region Nested types

        /// <summary>
        /// Only EVendorRead, EGroupRead and EDeviceRead route images to an owner in CacheParseIcon.
        /// Every other state makes image elements be ignored.
        /// </summary>
        private enum ReaderState
        {
            EInit,
            EVendorRead,
            EEndVendorRead,
            EGroupRead,
            EEndGroupRead,
            EVendorImgDataRead,
            EDeviceRead,
            EModulesRead,
            EEndModulesRead
        };

        #endregion
    }
}
