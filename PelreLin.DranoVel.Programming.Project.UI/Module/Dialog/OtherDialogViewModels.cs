using System;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Module;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    /// <summary>Properties of a data type: name and comment; a library's data type keeps its name.</summary>
    public class DutPropertiesViewModel : PropertiesDialogViewModel
    {
        readonly Tag.DataType dut;
        readonly ProgrammingLibrary library;

        public DutPropertiesViewModel(Tag.DataType dut, ProgrammingProject project, KeyWordManager keyWordManager, ProgrammingLibrary libPrjLibrary)
        {
            this.dut = dut;
            this.library = libPrjLibrary;
            Name = dut.Name;
            Comment = dut.Comment;
        }

        public bool IsStandardProject { get; set; }

        protected override void Save()
        {
            if (library == null)
                dut.Name = Name;
            dut.Comment = Comment;
        }
    }
}

namespace PelreLin.DranoVel.Programming.Project.UI
{
    /// <summary>Properties of a global variable table: name and comment.</summary>
    public class GlobalVarWorkSheetPropertiesViewModel : PropertiesDialogViewModel
    {
        readonly GlobalVarWorkSheet workSheet;

        public GlobalVarWorkSheetPropertiesViewModel(GlobalVarWorkSheet workSheet, ProgrammingProject project, KeyWordManager keyWordManager)
        {
            this.workSheet = workSheet;
            Name = workSheet.Name;
            Comment = workSheet.Comment;
        }

        protected override void Save()
        {
            workSheet.Name = Name;
            workSheet.Comment = Comment;
        }
    }

    /// <summary>
    /// New global variable table: a name not used by another table of the project; on add the
    /// table is put into the project's global variable manager.
    /// </summary>
    public class AddGlobalVarWorkSheetViewModel : ViewModelBase
    {
        readonly ProgrammingProject project;

        public AddGlobalVarWorkSheetViewModel(ProgrammingProject project, KeyWordManager keyWordManager)
        {
            this.project = project;
        }

        public event Action<GlobalVarWorkSheet> AddGlobalVarWorkSheet;
        public event EventHandler Cancel;

        public string Name { get; set; }

        public bool CanAdd() => !string.IsNullOrWhiteSpace(Name) && !project.GlobalVarManager.IsVarWorkSheetExist(Name);

        public ICommand AddCommand => DelegateCommandFactory.Create(OnAdd, CanAdd);

        public ICommand CancelCommand => DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty));

        public void OnAdd()
        {
            var sheet = new GlobalVarWorkSheet { Name = Name };
            project.GlobalVarManager.AddVarWorkSheet(sheet);
            AddGlobalVarWorkSheet?.Invoke(sheet);
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Cancel?.Invoke(this, EventArgs.Empty);
            else if (e.Key == Key.Return && CanAdd())
                OnAdd();
        }
    }
}
