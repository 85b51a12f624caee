/*
 * Answers device catalogue queries from a device XML file and two EDS index tables. All three are
 * held in static fields that are filled on first read and replaced by the Reload methods. The
 * device file is parsed once into an XmlDocument, and LoadXElement turns that same document into
 * the XElement tree that the device queries walk with LINQ to XML. Queries find Device elements by
 * product type, class and code, serial number, or an attached Document's title and protocol, and
 * wrap the first match or each match in DeviceInfo or AddDeviceInfo. Classification methods group
 * devices by an attribute and then by function within a series. Error-code methods build a
 * DeviceDescription through DDFManager for each matched device and read its Error nodes through
 * that description's parser.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// Device.xml File Reader Class  
    /// This class provide some functions to get the device information from device.xml file
    /// </summary>
    public static class DeviceFileReader
    {
        /// <summary>
        /// load Device.xml file to XElement using XDocument.. then can use Linq to XML to search 
        /// </summary>
        private static XElement deviceXMLFile;
        /// <summary>
        /// Cached DOM of the device file; LoadXmlDocument fills it on first read and
        /// ReloadDeviceXml replaces it, and deviceXMLFile is the XElement view of this same
        /// document.
        /// </summary>
        private static XmlDocument xmlDocument;

        /// <summary>
        /// Rereads the device file and rebuilds both cached views from one read: the stream loads
        /// the XmlDocument, and an XmlNodeReader over that document yields the XElement tree, so
        /// LINQ queries see the same content as the DOM. When the file is missing, only the
        /// document is cleared and a log line is written; the next LoadXmlDocument read then tries
        /// the file again.
        /// </summary>
        public static void ReloadDeviceXml()
        {
            DeviceFileReader.xmlDocument = new XmlDocument();
            string str = DDFManager.GetDeviceXMLlPath();
            if (File.Exists(str))
                using (FileStream fileStream = new FileStream(str, FileMode.Open))
                {
                    DeviceFileReader.xmlDocument.Load(fileStream);
                    DeviceFileReader.deviceXMLFile = XElement.Load((XmlReader)new XmlNodeReader((XmlNode)DeviceFileReader.xmlDocument));
                }
            else
            {
                DeviceFileReader.xmlDocument = null;
                DDFManager.MsgWriteToLog("Cannot find the file " + str);
            }
        }

        /// <summary>
        /// Cached index tables, filled on the first property read and replaced by the matching
        /// Reload method; they stay null while the file is missing, so each read through ?? retries
        /// until the file appears.
        /// </summary>
        private static XElement canopenEdsit;
        private static XElement eipEdsit;

        /// <summary>
        /// The CANopen EDS index table (ProdCatalog.edsit), read on first use; null while the file is missing.
        /// </summary>
        public static XElement LoadCANopenEdsit
        {
            get { return canopenEdsit ?? (canopenEdsit = LoadEdsit(PelreLin.DranoVel.Product.DescriptionFile.EdsManager.GetCANIndexPath())); }
        }

        /// <summary>
        /// The EtherNet/IP EDS index table (ProdCatalog.edsit), read on first use; null while the file is missing.
        /// </summary>
        public static XElement LoadEIPEdsit
        {
            get { return eipEdsit ?? (eipEdsit = LoadEdsit(PelreLin.DranoVel.Product.DescriptionFile.EdsManager.GetEIPIndexPath())); }
        }

        /// <summary>
        /// Reads the CANopen index table again, after the device repository changed it.
        /// </summary>
        public static void ReloadCANopenEdist()
        {
            // Unlike the lazy property, this always replaces the cache, and sets it to null when
            // the file is gone.
            canopenEdsit = LoadEdsit(PelreLin.DranoVel.Product.DescriptionFile.EdsManager.GetCANIndexPath());
        }

        /// <summary>
        /// Reads the EtherNet/IP index table again, after the device repository changed it.
        /// </summary>
        public static void ReloadEIPEdsit()
        {
            eipEdsit = LoadEdsit(PelreLin.DranoVel.Product.DescriptionFile.EdsManager.GetEIPIndexPath());
        }

        /// <summary>
        /// The product name of each EDS file of the CANopen index table, by file name (093 names a scanned
        /// device whose EDS no description file carries); null while the table is missing.
        /// </summary>
        public static Dictionary<string, string> DeviceNameList
        {
            get
            {
                // Rebuilt on every read. Eds elements without FileName are skipped, and names that
                // differ only in case form one group. The first element of a group in document
                // order supplies ProdName, falling back to the file name: entries a.eds with
                // ProdName X and A.EDS give one key mapped to X.
                return LoadCANopenEdsit?.Descendants("Eds").Where(eds => eds.Attribute("FileName") != null)
                    .GroupBy(eds => (string)eds.Attribute("FileName"), StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => (string)g.First().Attribute("ProdName") ?? g.Key, StringComparer.OrdinalIgnoreCase);
            }
        }

        private static XElement LoadEdsit(string path)
        {
            // A missing file gives null, which the properties above leave uncached; a file that
            // exists but is malformed makes XElement.Load throw to the caller.
            return File.Exists(path) ? XElement.Load(path) : null;
        }

        /// <summary>
        /// Reload Device.xml file to XElement using XDocument.. then can use Linq to XML to search 
        /// </summary>
        public static XmlDocument LoadXmlDocument
        {
            get
            {
                // Loaded only once: a missing file still leaves an empty XmlDocument cached here,
                // so later reads return it without retrying until ReloadDeviceXml runs.
                if (DeviceFileReader.xmlDocument == null)
                {
                    DeviceFileReader.xmlDocument = new XmlDocument();

                    string deviceXMLPath = DDFManager.GetDeviceXMLlPath();
                    if (File.Exists(deviceXMLPath))
                    {
                        using (FileStream fs = new FileStream(deviceXMLPath, System.IO.FileMode.Open))
                        {
                            DeviceFileReader.xmlDocument.Load(fs);
                        }
                    }
                    else
                    {
                        DDFManager.MsgWriteToLog("Cannot find the file " + deviceXMLPath);
                    }
                }
                return DeviceFileReader.xmlDocument;
            }
        }

        /// <summary>
        /// Reload Device.xml file to XElement using XDocument.. then can use Linq to XML to search 
        /// </summary>
        public static XElement LoadXElement
        {
            get
            {
                // Built once from the cached XmlDocument through an XmlNodeReader; ReloadDeviceXml
                // is the only code here that replaces it afterwards.
                if (deviceXMLFile == null)
                {
                    deviceXMLFile = XElement.Load(new XmlNodeReader(LoadXmlDocument));
                }
                return deviceXMLFile;
            }
        }
        /// <summary>
        /// Get Product Add Device Infor data with out the detail info
        /// </summary>
        /// <param name="productType">add device tree search key</param>
        /// <returns>product add device information used to creat the add device treeview</returns>
        public static DeviceInfo GetAddDeviceParameters(string productType)
        {
            // Returns a DeviceInfo for the first Device in document order whose product-type
            // attribute contains productType as a substring, so a key "A1" also matches "A10". No
            // match gives null, and so does any exception, such as one from a Device lacking that
            // attribute, since it is caught here.
            DeviceInfo deviceInfo = null;
            try
            {
                List<XElement> deviceQuery = new List<XElement>();
                if(LoadXElement.Descendants(NodeAttrName.Device)?.Count() > 0)
                {
                    foreach (XElement el in LoadXElement.Descendants(NodeAttrName.Device))
                    {
                        if (el.Attribute(NodeAttrName.Prodtype).Value.Contains(productType))
                        {
                            deviceQuery.Add(el);
                        }
                    }
                }
                if(deviceQuery?.Count > 0)
                {
                    deviceInfo = new DeviceInfo(deviceQuery.First());
                }
                return deviceInfo;
            }
            catch (Exception)
            {
                deviceInfo = null;
                return null;
            }
        }

        /// <summary>
        /// Groups devices by the trimmed value of the criteriaName attribute and, for each value,
        /// lists the distinct product categories that hold such devices. Values keep first-seen
        /// document order, and categories come from each device's nearest Prodcate ancestor, kept
        /// once per Name. A Device without criteriaName, or one outside any Prodcate, throws to the
        /// caller, since nothing here catches. nodeType, criteriaName and the value are passed on
        /// to each ProdCategory.
        /// </summary>
        public static Dictionary<string,List<ProdCategory>> GetClassifiedDevices( ProductNodeType nodeType,string criteriaName)
        {
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                            select el;

            Dictionary<string, List<ProdCategory>> dicClassfiedDevices = new Dictionary<string,List<ProdCategory>>();
            List<string> classifiedValues = new List<string>();
            if( devices !=null && devices.Count()>0 )
            {
                foreach( XElement el in devices )
                {
                    // Distinct values are gathered first so the second loop runs one filtered
                    // query per value; for example, values " X", "X" and "Y" trim to two keys, X
                    // and Y.
                    string theCriteriaValue = el.Attribute(criteriaName).Value.Trim();
                    // Add this note if it is not exist all .
                    if (!classifiedValues.Exists(x => x == theCriteriaValue))
                    {
                        classifiedValues.Add( theCriteriaValue );
                    }
                }
            }

            foreach( string thevalue in classifiedValues )
            {
                IEnumerable<XElement> filteredDevivces = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                                         where el.Attribute(criteriaName).Value.Trim() == thevalue
                                                         select el;
                List<string> prodCateNameList = new List<string>();
                List<ProdCategory> prodCates = new List<ProdCategory>();
                if ( filteredDevivces !=null && filteredDevivces.Count()>0 )
                {
                    foreach( XElement el in filteredDevivces)
                    {
                        // Ancestors yields the nearest ancestor first, so First is the closest
                        // enclosing category.
                        string prodCateName = el.Ancestors(NodeAttrName.Prodcate).First().Attribute("Name").Value.Trim();
                        if (!prodCateNameList.Exists(x => x == prodCateName))
                        {
                            prodCateNameList.Add( prodCateName );
                            // Only the first device met in each category builds its ProdCategory;
                            // later devices of that category under the same value are skipped.
                            ProdCategory prodCate = new ProdCategory(el.Ancestors(NodeAttrName.Prodcate).First(), nodeType, criteriaName,thevalue);
                            prodCates.Add(prodCate);
                        }
                    }
                    dicClassfiedDevices.Add(thevalue, prodCates);
                }

            }

            return dicClassfiedDevices;
        }

        /// <summary>
        /// Maps each product function to the device list of one series, or of one subseries of it,
        /// within one product category. It classifies all devices by function name through
        /// GetClassifiedDevices, then, for each function key, scans the categories equal to
        /// prodCate and their series. With subseries null, only series without subseries are
        /// considered; with a non-empty subseries, only that subseries of the named series is used.
        /// An empty string matches neither branch and yields an empty map.
        /// </summary>
        public static Dictionary<ProductFunction, List<DeviceInfo>> GetSpecificSeriesDevicesClassifiedbyFunction(ProductNodeType nodeType, ProductCategory prodCate, string series, string subseries)
        {
            // For HMI modules the series is cut to its family prefix; the AS test runs first, so
            // "AS300" becomes "AS", and a name containing both prefixes also becomes "AS".
            if( nodeType == ProductNodeType.Module && prodCate ==  ProductCategory.HMI)
            {
                if (series.Contains( "AS" ) )
                {
                    series = "AS";
                }
                else if ( series.Contains( "AH" ) )
                {
                    series = "AH";
                }
            }
            
            Dictionary<string, List<ProdCategory>> devices = new Dictionary<string, List<ProdCategory>>();
            Dictionary<ProductFunction, List<DeviceInfo>> dicSeriesDevices = new Dictionary<ProductFunction, List<DeviceInfo>>();
            // Classifying by NodeAttrName.Prodfuncname makes the keys function names, which are
            // turned into ProductFunction values below.
            devices = GetClassifiedDevices(nodeType, NodeAttrName.Prodfuncname);
            List<ProductFunction> funcs = new List<ProductFunction>();
            foreach (string key in devices.Keys)
            {
                foreach (ProdCategory prodCategory in devices[key])
                {
                    if (Equals(prodCategory.ProductCate, prodCate))
                    {
                        foreach (ProdSeries ser in prodCategory.SeriesList)
                        {
                            if ((ser.SubseriesList == null || ser.SubseriesList.Count == 0) && subseries == null)
                            {
                                if (ser.SeriesName == series && ser.DeviceList != null && ser.DeviceList.Count != 0)
                                {
                                    ProductFunction func;
                                    // Function names become enum identifiers: dots turn into
                                    // underscores, spaces and ampersands are dropped, and the
                                    // result is parsed ignoring case, so a key "Ab.C d&E" becomes
                                    // "Ab_CdE". Names that parse to no member become Unknown and
                                    // are skipped.
                                    string funcName = key.Replace(".", "_").Replace( " " ,"").Replace("&","");
                                    if (!Enum.TryParse(funcName,true, out func))
                                        func = ProductFunction.Unknown;
                                    // A function already in the map is skipped, so the first
                                    // matching series in iteration order wins and Dictionary.Add
                                    // never sees a duplicate key.
                                    if( funcs.Exists( x => x == func ) || func == ProductFunction.Unknown)
                                        continue;
                                    funcs.Add(func);
                                    dicSeriesDevices.Add(func, ser.DeviceList);
                                }
                            }
                            else if ((!String.IsNullOrEmpty(subseries)) && ser.SubseriesList != null && ser.SeriesName == series)
                            {
                                // The series must match by name and the subseries by exact,
                                // case-sensitive name; the subseries' own device list is stored,
                                // not the series list.
                                foreach (ProdSubseries prodsubSeries in ser.SubseriesList)
                                {
                                    if (prodsubSeries.SubseriesName == subseries)
                                    {
                                        ProductFunction func;
                                        string funcName = key.Replace(".", "_").Replace(" ", "").Replace("&", "");
                                        if (!Enum.TryParse(funcName, true, out func))
                                            func = ProductFunction.Unknown;
                                        if (funcs.Exists(x => x == func) || func == ProductFunction.Unknown)
                                            continue;
                                        funcs.Add(func);
                                        dicSeriesDevices.Add(func, prodsubSeries.DeviceList);
                                    }
                                }
                            }

                        }
                    }
                    else { continue; }
                }
            }
            return dicSeriesDevices;
        }

        /// <summary>
        /// Picks the requested functions out of the series map, skipping Unknown. Every other
        /// requested function must exist in that map, or the indexer throws KeyNotFoundException; a
        /// function listed twice makes Add throw ArgumentException.
        /// </summary>
        public static Dictionary<ProductFunction, List<DeviceInfo>> GetSpecifiedFunctionDevices(List<ProductFunction> prodFunctions, ProductNodeType nodeType, ProductCategory prodCate, string series, string subseries )
        {
            Dictionary<ProductFunction, List<DeviceInfo>> funcDevices = new Dictionary<ProductFunction, List<DeviceInfo>>();
            Dictionary<ProductFunction, List<DeviceInfo>> seriesFuncDevices = GetSpecificSeriesDevicesClassifiedbyFunction(nodeType, prodCate, series, subseries);

            foreach( ProductFunction func in prodFunctions)
            {
                if (func != ProductFunction.Unknown)
                {
                    funcDevices.Add(func, seriesFuncDevices[func]);
                }
            }
            return funcDevices;
        }

        /// <summary>
        /// Returns the series map with the given functions taken out; functions not in the map, and
        /// repeats in the list, leave it unchanged.
        /// </summary>
        public static Dictionary<ProductFunction, List<DeviceInfo>> RemoveSpecifiedFunctionDevices(List<ProductFunction> prodFunctions, ProductNodeType nodeType, ProductCategory prodCate, string series, string subseries)
        {
            Dictionary<ProductFunction, List<DeviceInfo>> funcDevices = new Dictionary<ProductFunction, List<DeviceInfo>>();
            funcDevices = GetSpecificSeriesDevicesClassifiedbyFunction(nodeType, prodCate, series, subseries);

            foreach (ProductFunction func in prodFunctions)
            {
                if (funcDevices.Keys.ToList().Exists( x => x == func))
                {
                    funcDevices.Remove(func);
                }
            }
            return funcDevices;
        }

        /// <summary>
        /// Finds the first Device in document order whose ProdClassCode and ProdCode attributes
        /// equal the arguments exactly, with case kept and no trimming; a Device missing either
        /// attribute simply doesn't match. No match, or any exception, gives null.
        /// </summary>
        public static DeviceInfo GetDeviceInfoByQIPCode(string prodClassCode, string prodCode)
        {
            try
            {
                IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                                where el.Attribute("ProdClassCode")?.Value == prodClassCode &&
                                                      el.Attribute("ProdCode")?.Value == prodCode
                                                select el;
                if (devices != null && devices.Count() > 0)
                {
                    return new DeviceInfo(devices.First());
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup as GetDeviceInfoByQIPCode, but it wraps the match in AddDeviceInfo.
        /// </summary>
        public static AddDeviceInfo GetAddDeviceInfoByQIPCode(string prodClassCode, string prodCode)
        {
            try
            {
                IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                                where el.Attribute("ProdClassCode")?.Value == prodClassCode &&
                                                      el.Attribute("ProdCode")?.Value == prodCode
                                                select el;
                if (devices != null && devices.Count() > 0)
                {
                    return new AddDeviceInfo(devices.First());
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Serial numbers in the file are upper-cased and have every "0X" removed before comparing,
        /// so "0x1a2b" matches an argument "1A2B" but not "1a2b" or "0x1A2B"; the caller must pass
        /// that normalized form. Unlike the lookups above, exceptions are not caught here.
        /// </summary>
        public static AddDeviceInfo GetNeededInfoTOAddDeviceBySerialNumber(string hexSerialNumber)
        {
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                            where el.Attribute(NodeAttrName.Serialnumber)?.Value?.ToUpper()?.Replace("0X", "") == hexSerialNumber
                                            select el;
            if (devices != null && devices.Count() > 0)
            {
                return new AddDeviceInfo(devices.First());
            }
            return null;
        }

        /// <summary>
        /// Lists one AddDeviceInfo per Document whose Title equals protocolFileName and whose
        /// ProtocolType holds the enum's integer value as decimal text, so a protocol value of 3
        /// matches "3" but not "03". Each Document contributes its nearest Device ancestor, so a
        /// device with two matching documents appears twice, and a Document outside any Device
        /// makes First throw. No match gives an empty list.
        /// </summary>
        public static List<AddDeviceInfo> GetAddDeviceInfoByProtocol(ExtFileProtocolType protocolType,string protocolFileName)
        {
            List<AddDeviceInfo> lstInfo = new List<AddDeviceInfo>();
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Document)
                                            where el.Attribute("Title")?.Value == protocolFileName &&
                                            el.Attribute("ProtocolType")?.Value == ((int)protocolType).ToString()
                                            select el;
            if (devices != null && devices.Count() > 0)
            {
                foreach(XElement el in devices)
                {
                    AddDeviceInfo info = new AddDeviceInfo(el.Ancestors(NodeAttrName.Device).First());
                    lstInfo.Add(info);
                }
            }
            return lstInfo;
        }

        /// <summary>
        /// Tries an exact title match first. If there is none and the name is exactly 20 characters
        /// long, it retries against 20-character titles whose first 12 characters equal the name's,
        /// and sets ignoreVersion so the caller knows the loose match was used. ignoreVersion stays
        /// true even when the retry finds nothing. Unlike the overload without it, no match returns
        /// null rather than an empty list.
        /// </summary>
        public static List<AddDeviceInfo> GetAddDeviceInfoByProtocol(ExtFileProtocolType protocolType, string protocolFileName, out bool ignoreVersion)
        {
            List<AddDeviceInfo> lstInfo = new List<AddDeviceInfo>();
            ignoreVersion = false;
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Document)
                                            where el.Attribute("Title")?.Value == protocolFileName &&
                                            el.Attribute("ProtocolType")?.Value == ((int)protocolType).ToString()
                                            select el;
            //Get the exact protocolFile,if the name is not equal input(20 length) ,then check it again as if should ignore version to get it
            if (devices == null || devices.Count() <= 0)  
            {
                if (protocolFileName.Length == 20)     
                {
                    ignoreVersion = true;
                    // The length filter runs before Substring, so shorter titles never reach
                    // Substring(0, 12); for example, a title "ABCDEFGHIJKL00000001" and a name
                    // "ABCDEFGHIJKL00000002" share their first 12 characters and match.
                    devices = from el in LoadXElement.Descendants(NodeAttrName.Document).Where(el => el.Attribute("Title")?.Value?.Length == 20)
                              where el.Attribute("Title")?.Value?.Substring(0, 12) == protocolFileName.Substring(0, 12) &&
                              el.Attribute("ProtocolType")?.Value == ((int)protocolType).ToString()
                              select el;
                }
            }
            if (devices != null && devices.Count() > 0)
            {
                foreach (XElement el in devices)
                {
                    AddDeviceInfo info = new AddDeviceInfo(el.Ancestors(NodeAttrName.Device).First());
                    lstInfo.Add(info);
                }
            }
            else
            {
                lstInfo = null;
            }

            return lstInfo;
        }

        /// <summary>
        /// Same matching as the two-argument GetAddDeviceInfoByProtocol, producing DeviceInfo
        /// instead; no match gives an empty list.
        /// </summary>
        public static List<DeviceInfo> GetDeviceInfoByProtocol(ExtFileProtocolType protocolType, string protocolFileName)
        {
            List<DeviceInfo> lstInfo = new List<DeviceInfo>();
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Document)
                                            where el.Attribute("Title")?.Value == protocolFileName &&
                                            el.Attribute("ProtocolType")?.Value == ((int)protocolType).ToString()
                                            select el;
            if (devices != null && devices.Count() > 0)
            {
                foreach (XElement el in devices)
                {
                    DeviceInfo info = new DeviceInfo(el.Ancestors(NodeAttrName.Device).First());
                    lstInfo.Add(info);
                }
            }
            return lstInfo;
        }

        /// <summary>
        /// Get the add device information of the devices using the protocol file, with its working mode
        /// </summary>
        /// <param name="protocolType"></param>
        /// <param name="protocolFileName"></param>
        /// <param name="workingMode"></param>
        /// <returns></returns>
        public static List<AddDeviceInfo> GetAddDeviceInfoByProtocol(ExtFileProtocolType protocolType, string protocolFileName, out WorkingMode workingMode)
        {
            // workingMode starts as Unknown, and each matching Document with a non-blank WorkMode
            // attribute overwrites it, so the last such Document in document order decides. A
            // value that names no member sets it back to Unknown. This parse is case-sensitive,
            // unlike the function-name parse above.
            workingMode = WorkingMode.Unknown;
            List<AddDeviceInfo> lstInfo = new List<AddDeviceInfo>();
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Document)
                                            where el.Attribute("Title")?.Value == protocolFileName &&
                                            el.Attribute("ProtocolType")?.Value == ((int)protocolType).ToString()
                                            select el;
            if (devices != null && devices.Count() > 0)
            {
                foreach (XElement el in devices)
                {
                    AddDeviceInfo info = new AddDeviceInfo(el.Ancestors(NodeAttrName.Device).First());
                    lstInfo.Add(info);
                    if (!String.IsNullOrEmpty(el.Attribute("WorkMode")?.Value?.Trim()))
                    {
                        if (!Enum.TryParse<WorkingMode>(el.Attribute("WorkMode")?.Value?.Trim(), out workingMode))
                            workingMode = WorkingMode.Unknown;
                    }
                }
            }
            return lstInfo;
        }

        /// <summary>
        /// Get the device information of the devices using the protocol file, with its working mode
        /// </summary>
        /// <param name="protocolType"></param>
        /// <param name="protocolFileName"></param>
        /// <param name="workingMode"></param>
        /// <returns></returns>
        public static List<DeviceInfo> GetDeviceInfoByProtocol(ExtFileProtocolType protocolType, string protocolFileName, out WorkingMode workingMode)
        {
            // Mirrors the AddDeviceInfo overload above, including how workingMode is chosen, but
            // builds a DeviceInfo for each match.
            workingMode = WorkingMode.Unknown;
            List<DeviceInfo> lstInfo = new List<DeviceInfo>();
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Document)
                                            where el.Attribute("Title")?.Value == protocolFileName &&
                                            el.Attribute("ProtocolType")?.Value == ((int)protocolType).ToString()
                                            select el;
            if (devices != null && devices.Count() > 0)
            {
                foreach (XElement el in devices)
                {
                    DeviceInfo info = new DeviceInfo(el.Ancestors(NodeAttrName.Device).First());
                    lstInfo.Add(info);
                    if (!String.IsNullOrEmpty(el.Attribute("WorkMode")?.Value?.Trim()))
                    {
                        if (!Enum.TryParse<WorkingMode>(el.Attribute("WorkMode")?.Value?.Trim(), out workingMode))
                            workingMode = WorkingMode.Unknown;
                    }
                }
            }
            return lstInfo;
        }

        /// <summary>
        /// Get Product type and Error Code Xml by serial numbers in devices.xml
        /// </summary>
        /// <param name="serialNumbers"></param>
        /// <returns></returns>
        public static Dictionary<string, DeviceErrorCodes> GetProductTypeAndErrorCodeBySerialNumber(HashSet<string> serialNumbers)
        {
            // Builds one entry per serial number. The first Device whose normalized serial
            // (upper-cased, every "0X" removed) equals it supplies the product class, code and
            // latest version; a description is created from these, and its Error nodes under
            // Exception and OrigVersion are read in US English. A call passing only the set binds
            // to this overload, because C# prefers a candidate that needs no default arguments.
            // Any exception, including one from a cast to DeviceDescription that yields null,
            // discards the whole result and returns null.
            try
            {
                Dictionary<string, DeviceErrorCodes> productTypeAndErrorCode = new Dictionary<string, DeviceErrorCodes>();
                foreach (string serialNumber in serialNumbers)
                {
                    DeviceErrorCodes deviceErrorCodes = new DeviceErrorCodes();
                    IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                                    where el.Attribute(NodeAttrName.Serialnumber)?.Value?.ToUpper()?.Replace("0X", "") == serialNumber
                                                    select el;
                    ProductClassCode prodCls;
                    if (!Enum.TryParse(devices?.FirstOrDefault()?.Attribute(NodeAttrName.Prodclass)?.Value, true, out prodCls))
                        prodCls = ProductClassCode.Unknown;
                    // Formats the enum's byte value as four decimal digits, as DDFManager reads it.
                    // A value of 26 gives "0026". Unknown parses to its own byte value here but is
                    // excluded by the check below.
                    string productClass = ((byte)prodCls).ToString("D4");
                    string productCode = devices?.FirstOrDefault()?.Attribute(NodeAttrName.Prodcode)?.Value?.Trim();
                    string version = devices?.FirstOrDefault()?.Attribute(NodeAttrName.Latestver)?.Value?.Trim();
                    XElement errCodeXml = null;
                    // Class and code must both be known before DDFManager is called; the version
                    // may still be null when the latest-version attribute is absent.
                    if (prodCls != ProductClassCode.Unknown && !String.IsNullOrEmpty(productCode))
                    {
                        DeviceDescription device = DDFManager.CreateDDFByFullProductCode(productClass, productCode, version) as DeviceDescription;
                        String xpath = "//Exception//OrigVersion//Error";
                        device.Parser.GetNodeContentByXpath(version, xpath, out errCodeXml, LanguageType.EN_US);
                        // ProductType comes from the Device element's product-type attribute, not
                        // from the created description.
                        deviceErrorCodes.ProductType = devices.First().Attribute(NodeAttrName.Prodtype).Value.Trim();
                        deviceErrorCodes.ErrorCodeXml = errCodeXml;
                    }
                    productTypeAndErrorCode.Add(serialNumber, deviceErrorCodes);
                }
                return productTypeAndErrorCode;
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Just for error code
        /// </summary>
        /// <param name="serialNumbers"></param>
        /// <returns></returns>
        public static Dictionary<string, DeviceErrorCodes> GetProductTypeAndErrorCodeBySerialNumber(HashSet<string> serialNumbers, LanguageType langType = LanguageType.EN_US)
        {
            // Same as the overload above, but it reads the Error nodes in langType; it is reached
            // when a language is passed explicitly.
            try
            {
                Dictionary<string, DeviceErrorCodes> productTypeAndErrorCode = new Dictionary<string, DeviceErrorCodes>();
                // A serial with no device, an unparsable class or a blank code still gets an
                // entry, holding an empty DeviceErrorCodes.
                foreach (string serialNumber in serialNumbers)
                {
                    DeviceErrorCodes deviceErrorCodes = new DeviceErrorCodes();
                    IEnumerable<XElement> devices = from el in LoadXElement.Descendants(NodeAttrName.Device)
                                                    where el.Attribute(NodeAttrName.Serialnumber)?.Value?.ToUpper()?.Replace("0X", "") == serialNumber
                                                    select el;
                    ProductClassCode prodCls;
                    if (!Enum.TryParse(devices?.FirstOrDefault()?.Attribute(NodeAttrName.Prodclass)?.Value, true, out prodCls))
                        prodCls = ProductClassCode.Unknown;
                    string productClass = ((byte)prodCls).ToString("D4");
                    string productCode = devices?.FirstOrDefault()?.Attribute(NodeAttrName.Prodcode)?.Value?.Trim();
                    string version = devices?.FirstOrDefault()?.Attribute(NodeAttrName.Latestver)?.Value?.Trim();
                    XElement errCodeXml = null;
                    if (prodCls != ProductClassCode.Unknown && !String.IsNullOrEmpty(productCode))
                    {
                        DeviceDescription device = DDFManager.CreateDDFByFullProductCode(productClass, productCode, version) as DeviceDescription;
                        String xpath = "//Exception//OrigVersion//Error";
                        device.Parser.GetNodeContentByXpath(version, xpath, out errCodeXml, langType);
                        deviceErrorCodes.ProductType = devices.First().Attribute(NodeAttrName.Prodtype).Value.Trim();
                        deviceErrorCodes.ErrorCodeXml = errCodeXml;
                    }
                    productTypeAndErrorCode.Add(serialNumber, deviceErrorCodes);
                }
                return productTypeAndErrorCode;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get errorcodes related to Specified device by Product class & Product Code & Prod version[return List are for AS]
        /// </summary>
        /// <param name="prodClass"></param>
        /// <param name="prodCode"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static List<DeviceErrorCodes> GetErrorCodesRelatedToDeviceByProdClassProdCode(string prodClass, string prodCode, string version)
        {
            // Returns the requested device's error codes as the first entry, read in US English.
            // Entries for every model under the AS series node are appended when the device's
            // series contains "AS" in any case and its class string equals the Vfd class byte
            // written as four hex digits. A three-argument call binds to this overload rather than
            // to the one with an optional langType. Any exception, including one from a null cast
            // result, gives null.
            List<DeviceErrorCodes> deviceErrorsCodesList = new List<DeviceErrorCodes>();
            DeviceErrorCodes deviceErrorCodes = new DeviceErrorCodes();
            XElement errarCodeXml = null;
            try
            {
                string xpath = "//Exception//OrigVersion//Error";
                DeviceDescription device = DDFManager.CreateDDFByFullProductCode(prodClass, prodCode, version) as DeviceDescription;
                // Here ProductType is read from the created description rather than from the
                // device file.
                deviceErrorCodes.ProductType = device.ProductType;
                device.Parser.GetNodeContentByXpath(version, xpath, out errarCodeXml, LanguageType.EN_US);
                deviceErrorCodes.ErrorCodeXml = errarCodeXml;

                deviceErrorsCodesList.Add(deviceErrorCodes);
                if(device.ProductSeries.ToUpper().Contains("AS"))  //SOLRADEX
                {
                    // Compared against the class byte written as four uppercase hex digits, so a
                    // byte of 26 must appear as "001A".
                    if (device.ProductClass == ((byte)ProductClassCode.Vfd).ToString("X4")) //only AC drive call this mothed to get AS model(other's model in common may cause conflict )
                    {
                        deviceErrorsCodesList = GetErrorCodeXmlOfDevices(deviceErrorsCodesList, NodeAttrName.Series, "AS"); //add only all of AS model's error codes
                    }
                }
                return deviceErrorsCodesList;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Get errorcodes related to Specified device by Product class & Product Code & Prod version[return List are for AS] - with langType
        /// </summary>
        /// <param name="prodClass"></param>
        /// <param name="prodCode"></param>
        /// <param name="version"></param>
        /// <param name="langType"></param>
        /// <returns></returns>
        public static List<DeviceErrorCodes> GetErrorCodesRelatedToDeviceByProdClassProdCode(string prodClass, string prodCode, string version, LanguageType langType = LanguageType.EN_US)
        {
            // Same as the overload above, with the language applied both to this device's Error
            // nodes and to the appended AS models.
            List<DeviceErrorCodes> deviceErrorsCodesList = new List<DeviceErrorCodes>();
            DeviceErrorCodes deviceErrorCodes = new DeviceErrorCodes();
            XElement errarCodeXml = null;
            try
            {
                string xpath = "//Exception//OrigVersion//Error";
                DeviceDescription device = DDFManager.CreateDDFByFullProductCode(prodClass, prodCode, version) as DeviceDescription;
                deviceErrorCodes.ProductType = device.ProductType;
                device.Parser.GetNodeContentByXpath(version, xpath, out errarCodeXml, langType);
                deviceErrorCodes.ErrorCodeXml = errarCodeXml;

                deviceErrorsCodesList.Add(deviceErrorCodes);
                if (device.ProductSeries.ToUpper().Contains("AS"))  //SOLRADEX
                {
                    if (device.ProductClass == ((byte)ProductClassCode.Vfd).ToString("X4")) //only AC drive call this mothed to get AS model(other's model in common may cause conflict )
                    {
                        deviceErrorsCodesList = GetErrorCodeXmlOfDevices(deviceErrorsCodesList, NodeAttrName.Series, "AS", langType); //add only all of AS model's error codes
                    }
                }
                return deviceErrorsCodesList;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Other ErrorsCode of device Xml ,not only itself
        /// </summary>
        /// <param name="devicesErrorCodeList">devices Error Code List</param>
        /// <param name="layerNodeName">for example Series name</param>
        /// <param name="nameValue">As</param>
        private static List<DeviceErrorCodes> GetErrorCodeXmlOfDevices(List<DeviceErrorCodes> devicesErrorCodeList, string layerNodeName, string nameValue, LanguageType languageType = LanguageType.EN_US)
        {
            // Appends one entry per direct child of the first layerNodeName element whose Name,
            // upper-cased, equals nameValue, so nameValue must be given in upper case. Each child
            // must carry product class, code and latest-version attributes. Its class is parsed by
            // name ignoring case and formatted as four decimal digits before DDFManager builds its
            // description. The passed list is changed and returned, and any exception goes on to
            // the caller's catch, which turns the whole result into null.
            string xpath = "//Exception//OrigVersion//Error";
            XElement errarCodeXml = null;
            IEnumerable<XElement> devices = from el in LoadXElement.Descendants(layerNodeName)
                                            where el.Attribute(NodeAttrName.Name).Value.ToUpper() == nameValue
                                            select el;
            if (devices != null)// get AS's errorsXML
            {
                // Elements() takes every child, with no filter on element name.
                foreach (XElement el in devices.First().Elements())
                {
                    DeviceErrorCodes deviceErrorCodes = new DeviceErrorCodes();
                    ProductClassCode prodCls;
                    if (!Enum.TryParse(el.Attribute(NodeAttrName.Prodclass).Value, true, out prodCls))
                        prodCls = ProductClassCode.Unknown;
                    string productClass = ((byte)prodCls).ToString("D4");
                    string productCode = el.Attribute(NodeAttrName.Prodcode).Value.Trim();
                    string version = el.Attribute(NodeAttrName.Latestver).Value.Trim();


                    DeviceDescription device = DDFManager.CreateDDFByFullProductCode(productClass, productCode, version) as DeviceDescription;
                    // errarCodeXml is shared across iterations; the out parameter assigns it again
                    // for each child before it is stored.
                    device.Parser.GetNodeContentByXpath(version, xpath, out errarCodeXml, languageType);
                    deviceErrorCodes.ProductType = device.ProductType;
                    deviceErrorCodes.ErrorCodeXml = errarCodeXml;
                    devicesErrorCodeList.Add(deviceErrorCodes); //Add other errorCodeXml to list.
                }
            }
            return devicesErrorCodeList;
        }
    }
}
