/*
 * Builds the right-click menu for the node that groups a POU's SFC actions, and supplies the
 * handlers behind it. The constructor fills ContextMenuCommands with a local Add Action entry and
 * a set of shared framework commands. It also hands the tree node this class's paste check and
 * paste routine. GetCommandHandler later maps a chosen shared command to a handler: Paste goes to
 * the local clipboard routine, while Check and Compile go to the device's operation holder.
 * Pasting reads XML action elements from the clipboard, renames any whose name clashes inside the
 * POU, and appends the parsed actions to the POU's action list.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using System.Windows;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class ActionsMotherNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// The node.
        /// </summary>
        private ActionsMotherNode node;

        /// <summary>
        /// The POU.
        /// </summary>
        private POU pou;

        /// <summary>
        /// The device information object.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// The project file reader.
        /// </summary>
        private ProgrammingProjectFileReader projectFileReader;

        /// <summary>
        /// Occurs when [add action].
        /// </summary>
        public event Action<POU> AddAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionsMotherNodeMenuViewModel"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="pou">The POU.</param>
        /// <param name="deviceInfoObject">The device information object.</param>
        /// <param name="projectFileReader">The project file reader.</param>
        public ActionsMotherNodeMenuViewModel(ActionsMotherNode node, POU pou, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            if (node != null)
            {
                // The node keeps these delegates, so a paste started from the node itself runs the
                // same clipboard check and paste routine as this menu's Paste entry. A null node
                // skips this wiring.
                node.CanPaste = () => CanPaste();
                node.PasteAction = () => PasteOperation();
            }

            this.pou = pou;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;

            // Add Action only raises the AddAction event with the node's SfcPou, and creating the
            // action is left to subscribers. The command is enabled through CanEdit. The lambda
            // reads the constructor's node parameter, not the pou field that paste uses.
            ICommand cmd = DelegateCommandFactory.Create(() => { this.AddAction?.Invoke(node.SfcPou); }, CanEdit);
            CommandViewModel addActionCommand = new CommandViewModel("Add Action", cmd)
            {
                Key = "PRG_Addaction",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true,
            };

            this.ContextMenuCommands.Add(addActionCommand);
            // Shared commands come from the framework's command manager, and this class reacts to
            // them only through GetCommandHandler, which matches them by type. The order of the
            // Add calls is the order shown in the menu.
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Gets the command handler.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>PelreLin.DranoVel.UIFramework.Commands.ICommandHandler.</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            // Only Paste, Check and Compile get a handler here. Every other command in this menu,
            // such as Export or Upload, gets null from this method.
            if (command is PasteCommand)
            {
                handler = new DelegateCommandHandler(() => PasteOperation(), () => CanPaste());
            }
            else if (command is CheckCommand)
            {
                // Check and Compile run the device-wide operations held by deviceInfoObject, so
                // they do not depend on which node was right-clicked.
                handler = this.deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = this.deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }

            return handler;
        }

        /// <summary>
        /// Determines whether this instance can edit.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit; otherwise, <c>false</c>.</returns>
        private bool CanEdit()
        {
            return !this.deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Determines whether this instance can paste.
        /// </summary>
        /// <returns>bool.</returns>
        private bool CanPaste()
        {
            // Paste needs both an editable device and clipboard data stored under the SfcAction
            // format name, which is the same name PasteOperation reads.
            return !this.deviceInfoObject.CanNotEdit && Clipboard.ContainsData("SfcAction");
        }

        /// <summary>
        /// Pastes the operation.
        /// </summary>
        private void PasteOperation()
        {
            // The format is checked again because the clipboard can change between the enabled
            // check and the click. With no such data, nothing happens.
            if (Clipboard.ContainsData("SfcAction"))
            {
                string sfcActionElementString = Clipboard.GetData("SfcAction").ToString();
                // The clipboard text must be an XML document whose root holds the action elements
                // as children. Malformed text makes XDocument.Parse throw, and nothing here
                // catches it.
                XDocument doc = XDocument.Parse(sfcActionElementString);

                var actionElementList = doc.Root.Elements();
                foreach (var actionElement in actionElementList)
                {
                    // Each child element must carry the name attribute, because its Value is read
                    // directly.
                    string originalActionName = actionElement.Attribute(PLCopenXMLTag.Name).Value;
                    if (this.pou.CheckSubObjectNameDuplicated(originalActionName))
                    {
                        originalActionName = this.pou.GetVaildSubObjNameWithoutDuplicate(originalActionName);
                    }

                    // The possibly replaced name is written back into the element before it is
                    // parsed, so the SfcAction built by the action reader carries the unique name
                    // rather than the copied one.
                    actionElement.SetAttributeValue(PLCopenXMLTag.Name, originalActionName);
                    SfcAction sfcAction = this.projectFileReader.ActionReader.ReadActionElement(actionElement);
                    // Actions are appended in clipboard element order to the action list of the
                    // pou given to the constructor.
                    this.pou.ActionManager.ActionList.Add(sfcAction);
                }
            }
        }
    }
}
