using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    /// <summary>
    /// Toolbox entry for a product of the hardware and network product lists. It raises its own
    /// event when double-clicked.
    /// </summary>
    public class ProdListToolBoxItem : ToolBoxItem
    {
        public event EventHandler<ProductListEventArgs> ClickEventTrigger;

        public Action DragDrop { get; set; }
        public string ProductClassCode { get; set; }
        public string ProductCode { get; set; }
        public string LastestVersion { get; set; }
        // the product's catalogue name, the default device name (set by 119, read by 182)
        public string ProductCatelog { get; set; }
        public string EDSName { get; set; }
        public DeviceProduct DeviceProductType { get; set; }
        // the fieldbus of a standard fieldbus (EDS) entry, null for the products of the description files (read by 119)
        public FieldbusType? FieldBusType { get; set; }
        public string ProdFuncName { get; set; }
        public SetupPosition SetupPosition { get; set; }
        public Dictionary<LanguageType, string> ProductDescriptionLangDict { get; set; }

        public ProdListToolBoxItem()
        {
            this.DoubleClick += () => ClickEventTrigger?.Invoke(this, new ProductListEventArgs(this));
        }
    }

    public class ProductListEventArgs : EventArgs
    {
        public ProdListToolBoxItem ProdListData { get; private set; }

        public ProductListEventArgs(ProdListToolBoxItem prodListData)
        {
            ProdListData = prodListData;
        }
    }
}
