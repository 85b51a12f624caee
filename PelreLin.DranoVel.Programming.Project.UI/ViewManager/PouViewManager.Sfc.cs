using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.VariableTable;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public partial class PouViewManager
    {
        /// <summary>
        /// The SFC editor of the POU: the chart (SFCEditorView) above the POU's variable table, on
        /// an SFCViewModel whose new-action and open-editor requests go to the SFC element view manager.
        /// </summary>
        protected virtual UserControl GetSfcView(POU pou)
        {
            var vm = new SFCViewModel();
            var editor = SFCEditorView.Create(pou.CodeWorkSheet as SFCWorkSheet);
            var varView = VariableTableViewFactory.Create(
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

            vm.ProgrammingProject = programmingFunction.ProgrammingProject;
            vm.KeyWordManager = programmingFunction.KeyWordManager;
            vm.AddressManager = addressFunction.AddressManager;
            vm.VarAddressManager = programmingFunction.VarAddressManager;
            vm.VarTypeChecker = programmingFunction.VarTypeChecker;
            vm.LibraryFunction = libraryFunction;
            vm.IntelliSenseFunction = intelliSenseFunction;
            vm.SFCEditorView = editor;
            vm.VariableTableView = varView;
            vm.Pou = pou;
            vm.EditableObject = pou;
            vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            vm.GetToolTip = () => getNodeLayerName?.Invoke(pou.GlobalId);

            var sfc = programmingFunction.SfcElementViewManager;
            if (sfc != null)
            {
                vm.OnPopupNewActionEvent += sfc.OnPopupNewActionView;
                vm.OnOpenActionProgramEditor += sfc.OnOpenAcitonEditor;
                vm.OnOpenTransitionProgramEditor += sfc.OnOpenTransitionEditor;
            }
            vm.Closed += (s, e) => viewCache.RemoveFromCache(pou.GlobalId);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = System.Windows.GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.Children.Add(varView);
            Grid.SetRow(editor, 1);
            grid.Children.Add(editor);
            var view = new UserControl { DataContext = vm, Content = grid };
            viewCache.AddIntoCache(pou.GlobalId, view);
            return view;
        }
    }
}
