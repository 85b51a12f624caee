/*
 * Callback taking a start network index and an end network index.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    public delegate void UpdateNetworksHandler(int startIndex, int endIndex);
}
