/*
 * Holds an IspCompilationFunction for a device node; the constructor only forwards the device
 * resource to VfdNodeBase, and the property is assigned from outside.
 */
using PelreLin.DranoVel.Programming.Compilation.IspSystem;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    public class VfdCompilationFunction : VfdNodeBase
    {
        #region Properties
        public IspCompilationFunction IspCompilationFunction { get; set; }
        #endregion

        #region Constructors
        public VfdCompilationFunction(IVfdResource deviceInfor) : base(deviceInfor)
        {
        }
        #endregion
    }
}
