/*
 * A parser is started, reports whether it succeeded, hands out column data through a Try call, and
 * returns its error messages.
 */
using PelreLin.DranoVel.Programming.Utility.Error;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public interface IParserBase
    {
        void TrainingStart();
        bool IsParserSuccess();
        bool TryGetCompilerContent(out ColumnData columnData);
        ErrorMessage[] GetErrorMessage();

    }
}
