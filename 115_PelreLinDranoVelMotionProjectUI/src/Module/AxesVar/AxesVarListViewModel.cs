/*
 * View model of the axes-variable list. It exposes the AxesVarManager's worksheet list and builds
 * a context menu from the tree node manager. Copy, paste and delete are routed to the tree node
 * whose ContentId matches the selected sheet's GlobalId. It tracks a current worksheet, moving
 * event subscriptions from the old sheet to the new one, and follows the device's CanNotEdit flag.
 * AxesVarManager and AxesVarTreeNodeManager must be set before sheets are selected or switched,
 * since both are dereferenced there.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Checker.Tag;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Motion.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using System.CodeDom;
using PelreLin.DranoVel.Motion.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Motion.AxesTag.Parser;
using PelreLin.DranoVel.Motion.Project.Instance;
using PelreLin.DranoVel.Programming.Utility.Error;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    public class AxesVarListViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        /// <summary>
        /// Rebuilt in place rather than replaced, so views bound through ContextMenuCommands keep
        /// the same collection instance.
        /// </summary>
        private ObservableCollection<ICommandModel> axesVarContextMenu = new ObservableCollection<ICommandModel>();
        private CommandViewModel deleteCommand;

        private AxesVarWorkSheet currentAxesVarWorkSheet;

        private AxisParameterReader axisParameterReader;

        /// <summary>
        /// Raised from the SelectedAxesVarWorkSheet setter via OnClickWorkSheet.
        /// </summary>
        public event Action<AxesVarWorkSheet> ClickCurrentWorkSheet;

        public AxesVarListViewModel() : base()
        {
        }

        public AxesVarManager AxesVarManager
        {
            get
            {
                return GetProperty(() => AxesVarManager);
            }
            set
            {
                SetProperty(() => AxesVarManager, value);
                // AxesVarWorkSheetList is derived from the manager, so its change is announced
                // here. A null manager yields a null list.
                this.RaisePropertyChanged(() => AxesVarWorkSheetList);
            }
        }

        public AxesVarTreeNodeManager AxesVarTreeNodeManager
        {
            get
            {
                return GetProperty(() => AxesVarTreeNodeManager);
            }
            set
            {
                // The callback rebuilds the context menu every time the tree node manager is
                // replaced.
                SetProperty(() => AxesVarTreeNodeManager, value, () => OnAxesVarContextMenuChanged());
            }
        }

        public IEnumerable<ICommandModel> ContextMenuCommands => axesVarContextMenu;

        public ObservableCollection<AxesVarWorkSheet> AxesVarWorkSheetList
        {
            get => AxesVarManager?.AxesVarWorkSheetList;
        }

        public AxesVarWorkSheet SelectedAxesVarWorkSheet
        {
            get
            {
                return GetProperty(() => SelectedAxesVarWorkSheet);
            }
            set
            {
                // Every selection change raises ClickCurrentWorkSheet, including a change to null.
                SetProperty(() => SelectedAxesVarWorkSheet, value, () => OnClickWorkSheet());
            }
        }

        public CommandViewModel DeleteCommand
        {
            get
            {
                // Created lazily once. The same instance is appended on each context-menu rebuild.
                if (deleteCommand == null)
                {
                    deleteCommand = new DeleteCommand();
                }
                return deleteCommand;
            }
        }

        /// <summary>
        /// Hides the base member with new but reads and writes the same base DeviceInfoObject. The
        /// setter registers DeviceDataChanged on the new device and raises CanNotEdit and IsEnabled
        /// so bindings re-read them.
        /// </summary>
        public new DeviceInfoObject AxesDeviceInfoObject
        {
            get => DeviceInfoObject;
            set
            {
                DeviceInfoObject = value;
                if (DeviceInfoObject != null)
                {
                    DeviceInfoObject.WeekRegisterEvent(DeviceDataChanged);
                }
                RaisePropertyChanged("CanNotEdit");
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool CanNotEdit
        {
            get
            {
                // With no device assigned, the list counts as editable.
                if (AxesDeviceInfoObject != null)
                {
                    return AxesDeviceInfoObject.CanNotEdit;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public Func<String, Boolean> CheckNameDuplicated
        {
            get;
            set;
        }

        public AddressManager AddressManager
        {
            get;
            set;
        }

        public KeyWordManager KeyWordManager
        {
            get;
            set;
        }

        public VarTypeChecker VarTypeChecker
        {
            get;
            set;
        }

        public AxisParameterReader AxisParameterReader
        {
            get
            {
                return axisParameterReader;
            }
            set
            {
                axisParameterReader = value;
            }
        }
        public int CheckAxesUpperLimit
        {
            get;
            set;
        }
        public ICsvImportManager CsvImportManager
        {
            get;
            set;
        }

        public AxesVarWorkSheet AxesVarWorkSheet
        {
            get
            {
                return currentAxesVarWorkSheet;
            }
        }

        public bool AxesVariableTableIsEnabled
        {
            get
            {
                return currentAxesVarWorkSheet != null;
            }
        }

        public AxesVarWorkSheet CurrentAxesVarWorkSheet
        {
            get
            {
                return this.currentAxesVarWorkSheet;
            }
            set
            {
                // Assigning the sheet that is already current does nothing, so its handlers are
                // not attached again.
                if (this.currentAxesVarWorkSheet != value)
                {
                    // clear current containtment
                    if (this.currentAxesVarWorkSheet != null)
                    {
                        if (this.currentAxesVarWorkSheet.AxesParameterWorkSheet != null)
                        {
                            // Unsubscribing before the switch stops the previous parameter sheet
                            // from calling back into this view model.
                            this.currentAxesVarWorkSheet.AxesParameterWorkSheet.CollectionChanged -= AxisParameterWorkSheetCollectionChanged;
                        }
                    }

                    // This detaches the list handlers; the sheets in AxesVarWorkSheetList stay
                    // in the list and are not disposed.
                    DetachAxesVariableViewModels();
                    this.currentAxesVarWorkSheet = value;
                    // Raised after the field is set, so bindings read the new sheet's state.
                    this.RaisePropertyChanged(() => (AxesVariableTableIsEnabled));

                    // create new containtment
                    if (this.currentAxesVarWorkSheet != null)
                    {
                        // A sheet without an AxesParameterWorkSheet leaves the list handler
                        // detached. Until a sheet that has one is chosen, adds and removes in
                        // AxesVarWorkSheetList are not tracked.
                        if (this.currentAxesVarWorkSheet.AxesParameterWorkSheet != null)
                        {
                            // Subscribes on each switch to a sheet that has a parameter sheet;
                            // it is removed again first above, so it is never
                            // attached twice.
                            this.AxesVarWorkSheetList.CollectionChanged += AxesVariables_CollectionChanged;
                            CreateAllAxisParameters();
                            this.currentAxesVarWorkSheet.AxesParameterWorkSheet.CollectionChanged += AxisParameterWorkSheetCollectionChanged;
                        }
                    }
                }
            }
        }

        public ProjectNotifyCenter ProjectNotifyCenter { get; set; }

        private void DeviceDataChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only CanNotEdit changes are forwarded; other device properties are ignored.
            if (args.PropertyName == "CanNotEdit")
            {
                RaisePropertyChanged("CanNotEdit");
                RaisePropertyChanged("IsEnabled");
            }
        }

        protected void OnAxesVarContextMenuChanged()
        {
            // Clearing first keeps repeated tree-manager assignments from stacking duplicate
            // entries.
            axesVarContextMenu.Clear();

            if (AxesVarTreeNodeManager != null)
            {
                foreach (ICommandModel command in AxesVarTreeNodeManager?.AxesVarMotherNode?.ContextMenuViewModel?.ContextMenuCommands)
                {
                    // Only the command keyed "MOT_AddAxis" is kept, and DeleteCommand is appended
                    // last. For example, a mother-node menu of three commands with one keyed
                    // "MOT_AddAxis" yields two entries: that command, then DeleteCommand.
                    if (!string.IsNullOrEmpty(command.Key) && command.Key.Equals("MOT_AddAxis"))
                    {
                        axesVarContextMenu.Add(command);
                    }
                }
                axesVarContextMenu.Add(DeleteCommand);
                this.RaisePropertyChanged(() => (ContextMenuCommands));
            }
        }

        /// <summary>
        /// Looks up the tree node whose ContentId equals the selected sheet's GlobalId and runs the
        /// handler that node gives for the command. Nothing happens when there is no selection, no
        /// matching node, a node that is not an ICommandRerouter, or no handler.
        /// </summary>
        public void CommandExecuted(CommandViewModel command)
        {
            if (SelectedAxesVarWorkSheet != null)
            {
                var node = AxesVarTreeNodeManager.AxesVarMotherNode.Nodes.FirstOrDefault(item =>
                {
                    return item.ContentId.Equals(this.SelectedAxesVarWorkSheet.GlobalId);
                });
                if (node != null)
                {
                    var commandRerouter = node as ICommandRerouter;
                    var commandHandler = commandRerouter?.GetCommandHandler(command);
                    if (commandHandler != null)
                    {
                        commandHandler.Run(command);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same node lookup, then lets the handler's Update set command.IsEnabled and
        /// reads it back. Any missing step leaves the result false.
        /// </summary>
        public bool CanCommandExecuted(CommandViewModel command)
        {
            bool isEnabled = false;
            if (this.SelectedAxesVarWorkSheet != null)
            {
                var node = AxesVarTreeNodeManager.AxesVarMotherNode.Nodes.FirstOrDefault(item =>
                {
                    return item.ContentId.Equals(this.SelectedAxesVarWorkSheet.GlobalId);
                });
                if (node != null)
                {
                    var commandRerouter = node as ICommandRerouter;
                    var commandHandler = commandRerouter?.GetCommandHandler(command);
                    if (commandHandler != null)
                    {
                        commandHandler.Update(command);
                        isEnabled = command.IsEnabled;
                    }
                }
            }

            return isEnabled;
        }

        private void OnClickWorkSheet()
        {
            this.ClickCurrentWorkSheet?.Invoke(SelectedAxesVarWorkSheet);
        }

        /// <summary>
        /// Only a DeleteCommand gets a handler; any other command returns null, so callers must
        /// accept null.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (command is DeleteCommand)
            {
                commandHandler = new DeleteCommandHandler(this);
            }

            return commandHandler;
        }

        /// <summary>
        /// Removing a handler that was never added is a no-op in C#. Looping over every sheet is
        /// therefore fine even for sheets that never received AxisVariableModel_PropertyChanged.
        /// </summary>
        private void DetachAxesVariableViewModels()
        {
            if (AxesVarWorkSheetList != null)
            {
                AxesVarWorkSheetList.CollectionChanged -= AxesVariables_CollectionChanged;

                foreach (var axisVar in AxesVarWorkSheetList)
                {
                    axisVar.PropertyChanged -= AxisVariableModel_PropertyChanged;
                }
            }
        }
        private void CreateAllAxisParameters()
        {
            if (currentAxesVarWorkSheet != null)
            {
                var paramTable = currentAxesVarWorkSheet.VariableWorkSheet;
            }
        }

        private void AxisParameterWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void AxesVariables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Reset, Replace and Move change nothing here, so
            // sheets leaving the list that way are neither disposed nor unsubscribed.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AxesVarWorkSheet axisVar in e.NewItems)
                {
                    axisVar.PropertyChanged += AxisVariableModel_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AxesVarWorkSheet axisVar in e.OldItems)
                {
                    // While this handler is attached, removing a sheet from the list also disposes
                    // it. Code that removes a sheet in order to re-insert it gets back a disposed
                    // object.
                    axisVar.Dispose();
                    axisVar.PropertyChanged -= AxisVariableModel_PropertyChanged;
                }
            }
        }

        private void AxisVariableModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
