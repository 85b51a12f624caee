namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// A model read from a description file or its database.
    /// </summary>
    public interface IDataModel
    {
    }

    /// <summary>
    /// The root of a database read from an index file (Device.xml or ProdCatalog.edsit).
    /// </summary>
    public interface IDbModel
    {
    }
}
