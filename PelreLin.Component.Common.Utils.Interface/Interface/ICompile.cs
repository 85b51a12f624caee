using PelreLin.Component.Common.Utils.Error;
using System.Collections.Generic;

namespace PelreLin.Component.Common.Utils.Interface
{
    /// <summary>
    /// Data that can check itself; the errors of the last check are kept.
    /// </summary>
    public interface ICompile
    {
        void Compile();

        ICompileErrors GetCompileErrors();
    }

    public interface ICompileErrors
    {
        IEnumerable<IErrorItem> GetList();
    }
}
