/*
 * Callback checking whether an address is valid for a data type, judged against the supplied
 * variable worksheet.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsValidDataTypeAddressHandler(BaseType dataType, string address, VarWorkSheet varWorkSheet);
}
