/*
 * Exposes a controller module as a get-only property that nothing here assigns.
 */
using PelreLin.DranoVel.IO;

using PelreLin.DranoVel.UIFramework.Mvvm;


namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class Slot
    {
        public ControllerModule ControllerModules
        {
            get;
        }
    }
}
