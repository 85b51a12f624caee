/*
 * Wraps the product information block of a DDF.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IProduct
    {
        IProductInformation ProductInformation { get; }
    }
}
