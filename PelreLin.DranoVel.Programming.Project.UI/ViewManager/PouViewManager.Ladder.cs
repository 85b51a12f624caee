using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.VariableTable;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public partial class PouViewManager
    {
        /// <summary>
        /// The ladder editor of the POU: its LD work sheet on a LadderViewModel, with the POU's
        /// variable table; cached until the tab is closed.
        /// </summary>
        protected virtual UserControl GetLadderView(POU pou)
        {
            var view = new LadderView();
            var vm = view.DataContext as LadderViewModel;
            vm.ContentId = pou.GlobalId;
            vm.EditableObject = pou;
            vm.LocalVarWorkSheet = pou.PouInterface?.GetVarWorkSheet();
            vm.ProgrammingProject = programmingFunction.ProgrammingProject;
            vm.IntelliSenseFunction = intelliSenseFunction;
            vm.AddressManager = addressFunction.AddressManager;
            vm.LibraryFunction = libraryFunction;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            vm.GetToolTip = () => getNodeLayerName?.Invoke(pou.GlobalId);
            vm.VariableTableView = VariableTableViewFactory.Create(
                programmingFunction.IsLibraryProject,
                programmingFunction.VariableOptionManager,
                programmingFunction.ProgrammingProject.PouManager,
                programmingFunction.ProgrammingProject.DutManager,
                addressFunction.AddressManager,
                pou,
                programmingFunction.VarTypeChecker,
                programmingFunction.ProgrammingProjectFileReader.VariableReader,
                programmingFunction.KeyWordManager,
                programmingFunction.DeviceInfoObject,
                programmingFunction.ProgrammingProject.GlobalVarManager,
                programmingFunction.CsvImportManager,
                programmingFunction.ProjectNotifyCenter,
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                programmingFunction.ProgrammingProject.LibraryManager,
                programmingFunction.ProgrammingProject,
                programmingFunction.AllocationUnitList,
                programmingFunction.VarAddressManager,
                programmingFunction.ProgrammingProject.VarSubCmtManager);
            vm.ReInitialization(pou.CodeWorkSheet as LDWorkSheet);
            (vm as DocumentPanelViewModel).Closed += (s, e) => viewCache.RemoveFromCache(pou.GlobalId);
            viewCache.AddIntoCache(pou.GlobalId, view);
            return view;
        }
    }
}
