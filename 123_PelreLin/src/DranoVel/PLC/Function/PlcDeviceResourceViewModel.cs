/*
 * View model for the device resource view. It adds nothing to DocumentPanelViewModel, and its
 * constructor only calls the base constructor.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Windows.Controls;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.PLC.Function
{
    internal class PlcDeviceResourceViewModel : DocumentPanelViewModel
    {
        public PlcDeviceResourceViewModel() : base()
        {
        }
    }
}
