using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.UI.Module.DataType;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public partial class DutViewManager
    {
        /// <summary>A new editor of the data type, on the project's base types and parser.</summary>
        protected virtual UserControl GetDutEditor(Tag.DataType dut)
        {
            var view = new DUTView(dut, programmingFunction.ProgrammingProject, programmingFunction.VariableOptionManager?.GetDutBaseTypeList,
                programmingFunction.KeyWordManager, varTypeParser, programmingFunction.DutBuilder);
            var vm = (DUTViewModel)view.DataContext;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            vm.GetToolTip = () => getNodeLayerName?.Invoke(dut.GlobalId);
            return view;
        }
    }
}
