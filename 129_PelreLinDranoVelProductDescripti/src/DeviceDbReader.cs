/*
 * Loads a device database XML file into a DeviceDbModel and returns a MyResult that is either OK
 * with the model or a Failure carrying a logged message. TryReadDbFile checks the path and loads
 * the root element, then ParseDeviceDb walks the ProdCate, Series, optional Subseries and Device
 * elements. Every model created along the way is handed the shared deviceDb and a parent UniqueId,
 * so the hierarchy is recorded as parent ids inside deviceDb rather than as nested references.
 * ParseDevice then adds one device's ports, port items and documents.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    internal class DeviceDbReader
    {
        /// <summary>
        /// Expected problems are reported as Failure results instead of exceptions: a missing file,
        /// a wrong extension, any exception while loading or parsing, or a database without
        /// devices.
        /// </summary>
        public MyResult<DeviceDbModel> TryReadDbFile(string xmlPath)
        {
            if (!File.Exists(xmlPath))
            {
                var message = "[DeviceDbReader][TryReadDeviceDbFile] Device DB file does not exist. File path: " + xmlPath;
                LogService.Info(message);

                return MyResult<DeviceDbModel>.Failure(message);
            }

            // The comparison ignores case, so "Device.XML" passes; a path without an extension
            // gives an empty string and fails.
            if (!Path.GetExtension(xmlPath).Equals(".xml", StringComparison.OrdinalIgnoreCase))
            {
                var message = "[DeviceDbReader][TryReadDeviceDbFile] Device DB extension is not .xml. File path: " + xmlPath;
                LogService.Info(message);

                return MyResult<DeviceDbModel>.Failure(message);
            }

            try
            {
                var elemProduct = XDocument.Load(xmlPath).Root;
                var deviceDb = ParseDeviceDb(elemProduct, xmlPath);
                // A file that parses but leaves DeviceList empty is still a failure, so an OK
                // result always carries at least one device.
                if (deviceDb.DeviceList.Count == 0)
                {
                    var message = "[DeviceDbReader][TryReadDeviceDbFile] Device DB has no content. File path: " + xmlPath;
                    LogService.Info(message);

                    return MyResult<DeviceDbModel>.Failure(message);
                }

                return MyResult<DeviceDbModel>.OK(deviceDb);
            }
            catch (Exception ex)
            {
                var message = "[DeviceDbReader][TryReadDeviceDbFile] Create DDF DB data structure from Device.xml failed. File path: " + xmlPath;
                LogService.Error(message, ex);

                return MyResult<DeviceDbModel>.Failure(message);
            }
        }

        private DeviceDbModel ParseDeviceDb(XElement elemProduct, string xmlPath)
        {
            var deviceDb = new DeviceDbModel { XmlPath = xmlPath };

            // A missing attribute gives null, which TryParseExact rejects, so CreateDateTime keeps
            // its default; with AssumeUniversal alone a matching value is read as UTC and returned
            // converted to local time.
            string createDateTimeVal = elemProduct.Attribute("CreateDateTime")?.Value;
            try
            {
                if (DateTime.TryParseExact(createDateTimeVal, "yyyy-MM-ddTHH:mm:ssZ",
                    CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var result))
                {
                    deviceDb.CreateDateTime = result;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[DeviceDbReader][ParseDeviceDb] Parse DataTime from Device.xml failed"
                    + ". CreateDateTime: '" + createDateTimeVal + "'", ex);
            }
            deviceDb.InstalledModule = TypeHelper.ConvertToInt(elemProduct.Attribute("InstalledModule")?.Value);
            // Unlike the attributes above, a missing Version attribute throws here; TryReadDbFile
            // catches it and returns a Failure.
            deviceDb.Version = elemProduct.Attribute("Version").Value;

            foreach (XElement elemProdCate in elemProduct.Elements("ProdCate"))
            {
                var prodCate = TypeHelper.ToProdCate(elemProdCate.Attribute("Name").Value);
                // The category found here supplies the parent id for every Series under this
                // element.
                var docProdCate = DeviceDbOperator.FindProdCate(deviceDb, prodCate);

                foreach (XElement elemSeries in elemProdCate.Elements("Series"))
                {
                    var series = new SeriesModel(deviceDb, docProdCate.UniqueId);
                    series.SetValue(elemSeries);

                    // Devices may sit under a Subseries or directly under a Series; both go
                    // through ParseDevice, with the subseries devices parsed first.
                    foreach (XElement elemSubseries in elemSeries.Elements("Subseries"))
                    {
                        var subseries = new SubseriesModel(deviceDb, series.UniqueId);
                        subseries.SetValue(elemSubseries);

                        foreach (XElement elemDevice in elemSubseries.Elements("Device"))
                        {
                            // Only the element and the database are passed; the device resolves
                            // its own parent through SetParentId rather than receiving the series
                            // or subseries id.
                            ParseDevice(elemDevice, deviceDb);
                        }
                    }

                    foreach (XElement elemDevice in elemSeries.Elements("Device"))
                    {
                        ParseDevice(elemDevice, deviceDb);
                    }
                }
            }

            return deviceDb;
        }

        /// <summary>
        /// device.UniqueId is read after SetValue and SetParentId and becomes the parent id of each
        /// port and document created below.
        /// </summary>
        private DeviceModel ParseDevice(XElement elemDevice, DeviceDbModel deviceDb)
        {
            var device = new DeviceModel(deviceDb);
            device.SetValue(elemDevice);
            device.SetParentId();

            // Port
            var elemPorts = elemDevice.Element("Communication")?.Element("OrigVersion")?.Element("Port");
            // Ports are read only from Communication/OrigVersion/Port; if any level is missing the
            // chain yields null and the device gets no ports.
            if (elemPorts != null)
            {
                // Only children whose names start with "Port-" count, e.g. Port-1 and Port-2;
                // other children of Port are skipped.
                foreach (XElement elemPort in elemPorts.Elements().Where(x => x.Name.ToString().StartsWith("Port-")))
                {
                    var port = new PortDbModel(deviceDb, device.UniqueId);
                    port.SetValue(elemPort);

                    // Port Item
                    foreach (XElement elemPortItem in elemPort.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                    {
                        // Items follow the same prefix rule with "Item-" and are parented to the
                        // port's UniqueId.
                        var portItem = new PortItemDbModel(deviceDb, port.UniqueId);
                        portItem.SetValue(elemPortItem);
                    }
                }
            }

            // Documents
            var elemDocuments = elemDevice.Element("Documents");
            // Documents is optional; each Document child becomes a DocumentDbModel parented to
            // this device.
            if (elemDocuments != null)
            {
                foreach (XElement elemDoc in elemDocuments.Elements("Document"))
                {
                    var doc = new DocumentDbModel(deviceDb, device.UniqueId);
                    doc.SetValue(elemDoc);
                }
            }

            return device;
        }
    }
}
