using System;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// Joins the wizard's tree and table: the node picked in the tree is copied into the table,
    /// where its parameters are edited, and GetOutput writes the instruction for the editor.
    /// </summary>
    public class InstructionWizardVM : NotifyPropertyChangedModel, IDisposable
    {
        private readonly InstructionWizardManager instructionWizardManager;
        private readonly ProgrammingLanguage programmingLanguage;
        private InstructionWizardTreeVM treeVM;

        public InstructionWizardVM(InstructionWizardManager instructionWizardManager, ProgrammingLanguage programmingLanguage)
        {
            this.instructionWizardManager = instructionWizardManager;
            this.programmingLanguage = programmingLanguage;
            InstructionWizardTreeView = new InstructionWizardTreeView(instructionWizardManager);
            InstructionWizardTableView = new InstructionWizardTableView(instructionWizardManager);
            InstructionWizardTableVM = (InstructionWizardTableVM)InstructionWizardTableView.DataContext;
            treeVM = (InstructionWizardTreeVM)InstructionWizardTreeView.DataContext;
            treeVM.SelectedApiInfoChanged += OnSelectedApiInfoChanged;
        }

        public InstructionWizardTreeView InstructionWizardTreeView { get; private set; }

        public InstructionWizardTableView InstructionWizardTableView { get; private set; }

        public InstructionWizardTableVM InstructionWizardTableVM { get; private set; }

        /// <summary>The POU being edited; the trees leave it out.</summary>
        public POU POU { get; set; }

        private void OnSelectedApiInfoChanged(ApiInfo apiInfo)
        {
            // The table edits a copy, so the entry in the tree keeps its defaults.
            InstructionWizardTableView.SetApiInfo(apiInfo?.DeepCopy());
        }

        /// <summary>The instruction text of the entry in the table, or empty when none is chosen.</summary>
        public string GetOutput()
        {
            var apiInfo = InstructionWizardTableVM?.ApiInfo;
            if (apiInfo != null && apiInfo.TryGetOutput(programmingLanguage, out string output))
            {
                return output;
            }
            return string.Empty;
        }

        public void Dispose()
        {
            if (treeVM != null)
            {
                treeVM.SelectedApiInfoChanged -= OnSelectedApiInfoChanged;
                treeVM = null;
            }
            InstructionWizardTableView?.Dispose();
        }
    }
}
