/*
 * A modal window that lets the user pick a module from a toolbox tree. It builds a
 * ModuleListToolBoxViewModel for the given manager and module, and makes that view model the
 * toolbox's tab and selection. It closes itself when the view model raises RequestClose.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// 模块列表选择视图
    /// </summary>
    public partial class ModuleListToolBoxView : DevExpress.Xpf.Core.DXWindow
    {
        public ModuleListToolBoxView(ModuleSettingManager moduleManager, IModule module)
        {
            InitializeComponent();
            var toolBoxVM = new ModuleListToolBoxViewModel("", moduleManager, module, false);
            // ToolBoxView is created on first access and cached, so the three statements below
            // configure one toolbox view model. They make this view model its tab item and
            // selected tab, and they turn docking off inside the dialog.
            DIATreeView list = new DIATreeView(toolBoxVM);
            (toolBoxVM.ToolBoxView.DataContext as UIFramework.Modules.ToolBox.ToolBoxViewModel).ToolBoxTabItem = toolBoxVM;
            (toolBoxVM.ToolBoxView.DataContext as UIFramework.Modules.ToolBox.ToolBoxViewModel).AllowDock = false;
            (toolBoxVM.ToolBoxView.DataContext as UIFramework.Modules.ToolBox.ToolBoxViewModel).TabViewModel.SelectedItem = toolBoxVM;
            this.DataContext = toolBoxVM;

            // The RequestClose subscription is made in Loaded, after the DataContext has been
            // assigned, and it is attached only when the DataContext implements ICloseable.
            this.Loaded += (s, e) =>
            {
                if (this.DataContext is ICloseable)
                {
                    (this.DataContext as ICloseable).RequestClose += (_, __) => this.Close();
                }
            };
        }
    }
}
