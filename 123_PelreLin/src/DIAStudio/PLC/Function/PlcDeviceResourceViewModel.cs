using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Common.Services;
using PelreLin.DIAStudio.UIFramework.Modules;
using PelreLin.DIAStudio.UIFramework.Modules.Layout;
using PelreLin.DIAStudio.UIFramework.Modules.Resources.Function.View;
using PelreLin.DIAStudio.UIFramework.Modules.Resources.Resource;
using System.Windows.Controls;
using PelreLin.DIAStudio.Product.Device;
using PelreLin.DIAStudio.Product.Function;

namespace PelreLin.DIAStudio.PLC.Function
{
    /// <summary>
    /// Adds no members to DocumentPanelViewModel. All behavior comes from the base, and the
    /// constructor only forwards to it.
    /// </summary>
    internal class PlcDeviceResourceViewModel : DocumentPanelViewModel
    {
        public PlcDeviceResourceViewModel() : base()
        {
        }
    }
}
