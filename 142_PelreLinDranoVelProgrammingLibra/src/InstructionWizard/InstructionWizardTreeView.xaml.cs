/*
 * Shows the instruction-wizard tree and binds it to an InstructionWizardTreeVM built from the
 * shared InstructionWizardManager. Callers use InitSelectedItem to select the node that matches an
 * ApiInfo. When no node matches, it selects the first child of the function-block root if HideApi
 * is set, or of the API root otherwise. It then clears any leftover search text. The view model
 * can ask this view to clear the search box through ResetSearchTextEvent, and SetSearchScope
 * passes a scope on to the view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// TreeListView 界面，包含全部树节点。
    /// SearchScope:用户可选择的查询范围
    /// TreeListControl1：Api和Library的树目录树。
    /// </summary>
    public partial class InstructionWizardTreeView
    {
        private InstructionWizardTreeVM vm;
        private InstructionWizardManager instructionWizardManager;

        public InstructionWizardTreeView(InstructionWizardManager instructionWizardManager)
        {
            InitializeComponent();
            this.instructionWizardManager = instructionWizardManager;
            this.DataContext = vm = new InstructionWizardTreeVM(instructionWizardManager);
            // Starts the scope combo box on its first entry, so a scope is selected before the
            // user picks one.
            SearchScopeComboBox.SelectedIndex = 0;
            AttachEvent();
        }

        private void AttachEvent()
        {
            vm.ResetSearchTextEvent += ResetSearchText;
            Loaded += InstructionWizardTreeView_Loaded;
        }

     
        private void InstructionWizardTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first, so the expand and collapse pass runs only on the first Loaded
            // and not on later reloads.
            Loaded -= InstructionWizardTreeView_Loaded;
            // Expanding and then collapsing every node leaves the tree fully collapsed once each
            // node has been expanded one time.
            TreeListView1.ExpandAllNodes();
            TreeListView1.CollapseAllNodes();
        }

        public void InitSelectedItem(ApiInfo apiInfo)
        {
            TreeListView1.ExpandAllNodes();
            TreeListView1.CollapseAllNodes();

            IInstructionWizardTreeNode treeNode = null;
            // If the lookup fails, treeNode stays null and the fallback below runs. If the
            // fallback root has no children, FirstOrDefault yields null and SelectedItem becomes
            // null.
            if (TryGetTreeNode(apiInfo, out treeNode))
            {
                vm.SelectedItem = treeNode;
            }
            if (treeNode == null) //树节点找不到时，默认选中函数块根节点或者API根节点
            {
                if (instructionWizardManager.HideApi)
                {
                    vm.SelectedItem = instructionWizardManager.RootFunctionBlock.Children.FirstOrDefault();
                }
                else
                {
                    vm.SelectedItem = instructionWizardManager.RootApi.Children.FirstOrDefault();
                }
            }

            // The null-conditional chain avoids touching a search control that is missing, and
            // clears the text only when some is present.
            if (TreeListView1?.SearchControl?.SearchText != null)
            {
                TreeListView1.SearchControl.SearchText = ""; //消除残留的搜索结果
            }
        }


        /// <summary>
        /// Returns false when apiInfo is null, when the manager or its ApiInfos is null or empty,
        /// when the scope is All (no branch handles it), when no entry matches, or when the match
        /// has a null TreeNodeReference. API, FB and FC entries match by name alone. Library
        /// entries also need the same namespace, so two library entries with equal names in
        /// different namespaces stay distinct.
        /// </summary>
        private bool TryGetTreeNode(ApiInfo apiInfo, out IInstructionWizardTreeNode treeNode)
        {
            treeNode = null;
            if (apiInfo != null && instructionWizardManager?.ApiInfos?.Any() == true)
            {
                if (apiInfo.SearchScope == SearchScope.API || apiInfo.SearchScope == SearchScope.FB ||
                    apiInfo.SearchScope == SearchScope.FC)
                {
                    treeNode = instructionWizardManager.ApiInfos
                        .FirstOrDefault(x => instructionWizardManager.IsTheSameName(x, apiInfo.Name))?.TreeNodeReference;
                }
                else if (apiInfo.SearchScope == SearchScope.Library)
                {
                    treeNode = instructionWizardManager.ApiInfos
                        .FirstOrDefault(x =>
                            instructionWizardManager.IsTheSameNameAndNameSpace(x, apiInfo.Name, apiInfo.NameSpace))
                        ?.TreeNodeReference;
                }
            }

            if (treeNode != null)
            {
                return true;
            }

            return false;
        }

        public void SetSearchScope(SearchScope searchScope)
        {
            vm.SearchScope = searchScope;
        }

        /// <summary>
        /// Raised through the view model's ResetSearchTextEvent. Unlike InitSelectedItem, it
        /// expects the tree's SearchControl to exist.
        /// </summary>
        public void ResetSearchText()
        {
            TreeListView1.SearchControl.SearchText = "";
        }

        public void FocusSearchPanel()
        {
            TreeListView1.SearchControl.Focus();
        }

        private void TreeListView1_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts keyboard focus in the search box as soon as the tree has loaded.
            FocusSearchPanel();
            Loaded -= TreeListView1_Loaded;
        }
    }
}
