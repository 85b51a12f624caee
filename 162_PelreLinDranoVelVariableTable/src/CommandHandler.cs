/*
 * Adapts commands of a VariableTableViewModel to the ICommandHandler interface so that generic
 * menu or toolbar entries can drive them. Each handler keeps the view model passed to its
 * constructor. Run executes one of that view model's commands with a null parameter, and Update
 * copies that command's CanExecute result onto the CommandViewModel. Seven handlers also copy it
 * onto IsVisible, so their entries disappear instead of greying out when the command cannot run.
 * The regions group the handlers for the address, initial value and comment context menus.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.VariableTable
{
    public class CommandHandler
    {
    }

    public class CutCommandHandler : ICommandHandler
    {
        /// <summary>
        /// The view model whose commands this handler forwards to; it is set once in the
        /// constructor, and a null one makes both Run and Update throw.
        /// </summary>
        VariableTableViewModel vm;
        public CutCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// The command gets a null parameter, so whatever it acts on must come from the view
        /// model's own state; Run does not check CanExecute before executing.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            vm.CutCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // IsEnabled holds the CanExecute answer only as of this call and is not tracked
            // afterwards, so the entry keeps that state until Update runs again.
            command.IsEnabled = vm.CutCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Same forwarding pattern, bound to CopyCommand; only the enabled state changes, so the entry
    /// stays visible when copying is unavailable.
    /// </summary>
    public class CopyCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public CopyCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.CopyCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CopyCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Forwards to PasteCommand; whether pasting is possible is decided entirely by that command's
    /// CanExecute, which is queried with a null parameter.
    /// </summary>
    public class PasteCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public PasteCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.PasteCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.PasteCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Forwards to DeleteCommand and greys the entry out, without hiding it, when the command
    /// reports it cannot execute.
    /// </summary>
    public class DeleteCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public DeleteCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.DeleteCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DeleteCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Bound to UndoCommand; its enabled state comes from that command alone, independent of the
    /// redo handler below.
    /// </summary>
    public class UndoCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public UndoCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.UndoCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.UndoCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Bound to RedoCommand; its enabled state comes from RedoCommand only, not from UndoCommand.
    /// </summary>
    public class RedoCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public RedoCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.RedoCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.RedoCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Adding a variable runs the view model's AddCommand, and the entry's enabled state follows
    /// AddCommand.CanExecute.
    /// </summary>
    public class AddVariableCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public AddVariableCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.AddCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.AddCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Moving a variable up maps to UpCommand, whose CanExecute alone decides whether the entry is
    /// enabled.
    /// </summary>
    public class MoveUpVariableCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public MoveUpVariableCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.UpCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.UpCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Moving a variable down maps to DownCommand; the entry is greyed out, not hidden, when it
    /// cannot run.
    /// </summary>
    public class MoveDownVariableCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public MoveDownVariableCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.DownCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DownCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// One of the handlers that also sets IsVisible, so this entry is hidden whenever
    /// ImportSearchTagCommand cannot execute.
    /// </summary>
    public class ImportSearchTagCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public ImportSearchTagCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.ImportSearchTagCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.ImportSearchTagCommand.CanExecute(null);
            // CanExecute is evaluated a second time here instead of reusing the first result, so
            // the two flags agree only if the answer does not change between the calls.
            command.IsVisible = vm.ImportSearchTagCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Forwards to RemoveAllAddressCommand and toggles only the enabled state.
    /// </summary>
    public class RemoveAllAddressCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public RemoveAllAddressCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.RemoveAllAddressCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.RemoveAllAddressCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Both flags follow MoveToGlobalVarTableCommand.CanExecute, so the entry appears only when the
    /// move can run.
    /// </summary>
    public class MoveToGlobalVarTableCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public MoveToGlobalVarTableCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.MoveToGlobalVarTableCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.MoveToGlobalVarTableCommand.CanExecute(null);
            command.IsVisible = vm.MoveToGlobalVarTableCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Forwards to DeleteUnusedVarsCommand; the entry stays visible and is only disabled when the
    /// command cannot run.
    /// </summary>
    public class DeleteUnusedVarsCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public DeleteUnusedVarsCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.DeleteUnusedVarsCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DeleteUnusedVarsCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Enabled and visible both follow AddVariableToMonitorTableCommand.CanExecute, each read
    /// through its own call.
    /// </summary>
    public class AddVariableToMonitorTableCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public AddVariableToMonitorTableCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.AddVariableToMonitorTableCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.AddVariableToMonitorTableCommand.CanExecute(null);
            command.IsVisible = vm.AddVariableToMonitorTableCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Same show-or-hide pattern as the monitor table handler, driven by
    /// AddVariableToDataTracerCommand.
    /// </summary>
    public class AddVariableToDataTracerCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public AddVariableToDataTracerCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.AddVariableToDataTracerCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.AddVariableToDataTracerCommand.CanExecute(null);
            command.IsVisible = vm.AddVariableToDataTracerCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Same show-or-hide pattern again, driven by AddVariableToDataLoggerCommand.
    /// </summary>
    public class AddVariableToDataLoggerCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public AddVariableToDataLoggerCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.AddVariableToDataLoggerCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.AddVariableToDataLoggerCommand.CanExecute(null);
            command.IsVisible = vm.AddVariableToDataLoggerCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Hidden as well as disabled whenever AutoAllocateAddressCommand reports it cannot execute.
    /// </summary>
    public class AutoAllocateAddressCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public AutoAllocateAddressCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.AutoAllocateAddressCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.AutoAllocateAddressCommand.CanExecute(null);
            command.IsVisible = vm.AutoAllocateAddressCommand.CanExecute(null);
        }
    }

    #region 地址右键菜单列表
    /// <summary>
    /// First of the address context menu handlers; forwards to SelectAllCommand and toggles only
    /// the enabled state.
    /// </summary>
    public class SelectAllCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public SelectAllCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.SelectAllCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.SelectAllCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Forwards to RemoveSelectedAddressCommand; the entry stays visible even when nothing can be
    /// removed.
    /// </summary>
    public class RemoveSelectedAddressCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public RemoveSelectedAddressCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.RemoveSelectedAddressCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.RemoveSelectedAddressCommand.CanExecute(null);
        }
    }
    #endregion

    #region 初始化值右键菜单列表
    /// <summary>
    /// The only initial value context menu handler; it forwards to RemoveSelectedInitValueCommand
    /// and updates only the enabled state.
    /// </summary>
    public class RemoveSelectedInitValueCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public RemoveSelectedInitValueCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.RemoveSelectedInitValueCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.RemoveSelectedInitValueCommand.CanExecute(null);
        }
    }
    #endregion
    
    #region 注释右键菜单列表
    /// <summary>
    /// The comment context menu handler, hidden as well as disabled when
    /// RemoveSelectedSubCmtCommand cannot execute.
    /// </summary>
    public class RemoveSelectedSubCmtCommandHandler : ICommandHandler
    {
        VariableTableViewModel vm;
        public RemoveSelectedSubCmtCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.RemoveSelectedSubCmtCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.RemoveSelectedSubCmtCommand.CanExecute(null);
            command.IsVisible = vm.RemoveSelectedSubCmtCommand.CanExecute(null);
        }
    }
    #endregion
}
