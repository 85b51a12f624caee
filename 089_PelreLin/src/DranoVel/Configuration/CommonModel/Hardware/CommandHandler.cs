/*
 * Connects four clipboard-style edit commands (cut, copy, paste, delete) to the module editor of a
 * module setting manager. Each nested handler implements ICommandHandler. Its Update decides
 * whether the command is enabled, and its Run carries out the edit. Both methods read the selected
 * rack and that rack's selected module from the manager at call time, rather than keeping a copy.
 * When either is null, Run does nothing and Update disables the command.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Only a container for the nested handlers: it keeps no state, and its constructor does
    /// nothing.
    /// </summary>
    public class CommandHandler
    {
        public CommandHandler() { }

        /// <summary>
        /// Cut handler: Run calls execuCutModule and Update asks CanExecuteCut, each with the
        /// selected module and its rack.
        /// </summary>
        public class CutCommandHandler : ICommandHandler
        {
            /// <summary>
            /// Assigned once in the constructor and read again on every Run and Update call, so
            /// each call sees the current selection.
            /// </summary>
            IModuleSettingManager moduleSettingManager;

            public CutCommandHandler(IModuleSettingManager moduleMgr) {
                moduleSettingManager = moduleMgr;
            }

            public void Run(CommandViewModel command)
            {
                // Both the rack and its selected module must be non-null, because the editor call
                // below takes both; with no selection the command is quietly ignored.
                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    moduleSettingManager.ModuleEdit.execuCutModule(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                
            }

            public void Update(CommandViewModel command)
            {
                // Starts false, so with no selected rack or module the command is shown disabled
                // without asking the editor.
                bool isEnabled = false;

                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    isEnabled = moduleSettingManager.ModuleEdit.CanExecuteCut(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                // Assigned on every path, so an enabled state from an earlier Update is always
                // overwritten.
                command.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Copy handler: the same null guard and enable pattern as cut, routed to execuCopyModule
        /// and CanExecuteCopy.
        /// </summary>
        public class CopyCommandHandler : ICommandHandler
        {
            IModuleSettingManager moduleSettingManager;

            public CopyCommandHandler(IModuleSettingManager moduleMgr){
                moduleSettingManager = moduleMgr;
            }

            public void Run(CommandViewModel command)
            {
                
                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    moduleSettingManager.ModuleEdit.execuCopyModule(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                
            }

            public void Update(CommandViewModel command)
            {
                
                bool isEnabled = false;

                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    // The editor alone decides whether the selected module in this rack can be
                    // copied.
                    isEnabled = moduleSettingManager.ModuleEdit.CanExecuteCopy(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                command.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Paste handler: it also requires a selected module, not just a rack, before Run or Update
        /// reaches the editor.
        /// </summary>
        public class PasteCommandHandler : ICommandHandler
        {
            IModuleSettingManager moduleSettingManager;

            public PasteCommandHandler(IModuleSettingManager moduleMgr) {
                moduleSettingManager = moduleMgr;
            }

            public void Run(CommandViewModel command) {

                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    moduleSettingManager.ModuleEdit.execuPasteModule(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                
            }

            public void Update(CommandViewModel command) {
                
                bool isEnabled =false;

                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    // With a rack selected but no module selected, paste stays disabled and
                    // CanExecutePaste is never called.
                    isEnabled = moduleSettingManager.ModuleEdit.CanExecutePaste(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                
                command.IsEnabled = isEnabled;

            }
        }

        /// <summary>
        /// Delete handler: it follows the same guard pattern and routes to execuDeleteModule and
        /// CanExecuteDelete.
        /// </summary>
        public class DeleteCommandHandler : ICommandHandler
        {
            IModuleSettingManager moduleSettingManager;

            public DeleteCommandHandler(IModuleSettingManager moduleMgr)
            {
                moduleSettingManager = moduleMgr;
            }

            public void Run(CommandViewModel command)
            {
                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    moduleSettingManager.ModuleEdit.execuDeleteModule(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, moduleSettingManager.VirtualRackList.SelectedRack);
                }
                
            }

            public void Update(CommandViewModel command)
            {
                
                bool isEnabled = false;

                if (moduleSettingManager.VirtualRackList.SelectedRack != null && moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null) {
                    // Unlike the other three checks, CanExecuteDelete receives only the module,
                    // even though execuDeleteModule in Run also receives the rack.
                    isEnabled = moduleSettingManager.ModuleEdit.CanExecuteDelete(moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule);
                }
                command.IsEnabled = isEnabled;
            }
        }
    }
}
