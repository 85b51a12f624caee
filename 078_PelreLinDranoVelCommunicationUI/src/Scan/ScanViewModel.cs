/*
 * A scan view model with no state or behavior. Its constructor does nothing.
 */
namespace PelreLin.DranoVel.Communication.UI.Scan
{
    public class ScanViewModel
    {
        public ScanViewModel()
        {}
    }
}
