using PelreLin.DIAStudio.Configuration.ModuleSetting.Base;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// The module picker of the hardware configuration: the products that fit the selected rack
    /// slot, to add a module there or to replace the module.
    /// </summary>
    public partial class ModListToolbox : DevExpress.Xpf.Core.DXWindow
    {
        public ModListToolbox(IModuleSettingManager moduleManager, IControllerModuleBase module, bool toBeReplaced)
        {
            InitializeComponent();
            var toolBoxVM = new ModListToolBoxViewModel("", moduleManager, module, toBeReplaced);
            new DIATreeView(toolBoxVM);
            var toolBox = toolBoxVM.ToolBoxView.DataContext as ToolBoxViewModel;
            toolBox.ToolBoxTabItem = toolBoxVM;
            toolBox.AllowDock = false;
            this.DataContext = toolBoxVM;

            // The close request is wired once the window has loaded.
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
