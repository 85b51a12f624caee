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
