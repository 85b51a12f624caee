/*
 * Builds the import tree for a library file: a global variable branch always, a data type branch
 * only when the product name passes the AS check, then a function block branch, in that order.
 * Variables and data types are filled by the base class readers, and each branch node shares the
 * base property-changed handler.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// View model for importing a library file
    /// </summary>
    public class ImportLibraryFileViewNodel: ImportFileViewModel
    {
        public ImportLibraryFileViewNodel(XDocument doc, bool isLibaryDevice)
            : base(doc, isLibaryDevice)
        {

        }

        protected override void AddChildren(Node motherNode, XDocument doc)
        {
            string productName = doc.Root.Element(PLCopenXMLTag.FileHeader)?.Attribute(PLCopenXMLTag.ProductName)?.Value;
            // A document without a product name in its header falls back to a fixed name that
            // contains "AS", so such files still get the data type branch.
            if (string.IsNullOrEmpty(productName))
            {
                productName = "AS332T-A";
            }
            Node varGlobal = new Node() { DisplayName = UIFrameworkManager.LanguageManager.GetString("BOP_GlobalVar"), NodeIsChecked = false, NodeIsEnabled = true };
            varGlobal.PropertyChanged += MotherNode_PropertyChanged;
            motherNode.AddChildren(varGlobal);
            base.ReadVarFile(varGlobal, doc);

            // Contains matches "AS" anywhere in the name, case-sensitively; the suffix lookup
            // covers names whose DeviceOption suffix is AS.
            if (productName.Contains("AS") || DeviceOption.GetProductSuffix(productName) == "AS")
            {
                Node dut = new Node() { DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_DUT_DATA_TYPE"), NodeIsChecked = false, NodeIsEnabled = true };
                dut.PropertyChanged += MotherNode_PropertyChanged;
                motherNode.AddChildren(dut);
                base.ReadDutFile(dut, doc);
            }

            Node fb = new Node() { DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock"), NodeIsChecked = false, NodeIsEnabled = true };
            fb.PropertyChanged += MotherNode_PropertyChanged;
            motherNode.AddChildren(fb);
            ReadFbFile(fb, doc);
        }
    }


}
