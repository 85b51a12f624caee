using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public partial class SfcElementViewManager
    {
        /// <summary>The ladder editor of a transition's LD code; the caller caches it and sets its owner.</summary>
        UserControl GetLadderView(Transition transition)
        {
            return GetLadderView(transition.CodeWorkSheet as LDWorkSheet, transition.Owner);
        }

        /// <summary>The ladder editor of an action's LD code; the caller caches it and sets its owner.</summary>
        UserControl GetLadderView(SfcAction action)
        {
            return GetLadderView(action.CodeWorkSheet as LDWorkSheet, action.Owner);
        }

        UserControl GetLadderView(LDWorkSheet workSheet, POU owner)
        {
            var view = new LadderView();
            var vm = view.DataContext as LadderViewModel;
            vm.LocalVarWorkSheet = owner?.PouInterface?.GetVarWorkSheet();
            vm.ProgrammingProject = programmingFunction.ProgrammingProject;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            vm.ReInitialization(workSheet);
            return view;
        }
    }
}
