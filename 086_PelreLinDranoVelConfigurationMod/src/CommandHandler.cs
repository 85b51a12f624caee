/*
 * Wires the module editing commands (open parameters, cut, copy, paste, delete) to a shared
 * ModuleSettingManager. Each handler keeps the manager passed to its constructor. It reads the
 * selected rack and that rack's selected module at call time, so Update and Run always act on the
 * current selection. Update sets the command's IsEnabled flag. The clipboard and delete handlers
 * pass the selected module and rack to the manager's ModuleEdit object, both for the enablement
 * check and for the action.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// Holds no state and has only an empty constructor; the handlers below do not refer to it.
    /// </summary>
    public class CommandHandler
    {
        public CommandHandler()
        {

        }
    }
    /// <summary>
    /// 编辑模块参数指令，命令执行操作类
    /// </summary>
    public class OpenParameterViewCommandHandler : ICommandHandler
    {
        /// <summary>
        /// The manager whose selected rack and module drive this command; the null-conditional
        /// reads below tolerate a missing manager, rack or selection.
        /// </summary>
        private ModuleSettingManager moduleSettingManager;
        public OpenParameterViewCommandHandler(ModuleSettingManager moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }
        /// <summary>
        /// Chooses by module kind. A dummy placeholder opens the module picker as a modal dialog,
        /// which adds the chosen module to the selected rack. A real module triggers its
        /// DoubleClick action instead. With no selection nothing happens.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            var selectModule = moduleSettingManager?.SelectRack?.SelectModule;
            if (selectModule != null && selectModule.IsDummyModule)
            {
                ModuleListToolBoxView moduleListToolBoxView = new ModuleListToolBoxView(moduleSettingManager, selectModule);
                moduleListToolBoxView.ShowDialog();
            }
            else if (selectModule != null && !selectModule.IsDummyModule)
            {
                selectModule.DoubleClick?.Invoke();
            }
        }

        /// <summary>
        /// The command is enabled for any dummy module, and for a real module only when its type is
        /// ENTRYSLOT. A missing manager, rack or selection leaves it disabled. Example: a real
        /// module of any other type gives false.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            bool isEnable = false;
            if (moduleSettingManager?.SelectRack?.SelectModule?.IsDummyModule == true)
            {
                isEnable = true;
            }
            else if (moduleSettingManager?.SelectRack?.SelectModule?.IsDummyModule == false && moduleSettingManager.SelectRack.SelectModule.ModuleType == CommonModelQUAMEVIK.EnumData.ModuleType.ENTRYSLOT)
            {
                isEnable = true;
            }
            command.IsEnabled = isEnable;
        }
    }
    public class CutCommandHandler : ICommandHandler
    {
        private ModuleSettingManager moduleSettingManager;
        public CutCommandHandler(ModuleSettingManager moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }
        public void Run(CommandViewModel command)
        {
            var selectModule = moduleSettingManager.SelectRack.SelectModule;
            // The cut receives both the module and its rack, because the action works on the rack
            // as well as the module.
            moduleSettingManager.ModuleEdit.ExecuteCut(selectModule, moduleSettingManager?.SelectRack);
        }

        public void Update(CommandViewModel command)
        {
            // When there is no rack or selection, CanCut may receive null for either argument.
            command.IsEnabled = moduleSettingManager.ModuleEdit.CanCut(moduleSettingManager?.SelectRack?.SelectModule, moduleSettingManager?.SelectRack);
        }
    }
    public class CopyCommandHandler : ICommandHandler
    {

        private ModuleSettingManager moduleSettingManager;
        public CopyCommandHandler(ModuleSettingManager moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }
        public void Run(CommandViewModel command)
        {
            var selectModule = moduleSettingManager.SelectRack.SelectModule;
            // Copy needs only the module; the rack is passed only to CanCopy in Update.
            moduleSettingManager.ModuleEdit.ExecuteCopy(selectModule);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = moduleSettingManager.ModuleEdit.CanCopy(moduleSettingManager?.SelectRack?.SelectModule, moduleSettingManager?.SelectRack);
        }
    }
    public class PasteCommandHandler : ICommandHandler
    {
        private ModuleSettingManager moduleSettingManager;
        public PasteCommandHandler(ModuleSettingManager moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }
        public void Run(CommandViewModel command)
        {
            
            var selectModule = moduleSettingManager.SelectRack.SelectModule;
            // Paste is given the selected module and rack; what they mean as a paste target is
            // decided inside ExecutePaste.
            moduleSettingManager.ModuleEdit.ExecutePaste(selectModule, moduleSettingManager?.SelectRack);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = moduleSettingManager.ModuleEdit.CanPaste(moduleSettingManager?.SelectRack?.SelectModule, moduleSettingManager?.SelectRack);
        }
    }
    public class DeleteCommandHandler : ICommandHandler
    {
        private ModuleSettingManager moduleSettingManager;
        public DeleteCommandHandler(ModuleSettingManager moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }
        public void Run(CommandViewModel command)
        {
            var selectModule = moduleSettingManager.SelectRack.SelectModule;
            // Delete gets the same module and rack pair that CanDelete checked in Update.
            moduleSettingManager.ModuleEdit.ExecuteDelete(selectModule, moduleSettingManager?.SelectRack);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = moduleSettingManager.ModuleEdit.CanDelete(moduleSettingManager?.SelectRack?.SelectModule, moduleSettingManager?.SelectRack);
        }
    }
}
