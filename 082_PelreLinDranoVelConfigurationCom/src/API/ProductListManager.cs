/*
 * Builds the hardware toolbox list. GetSpecifiedFunctionDevices asks DdfManager for modules
 * related to a main rack, filtered by category, node type and product functions. It turns the
 * result into one group item per product function, with a child item per device model. The list is
 * kept in the static ProductListNodes, which SetDoubleClickEventForHW later walks to attach a
 * click handler to every device item, so GetSpecifiedFunctionDevices must run first; each new call
 * replaces the stored list. Child items prefer the description in the current UI culture's
 * language when the device has one.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using ProductNodeType = PelreLin.DranoVel.Product.DescriptionFile.ProductNodeType;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API
{
    public static class ProductListManager
    {
        /// <summary>
        /// Shared by both public methods; it stays null until GetSpecifiedFunctionDevices runs, so
        /// SetDoubleClickEventForHW needs that call first.
        /// </summary>
        private static List<ProductListToolBoxItem> ProductListNodes
        { get; set; }

        /// <summary>
        /// Gets the specified function devices.
        /// </summary>
        /// <param name="mainRack">The main rack.</param>
        /// <param name="specifiedProdFunctionsList">The specified prod functions list.</param>
        /// <param name="displayNodeTypeEnum">The display node type enum.</param>
        /// <param name="prodCategory">The prod category.</param>
        /// <returns></returns>
        public static List<ProductListToolBoxItem> GetSpecifiedFunctionDevices(DeviceModel mainRack, List<HWProductFunction> specifiedProdFunctionsList, ProductNodeType displayNodeTypeEnum, ProdCate prodCategory)
        {
            //get from ddf
            var devDictionary = DdfManager.GetRelatedModules(mainRack, prodCategory, displayNodeTypeEnum, SetupPosition.All, specifiedProdFunctionsList, null);

            // The list is stored as well as returned, so later handler wiring acts on these same
            // item objects.
            ProductListNodes = TransferDevDictionaryToToolBoxItem(devDictionary);

            return ProductListNodes;
        }

        /// <summary>
        /// Sets the double click event for HW.
        /// </summary>
        /// <param name="method">The method.</param>
        public static void SetDoubleClickEventForHW(EventHandler<ProductListEventArgs> method)
        {
            // Only the children of each group get the handler; the group headers themselves are
            // skipped.
            foreach (var hw in ProductListNodes)
            {
                foreach (ProductListToolBoxItem node in hw.Nodes)
                {
                    // Each call adds a new subscription, so calling this twice with the same
                    // method attaches it twice to every item.
                    node.ClickEventTrigger += new WeakEventHandler<ProductListEventArgs>(method).Handler;
                }
            }
        }

        /// <summary>
        /// Transfers the development dictionary to tool box item.
        /// </summary>
        /// <param name="devDictionary">The development dictionary.</param>
        /// <returns></returns>
        private static List<ProductListToolBoxItem> TransferDevDictionaryToToolBoxItem(Dictionary<HWProductFunction, List<DeviceModel>> devDictionary)
        {
            try
            {
                // Read once before the loop; its name picks the description language for every
                // device below.
                CultureInfo currentCulture = UIFrameworkManager.LanguageManager.CurrentCulture;

                List<ProductListToolBoxItem> reDevList = new List<ProductListToolBoxItem>();

                foreach (KeyValuePair<HWProductFunction, List<DeviceModel>> devByPType in devDictionary)
                {
                    // Group headers use string as their item type and cannot be dragged, unlike
                    // the device children.
                    ProductListToolBoxItem deviceBaseGroup = new ProductListToolBoxItem()
                    {
                        ItemType = typeof(string),
                        AllowDrag = false,
                    };
                    deviceBaseGroup.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Controller.ico"));
                    deviceBaseGroup.IsEnableToolTip = false;

                    // The lookup returns the same key as devByPType.Key, so the switch is on the
                    // current product function. Six known functions get a language key for the
                    // header text.
                    switch (devDictionary.Keys.Where(p => p == devByPType.Key).First())
                    {
                        case (HWProductFunction.DIGITAL_IO_UNIT):
                            deviceBaseGroup.Key
                                = "HWC_PRODLIST_DIGITAL_I_O_MODULE";
                            break;
                        case (HWProductFunction.ANALOG_IO_UNIT):
                            deviceBaseGroup.Key
                                = "HWC_PRODLIST_ANALOG_I_O_MODULE";
                            break;
                        case (HWProductFunction.NETWORK):
                            deviceBaseGroup.Key
                                = "HWC_PRODLIST_NETWORK_MODULE";
                            break;
                        case (HWProductFunction.POSITION):
                            deviceBaseGroup.Key
                                = "HWC_POSITION_MODULES";
                            break;
                        case (HWProductFunction.POWER_SUPPLY):
                            deviceBaseGroup.Key
                                = "HWC_PRODLIST_POWER_MODULE";
                            break;
                        case (HWProductFunction.SPEC_SRDT):
                            deviceBaseGroup.Key
                                = "HWC_PRODLIST_ACSERVODRIVE";
                            break;
                        // Any other function sets no Key; its header instead gets DisplayName from
                        // the raw enum name.
                        default:
                            deviceBaseGroup.DisplayName = devByPType.Key.ToString();
                            break;
                    }

                    foreach (DeviceModel device in devByPType.Value)
                    {
                        // Children are typed as device descriptions and carry the class code,
                        // product code and latest version of their DeviceModel.
                        ProductListToolBoxItem deviceItem = new ProductListToolBoxItem()
                        {
                            ItemType = typeof(IDeviceDescription),
                            ProductClassCode = device.ProdClassCode,
                            ProductCode = device.ProdCode,
                            LastestVersion = device.LatestVer,
                        };
                        deviceItem.DisplayName = device.ProdType;
                        // Escaped "\n" sequences in the DDF text become real line breaks for
                        // display, while Description on the next lines keeps the raw text.
                        deviceItem.DisplayContent = device.ProdDescrName.Replace("\\n", "\n");
                        deviceItem.ProductDescriptionLangDict = device.ProdDescrNames;
                        deviceItem.Description = device.ProdDescrName;
                        deviceItem.ProductBriefDescriptionLangDict = device.ProdBriefNames;
                        // Taken from the device's own ProductFunction, not from the dictionary key
                        // of its group.
                        deviceItem.ProdFuncName = device.ProductFunction.ToString();
                        deviceItem.AllowDrag = true;
                        deviceItem.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/HWC_Module.ico"));
                        deviceItem.IsEnableToolTip = false;

                        LanguageType languageType;
                        // The culture name is turned from, for example, "en-US" into "en_US" and
                        // parsed case-insensitively as a LanguageType. If parsing succeeds and the
                        // dictionary holds that language, the localized text replaces both
                        // Description and DisplayContent; otherwise the default ProdDescrName
                        // stays.
                        if (Enum.TryParse(currentCulture.Name.Replace("-", "_"), true, out languageType)
                            && deviceItem.ProductDescriptionLangDict != null && deviceItem.ProductDescriptionLangDict.ContainsKey(languageType))
                        {
                            deviceItem.Description = deviceItem.ProductDescriptionLangDict[languageType];
                            deviceItem.DisplayContent = deviceItem.ProductDescriptionLangDict[languageType].Replace("\\n", "\n");
                        }

                        deviceBaseGroup.AddChildItem(deviceItem);
                    }

                    // A group is added even when its device list is empty, so it can appear with
                    // no children.
                    reDevList.Add(deviceBaseGroup);
                }

                return reDevList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
