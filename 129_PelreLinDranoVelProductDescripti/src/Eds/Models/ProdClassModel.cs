/*
 * Product class node of the EDS tree. Where it hangs depends on the database's fieldbus type:
 * under a category for CANopen, directly under a vendor for EtherNetIP, with the unused parent
 * field left at 0. The EDS entries under a class are found by filtering edsDb.EdsList on
 * ParentProdClassId.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public class ProdClassModel : IDataModel
    {
        /// <summary>
        /// The meaning of parentId depends on EdsType: for CANopen it is a category id, and for
        /// EtherNetIP it is a vendor id. The other parent field stays 0.
        /// </summary>
        public ProdClassModel(EdsDbModel edsDb, int parentId)
        {
            DB = edsDb;
            // Next id is maximum plus one, or 0 for the first class.
            UniqueId = edsDb.ProdClassList.Count == 0 ? 0 : edsDb.ProdClassList.Max(x => x.UniqueId) + 1;

            switch (edsDb.EdsType)
            {
                case FieldbusType.CANopen:
                    ParentCategoryId = parentId;
                    break;

                case FieldbusType.EtherNetIP:
                    ParentProdVendorId = parentId;
                    break;

                // Any other fieldbus type throws before the class is added, so no entry without a
                // parent is left in ProdClassList.
                default:
                    throw new NotImplementedException();
            }

            // Added last, after the id and parent are set, so the next constructor's Max already
            // counts this id.
            edsDb.ProdClassList.Add(this);
        }

        /// <summary>
        /// Builds the filtered EDS list on each call just to count it.
        /// </summary>
        public int Count => EdsList.Count;


        public IDbModel DB { get; internal set; }

        /// <summary>
        /// Shortcut for <see cref="IDataModel.DB"/>
        /// </summary>
        public EdsDbModel EdsDb => DB as EdsDbModel;


        public int UniqueId { get; internal set; }
        public int ParentCategoryId { get; internal set; }
        public int ParentProdVendorId { get; internal set; }

        public IReadOnlyList<EdsBase> EdsList
        {
            get { return EdsDb.EdsList.Where(w => w.ParentProdClassId == UniqueId).ToList(); }
        }

        public string ClassName { get; internal set; }
        public string ProdClassCode { get; internal set; }


        internal void SetValue(XElement elemProdClass)
        {
            // Missing attributes leave ClassName or ProdClassCode null.
            ClassName = elemProdClass.Attribute("ClassName")?.Value;
            ProdClassCode = elemProdClass.Attribute("ProdClassCode")?.Value;
        }
    }
}
