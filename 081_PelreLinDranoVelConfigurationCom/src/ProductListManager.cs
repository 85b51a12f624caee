using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Handler;
using IDeviceDescription = PelreLin.DranoVel.Product.DDF.IDeviceDescription;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    /// <summary>
    /// Builds the product list toolbox of the hardware configuration from the description files:
    /// one group per product function, the modules that fit the main device as its children.
    /// Keeps the last built list so that handlers can be attached after the items are created.
    /// </summary>
    public static class ProductListManager
    {
        private static List<ProdListToolBoxItem> ProductListNodes { get; set; } = new List<ProdListToolBoxItem>();

        public static List<ProdListToolBoxItem> GetAllNodes(DeviceModel mainDevice, ProductNodeType nodeType, SetupPosition setupPosition)
        {
            return GetAllNodesRemoveItem(mainDevice, null, nodeType, setupPosition);
        }

        /// <summary>
        /// removeNodes names, per product function, the product types left out of the list.
        /// </summary>
        public static List<ProdListToolBoxItem> GetAllNodesRemoveItem(DeviceModel mainDevice, Dictionary<HWProductFunction, List<string>> removeNodes, ProductNodeType nodeType, SetupPosition setupPosition)
        {
            var devDictionary = DdfManager.GetRelatedModules(mainDevice, mainDevice.ProdCategory, nodeType, setupPosition, null, null);
            if (removeNodes != null)
            {
                foreach (var remove in removeNodes.Where(r => devDictionary.ContainsKey(r.Key)))
                {
                    devDictionary[remove.Key].RemoveAll(d => remove.Value.Contains(d.ProdType));
                }
            }
            ProductListNodes = TransferDevDictionaryToToolBoxItem(devDictionary, setupPosition);
            return ProductListNodes;
        }

        /// <summary>
        /// The product list of the network configuration (119): every device of the node type, one group
        /// per product function; the catalogue name, as the scan names a new device, is the default name.
        /// </summary>
        public static List<ProdListToolBoxItem> GetAllNodes(ProductNodeType nodeType)
        {
            var devDictionary = DdfManager.FilterWith(DdfManager.GetDevices(), nodeType)
                .GroupBy(d => d.ProductFunction).ToDictionary(g => g.Key, g => g.ToList());
            ProductListNodes = TransferDevDictionaryToToolBoxItem(devDictionary, SetupPosition.All);
            foreach (var node in ProductListNodes.SelectMany(g => g.Nodes.OfType<ProdListToolBoxItem>()))
            {
                node.ProductCatelog = SimplifyVfdDefaultName(node.DisplayName);
            }
            return ProductListNodes;
        }

        /// <summary>
        /// Gives the modules of the list built last the handler their drop onto the view calls.
        /// </summary>
        public static void SetDragDropEvent(EventHandler<ProductListEventArgs> method)
        {
            SetDragDropEvent(ProductListNodes, method);
        }

        private static void SetDragDropEvent(IEnumerable<ProdListToolBoxItem> groups, EventHandler<ProductListEventArgs> method)
        {
            foreach (var node in groups.SelectMany(g => g.Nodes.OfType<ProdListToolBoxItem>()))
            {
                node.DragDrop = () => method(node, new ProductListEventArgs(node));
            }
        }

        private static List<ProdListToolBoxItem> StandardFieldbusNodes = new List<ProdListToolBoxItem>();

        /// <summary>
        /// The standard fieldbus list (third-party EDS devices) from the EtherNet/IP and CANopen index
        /// tables (ProdCatalog.edsit): one group per fieldbus and vendor, an item per EDS file.
        /// </summary>
        public static List<ProdListToolBoxItem> GetStandardFieldbusDevices(EventHandler<ProductListEventArgs> doubleClick, EventHandler<ProductListEventArgs> dragDrop)
        {
            var groups = new List<ProdListToolBoxItem>();
            AddStandardFieldbusGroups(groups, PelreLin.DranoVel.Product.DDF.DeviceFileReader.LoadEIPEdsit, FieldbusType.EtherNetIP);
            AddStandardFieldbusGroups(groups, PelreLin.DranoVel.Product.DDF.DeviceFileReader.LoadCANopenEdsit, FieldbusType.CANopen);
            foreach (var node in groups.SelectMany(g => g.Nodes.OfType<ProdListToolBoxItem>()))
            {
                node.ClickEventTrigger += new WeakEventHandler<ProductListEventArgs>(doubleClick).Handler;
            }
            SetDragDropEvent(groups, dragDrop);
            StandardFieldbusNodes = groups;
            return groups;
        }

        /// <summary>
        /// The CANopen item of the standard list of that EDS file name, null when it has none.
        /// </summary>
        public static ProdListToolBoxItem GetThirdPartyProdListToolBoxItemViaEDSName(string edsName)
        {
            if (StandardFieldbusNodes.Count == 0)
            {
                AddStandardFieldbusGroups(StandardFieldbusNodes, PelreLin.DranoVel.Product.DDF.DeviceFileReader.LoadCANopenEdsit, FieldbusType.CANopen);
            }
            return StandardFieldbusNodes.SelectMany(g => g.Nodes.OfType<ProdListToolBoxItem>())
                .FirstOrDefault(n => n.FieldBusType == FieldbusType.CANopen && string.Equals(n.EDSName, edsName, StringComparison.OrdinalIgnoreCase));
        }

        private static void AddStandardFieldbusGroups(List<ProdListToolBoxItem> groups, System.Xml.Linq.XElement index, FieldbusType fieldbusType)
        {
            if (index == null)
            {
                return;
            }
            foreach (var vendor in index.Elements("ProdVendor"))
            {
                var group = new ProdListToolBoxItem() { ItemType = typeof(string), AllowDrag = false, IsEnableToolTip = false, FieldBusType = fieldbusType };
                group.DisplayName = fieldbusType + " " + ((string)vendor.Attribute("VendorName") ?? (string)vendor.Attribute("ProdVendorCode"));
                foreach (var eds in vendor.Descendants("Eds"))
                {
                    string version = fieldbusType == FieldbusType.EtherNetIP
                        ? EDSManager.CombineEIPVersion((string)eds.Attribute("MajRev"), (string)eds.Attribute("MinRev"))
                        : (string)eds.Attribute("Version");
                    var item = new ProdListToolBoxItem()
                    {
                        ItemType = typeof(IDeviceDescription),
                        // the EtherNet/IP table keeps the file name with ".eds", the CANopen one without
                        EDSName = fieldbusType == FieldbusType.EtherNetIP ? System.IO.Path.GetFileNameWithoutExtension((string)eds.Attribute("FileName")) : (string)eds.Attribute("FileName"),
                        FieldBusType = fieldbusType,
                        DeviceProductType = fieldbusType == FieldbusType.CANopen ? DeviceProduct.CANopen : DeviceProduct.Generic,
                        AllowDrag = true,
                        IsEnableToolTip = false,
                    };
                    item.DisplayName = (string)eds.Attribute("ProdName") ?? item.EDSName;
                    item.Description = item.DisplayName;
                    item.DisplayContent = $"{item.DisplayName} Version: {version}";
                    group.AddChildItem(item);
                }
                groups.Add(group);
            }
        }

        public static List<ProdListToolBoxItem> GetSpecifiedFunctionDevices(DeviceModel mainDevice, List<HWProductFunction> specifiedProdFunctionsList, ProductNodeType nodeType, SetupPosition setupPosition)
        {
            var devDictionary = DdfManager.GetRelatedModules(mainDevice, mainDevice.ProdCategory, nodeType, setupPosition, specifiedProdFunctionsList, null);
            ProductListNodes = TransferDevDictionaryToToolBoxItem(devDictionary, setupPosition);
            return ProductListNodes;
        }

        /// <summary>
        /// Attaches the handler to the modules of the list built last; group headers get none.
        /// </summary>
        /// <summary>
        /// The default device name of a drive's catalogue name (the shell's new device, 182, and the
        /// network scan, 119): the "VFD-" prefix dropped and dashes turned into underscores, so
        /// "VFD-MH300-HS" gives "MH300_HS", as the drive's series name is read; other names stay.
        /// </summary>
        public static string SimplifyVfdDefaultName(string prodCatalog)
        {
            if (prodCatalog == null || !prodCatalog.StartsWith("VFD-", StringComparison.OrdinalIgnoreCase))
            {
                return prodCatalog;
            }
            return prodCatalog.Substring(4).Replace("-", "_");
        }

        public static void SetDoubleClickEventForHW(EventHandler<ProductListEventArgs> method)
        {
            foreach (var group in ProductListNodes)
            {
                foreach (ProdListToolBoxItem node in group.Nodes.OfType<ProdListToolBoxItem>())
                {
                    node.ClickEventTrigger += new WeakEventHandler<ProductListEventArgs>(method).Handler;
                }
            }
        }

        private static List<ProdListToolBoxItem> TransferDevDictionaryToToolBoxItem(Dictionary<HWProductFunction, List<DeviceModel>> devDictionary, SetupPosition setupPosition)
        {
            List<ProdListToolBoxItem> reDevList = new List<ProdListToolBoxItem>();
            foreach (KeyValuePair<HWProductFunction, List<DeviceModel>> devByPType in devDictionary.Where(d => d.Value.Count > 0))
            {
                ProdListToolBoxItem deviceBaseGroup = new ProdListToolBoxItem() { ItemType = typeof(string), AllowDrag = false, IsEnableToolTip = false };
                deviceBaseGroup.DisplayName = devByPType.Key.ToString();
                foreach (DeviceModel device in devByPType.Value)
                {
                    ProdListToolBoxItem deviceItem = new ProdListToolBoxItem()
                    {
                        ItemType = typeof(IDeviceDescription),
                        ProductClassCode = device.ProdClassCode,
                        ProductCode = device.ProdCode,
                        LastestVersion = device.LatestVer,
                        SetupPosition = device.SetupPosition,
                        ProdFuncName = device.ProdFuncName,
                        ProductDescriptionLangDict = device.ProdDescrNames,
                        AllowDrag = true,
                        IsEnableToolTip = false,
                    };
                    deviceItem.DisplayName = device.ProdType;
                    deviceItem.Description = device.ProdDescrName;
                    deviceItem.DisplayContent = device.ProdDescrName?.Replace("\\n", "\n");
                    deviceBaseGroup.AddChildItem(deviceItem);
                }
                reDevList.Add(deviceBaseGroup);
            }
            return reDevList;
        }
    }
}
