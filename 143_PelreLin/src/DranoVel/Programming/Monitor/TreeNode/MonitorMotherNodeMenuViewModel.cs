/*
 * Builds the right-click menu for the monitor tree's parent node and handles pasting monitor
 * tables into it. The constructor wires the node's paste hooks, then adds an add-table entry and
 * the shared online, offline, paste and property commands, with separators between the groups.
 * GetCommandHandler supplies the handlers for the new-folder and paste commands. Paste reads XML
 * from a custom clipboard format, renames clashing tables through MonitorTableManager and hands
 * the document to PasteFile.
 */
using PelreLin.DIAStudio.UIFramework.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Monitor.TreeNode
{
    using PelreLin.DranoVel.Programming.UI.Utility.Command;
    using PelreLin.DranoVel.Programming.UI.Utility.Menu;

    public class MonitorMotherNodeMenuViewModel : ContextMenuViewModel
    {
        #region Fields

        private readonly ITreeNodeItem node;

        private readonly DeviceOperationHolder deviceOperationHolder;

        private readonly MonitorTableManager monitorTableManager;

        #endregion

        #region Constructors and Destructors

        public MonitorMotherNodeMenuViewModel(ITreeNodeItem node, DeviceOperationHolder deviceOperationHolder, 
            MonitorTableManager monitorTableManager)
        {
            this.node = node;
            // Only program tree nodes carry paste hooks. Pointing them at this view model makes a
            // paste started from the node run the same clipboard check and paste logic as the
            // menu.
            var progNode = node as IProgramTreeNode;
            if (progNode != null)
            {
                progNode.CanPaste = this.CanPaste;
                progNode.PasteAction = this.PasteOperation;
            }

            this.deviceOperationHolder = deviceOperationHolder;

            this.monitorTableManager = monitorTableManager;


            #region Menu Options
            // The command raises the AddMonitorTable event, and does nothing when no handler is
            // subscribed.
            var addMonitorTable = new CommandViewModel("AddMonitorTable", DelegateCommandFactory.Create(() => this.AddMonitorTable?.Invoke()), null)
            {
                Key = "CMS_AddMonitorTable",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };

            this.ContextMenuCommands.Add(addMonitorTable);

            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
            #endregion
        }

        #endregion

        #region Public Events

        public event Action AddMonitorTable;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns null for any command other than NewFolderCommand and PasteCommand. The
        /// new-folder handler gets a filter that admits only MonitorTableTreeNode items, and the
        /// paste handler reuses the same delegates as the node hooks.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (command is NewFolderCommand)
            {
                commandHandler = new NewVirtualFolderCommandHandler(this.node, d => d is MonitorTableTreeNode);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new DelegateCommandHandler(this.PasteOperation, this.CanPaste);
            }

            return commandHandler;
        }

        #endregion

        private void PasteOperation()
        {
            // Clipboard data under the "MonitorTable" format is read as text and parsed as XML,
            // and each MonitorTable element found anywhere in it is handled in turn.
            if (Clipboard.ContainsData("MonitorTable"))
            {
                var xdoc = XDocument.Parse(Clipboard.GetData("MonitorTable").ToString());
                foreach (var element in xdoc.Descendants("MonitorTable"))
                {
                    var monitorTableName = element.Attribute("Name")?.Value;

                    // If the Name attribute is missing, the manager receives null. When a table
                    // with the name already exists, the manager supplies a replacement name, and
                    // writing it back into the element makes the pasted XML carry that name.
                    if (monitorTableManager.IsMonitorTableExist(monitorTableName))
                    {
                        monitorTableName = this.monitorTableManager.GetValidNameWithoutDuplicate(monitorTableName);
                    }

                    element.SetAttributeValue("Name", monitorTableName);
                    // PasteFile receives the whole document once per MonitorTable element, so a
                    // clipboard holding two tables calls it twice.
                    this.monitorTableManager.PasteFile(xdoc);
                }
            }
        }

        private bool CanPaste()
        {
            return Clipboard.ContainsData("MonitorTable");
        }
    }
}
