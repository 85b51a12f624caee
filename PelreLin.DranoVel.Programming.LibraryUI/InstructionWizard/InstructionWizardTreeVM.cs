using System;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// The wizard's tree: the roots that the chosen search scope shows, and the selected node.
    /// </summary>
    public class InstructionWizardTreeVM : NotifyPropertyChangedModel
    {
        /// <summary>Asks the view to clear its search text when the scope changes.</summary>
        public event Action ResetSearchTextEvent;

        /// <summary>Raised with the entry behind a newly selected node (null for a folder).</summary>
        public event Action<ApiInfo> SelectedApiInfoChanged;

        private readonly InstructionWizardManager instructionWizardManager;

        public InstructionWizardTreeVM(InstructionWizardManager instructionWizardManager)
        {
            this.instructionWizardManager = instructionWizardManager;
            Nodes = new ObservableCollection<IInstructionWizardTreeNode>();
            UpdateNodes();
        }

        public SearchScope SearchScope
        {
            get { return GetProperty(() => SearchScope); }
            set { SetProperty(() => SearchScope, value, OnSearchScopeChanged); }
        }

        public IInstructionWizardTreeNode SelectedItem
        {
            get { return GetProperty(() => SelectedItem); }
            set { SetProperty(() => SelectedItem, value, () => SelectedApiInfoChanged?.Invoke(SelectedItem?.ApiInfo)); }
        }

        /// <summary>The roots shown: all visible roots for All, else the children of the one root.</summary>
        public ObservableCollection<IInstructionWizardTreeNode> Nodes
        {
            get { return GetProperty(() => Nodes); }
            private set { SetProperty(() => Nodes, value); }
        }

        private void OnSearchScopeChanged()
        {
            UpdateNodes();
            ResetSearchTextEvent?.Invoke();
        }

        private void UpdateNodes()
        {
            var manager = instructionWizardManager;
            if (manager == null)
            {
                return;
            }
            switch (SearchScope)
            {
                case SearchScope.API:
                    Nodes = manager.RootApi.Children;
                    break;
                case SearchScope.FB:
                    Nodes = manager.RootFunctionBlock.Children;
                    break;
                case SearchScope.FC:
                    Nodes = manager.RootFunction.Children;
                    break;
                case SearchScope.Library:
                    Nodes = manager.RootLibrary.Children;
                    break;
                default:
                    var all = new ObservableCollection<IInstructionWizardTreeNode>();
                    if (!manager.HideApi) all.Add(manager.RootApi);
                    if (!manager.HideFunctionBlock) all.Add(manager.RootFunctionBlock);
                    if (!manager.HideFunction) all.Add(manager.RootFunction);
                    all.Add(manager.RootLibrary);
                    Nodes = all;
                    break;
            }
        }
    }
}
