/*
 * A settings control creates its own view model, and on every load it fills the settings tree,
 * reselects the remembered row, expands all nodes and prepares both color template views. Tree
 * clicks record the selected row's position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorUISettingView.xaml 的交互邏輯
    /// </summary>
    public partial class TextEditorUISettingView : UserControl
    {
        /// <summary>
        /// Loaded can fire again whenever the control re-enters the visual tree, so this flag keeps
        /// view-model events from being attached twice.
        /// </summary>
        private bool HasInitTemplateView = false;

        public TextEditorUISettingView()
        {
            this.InitializeComponent();
            this.DataContext = new TextEditorUISettingViewModel();
            this.Loaded += TextEditorUISettingView_Loaded;
        }

        private void TextEditorUISettingView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as TextEditorUISettingViewModel;
            vm.SetSettingItemsTree();
            // Restores the row saved by treeView_MouseButtonDown, keeping the last selection
            // across reloads.
            vm.SelectedItem = vm.TreeNodeItems[vm.SelectedRowIndex];
            this.treeListView.ExpandAllNodes();
            vm.InitTextEditorOfflineColorTemplateView();
            vm.InitTextEditorOnlineColorTemplateView();

            if (!this.HasInitTemplateView)
            {
                vm.AttachEvents();
                this.HasInitTemplateView = true;
            }
        }

        private void treeView_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as TextEditorUISettingViewModel;
            // Stores the selection's position for the next Loaded handler.
            vm.SelectedRowIndex = vm.TreeNodeItems.IndexOf(vm.SelectedItem);
        }
    }
    
}
