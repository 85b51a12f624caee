/*
 * Vendor node at the top of the EDS tree; it has no parent id of its own. The constructor takes
 * the next free id and appends to edsDb.ProdVendorList, and its categories (CANopen) and product
 * classes (EtherNetIP) are filtered views of the shared lists.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public class ProdVendorModel : IDbDataModel
    {
        public ProdVendorModel(EdsDbModel edsDb)
        {
            DB = edsDb;
            // Maximum existing id plus one, or 0 for the first vendor.
            UniqueId = edsDb.ProdVendorList.Count == 0 ? 0 : edsDb.ProdVendorList.Max(x => x.UniqueId) + 1;

            edsDb.ProdVendorList.Add(this);
        }

        public IDbModel DB { get; internal set; }

        /// <summary>
        /// Shortcut for <see cref="IDataModel.DB"/>
        /// </summary>
        public EdsDbModel EdsDb => DB as EdsDbModel;


        public int UniqueId { get; internal set; }


        public IReadOnlyList<CategoryModel> CategoryList
        {
            get { return EdsDb.CategoryList.Where(w => w.ParentProdVendorId == UniqueId).ToList(); }
        }

        public IReadOnlyList<ProdClassModel> ProdClassList
        {
            // CANopen classes leave ParentProdVendorId at 0, so they also match the vendor whose
            // UniqueId is 0.
            get { return EdsDb.ProdClassList.Where(w => w.ParentProdVendorId == UniqueId).ToList(); }
        }


        public string ProdVendorCode { get; internal set; }
        public string VendorName { get; internal set; }


        internal void SetValue(XElement elemProdVendor)
        {
            // Missing attributes leave these values null.
            ProdVendorCode = elemProdVendor.Attribute("ProdVendorCode")?.Value;
            VendorName = elemProdVendor.Attribute("VendorName")?.Value;
        }
    }
}
