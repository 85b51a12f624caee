/*
 * Builds a ProdCatalog XML tree from an EdsDbModel and saves it with the ".edsit" extension. The
 * static WriteEdsDbFile creates a writer bound to the model's FieldbusType, and that stored type
 * decides which levels and attributes CreateXmlProdVendor and CreateXmlProdClass write. CANopen
 * adds category elements and CAN-specific Eds attributes; EtherNetIP adds ProdClassCode and
 * EIP-specific Eds attributes. Any exception on the way is logged and returned as a failed
 * MyResult.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Eds.Models;
using System;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Xml.Linq;
using Directory = System.IO.Directory;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    internal class EdsDbWriter
    {
        /// <summary>
        /// Set once in the constructor and read by each Create method. It must match the runtime
        /// type of the Eds entries for their type-specific attributes to be written.
        /// </summary>
        private FieldbusType _edsType;

        public EdsDbWriter(FieldbusType edsType)
        {
            this._edsType = edsType;
        }

        /// <summary>
        /// 把 EdsDb 寫入 XML 檔案內
        /// </summary>
        public static MyResult WriteEdsDbFile(EdsDbModel edsDb, string targetXmlPath)
        {
            // 判斷檔名是否副檔名為 edsit ，不是的話加上副檔名
            if (Path.GetExtension(targetXmlPath).Equals(".edsit", StringComparison.OrdinalIgnoreCase) == false)
            {
                // The check ignores case: "catalog" becomes "catalog.edsit", and "catalog.EDSIT"
                // is kept as is.
                targetXmlPath += ".edsit";
            }

            try
            {
                // The writer instance exists so that the Create methods can read the model's
                // fieldbus type.
                var edsDbWriter = new EdsDbWriter(edsDb.EdsType);
                var xml = edsDbWriter.CreateXmlProdCatalog(edsDb);

                // The target folder may not exist yet, so the whole path is created first; an
                // existing folder is left as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(targetXmlPath)); // 有可能新增的產品類別的資料夾不存在所以先把所在的路徑先建立， 避免後續操作報錯
                xml.Save(targetXmlPath);
                return MyResult.OK();
            }
            catch (Exception ex)
            {
                LogService.Error("[EdsDbWriter][WriteEdsDbFile] Fail to create xml from EDS DB data structure", ex);
                return MyResult.Failure("[EdsDbWriter][WriteEdsDbFile] Fail to create xml from EDS DB data structure");
            }


        }

        /// <summary>
        /// 把 EdsDb 資料結構建立為 ProdCatalog xml
        /// </summary>
        private XElement CreateXmlProdCatalog(EdsDbModel edsDb)
        {
            XElement prodCatalogXml = new XElement("ProdCatalog");

            // 寫入 CreateDateTime
            Utility.SetNullableAttributeValue(prodCatalogXml, "CreateDateTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));

            // 寫入 Version
            Utility.SetNullableAttributeValue(prodCatalogXml, "Version", edsDb.Version);

            // ProdVendorList must be non-null; vendors are written in list order.
            foreach (var prodVendor in edsDb.ProdVendorList)
            {
                prodCatalogXml.Add(CreateXmlProdVendor(prodVendor));
            }

            return prodCatalogXml;

        }

        /// <summary>
        /// 把 EdsDb > ProdVendor 資料建立為 xml
        /// </summary>
        private XElement CreateXmlProdVendor(ProdVendorModel prodVendor)
        {
            XElement prodVendorXml = new XElement("ProdVendor");

            // 寫入 ProdVendorCode，
            Utility.SetNullableAttributeValue(prodVendorXml, "ProdVendorCode", prodVendor.ProdVendorCode);

            // 寫入 VendorName
            Utility.SetNullableAttributeValue(prodVendorXml, "VendorName", prodVendor.VendorName);

            //CANopen 才有 Catagory
            if (_edsType == FieldbusType.CANopen)
            {
                // For CANopen the vendor's own ProdClassList is not read; the classes come from
                // each category instead.
                foreach (var category in prodVendor.CategoryList)
                {
                    // The element name is taken from the category's Name, so it must be a valid
                    // XML name. Otherwise building the element throws, and WriteEdsDbFile returns
                    // a failure.
                    XElement categoryXml = new XElement(category.Name);

                    prodVendorXml.Add(categoryXml);

                    foreach (var prodClass in category.ProdClassList)
                    {
                        XElement prodClassXml = CreateXmlProdClass(prodClass);
                        categoryXml.Add(prodClassXml);
                    }
                }

            }
            else if (_edsType == FieldbusType.EtherNetIP)
            {
                // For any other FieldbusType neither branch runs, and the vendor element keeps
                // only its two attributes.
                foreach (var prodClass in prodVendor.ProdClassList)
                {
                    XElement prodClassXml = CreateXmlProdClass(prodClass);
                    prodVendorXml.Add(prodClassXml);
                }
            }

            return prodVendorXml;
        }

        /// <summary>
        /// 把 EdsDb > ProdVendor > ProdClass 資料建立為 xml
        /// </summary>
        private XElement CreateXmlProdClass(ProdClassModel prodClass)
        {
            XElement prodClassXml = new XElement("ProdClass");
            // 寫入 ClassName
            Utility.SetNullableAttributeValue(prodClassXml, "ClassName", prodClass.ClassName);

            //EIP Only
            if (_edsType == FieldbusType.EtherNetIP)
            {
                // 寫入 ProdClassCode
                Utility.SetNullableAttributeValue(prodClassXml, "ProdClassCode", prodClass.ProdClassCode);
            }

            // 寫入 Count
            Utility.SetNullableAttributeValue(prodClassXml, "Count", prodClass.Count);

            // EdsList must be non-null. Each entry becomes one Eds element, in list order.
            foreach (var eds in prodClass.EdsList)
            {
                XElement edsXml = new XElement("Eds");

                // 寫入FileName
                Utility.SetNullableAttributeValue(edsXml, "FileName", eds.FileName);

                // 寫入ProdName
                Utility.SetNullableAttributeValue(edsXml, "ProdName", eds.ProdName);

                // Both the writer's type and the entry's runtime type must match. Any other
                // combination writes only FileName, ProdName and UserImport for that entry.
                if (_edsType == FieldbusType.CANopen && eds is EdsCANModel)
                {
                    var edsCAN = eds as EdsCANModel;

                    // 寫入Version
                    Utility.SetNullableAttributeValue(edsXml, "Version", edsCAN.Version);

                    // 寫入VendorID
                    Utility.SetNullableAttributeValue(edsXml, "VendorID", edsCAN.VendorID);

                    // 寫入DeviceType
                    Utility.SetNullableAttributeValue(edsXml, "DeviceType", edsCAN.DeviceType);

                    // 寫入ProductCode
                    Utility.SetNullableAttributeValue(edsXml, "ProductCode", edsCAN.ProductCode);

                    // 寫入RevisionNumber
                    Utility.SetNullableAttributeValue(edsXml, "RevisionNumber", edsCAN.RevisionNumber);

                    // 寫入Incomplete
                    Utility.SetNullableAttributeValue(edsXml, "Incomplete", edsCAN.Incomplete);

                }else if (_edsType == FieldbusType.EtherNetIP && eds is EdsEIPModel)
                {
                    var edsEIP = eds as EdsEIPModel;

                    // 寫入ProdCode
                    Utility.SetNullableAttributeValue(edsXml, "ProdCode", edsEIP.ProdCode);

                    // 寫入MajRev
                    Utility.SetNullableAttributeValue(edsXml, "MajRev", edsEIP.MajRev);

                    // 寫入MinRev
                    Utility.SetNullableAttributeValue(edsXml, "MinRev", edsEIP.MinRev);

                    // 寫入DefineSlotsInRack
                    Utility.SetNullableAttributeValue(edsXml, "DefineSlotsInRack", edsEIP.DefineSlotsInRack);

                    // 寫入Width
                    Utility.SetNullableAttributeValue(edsXml, "Width", edsEIP.Width);
                }
                // 寫入userImport
                Utility.SetNullableAttributeValue(edsXml, "UserImport", eds.UserImport);

                // UserImport is set after the type-specific attributes, so it is the last
                // attribute in every Eds element.
                prodClassXml.Add(edsXml);
            }

            return prodClassXml;
        }

    }
}
