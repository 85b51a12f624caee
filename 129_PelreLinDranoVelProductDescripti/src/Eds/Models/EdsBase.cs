/*
 * Base for one EDS file entry in the EDS database. Its constructor takes the next free id, stores
 * the parent product class id and appends the entry to edsDb.EdsList; IsUserImport exposes the
 * stored UserImport string as a bool.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public abstract class EdsBase : IDataModel
    {
        public EdsBase(EdsDbModel edsDb, int parentId)
        {
            DB = edsDb;
            // Same id rule as the other EDS nodes: maximum existing id plus one, 0 when the list
            // is empty.
            UniqueId = edsDb.EdsList.Count == 0 ? 0 : edsDb.EdsList.Max(x => x.UniqueId) + 1;
            ParentProdClassId = parentId;

            edsDb.EdsList.Add(this);
        }

        /// <summary>
        /// Both members share the single stored UserImport string; setting the bool rewrites that
        /// string through TypeHelper.
        /// </summary>
        public bool IsUserImport
        {
            get { return PelreLin.DranoVel.Product.DescriptionFile.TypeHelper.ConvertToBool(UserImport); }
            internal set { UserImport = PelreLin.DranoVel.Product.DescriptionFile.TypeHelper.ConvertToString(value); }
        }

        public IDbModel DB { get; internal set; }

        /// <summary>
        /// Shortcut for <see cref="IDataModel.DB"/>
        /// </summary>
        public EdsDbModel EdsDb => DB as EdsDbModel;

        public int UniqueId { get; internal set; }
        public int ParentProdClassId { get; internal set; }

        public string FileName { get; internal set; }
        public string ProdName { get; internal set; }
        public string UserImport { get; internal set; }
    }
}
