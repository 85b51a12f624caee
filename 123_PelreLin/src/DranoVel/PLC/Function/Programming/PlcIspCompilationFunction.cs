/*
 * Tree-node wrapper for one PLC resource that holds its ISP compilation function, which is
 * assigned after construction.
 */
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Plc.Product;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    public class PlcIspCompilationFunction : PlcNodeBase
    {
        public PlcIspCompilationFunction(IPlcResource resource):base(resource)
        {
        }
        public IspCompilationFunction IspCompilationFunction { get; set; }
    }
}
