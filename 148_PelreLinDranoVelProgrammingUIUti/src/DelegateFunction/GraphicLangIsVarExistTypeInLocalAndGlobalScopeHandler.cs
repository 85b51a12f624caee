/*
 * Callback that takes one elementary data type and returns a bool about whether it exists.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsVarInOutBaseTypeExistHandler(ElementaryDataType type);
}
