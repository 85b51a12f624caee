using System.Windows.Controls;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// Host of the existing-variable choice; its content comes from SelectEtherCATMapExistingVariableVM.
    /// </summary>
    public class SelectMappingVariableView : UserControl
    {
    }
}
