/*
 * Hosts a WPF user control that binds to its own properties and lists a workspace manager's
 * commands. Three cached commands pass the selected workspace to callbacks set by the caller. A
 * change in the manager's delete-or-rename flag is re-raised as changes to both IsCanDo and the
 * workspace list. The manager subscription is dropped on Unloaded and restored on Loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.BribeLor.Modules.WorkspaceManager
{
    /// <summary>
    /// ManageWindowWorkspaceView.xaml 的交互逻辑
    /// </summary>
    public partial class ManageWindowWorkspaceView : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        WindowWorkspaceManager manager;

        public IEnumerable<ICommandModel> WindowWorkspaces
        {
            get { return manager.WindowWorkpaceCommands; }
        }

        /// <summary>
        /// Setting this raises no PropertyChanged, so only two-way bindings from the view keep it
        /// current.
        /// </summary>
        public ICommandModel WindowWorkspace
        {
            get;
            set;
        }

        System.Windows.Input.ICommand renameCommand;
        public System.Windows.Input.ICommand RenameCommand
        {
            get
            {
                // Each command is built once on first read and is always executable. It passes
                // WindowWorkspace as it is when run, which may be null, and does nothing if no
                // callback is set.
                return renameCommand ?? (renameCommand = DelegateCommandFactory.Create(() => OnRenameClick?.Invoke(WindowWorkspace), true));
            }
        }

        System.Windows.Input.ICommand deleteCommand;
        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = DelegateCommandFactory.Create(() => OnDeleteClick?.Invoke(WindowWorkspace), true));
            }
        }

        System.Windows.Input.ICommand closeCommand;
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = DelegateCommandFactory.Create(() => OnCloseClick?.Invoke(WindowWorkspace), true));
            }
        }

        public Action<ICommandModel> OnRenameClick
        {
            get;
            set;
        }

        public Action<ICommandModel> OnDeleteClick
        {
            get;
            set;
        }

        public Action<ICommandModel> OnCloseClick
        {
            get;
            set;
        }

        public bool IsCanDo
        {
            get
            {
                return manager.IsCanDeletedOrRename;
            }
        }

        public ManageWindowWorkspaceView(WindowWorkspaceManager manager) : this()
        {
            this.manager = manager;
            this.manager.PropertyChanged += Manager_PropertyChanged;
            // Setting DataContext to the control itself makes the XAML bindings resolve to these
            // properties.
            DataContext = this;
            Unloaded += ManageWindowWorkspaceView_Unloaded;
            Loaded += ManageWindowWorkspaceView_Loaded;
        }

        private void ManageWindowWorkspaceView_Loaded(object sender, RoutedEventArgs e)
        {
            // The constructor has already subscribed, so removing first keeps the handler from
            // being attached twice on the first load. Removing a handler that is not attached has
            // no effect.
            this.manager.PropertyChanged -= Manager_PropertyChanged;
            this.manager.PropertyChanged += Manager_PropertyChanged;
        }

        private void ManageWindowWorkspaceView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.manager.PropertyChanged -= Manager_PropertyChanged;
        }

        private void Manager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WindowWorkspaceManager.IsCanDeletedOrRename))
            {
                Raise(nameof(IsCanDo));
                // The list is re-announced as well, so bindings read the manager's command
                // collection again.
                Raise(nameof(WindowWorkspaces));
            }
        }

        private ManageWindowWorkspaceView()
        {
            InitializeComponent();
        }

        void Raise(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

    }
}
