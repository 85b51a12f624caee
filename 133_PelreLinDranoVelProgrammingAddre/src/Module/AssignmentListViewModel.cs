/*
 * View model for the assignment list panel. It exposes a collection of context-menu commands,
 * created on first read, and takes part in command rerouting by returning no handler for any
 * command.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Effects;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AssignmentListViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region Properties

        /// <summary>
        /// Created on the first read and reused afterwards, so every binding gets the same
        /// instance; it starts empty.
        /// </summary>
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (this.contextMenuCommands == null)
                {
                    this.contextMenuCommands = new ObservableCollection<ICommandModel>();
                }

                return this.contextMenuCommands;
            }
        }

        #endregion Properties

        #region Constructors

        public AssignmentListViewModel()
        {

        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Returns null for every command passed in.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }

        #endregion Methods

        #region Fields

        private ObservableCollection<ICommandModel> contextMenuCommands;

        #endregion Fields

    }
}
