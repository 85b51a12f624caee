/*
 * Root of the EDS product catalog. It holds the fieldbus type and four flat lists that the child
 * model constructors read to pick ids and append themselves to; SetValue adds the creation date
 * and version from the catalog element.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public class EdsDbModel : IDbModel
    {
        /// <summary>
        /// The lists must exist before any child model is constructed, since every child
        /// constructor reads and extends one of them.
        /// </summary>
        public EdsDbModel(PelreLin.DranoVel.ProjectFile.Latest.FieldbusType edsType)
        {
            EdsType = edsType;
            ProdVendorList = new List<ProdVendorModel>();
            CategoryList = new List<CategoryModel>();
            ProdClassList = new List<ProdClassModel>();
            EdsList = new List<EdsBase>();
        }

        /// <summary>
        /// Fixed at construction; ProdClassModel reads it to decide which parent id a class
        /// receives.
        /// </summary>
        public PelreLin.DranoVel.ProjectFile.Latest.FieldbusType EdsType { get; }

        public string XmlPath { get; internal set; }

        public List<ProdVendorModel> ProdVendorList { get; internal set; }
        public List<CategoryModel> CategoryList { get; internal set; }
        public List<ProdClassModel> ProdClassList { get; internal set; }
        public List<EdsBase> EdsList { get; internal set; }


        public DateTime CreateDateTime { get; internal set; }
        public string Version { get; internal set; }


        internal void SetValue(XElement elemProdCatalog)
        {
            const string dateTimeFormat = "yyyy-MM-dd";
            // Only a plain date is accepted; with AssumeUniversal and AdjustToUniversal it becomes
            // midnight UTC of that day. A missing or non-matching value leaves CreateDateTime
            // unchanged.
            if (DateTime.TryParseExact(elemProdCatalog.Attribute("CreateDateTime")?.Value, dateTimeFormat,
                CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime result))
            {
                CreateDateTime = result;
            }

            // A missing attribute leaves Version null instead of throwing.
            Version = elemProdCatalog.Attribute("Version")?.Value;
        }
    }
}
