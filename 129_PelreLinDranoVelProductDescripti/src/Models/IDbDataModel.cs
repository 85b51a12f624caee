using PelreLin.DranoVel.Product.DescriptionFile.Models;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// Contains unique id, which means this instance has no duplicated member in DB list.
    /// </summary>
    public interface IDbDataModel
    {
        /// <summary>
        /// An id value that is not duplicate and unique.
        /// </summary>
        int UniqueId { get; }

        /// <summary>
        /// The same root resource as IProductNodeModel.DeviceDb.
        /// </summary>
        IDbModel DB { get; }

    }
}
