/*
 * Error state reported for a TC device, with UNKNOWN as the zero default.
 */
namespace PelreLin.DranoVel.Tc.Product
{
    public enum ErrorStatus
    {
        UNKNOWN = 0,
        ERR = 1,
        NON_ERR = 2
    }
}
