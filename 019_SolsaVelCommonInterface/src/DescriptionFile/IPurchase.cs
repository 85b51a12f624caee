/*
 * A purchase option with an edit flag and separate cable and board item types.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPurchase
    {
        bool IsEdit { get; }
        IPurchaseType Cable { get; }
        IPurchaseType Board { get; }  
    }
}
