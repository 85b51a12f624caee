/*
 * Three results of a batch register check: valid, not existing, or above the upper bound.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public enum BatchRegisterResult
    {
        Valid,
        NotExisted,
        ExceedUpperBound
    }
}
