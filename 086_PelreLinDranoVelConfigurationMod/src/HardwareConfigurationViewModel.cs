/*
 * Backs the hardware configuration panel. It holds a graphical designer view and a table designer
 * view, both built over the same ModuleSettingManager. Commands are not handled here:
 * GetCommandHandler forwards each command to the DataContext of whichever designer has focus, so
 * menu actions follow the view the user is working in.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// 硬件组态 UI 视图模型
    /// </summary>
    public class HardwareConfigurationViewModel : DeviceDocumentPanel, ICommandRerouter
    {
        /// <summary>
        /// 图形化视图
        /// </summary>
        private ModuleSettingDesignerView moduleSettingDesignerView;
        /// <summary>
        /// 表格视图
        /// </summary>
        private ModuleSettingDesignerTableView moduleSettingDesignerTableView;

        private ModuleSettingManager moduleSettingManager;
        public HardwareConfigurationViewModel(IModuleSetting IModuleSettingManager)
        {
            // The panel is not disposed when closed; disposal is left to
            // HardwareConfigurationView, which disposes this view model itself.
            IsEnableDisposeWhenClosed = false;
            this.DisplayName = "HWConfig";
            // The interface is cast with as, so any other IModuleSetting implementation yields
            // null, and both designers are then built with a null manager.
            this.moduleSettingManager = IModuleSettingManager as ModuleSettingManager;
            this.moduleSettingDesignerView = new ModuleSettingDesignerView(this.moduleSettingManager);
            this.moduleSettingDesignerTableView = new ModuleSettingDesignerTableView(this.moduleSettingManager);
        }

        /// <summary>
        /// 工具箱字典查询键:左下角工具箱显示 
        /// </summary>
        public string ToolBoxKey { get { return "BOP_TB_NW_Devicelist_tab1"; } set { } }

        /// <summary>
        /// Always returns true, so this property never hides the table view.
        /// </summary>
        public bool IsTableViewVisible
        {
            get
            {
                return true;
            }
        }
        public ModuleSettingDesignerView ModuleSettingDesignerView
        {
            get
            {
                return moduleSettingDesignerView;
            }

            set
            {
                moduleSettingDesignerView = value;
            }
        }
        public ModuleSettingDesignerTableView ModuleSettingDesignerTableView
        {
            get
            {
                return moduleSettingDesignerTableView;
            }

            set
            {
                moduleSettingDesignerTableView = value;
            }
        }

        /// <summary>
        /// Routing order is the focused graphical designer first, then the focused table designer.
        /// With neither focused, the graphical designer's DataContext is tried before the table's.
        /// A DataContext that is not an ICommandRerouter counts as missing, and the result is null
        /// when none is found.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandRerouter commandHandler = null;
            if(ModuleSettingDesignerView?.IsFocused==true)
            {
                commandHandler = ModuleSettingDesignerView?.DataContext as ICommandRerouter;
            }
            else if (ModuleSettingDesignerTableView?.IsFocused == true)
            {
                commandHandler = ModuleSettingDesignerTableView?.DataContext as ICommandRerouter;
            }
            else
            {
                commandHandler = ModuleSettingDesignerView?.DataContext as ICommandRerouter;
                if (commandHandler == null)
                {
                    commandHandler = ModuleSettingDesignerTableView?.DataContext as ICommandRerouter;
                }
            }  
            return commandHandler?.GetCommandHandler(command);
        }

        /// <summary>
        /// This panel supplies no toolbox items; callers receive null.
        /// </summary>
        public IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            return null;
        }
    }
}
