using System.Windows;
using PelreLin.DIAStudio.IntelliSense.VariableTrie;
using PelreLin.DIAStudio.Plc.Product;
using PelreLin.DIAStudio.Plc.UI.Layout.OnlineManager;
using PelreLin.DIAStudio.Product.Function.Parameter;
using PelreLin.DIAStudio.Product.UI.ViewManager;
using PelreLin.DIAStudio.Programming.Function;
using PelreLin.DIAStudio.Programming.Project.UI.Function;
using PelreLin.DIAStudio.Programming.Project.UI.ViewManager;
using PelreLin.DIAStudio.Programming.Utility.Custom;
using PelreLin.DIAStudio.Programming.Utility.Debug;
using PelreLin.DIAStudio.Programming.Utility.EventArg;
using PelreLin.DIAStudio.UIFramework.Modules.Layout;
using PelreLin.DIAStudio.Interface;
using LayoutDrilled = PelreLin.DIAStudio.Plc.UI.Layout.OnlineManager;

namespace PelreLin.DIAStudio.Plc.Function.Programming
{
    /// <summary>
    /// Function of Plc Programming
    /// </summary>
    public class PlcProgrammingFunction : PlcNodeBase
    {
        /// <summary>
        /// Only passes the resource to the base node; ProgrammingFunction stays null until a caller
        /// assigns it, so readers of the property must allow for null.
        /// </summary>
        public PlcProgrammingFunction(IPlcResource resource) : base(resource)
        { }

        /// <summary>
        /// Programming function
        /// </summary>
        public ProgrammingFunction ProgrammingFunction { get; set; }
    }
}
