/*
 * Backs the context menu of the tree node that groups a POU's transitions, offering Add
 * Transition, paste, and the shared export, check, compile, transfer and property entries. Add
 * Transition only raises the AddTransition event with the node's SFC POU, leaving creation to the
 * subscriber. Paste reads the Transition clipboard format that the single-transition menu writes,
 * gives each pasted transition a non-clashing name and adds it to the POU's transition list. Of
 * the listed commands, only paste, check and compile get handlers here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;

using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;

using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class TransitionsMotherNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Grouping node; may be null, in which case paste is not wired onto it.
        /// </summary>
        private TransitionsMotherNode node;
        private POU pou;
        private DeviceInfoObject deviceInfoObject;
        private ProgrammingProjectFileReader projectFileReader;

        /// <summary>
        /// Raised with node.SfcPou, not with the pou field; the two are passed in separately.
        /// </summary>
        public event Action<POU> AddTransition;

        public TransitionsMotherNodeMenuViewModel(TransitionsMotherNode node, POU pou, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            // The paste wiring is skipped for a null node, but the Add Transition lambda still
            // reads node when it is invoked.
            if (node != null)
            {
                ((IProgramTreeNode)this.node).CanPaste = this.CanPaste;
                ((IProgramTreeNode)this.node).PasteAction = this.PasteOperation;
            }

            this.pou = pou;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;

            // Add Transition is enabled only while CanEdit holds, that is, while the device is
            // editable.
            var addTransition = DelegateCommandFactory.Create(() => { this.AddTransition?.Invoke(node.SfcPou); }, this.CanEdit);
            // Built here instead of taken from the command manager; it carries the
            // PRG_AddTransition key and an icon and starts enabled.
            CommandViewModel addTransitionCommand = new CommandViewModel("Add Transition", addTransition) { Key = "PRG_AddTransition", Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")), IsEnabled = true };
            ContextMenuCommands.Add(addTransitionCommand);

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Only paste, check and compile are mapped; every other command, including Property and
        /// Export, gets null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler resultCommandHandler = null;

            if (command is PasteCommand)
            {
                resultCommandHandler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CheckCommand)
            {
                resultCommandHandler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                resultCommandHandler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }

            return resultCommandHandler;
        }

        #region Paste Operation
        private bool CanEdit()
        {
            // Shared by Add Transition and paste as the single edit gate.
            return !this.deviceInfoObject.CanNotEdit;
        }

        private bool CanPaste()
        {
            // Paste also needs the clipboard to hold the Transition format; unlike the
            // single-transition menu, there is no inline editor case.
            return this.CanEdit() && Clipboard.ContainsData("Transition");
        }

        private void PasteOperation()
        {
            // Same steps as the single-transition paste: each child of the clipboard root is
            // renamed if its name clashes in the POU, read into a transition, has its ladder coil
            // updated, then added.
            if (Clipboard.ContainsData("Transition"))
            {
                var root = XDocument.Parse(Clipboard.GetData("Transition").ToString()).Root;

                foreach (var transitionElement in root.Elements())
                {
                    // Example: a copied T1 pasted into a POU that has no T1 keeps its name; if T1
                    // exists, GetVaildSubObjNameWithoutDuplicate supplies the replacement.
                    var vaildName = transitionElement.Attribute(PLCopenXMLTag.Name).Value;
                    if (pou.CheckSubObjectNameDuplicated(vaildName))
                    {
                        vaildName = pou.GetVaildSubObjNameWithoutDuplicate(vaildName);
                    }
                    // Writing the name back before reading makes transitionData.Name the final
                    // name used by the coil update.
                    transitionElement.SetAttributeValue(PLCopenXMLTag.Name, vaildName);

                    var transitionData = this.projectFileReader.TransitionReader.ReadTransitionElement(transitionElement);
                    if (transitionData.CodeWorkSheet is LDWorkSheet)
                    {
                        (transitionData.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ModifyTransitionCoil(transitionData.Name);
                    }

                    // Adding to the TransitionManager list is how the pasted transition joins the
                    // POU.
                    pou.TransitionManager.TransitionList.Add(transitionData);
                }
            }
        }

        #endregion
    }
}
