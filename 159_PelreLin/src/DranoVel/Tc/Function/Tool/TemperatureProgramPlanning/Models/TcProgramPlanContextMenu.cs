/*
 * Builds a context menu offering import and export for a temperature program plan, with both
 * commands routed to the TcProgramPlanManager passed to the constructor. The constructor adds the
 * commands from GetContextCommands in their listed order, and GetCommandHandler later maps each
 * menu command to a handler that forwards to the manager and is always enabled.
 */
using System.Collections.Generic;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    public class TcProgramPlanContextMenu : ContextMenuViewModel
    {
        /// <summary>
        /// Set once in the constructor and dereferenced by both handlers, so it must be non-null
        /// before any menu command runs.
        /// </summary>
        private TcProgramPlanManager Manager;

        public TcProgramPlanContextMenu(TcProgramPlanManager manager)
        {
            Manager = manager;
            foreach (ICommandModel contextCommand in GetContextCommands())
            {
                ContextMenuCommands.Add(contextCommand);
                // Export comes second in the list, so the final menu order is import, export,
                // separator.
                if (contextCommand is ExportCommand)
                {
                    ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
                }
            }
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is ImportCommand)
            {
                handler = new DelegateCommandHandler(OnImport, CanEnable);
            }
            else if (command is ExportCommand)
            {
                return new DelegateCommandHandler(OnExport, CanEnable);
            }

            // Any command other than import or export gets null, so this menu supplies no handler
            // for it.
            return handler;
        }

        private bool CanEnable()
        {
            return true;
        }
        private void OnImport()
        {
            Manager.OnImport();
        }

        private void OnExport()
        {
            Manager.OnExport();
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            var exportCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand));
            var importCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand));
            UIFrameworkManager.CommandManager.GetCommand(typeof(UpdateDeviceCommand));

            return new CommandViewModel[] {importCommand, exportCommand };
        }
    }
}
