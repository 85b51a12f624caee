/*
 * Category node of the EDS database tree, sitting under a vendor. The constructor takes the next
 * free id, records the parent vendor id and appends itself to edsDb.CategoryList; its product
 * classes and EDS entries are found by filtering the shared lists.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public class CategoryModel : IDbDataModel
    {
        public CategoryModel(EdsDbModel edsDb, int parentId)
        {
            DB = edsDb;
            // The next id is the current maximum plus one, or 0 for an empty list; existing ids 0,
            // 1 and 4 give 5.
            UniqueId = edsDb.CategoryList.Count == 0 ? 0 : edsDb.CategoryList.Max(x => x.UniqueId) + 1;
            ParentProdVendorId = parentId;

            edsDb.CategoryList.Add(this);
        }

        public IDbModel DB { get; internal set; }

        /// <summary>
        /// Shortcut for <see cref="IDataModel.DB"/>
        /// </summary>
        public EdsDbModel EdsDb => DB as EdsDbModel;

        public int UniqueId { get; internal set; }
        public int ParentProdVendorId { get; internal set; }

        public IReadOnlyList<ProdClassModel> ProdClassList
        {
            // Built fresh on each access as a new list.
            get { return EdsDb.ProdClassList.Where(w => w.ParentCategoryId == UniqueId).ToList(); }
        }

        public IReadOnlyList<EdsBase> EdsList
        {
            get
            {
                // Reaches two levels down: an EDS entry belongs here when its parent class is one
                // of this category's classes.
                return EdsDb.EdsList.Where(e =>
                    ProdClassList.Select(p => p.UniqueId).Contains(e.ParentProdClassId))
                    .ToList();
            }
        }

        public string Name { get; internal set; }


        internal void SetValue(XElement elemCategory)
        {
            // Name is the element's tag name, not an attribute value.
            Name = elemCategory.Name.ToString();
        }
    }
}
