/*
 * Holds a settable ICompilationManager reference that callers assign after construction.
 */
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;

namespace PelreLin.DranoVel.Programming.Compilation.Function
{
    public class CompilationFunction
    {
        public ICompilationManager CompilationManager { get; set; }

        /// <summary>
        /// Leaves CompilationManager null until a caller sets it.
        /// </summary>
        public CompilationFunction()
        {
        }
    }
}
