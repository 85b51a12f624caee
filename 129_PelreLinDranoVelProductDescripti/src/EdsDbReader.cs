/*
 * Loads an EDS product catalog XML file and builds an EdsDbModel tree from it, using a CANopen or
 * EtherNetIP layout according to the FieldbusType it is given. TryReadDbFile is the only public
 * entry point. It checks the path and extension, loads the XML, passes the root element to one of
 * the two private parse methods, and turns every failure into a logged MyResult failure instead of
 * throwing. Both parse methods create one shared EdsDbModel. They then construct vendor, class and
 * EDS models, each given that model plus its parent's UniqueId, so the XML nesting is kept as
 * parent links.
 */
using System;
using System.IO;
using System.Xml.Linq;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile.Eds.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.Resources;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    internal class EdsDbReader
    {
        /// <summary>
        /// Set once per instance; it selects the parse method in TryReadDbFile and is passed to the
        /// EdsDbModel constructor.
        /// </summary>
        private FieldbusType _edsType;
        public EdsDbReader(FieldbusType edsType)
        {
            _edsType = edsType;
        }

        /// <summary>
        /// Returns OK only when the file exists, ends in .edsit (compared case-insensitively, so
        /// .EDSIT also passes), parses as XML and yields at least one entry in EdsList. Every other
        /// path reaches the log-and-fail tail with the last message that was set.
        /// </summary>
        public static MyResult<EdsDbModel> TryReadDbFile(string xmlPath, FieldbusType edsType)
        {
            string errorMsg = null;
            if (!File.Exists(xmlPath))
            {
                errorMsg = $"[EdsDbReader][TryReadDbFile][{edsType}] Device DB file does not exist. File path: {xmlPath}";
            }
            else if (!Path.GetExtension(xmlPath).Equals(".edsit", StringComparison.OrdinalIgnoreCase))
            {
                errorMsg = $"[EdsDbReader][TryReadDbFile][{edsType}] Device DB extension is not .edsit. File path: {xmlPath}";
            }
            else
            {
                EdsDbReader manager = new EdsDbReader(edsType);
                // Exceptions from XDocument.Load or from any model's SetValue are caught below, so
                // malformed XML becomes a failure result rather than propagating to the caller.
                try
                {
                    var result = XDocument.Load(xmlPath);
                    var element = result.Root;

                    switch (manager._edsType)
                    {
                        case FieldbusType.CANopen:
                            var model = manager.ParseCANEdsDb(element, xmlPath);
                            // A catalog that parses but has an empty EdsList is not accepted;
                            // control breaks out of the switch and falls to the no-content message
                            // below.
                            if (model.EdsList.Count > 0)
                            {
                                return MyResult<EdsDbModel>.OK(model);
                            }
                            break;
                        case FieldbusType.EtherNetIP:
                            var model2 = manager.ParseEIPEdsDb(element, xmlPath);
                            if (model2.EdsList.Count > 0)
                            {
                                return MyResult<EdsDbModel>.OK(model2);
                            }
                            break;
                        default:
                            errorMsg = $"[EdsDbReader][TryReadFile][{edsType}] Incorrect EDS type";
                            break;
                    }

                    // Reached whenever no case returned OK, for example a CANopen catalog whose
                    // EdsList.Count is 0.
                    errorMsg = $"[EdsDbReader][TryReadDbFile][{edsType}] Device DB has no content. File path: {xmlPath}";
                }
                catch (Exception)
                {
                    errorMsg = $"[EdsDbReader][TryReadDbFile][{edsType}] Create DB data structure from ProdCatelog.edsit failed. File path: {xmlPath}";
                }
            }

            // Every failure branch is logged once here and then returned, so callers decide how to
            // react.
            LogService.Error(errorMsg);
            return MyResult<EdsDbModel>.Failure(errorMsg);
        }

        #region EIP

        /// <summary>
        /// EtherNetIP layout: root &gt; ProdVendor &gt; ProdClass &gt; Eds. At each level only
        /// elements with those exact names are read, and other children are ignored.
        /// </summary>
        private EdsDbModel ParseEIPEdsDb(XElement elemProdCatalog, string xmlPath)
        {
            var model = new EdsDbModel(_edsType) { XmlPath = xmlPath };
            model.SetValue(elemProdCatalog);

            var elemProdVendors = elemProdCatalog.Elements("ProdVendor");
            foreach (var elemProdVendor in elemProdVendors)
            {
                var prodVendor = new ProdVendorModel(model);
                prodVendor.SetValue(elemProdVendor);

                var elemProdClasses = elemProdVendor.Elements("ProdClass");
                foreach (var elemProdClass in elemProdClasses)
                {
                    // Each class is linked to its vendor's UniqueId and each Eds to its class's
                    // UniqueId. The per-level locals are discarded; only the shared model is
                    // returned.
                    var prodClass = new ProdClassModel(model, prodVendor.UniqueId);
                    prodClass.SetValue(elemProdClass);

                    var elemEdss = elemProdClass.Elements("Eds");
                    foreach (var elemEds in elemEdss)
                    {
                        var eds = new EdsEIPModel(model, prodClass.UniqueId);
                        eds.SetValue(elemEds);
                    }
                }
            }

            return model;
        }

        #endregion

        #region CAN

        /// <summary>
        /// CANopen layout adds a category level: root &gt; ProdVendor &gt; any child element &gt;
        /// ProdClass &gt; Eds. Every direct child of a vendor becomes a CategoryModel, whatever its
        /// element name.
        /// </summary>
        private EdsDbModel ParseCANEdsDb(XElement elemProdCatalog, string xmlPath)
        {
            var model = new EdsDbModel(_edsType) { XmlPath = xmlPath };
            model.SetValue(elemProdCatalog);

            var elemProdVendors = elemProdCatalog.Elements("ProdVendor");
            foreach (var elemProdVendor in elemProdVendors)
            {
                var prodVendor = new ProdVendorModel(model);
                prodVendor.SetValue(elemProdVendor);

                // A vendor with no child elements still gets its ProdVendorModel but adds no
                // categories.
                if (elemProdVendor.HasElements)
                {
                    var elemCategorys = elemProdVendor.Elements();
                    foreach (var elemCategory in elemCategorys)
                    {
                        var category = new CategoryModel(model, prodVendor.UniqueId);
                        category.SetValue(elemCategory);

                        var elemProdClasses = elemCategory.Elements("ProdClass");
                        foreach (var elemProdClass in elemProdClasses)
                        {
                            // The product class is linked to the category's UniqueId, so the
                            // category is its parent in the model.
                            var prodClass = new ProdClassModel(model, category.UniqueId);
                            prodClass.SetValue(elemProdClass);

                            var elemEdss = elemProdClass.Elements("Eds");
                            foreach (var elemEds in elemEdss)
                            {
                                var eds = new EdsCANModel(model, prodClass.UniqueId);
                                eds.SetValue(elemEds);
                            }
                        }
                    }
                }
            }

            return model;
        }

        #endregion
    }
}
