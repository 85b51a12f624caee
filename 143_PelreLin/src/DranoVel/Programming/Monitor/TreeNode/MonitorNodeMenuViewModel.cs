/*
 * Builds the context menu for a monitor table tree node and ties its commands to clipboard, delete
 * and property actions on that node's table. The constructor fills the menu and also hands the
 * copy, paste and can-paste delegates to the node, so both routes run the same methods. Copy turns
 * the table into XML through MonitorTableManager and puts it on the clipboard under the
 * "MonitorTable" format. Paste reads that format back, renames tables whose names clash and passes
 * the XML to the manager. GetCommandHandler matches each menu command to its action and its
 * enabling rule.
 */
using PelreLin.DIAStudio.UIFramework.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;

namespace PelreLin.DranoVel.Programming.Monitor.TreeNode
{
    public class MonitorNodeMenuViewModel : ContextMenuViewModel
    {
        private MonitorTableTreeNode node;
        private DeviceOperationHolder deviceOperationHolder;
        private MonitorTableManager monitorTableManager;

        public MonitorNodeMenuViewModel(MonitorTableTreeNode node, DeviceOperationHolder deviceOperationHolder, MonitorTableManager monitorTableManager)
        {
            this.node = node;
            // The node receives this instance's methods, so code that holds only the node reaches
            // the same clipboard logic.
            this.node.CanPaste = CanPaste;
            this.node.PasteAction = PasteOperation;
            this.node.CopyAction = CopyOperation;

            this.deviceOperationHolder = deviceOperationHolder;
            this.monitorTableManager = monitorTableManager;

            // Menu order is cut, copy, paste and delete, then a separator, online and offline,
            // another separator, and properties.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Copying runs before the confirmation prompt in DeleteOperation, so the clipboard still
        /// holds the table if the user answers No.
        /// </summary>
        private void CutOperation()
        {
            CopyOperation();
            DeleteOperation();
        }

        private void CopyOperation()
        {
            // The clipboard is cleared first, so no data from an earlier copy remains beside the
            // new entry.
            Clipboard.Clear();
            var name = node.DisplayName;
            // The manager produces the table's XML from its display name, and the string form is
            // stored under the custom "MonitorTable" format that CanPaste and PasteOperation check
            // for.
            var xe = monitorTableManager.AppendMonitorTableXml(name);
            Clipboard.SetData("MonitorTable", xe.ToString());
        }

        private void PasteOperation()
        {
            if (Clipboard.ContainsData("MonitorTable"))
            {
                // The clipboard text is parsed as an XML document, and every "MonitorTable"
                // element in it is handled in turn.
                var xml = XDocument.Parse(Clipboard.GetData("MonitorTable").ToString());
                foreach (var variableTableNode in xml.Descendants("MonitorTable"))
                {
                    var name = variableTableNode.Attribute("Name")?.Value;
                    if (monitorTableManager.IsMonitorTableExist(name))
                    {
                        // A name that is already used is swapped for one the manager reports as
                        // free, and that name is written back into the element before the XML
                        // reaches PasteFile.
                        name = monitorTableManager.GetValidNameWithoutDuplicate(name);
                    }

                    variableTableNode.SetAttributeValue("Name", name);
                    monitorTableManager.PasteFile(xml);
                }
            }
        }

        /// <summary>
        /// Paste is enabled only while the clipboard holds data in the "MonitorTable" format.
        /// </summary>
        private bool CanPaste()
        {
            return Clipboard.ContainsData("MonitorTable");
        }


        private void DeleteOperation()
        {
            // Asks for confirmation with localized text, and the table is removed only on Yes.
            var result = PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(
                UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
                UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), string.Empty,
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                // Deleting means removing the node's table from the manager's MonitorTableList.
                monitorTableManager.MonitorTableList.Remove(node.MonitorTable);
            }
        }

        private void PropertyOperation()
        {
            // Opens a modal properties dialog, centred on the main window, that hosts AddItemView
            // bound to a RenameMonitorTableViewModel for this node's table.
            var addItemView = new AddItemView();
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES"),
                CustomContent = addItemView,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                ShowIcon = false,
            };

            var viewModel = new RenameMonitorTableViewModel(node.MonitorTable, monitorTableManager);
            addItemView.DataContext = viewModel;
            // Both a finished rename and a cancel close the window, and ShowDialog below blocks
            // until that happens.
            viewModel.RenameMonitorTable += () =>
            {
                popupWindowView.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };

            // Key presses on the window go to the view model so it can react to them.
            popupWindowView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };

            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Each matched command gets a handler made from its action and an enabling rule. Cut, copy
        /// and delete follow the node's Enable flags, paste follows CanPaste, and properties is
        /// always enabled. Any other command, including the online and offline entries added to the
        /// menu, falls through and gets null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandle = null;

            if (command is CutCommand)
            {
                commandHandle = new DelegateCommandHandler(CutOperation, () => { return node.EnableCut; });
            }
            else if (command is PasteCommand)
            {
                commandHandle = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CopyCommand)
            {
                commandHandle = new DelegateCommandHandler(CopyOperation, () => { return node.EnableCopy; });
            }
            else if (command is DeleteCommand)
            {
                commandHandle = new DelegateCommandHandler(DeleteOperation, () => { return node.EnableDelete; });
            }
            else if (command is PropertyCommand)
            {
                commandHandle = new DelegateCommandHandler(PropertyOperation, () => { return true; });
            }

            return commandHandle;

        }
    }
}
