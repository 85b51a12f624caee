using PelreLin.Component.Motion.ECam.Model;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Motion.Universal
{
    internal partial class ECamItem
    {
        /// <summary>
        /// The global variable named after the cam whose initial value is the cam's number (see
        /// ECamMotherTreeNodeItem, which renames it with the cam); it is added to the worksheet
        /// when the worksheet has none of that name. Without a worksheet the cam has no variable.
        /// </summary>
        private Variable GetVariable(IECamData value, GlobalVarManager variableManager, GlobalVarWorkSheet variableWorksheet)
        {
            if (variableWorksheet == null)
                return null;
            string name = value.IdentifierName.RString;
            if (!variableWorksheet.TryGetVariableByName(name, out Variable variable))
            {
                variable = new Variable(name, new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL);
                variableWorksheet.AddVariable(variable);
            }
            variable.InitialValue = new SimpleValue { Value = value.Id.Value.ToString() };
            return variable;
        }
    }
}
