/*
 * A toolbox entry for one product in the product list, carrying the codes needed to create a
 * module and the descriptions for each language. A double click on the item raises
 * ClickEventTrigger with the item itself in the event arguments. A language change swaps in the
 * description for the new culture.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using DranoVelObjects = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    public class ProductListToolBoxItem : UIFramework.Modules.ToolBox.ToolBoxItem
    {
        public event EventHandler<ProductListEventArgs> ClickEventTrigger;
        public event EventHandler<ProductListEventArgs> DragDropEventTrigger;

        public Action DragDrop { get; set; }
        public string ProductClassCode { get; set; }
        public string ProductCode { get; set; }
        public string LastestVersion { get; set; }
        public string ProductCatelog { get; set; }
        public string ProdFuncName { get; set; }

        public Dictionary<LanguageType, string> ProductDescriptionLangDict { get; set; }
        public Dictionary<LanguageType, string> ProductBriefDescriptionLangDict { get; set; }
        public ProductListToolBoxItem()
        {
            // Routes the base item's DoubleClick action through ClickEventTrigger so that
            // subscribers receive this item's product codes.
            this.DoubleClick += DoubleClickEvent;
        }

        protected override void OnLanguageChanged()
        {
            // The culture name is turned into an enum name: each hyphen becomes an underscore and
            // the text is lowercased before a case-insensitive parse. Unknown cultures, a null
            // dictionary or a missing entry keep the current text.
            if (Enum.TryParse(DranoVelObjects.LanguageManager.CurrentCulture.Name.Replace("-", "_").ToLower(), true, out LanguageType type)
                && ProductDescriptionLangDict != null && ProductDescriptionLangDict.ContainsKey(type))
            {
                // Stored texts hold a literal backslash-n sequence, which is turned into a real
                // line break for display.
                this.Description = ProductDescriptionLangDict[type].Replace("\\n", "\n");
                DisplayContent = ProductDescriptionLangDict[type].Replace("\\n", "\n");
            }
        }

        private void DoubleClickEvent()
        {
            ClickEventTrigger?.Invoke(this, new ProductListEventArgs(this));
        }

        private void DragDropEvent()
        {
            DragDropEventTrigger?.Invoke(this, new ProductListEventArgs(this));
        }
    }
}
