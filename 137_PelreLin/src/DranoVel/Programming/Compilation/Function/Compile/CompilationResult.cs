/*
 * An empty result type whose only behavior comes from ViewModelBase.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Compile
{
    public class CompilationResult:ViewModelBase
    {
        public CompilationResult()
        {

        }
    }
}
