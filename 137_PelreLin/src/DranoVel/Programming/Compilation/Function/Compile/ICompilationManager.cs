/*
 * Implementers start compilation when asked and expose IsCompiled as a read-only flag.
 */
namespace PelreLin.DranoVel.Programming.Compilation.Function.Compile
{
    /// <summary>
    /// 编译管理接口，提供编译功能。
    /// </summary>
    public interface ICompilationManager
    {
        //编译
        void StartCompilation();
        bool IsCompiled { get; }
    }
}
