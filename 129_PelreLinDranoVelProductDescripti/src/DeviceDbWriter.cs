/*
 * Builds an XML tree from a DeviceDbModel and saves it to disk. WriteDeviceDbFile normalises the
 * path, calls CreateXmlFromDeviceDb and saves the result. Each Create method builds one element
 * and calls the next one down: Product > ProdCate > Series > optional Subseries > Device >
 * Communication and Documents. Child elements follow the order of the model lists. On the
 * WriteDeviceDbFile path, any exception raised while building or saving is logged and turned into
 * a failed MyResult.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Directory = System.IO.Directory;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// DeviceDb.xml 檔案寫入 class
    /// </summary>
    internal class DeviceDbWriter
    {
        /// <summary>
        /// 把 DeviceDb 寫入DeviceDb.xml 檔案內
        /// </summary>
        public MyResult WriteDeviceDbFile(DeviceDbModel deviceDb, string saveXmlPath)
        {
            // 判斷檔名是否副檔名為 xml ，不是的話加上副檔名
            if (Path.GetExtension(saveXmlPath).Equals(".xml", StringComparison.OrdinalIgnoreCase) == false)
            {
                // The extension check ignores case: "Plc/db" becomes "Plc/db.xml", "db.XML" is
                // kept as is, and "db.txt" becomes "db.txt.xml".
                saveXmlPath += ".xml";
            }

            try
            {
                // The tree is built before any directory is created, so an exception from the
                // model data leaves the disk untouched.
                var xml = CreateXmlFromDeviceDb(deviceDb);

                Directory.CreateDirectory(Path.GetDirectoryName(saveXmlPath)); // 有可能新增的產品類別的資料夾不存在所以先把所在的路徑先建立， 避免後續操作報錯
                // Save writes the whole tree and overwrites an existing file at this path.
                xml.Save(saveXmlPath);
                return MyResult.OK();
            }
            catch (Exception ex)
            {
                // The exception goes only to the log; the returned failure carries the fixed
                // message text.
                LogService.Error("[DeviceDbWriter][WriteDeviceDbFile] Fail to create xml from DDF DB data structure", ex);
                return MyResult.Failure("[DeviceDbWriter][WriteDeviceDbFile] Fail to create xml from DDF DB data structure");
            }

        }

        /// <summary>
        /// 重資料結構新建立 DeviceDb.xml 的 XElement
        /// </summary>
        /// <param name="deviceDb"></param>
        /// <returns></returns>
        public XElement CreateXmlFromDeviceDb(DeviceDbModel deviceDb)
        {
            // CreateDateTime is stamped in UTC at build time, so two saves of an unchanged model
            // still differ in this attribute.
            XElement productXml = new XElement("Product");

            // 寫入建立檔案的UTC日期時間
            productXml.SetAttributeValue("CreateDateTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));

            // 寫入Version
            Utility.SetNullableAttributeValue(productXml, "Version", deviceDb.Version);

            // 寫入InstalledModule
            Utility.SetNullableAttributeValue(productXml, "InstalledModule", deviceDb.InstalledModule);

            // Categories whose FileNumber is zero or less are left out entirely, together with all
            // their series and devices. ProdCateList itself must be non-null.
            foreach (var prodCate in deviceDb.ProdCateList.Where(w => w.FileNumber > 0))
            {
                XElement prodCateXml = CreateXmlProdCate(prodCate);
                productXml.Add(prodCateXml);
            }

            return productXml;
        }

        private XElement CreateXmlProdCate(ProdCateModel prodCate)
        {
            // FileNumber is set with SetAttributeValue from the number itself, while the other
            // attributes go through the shared helper.
            XElement prodCateXml = new XElement("ProdCate");

            // 寫入Name
            Utility.SetNullableAttributeValue(prodCateXml, "Name", prodCate.Name);

            // 寫入ImageFile
            Utility.SetNullableAttributeValue(prodCateXml, "ImageFile", prodCate.ImageFile);

            // 寫入FileNumber
            prodCateXml.SetAttributeValue("FileNumber", prodCate.FileNumber.ToString());


            // SeriesList is read without a null check, so it must be non-null; otherwise the
            // exception ends in WriteDeviceDbFile's catch.
            foreach (var series in prodCate.SeriesList)
            {
                XElement seriesXml = CreateXmlSeries(series);
                prodCateXml.Add(seriesXml);
            }

            return prodCateXml;
        }

        private XElement CreateXmlSeries(SeriesModel series)
        {
            XElement seriesXml = new XElement("Series");

            // 寫入Name
            Utility.SetNullableAttributeValue(seriesXml, "Name", series.Name);

            // All Subseries elements are added before the Series' own Device elements. A Series
            // therefore lists its Subseries first, and either list may be null and is then
            // skipped.
            if (series.SubseriesList != null)
            {
                foreach (var subseries in series.SubseriesList)
                {
                    XElement subseriesXml = CreateXmlSubseries(subseries);
                    seriesXml.Add(subseriesXml);
                }
            }

            if (series.DeviceList != null)
            {
                foreach (var device in series.DeviceList)
                {
                    XElement deviceXml = CreateXmlDevice(device);
                    seriesXml.Add(deviceXml);
                }
            }

            return seriesXml;
        }

        private XElement CreateXmlSubseries(SubseriesModel subseries)
        {
            XElement subseriesXml = new XElement("Subseries");

            // 寫入Name
            Utility.SetNullableAttributeValue(subseriesXml, "Name", subseries.Name);

            // Unlike the Series lists, a subseries' DeviceList is read without a null check and
            // must be non-null.
            foreach (var device in subseries.DeviceList)
            {
                XElement deviceXml = CreateXmlDevice(device);
                subseriesXml.Add(deviceXml);
            }

            return subseriesXml;
        }

        private XElement CreateXmlDevice(DeviceModel device)
        {
            // Attributes appear in the order of the calls below. Their names define the file
            // format and must match what reads DeviceDb.xml, including the lower-case "ddfName".
            XElement deviceXml = new XElement("Device");

            // 寫入lastVer
            Utility.SetNullableAttributeValue(deviceXml, "LatestVer", device.LatestVer);
            // 寫入versionList
            Utility.SetNullableAttributeValue(deviceXml, "VersionList", device.VersionList);
            // 寫入userImport
            Utility.SetNullableAttributeValue(deviceXml, "UserImport", device.UserImport);
            // 寫入hasParameter
            Utility.SetNullableAttributeValue(deviceXml, "HasParameter", device.HasParameter);
            // 寫入prodType
            Utility.SetNullableAttributeValue(deviceXml, "ProdType", device.ProdType);
            // 寫入prodCode
            Utility.SetNullableAttributeValue(deviceXml, "ProdCode", device.ProdCode);
            // 寫入prodCate
            Utility.SetNullableAttributeValue(deviceXml, "ProdCate", device.ProdCate);
            // 寫入prodLevel
            Utility.SetNullableAttributeValue(deviceXml, "ProdLevel", device.ProdLevel);
            // 寫入prodClass
            Utility.SetNullableAttributeValue(deviceXml, "ProdClass", device.ProdClass);
            // 寫入prodClassCode
            Utility.SetNullableAttributeValue(deviceXml, "ProdClassCode", device.ProdClassCode);
            // 寫入ddfName
            Utility.SetNullableAttributeValue(deviceXml, "ddfName", device.DdfName);

            // 寫入prodSeries
            Utility.SetNullableAttributeValue(deviceXml, "ProdSeries", device.ProdSeries);

            // 寫入ProdSubseries
            Utility.SetNullableAttributeValue(deviceXml, "ProdSubseries", device.ProdSubseries);

            // 寫入serialNumber
            Utility.SetNullableAttributeValue(deviceXml, "SerialNumber", device.SerialNumber);

            // 寫入nodeType
            Utility.SetNullableAttributeValue(deviceXml, "NodeType", device.NodeType);

            // 寫入ProdFuncName
            Utility.SetNullableAttributeValue(deviceXml, "ProdFuncName", device.ProdFuncName);

            // 寫入設定位置
            Utility.SetNullableAttributeValue(deviceXml, "SetupPos", device.SetupPos);

            // 寫入ProdDescrName
            Utility.SetNullableAttributeValue(deviceXml, "ProdDescrName", device.ProdDescrName);

            // 寫入ProdBriefName
            Utility.SetNullableAttributeValue(deviceXml, "ProdBriefName", device.ProdBriefName);

            // 寫入ProdSpecName
            Utility.SetNullableAttributeValue(deviceXml, "ProdSpecName", device.ProdSpecName);

            // 寫入ProdDescrName_CHT
            Utility.SetNullableAttributeValue(deviceXml, "ProdDescrName_CHT", device.ProdDescrName_CHT);

            // 寫入ProdBriefName_CHT
            Utility.SetNullableAttributeValue(deviceXml, "ProdBriefName_CHT", device.ProdBriefName_CHT);

            // 寫入ProdSpecName_CHT
            Utility.SetNullableAttributeValue(deviceXml, "ProdSpecName_CHT", device.ProdSpecName_CHT);

            // 寫入ProdDescrName_CHS
            Utility.SetNullableAttributeValue(deviceXml, "ProdDescrName_CHS", device.ProdDescrName_CHS);

            // 寫入ProdBriefName_CHS
            Utility.SetNullableAttributeValue(deviceXml, "ProdBriefName_CHS", device.ProdBriefName_CHS);

            // 寫入ProdSpecName_CHS
            Utility.SetNullableAttributeValue(deviceXml, "ProdSpecName_CHS", device.ProdSpecName_CHS);

            // 寫入DDFContentVer
            Utility.SetNullableAttributeValue(deviceXml, "DDFContentVer", device.DDFContentVer);

            // Communication is always written, even when the device has no ports, so every Device
            // element has one.
            XElement commXml = CreateXmlCommunication(device);
            deviceXml.Add(commXml);

            // DocumentList is read through Count without a null check, so it must be non-null. An
            // empty list writes no Documents element at all.
            if (device.DocumentList.Count > 0)
            {
                XElement docsXml = CreateXmlDocuments(device);
                deviceXml.Add(docsXml);
            }

            return deviceXml;
        }

        /// <summary>
        /// 把 DeviceDb > DeviceModel > CommunicationModel 資料寫入 xml
        /// </summary>
        /// <returns></returns>
        private XElement CreateXmlCommunication(DeviceModel device)
        {
            // The result nests Communication > OrigVersion > Port, with FWVer on OrigVersion,
            // DefPCCommPortId on Port, and one indexed child of Port per port.
            XElement commXml = new XElement("Communication");

            // 寫入OrigVersion
            XElement originVersionXml = new XElement("OrigVersion");

            // 寫入fwVer
            Utility.SetNullableAttributeValue(originVersionXml, "FWVer", device.CommunicationFWVer);

            // originVersionXml has no parent yet, so Add attaches this same element rather than a
            // copy. The Port element added to it further down therefore still ends up inside
            // commXml.
            commXml.Add(originVersionXml);


            // 寫入Port
            XElement portXml = new XElement("Port");
            // 寫入DefPCCommPortId
            Utility.SetNullableAttributeValue(portXml, "DefPCCommPortId", device.DefPCCommPortId);

            // PortList must be non-null. An empty list leaves Port with only its DefPCCommPortId
            // attribute.
            if (device.PortList.Count > 0)
            {
                foreach (var port in device.PortList)
                {
                    // IndexOf returns the position of the first entry equal to port, so distinct
                    // ports get their list positions: two ports produce Port-0 and Port-1. An
                    // entry that occurs twice gets the first position both times.
                    var count = device.PortList.IndexOf(port);
                    XElement portItemXml = CreateXmlPort(port, count); // Port-x 為 Port List 裡的的第 x 個 
                    portXml.Add(portItemXml);
                }
            }

            originVersionXml.Add(portXml);

            return commXml;

        }

        /// <summary>
        /// 把 DeviceDb > DeviceModel > PortDbModel 資料寫入 xml
        /// </summary>
        /// <returns></returns>
        private XElement CreateXmlPort(PortDbModel port, int index)
        {
            // The index is part of the element name: index 2 gives "Port-2". Each port therefore
            // has its own tag name rather than a shared tag with an index attribute.
            XElement portIndexXml = new XElement("Port-" + index.ToString());

            // 寫入Id
            Utility.SetNullableAttributeValue(portIndexXml, "Id", port.PortId);

            // 寫入Name
            Utility.SetNullableAttributeValue(portIndexXml, "Name", port.Name);

            // 寫入DefItemNum
            Utility.SetNullableAttributeValue(portIndexXml, "DefItemNum", port.DefItemNum);

            // 寫入IsQIPPortEnb
            Utility.SetNullableAttributeValue(portIndexXml, "IsQIPPortEnb", port.IsQIPPortEnb);

            // 寫入IsQIPProtEnb
            Utility.SetNullableAttributeValue(portIndexXml, "IsQIPProtEnb", port.IsQIPProtEnb);

            // 寫入IsFwdEnb
            Utility.SetNullableAttributeValue(portIndexXml, "IsFwdEnb", port.IsFwdEnb);

            // 寫入IsPortScanEnb
            Utility.SetNullableAttributeValue(portIndexXml, "IsPortScanEnb", port.IsPortScanEnb);

            // 寫入ScanTableQuan
            Utility.SetNullableAttributeValue(portIndexXml, "ScanTableQuan", port.ScanTableQuan);

            // PortItemList must be non-null. A port with an empty list gets an element with
            // attributes only.
            if (port.PortItemList.Count > 0)
            {
                foreach (var portItem in port.PortItemList)
                {
                    // Same indexing as the ports: the third item in the list becomes "Item-2" and
                    // is numbered from zero within its own port.
                    var count = port.PortItemList.IndexOf(portItem);
                    XElement itemXml = CreateXmlPortItem(portItem, count); // Item-x 為 PortItem List 裡的的第 x 個
                    portIndexXml.Add(itemXml);
                }
            }

            return portIndexXml;
        }

        /// <summary>
        /// 把 DeviceDb > DeviceModel > PortDbModel > PortItemModel 資料寫入 xml
        /// </summary>
        /// <returns></returns>
        private XElement CreateXmlPortItem(PortItemDbModel portItem, int index)
        {
            // Items of different ports reuse the same names, such as "Item-0", each under its own
            // Port-x parent.
            XElement portItemIndexXml = new XElement("Item-" + index.ToString());

            // 寫入InterfaceType
            Utility.SetNullableAttributeValue(portItemIndexXml, "InterfaceType", portItem.InterfaceType);

            // 寫入ProtocolType
            Utility.SetNullableAttributeValue(portItemIndexXml, "ProtocolType", portItem.ProtocolType);

            // 寫入SlaveRespMaxMs
            Utility.SetNullableAttributeValue(portItemIndexXml, "SlaveRespMaxMs", portItem.SlaveRespMaxMs);

            // 寫入RTUMapping
            Utility.SetNullableAttributeValue(portItemIndexXml, "RTUMapping", portItem.RTUMapping);

            // 寫入DefBaud
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefBaud", portItem.DefBaud);

            // 寫入SupportedBauds
            Utility.SetNullableAttributeValue(portItemIndexXml, "SupportedBauds", portItem.SupportedBauds);

            // 寫入DefFormat
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefFormat", portItem.DefFormat);

            // 寫入DefMode
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefMode", portItem.DefMode);

            // 寫入DefIPMode
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefIPMode", portItem.DefIPMode);

            // 寫入DefIPNum
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefIPNum", portItem.DefIPNum);

            // 寫入DefSubMask
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefSubMask", portItem.DefSubMask);

            // 寫入DefGateway
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefGateway", portItem.DefGateway);

            // 寫入DefPortNum
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefPortNum", portItem.DefPortNum);

            // 寫入DefStationNum
            Utility.SetNullableAttributeValue(portItemIndexXml, "DefStationNum", portItem.DefStationNum);

            // 寫入TCPConQua1
            Utility.SetNullableAttributeValue(portItemIndexXml, "TCPConQua1", portItem.TCPConQua1);

            // 寫入TCPConQua2
            Utility.SetNullableAttributeValue(portItemIndexXml, "TCPConQua2", portItem.TCPConQua2);

            // 寫入CIPConQua1
            Utility.SetNullableAttributeValue(portItemIndexXml, "CIPConQua1", portItem.CIPConQua1);

            // 寫入CIPConQua2
            Utility.SetNullableAttributeValue(portItemIndexXml, "CIPConQua2", portItem.CIPConQua2);

            // 寫入CIPConQuan1
            Utility.SetNullableAttributeValue(portItemIndexXml, "CIPConQuan1", portItem.CIPConQuan1);

            // 寫入CIPConQuan2
            Utility.SetNullableAttributeValue(portItemIndexXml, "CIPConQuan2", portItem.CIPConQuan2);

            // 寫入RPIMin
            Utility.SetNullableAttributeValue(portItemIndexXml, "RPIMin", portItem.RPIMin);

            // 寫入PPS
            Utility.SetNullableAttributeValue(portItemIndexXml, "PPS", portItem.PPS);

            // 寫入RPISupport
            Utility.SetNullableAttributeValue(portItemIndexXml, "RPISupport", portItem.RPISupport);

            // 寫入TCPConQuaGroup
            Utility.SetNullableAttributeValue(portItemIndexXml, "TCPConQuaGroup", portItem.TCPConQuaGroup);

            // 寫入DataExchMaster
            Utility.SetNullableAttributeValue(portItemIndexXml, "DataExchMaster", portItem.DataExchMaster);

            // 寫入DEMaxItem
            Utility.SetNullableAttributeValue(portItemIndexXml, "DEMaxItem", portItem.DEMaxItem);

            // 寫入LEDSupport
            Utility.SetNullableAttributeValue(portItemIndexXml, "LEDSupport", portItem.LEDSupport);

            return portItemIndexXml;
        }

        /// <summary>
        /// 把 DeviceDb > DeviceModel > DocumentDbModel 資料寫入 xml
        /// </summary>
        /// <returns></returns>
        private XElement CreateXmlDocuments(DeviceModel device)
        {
            // Only called when the list has entries, so Documents always has at least one child.
            var docList = device.DocumentList;

            XElement docsXml = new XElement("Documents");

            // One Document element per entry, in list order.
            foreach (var docItem in docList)
            {
                XElement docXml = CreateXmlDocument(docItem);
                docsXml.Add(docXml);
            }

            return docsXml;
        }

        /// <summary>
        /// 把 DeviceDb > DeviceModel > DocumentDbModel 資料寫入 xml
        /// </summary>
        /// <returns></returns>
        private XElement CreateXmlDocument(DocumentDbModel documentItem)
        {
            // Each Document carries only attributes and no child elements.
            XElement docXml = new XElement("Document");

            // 寫入Title
            Utility.SetNullableAttributeValue(docXml, "Title", documentItem.Title);

            // 寫入Version
            Utility.SetNullableAttributeValue(docXml, "Version", documentItem.Version);

            // 寫入Type
            Utility.SetNullableAttributeValue(docXml, "Type", documentItem.Type);

            // 寫入ProtocolType
            Utility.SetNullableAttributeValue(docXml, "ProtocolType", documentItem.ProtocolType);

            // 寫入WorkMode
            Utility.SetNullableAttributeValue(docXml, "WorkMode", documentItem.WorkMode);

            // 寫入AppSeries
            Utility.SetNullableAttributeValue(docXml, "AppSeries", documentItem.AppSeries);

            return docXml;
        }
    }
}
