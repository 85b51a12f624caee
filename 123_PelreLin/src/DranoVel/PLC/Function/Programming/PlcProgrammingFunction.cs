/*
 * Wraps a ProgrammingFunction as a PLC node. The constructor only hands the PLC resource to
 * PlcNodeBase, and the ProgrammingFunction property stays null until a caller assigns it after
 * construction.
 */
using System.Windows;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Plc.Function;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    /// <summary>
    /// Function of Plc Programming
    /// </summary>
    public class PlcProgrammingFunction : PlcNodeBase
    {
        /// <summary>
        /// Does nothing beyond passing the resource to the base node.
        /// </summary>
        public PlcProgrammingFunction(IPlcResource resource) : base(resource)
        { }

        /// <summary>
        /// Programming function
        /// </summary>
        public ProgrammingFunction ProgrammingFunction { get; set; }
    }
}
