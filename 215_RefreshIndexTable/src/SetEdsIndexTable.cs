/*
 * Builds the XML index of EDS files for either CANopen or EIP. GenerateEDSIdxXml scans the folder
 * above the index file's folder and wraps each file in a format-specific EdsInfo, keeping the
 * supported ones. GetEdsList groups them into a tree: vendor, category and class for CANopen, or
 * vendor and class for EIP. OrganizeEdsList sorts category and class lists by name, and
 * GenerateEDSIndexFile turns the tree into a ProdCatalog element that is saved over the index
 * path. The isCANopenEDS flag must be the same across all these steps, because each step casts
 * entries to the matching EdsInfo subtype.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;


namespace RefreshIndexTable
{
    public class ReorganizeDeviceData
    {
        public static string ErrorMessage = string.Empty;

        /// <summary>
        /// Groups entries by VendorNumber and creates each vendor, category or class the first time
        /// it is seen, so lists keep first-seen order. An entry whose grouping throws, such as on a
        /// failed cast, is left out. If anything outside that per-entry block throws,
        /// prodVendorList becomes null, and GenerateEDSIndexFile then returns null.
        /// </summary>
        private void GetEdsList(List<EdsInfo> edsList, out List<ProdVendor> prodVendorList, bool isCANopenEDS)
        {
            try
            {
                prodVendorList = new List<ProdVendor>();
                foreach (var eds in edsList)
                {
                    try
                    {
                        // Vendor
                        var prodVendor = prodVendorList.Find(x => x.ProdVendorCode == eds.VendorNumber);
                        // CANopen
                        //    ┌─ Vendor name ─┬─ Slave
                        //    ├─ Vendor name ─┼─ I/O
                        //    ├─ Vendor name ─┼─ Driver
                        //    ├─ Vendor name ─┼─ Master  ─┬─ Class name ─── Master
                        //    └─ Vendor name ─┴─ Other   ───  Class name ─── Other
                        var category = default(Category);
                        // EIP
                        //    ┌─ Vendor name ─┬─ Class name ─── Generic Device (keyable)
                        //    ├─ Vendor name ─┼─ Class name ─── Block I/O
                        //    ├─ Vendor name ─┼─ Class name ─── Discrete I/O
                        //    ├─ Vendor name ─┼─ Class name ─── Analog I/O
                        //    ├─ Vendor name ─┼─ Class name ─── Position Sensor
                        //    └─ Vendor name ─┴─ Class name ─── Communications Adapter
                        var prodClass = default(ProdClass);
                        if (isCANopenEDS)
                        {
                            // A new vendor gets its first category and class at once. For an
                            // existing vendor, the category and then the class are looked up by
                            // name before any is created, so names are not duplicated within a
                            // vendor.
                            if (prodVendor == null)
                            {
                                prodVendor = new ProdVendor(eds.VendorNumber, eds.VendorName);
                                prodVendorList.Add(prodVendor);
                                category = new Category(((CANEdsInfo)eds).CategoryName);
                                prodVendor.CategoryList.Add(category);
                                prodClass = new ProdClass(eds.ClassName);
                                category.ProdClassList.Add(prodClass);
                            }
                            else
                            {
                                category = prodVendor.CategoryList.Find(x => x.Name == ((CANEdsInfo)eds).CategoryName);
                                if (category == null)
                                {
                                    category = new Category(((CANEdsInfo)eds).CategoryName);
                                    prodVendor.CategoryList.Add(category);
                                    prodClass = new ProdClass(eds.ClassName);
                                    category.ProdClassList.Add(prodClass);
                                }
                                else
                                {
                                    prodClass = category.ProdClassList.Find(x => x.ClassName == eds.ClassName);
                                    if (prodClass == null)
                                    {
                                        prodClass = new ProdClass(eds.ClassName);
                                        category.ProdClassList.Add(prodClass);
                                    }
                                }
                            }
                            // Every branch above leaves prodClass set, so the entry is always
                            // attached here.
                            prodClass.EdsList.Add(eds);
                        }
                        else
                        {
                            // EIP has no category level. Classes hang directly off the vendor and
                            // keep the ProdClassCode of the file that created them.
                            if (prodVendor == null)
                            {
                                prodVendor = new ProdVendor(eds.VendorNumber, eds.VendorName);
                                prodVendorList.Add(prodVendor);
                                prodClass = new ProdClass(eds.ClassName, ((EIPEdsInfo)eds).ProdClassCode);
                                prodVendor.ProdClassList.Add(prodClass);
                            }
                            else
                            {
                                prodClass = prodVendor.ProdClassList.Find(x => x.ClassName == eds.ClassName);
                                if (prodClass == null)
                                {
                                    prodClass = new ProdClass(eds.ClassName, ((EIPEdsInfo)eds).ProdClassCode);
                                    prodVendor.ProdClassList.Add(prodClass);
                                }
                            }
                            prodClass.EdsList.Add(eds);
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }
            }
            catch (Exception)
            {
                prodVendorList = null;
            }
        }

        /// <summary>
        /// Only category lists and their class lists are sorted. Vendor order, EDS order and the
        /// vendor-level ProdClassList used by EIP stay as built, and a null list is ignored.
        /// </summary>
        private void OrganizeEdsList(List<ProdVendor> prodVendorList)
        {
            if (prodVendorList != null)
            {
                #region CANopen
                foreach (var prodVendor in prodVendorList)
                {
                    prodVendor.CategoryList.Sort((x, y) => x.Name.CompareTo(y.Name));
                    foreach (var category in prodVendor.CategoryList)
                    {
                        if (category.ProdClassList.Count() > 0)
                        {
                            category.ProdClassList.Sort((x, y) => x.ClassName.CompareTo(y.ClassName));
                        }
                    }
                }
                #endregion CANopen
            }
        }

        /// <summary>
        /// The scan root is the parent of the index file's folder; for example C:\a\b\Index.xml
        /// scans C:\a. A file that fails to load makes the result false, but the index is still
        /// written from the rest. When no file matches, nothing is written and the result is true.
        /// </summary>
        public bool GenerateEDSIdxXml(string savedPath, string idxVersion, bool isCANopenEDS)
        {
            var isSucceeded = true;

            //取得要搜尋的最上層路徑資訊
            var dirInfo = new DirectoryInfo(Path.GetDirectoryName(Path.GetDirectoryName(savedPath)));

            // Get EDS list
            var edsList = new List<EdsInfo>();
            List<ProdVendor> prodVendorList;
            //找出該目錄下與其子目錄下的所有檔名，並將副檔為.eds的檔名放進files這個IEnumerable<FileInfo>陣列當中供後面比對所用
            IEnumerable<FileInfo> files;
            // EIP files come from the top folder only. CANopen files come from all subfolders,
            // keeping only names that are 36 or 38 characters long, extension included.
            if (!isCANopenEDS)
            {
                var filesEIP = dirInfo.GetFiles("*.eds", SearchOption.TopDirectoryOnly);
                files = filesEIP;
            }
            else
            {
                var filesCAN = dirInfo.GetFiles("*.eds", SearchOption.AllDirectories).Where(x => { return x.Name.Length == 36 || x.Name.Length == 38; });
                files = filesCAN;
            }

            if (files != null && files.Count() > 0)
            {
                foreach (var fileInfo in files)
                {
                    try
                    {
                        // An entry counts as user-imported when its path contains "DeviceData" and
                        // a file exists at the same path with that part changed to
                        // "DeviceDataUser".
                        var userEds = fileInfo.FullName.Replace("DeviceData", "DeviceDataUser");
                        var IsUser = userEds.Contains("DeviceData") && File.Exists(userEds);
                        EdsInfo eds;
                        if (isCANopenEDS)   // CANopen
                        {
                            eds = new CANEdsInfo(fileInfo.FullName, IsUser);
                        }
                        else    // EIP
                        {
                            eds = new EIPEdsInfo(fileInfo.FullName, IsUser);
                        }

                        // Files the EdsInfo type marks as unsupported are skipped and do not
                        // affect the result.
                        if (eds.IsSupportedFile)
                        {
                            edsList.Add(eds);
                        }
                    }
                    catch (Exception)
                    {
                        isSucceeded = false;
                    }
                }

                // Sort data
                this.GetEdsList(edsList, out prodVendorList, isCANopenEDS);
                this.OrganizeEdsList(prodVendorList);

                // Create XML for EDS
                var xml = this.GenerateEDSIndexFile(prodVendorList, idxVersion, isCANopenEDS);
                if (xml != null)
                {
                    xml?.Save(savedPath);
                }
                else
                {
                    isSucceeded = false;
                }
            }

            return isSucceeded;
        }

        /// <summary>
        /// Builds a root element with a UTC creation time and the given version, then adds one
        /// ProdVendor child per vendor. Any exception, including a null vendor list or an invalid
        /// element name, turns into a null result.
        /// </summary>
        private XElement GenerateEDSIndexFile(List<ProdVendor> vendorList, string idxVersion, bool isCANopenEDS)
        {
            try
            {
                var document = new XElement("ProdCatalog");
                document.SetAttributeValue("CreateDateTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                document.SetAttributeValue("Version", idxVersion);
                // The vendor whose trimmed code equals "477" for CANopen or "799" for EIP is
                // written first, and all others follow in their existing order.
                var deltaVendorCode = isCANopenEDS ? "477" : "799";

                var sortedVendorList = new List<ProdVendor>();
                var vendorData = vendorList.Find(x => { return x.ProdVendorCode.Trim() == deltaVendorCode; });
                if (vendorData != null)
                {
                    sortedVendorList.Add(vendorData);
                }
                sortedVendorList.AddRange(vendorList.Where(x => { return x.ProdVendorCode.Trim() != deltaVendorCode; }));

                // Vendor
                foreach (var vendor in sortedVendorList)
                {
                    var child = isCANopenEDS
                        ? GenerateEachCANVendor(vendor)
                        : GenerateEachEIPVendor(vendor);
                    document.Add(child);
                }

                return document;
            }
            catch(Exception)
            {
                return null;
            }
        }

        private XElement GenerateEachCANVendor(ProdVendor prodVendor)
        {
            var child = new XElement("ProdVendor");
            child.SetAttributeValue("ProdVendorCode", prodVendor.ProdVendorCode);
            child.SetAttributeValue("VendorName", prodVendor.VendorName);

            // Categories named Master, after trimming and in any case, are left out together with
            // their classes and files.
            var categories = prodVendor.CategoryList.Where(w => { return !w.Name.Trim().Equals("Master", StringComparison.OrdinalIgnoreCase); });
            foreach (var category in categories)
            {
                // The category name becomes the element name, so it must be a valid XML name, or
                // XElement throws and the whole index fails.
                var subChild = new XElement(category.Name);
                foreach (var prodClass in category.ProdClassList)
                {
                    var subChild2 = new XElement("ProdClass");
                    subChild2.SetAttributeValue("ClassName", prodClass.ClassName);
                    // nameof yields the literal attribute name "Count", and its value is the
                    // number of files in the class.
                    subChild2.SetAttributeValue(nameof(prodClass.EdsList.Count), prodClass.EdsList.Count.ToString());

                    var edsList = prodClass.EdsList.Cast<CANEdsInfo>();
                    foreach (var eds in edsList)
                    {
                        var endChild = new XElement("Eds");
                        // SetAttributeValue with a null value adds no attribute, so null EDS
                        // fields are omitted.
                        endChild.SetAttributeValue("FileName", eds.FileName);
                        endChild.SetAttributeValue("ProdName", eds.ProdName);
                        endChild.SetAttributeValue("Version", eds.Version);
                        endChild.SetAttributeValue("VendorID", eds.VendorID);
                        endChild.SetAttributeValue("DeviceType", eds.DeviceType);
                        endChild.SetAttributeValue("ProductCode", eds.ProductCode);
                        endChild.SetAttributeValue("RevisionNumber", eds.RevisionNumber);
                        endChild.SetAttributeValue("Incomplete", eds.Incomplete);
                        endChild.SetAttributeValue("UserImport", eds.UserImport);

                        subChild2.Add(endChild);
                    }
                    subChild.Add(subChild2);
                }

                child.Add(subChild);
            }

            return child;
        }

        /// <summary>
        /// Same layout as the CANopen vendor but without the category level. Classes sit directly
        /// under ProdVendor and also record their ProdClassCode.
        /// </summary>
        private XElement GenerateEachEIPVendor(ProdVendor prodVendor)
        {
            var child = new XElement("ProdVendor");
            child.SetAttributeValue("ProdVendorCode", prodVendor.ProdVendorCode);
            child.SetAttributeValue("VendorName", prodVendor.VendorName);

            foreach (var prodClass in prodVendor.ProdClassList)
            {
                var subChild = new XElement("ProdClass");
                subChild.SetAttributeValue("ClassName", prodClass.ClassName);
                subChild.SetAttributeValue("ProdClassCode", prodClass.ProdClassCode);

                var edsList = prodClass.EdsList.Cast<EIPEdsInfo>();
                foreach (var eds in edsList)
                {
                    var endChild = new XElement("Eds");
                    endChild.SetAttributeValue("FileName", eds.FileName);
                    endChild.SetAttributeValue("ProdName", eds.ProdName);
                    endChild.SetAttributeValue("ProdCode", eds.ProdCode);
                    endChild.SetAttributeValue("MajRev", eds.MajRev);
                    endChild.SetAttributeValue("MinRev", eds.MinRev);
                    endChild.SetAttributeValue("DefineSlotsInRack", eds.DefineSlotsInRack);
                    endChild.SetAttributeValue("Width", eds.Width);
                    endChild.SetAttributeValue("UserImport", eds.UserImport);

                    subChild.Add(endChild);
                }

                subChild.SetAttributeValue(nameof(prodClass.EdsList.Count), prodClass.EdsList.Count.ToString());
                child.Add(subChild);
            }

            return child;
        }
    }

    /// <summary>
    /// CANopen category node inside a vendor. Its class list starts empty and is filled by
    /// GetEdsList.
    /// </summary>
    public class Category
    {
        public string Name { get; set; }
        public List<ProdClass> ProdClassList { get; set; }

        public Category(string name)
        {
            Name = name;
            ProdClassList = new List<ProdClass>();
        }
    }
   
    /// <summary>
    /// Holds the EDS entries that share a ClassName within one vendor (EIP) or within one category
    /// (CANopen).
    /// </summary>
    public class ProdClass
    {
        public string ClassName { get; set; }       // Category : Class_Name

        public string ProdClassCode { get; set; }   // EIP only

        public List<EdsInfo> EdsList { get; set; }

        public ProdClass(string className)
        {
            ClassName = className;
            EdsList = new List<EdsInfo>();
        }

        /// <summary>
        /// Used only by the EIP path; CANopen classes leave ProdClassCode null.
        /// </summary>
        public ProdClass(string className, string prodClassCode)
            :this(className)
        {
            ProdClassCode = prodClassCode;
        }
    }
}
