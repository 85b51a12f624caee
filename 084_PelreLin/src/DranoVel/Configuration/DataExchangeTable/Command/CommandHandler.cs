/*
 * Adapters that link UI commands to an IDataExCommand, one handler each for add, delete, cut,
 * copy, paste, move up and move down. Each handler keeps the IDataExCommand given to its
 * constructor. Run executes the matching command, and Update copies that command's CanExecute
 * result into IsEnabled; both pass a null parameter. CommandHandler itself has no members beyond
 * an empty constructor.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Runtime.CompilerServices;


namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Command
{
    public class CommandHandler
    {

        public CommandHandler()
        {
        }

    }


    public class AddDataExCommandHandler : ICommandHandler
    {

        /// <summary>
        /// Supplies AddCommand for both running and enabling; the same instance is used for the
        /// handler's whole life.
        /// </summary>
        private IDataExCommand dataEx;

        public AddDataExCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        /// <summary>
        /// Execute is called without first checking CanExecute; the enabled state set in Update is
        /// what stops it from being clicked.
        /// </summary>
        public void Run(CommandViewModel command)
        {         
            dataEx.AddCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // Because IsEnabled mirrors CanExecute(null), the UI button follows whatever state the
            // data exchange command reports.
            command.IsEnabled = dataEx.AddCommand.CanExecute(null);
        }
    }

    public class DeleteCommandHandler : ICommandHandler
    {

        private IDataExCommand dataEx;

        public DeleteCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        public void Run(CommandViewModel command)
        {
            dataEx.DeleteCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = dataEx.DeleteCommand.CanExecute(null);
        }
    }

    public class CutCommandHandler : ICommandHandler
    {
        private IDataExCommand dataEx;

        public CutCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        public void Run(CommandViewModel command)
        {
            dataEx.CutCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = dataEx.CutCommand.CanExecute(null);
        }
    }

    public class CopyCommandHandler : ICommandHandler
    {
        private IDataExCommand dataEx;

        public CopyCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        public void Run(CommandViewModel command)
        {
            dataEx.CopyCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = dataEx.CopyCommand.CanExecute(null);
        }
    }

    public class PasteCommandHandler : ICommandHandler
    {
        private IDataExCommand dataEx;

        public PasteCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        public void Run(CommandViewModel command)
        {
            dataEx.PasteCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = dataEx.PasteCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// Maps the move-up UI command onto the IDataExCommand member named UpCommand.
    /// </summary>
    public class MoveUpDataExCommandHandler : ICommandHandler
    {
        private IDataExCommand dataEx;

        public MoveUpDataExCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        public void Run(CommandViewModel command)
        {
            dataEx.UpCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = dataEx.UpCommand.CanExecute(null);
        }
    }


    /// <summary>
    /// Maps the move-down UI command onto the IDataExCommand member named DownCommand.
    /// </summary>
    public class MoveDownDataExCommandHandler : ICommandHandler
    {
        private IDataExCommand dataEx;

        public MoveDownDataExCommandHandler(IDataExCommand dataEx)
        {
            this.dataEx = dataEx;
        }

        public void Run(CommandViewModel command)
        {
            dataEx.DownCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = dataEx.DownCommand.CanExecute(null);
        }
    }
}
