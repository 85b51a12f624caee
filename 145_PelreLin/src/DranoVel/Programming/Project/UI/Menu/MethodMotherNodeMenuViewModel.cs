/*
 * Builds the right-click menu for the node that groups a POU's methods and pastes copied methods
 * into that POU. The constructor points the node's own paste hooks at this menu's CanPaste and
 * PasteOperation, so both paste paths behave the same, and it builds all menu entries at once. Add
 * Method raises the AddMethod event and is available only while the device can be edited. Paste
 * reads XML in the "Method" clipboard format, renames each method that clashes with a name in the
 * POU, reads it into a method object and adds it to the POU's MethodManager.
 */
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// The right-click menu for MethodMotherNode which is the root of Method objects in one POU.
    /// </summary>
    public class MethodMotherNodeMenuViewModel : ContextMenuViewModel
    {
        MethodMotherNode node;
        POU pou;
        DeviceInfoObject deviceInfoObject;
        ProgrammingProjectFileReader projectFileReader;

        /// <summary>
        /// Raised to add a Method object under the given node.
        /// </summary>
        public event Action<MethodMotherNode> AddMethod;



        /// <summary>
        /// A null node is accepted: the paste hooks are skipped, but Add Method will still raise
        /// AddMethod with null.
        /// </summary>
        public MethodMotherNodeMenuViewModel(MethodMotherNode node, POU pou, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            if (node != null)
            {
                ((IProgramTreeNode)node).CanPaste = CanPaste;
                ((IProgramTreeNode)node).PasteAction = PasteOperation;
            }
            this.pou = pou;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;

            // AddMethod
            var PerformActionCommand = DelegateCommandFactory.Create(() =>
            {
                AddMethod?.Invoke(node);
            }, CanEdit);

            var commandViewModel = new CommandViewModel("Add Method", PerformActionCommand)
            {
                Key = "PRG_ADD_Method",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };

            ContextMenuCommands.Add(commandViewModel);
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
        /// Any command other than paste, check or compile gets null from this method. Check and
        /// compile go through deviceInfoObject, so a null deviceInfoObject throws here.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is PasteCommand)
                handler = new DelegateCommandHandler(PasteOperation, CanPaste);
            else if (command is CheckCommand)
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            else if (command is CompileCommand)
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;

            return handler;
        }

        private bool CanEdit()
        {
            return !deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Paste needs both an editable device and data in the "Method" clipboard format.
        /// </summary>
        private bool CanPaste()
        {
            return CanEdit() && System.Windows.Clipboard.ContainsData("Method");
        }

        /// <summary>
        /// PasteOperation does not check CanEdit itself and depends on callers using CanPaste
        /// first.
        /// </summary>
        private void PasteOperation()
        {
            if (System.Windows.Clipboard.ContainsData("Method"))
            {
                // read xml attribute
                XDocument xml = XDocument.Parse(System.Windows.Clipboard.GetData("Method").ToString());
                // Each child element of the clipboard root is one method, and they are pasted in
                // document order.
                var methodNameElement = xml.Root.Elements();

                foreach (var name in methodNameElement)
                {
                    // Each method element must carry the name attribute, because a missing
                    // attribute leaves Attribute returning null and reading Value throws.
                    var methodName = name.Attribute(PLCopenXMLTag.Name).Value;

                    if (pou.CheckSubObjectNameDuplicated(methodName))
                    {
                        methodName = pou.GetVaildSubObjNameWithoutDuplicate(methodName);
                    }
                    // The name is written back into the element before it is read, so the method
                    // object built from it carries the name with no clash.
                    name.SetAttributeValue(PLCopenXMLTag.Name, methodName);

                    // ReadMethodElement builds the method object from the element, so its Name is
                    // the name set above.
                    var method = projectFileReader.MethodReader.ReadMethodElement(name);

                    // Only ladder worksheets get ModifyTransitionCoil, called with the method's
                    // final name.
                    if (method.CodeWorkSheet is LDWorkSheet)
                    {
                        (method.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ModifyTransitionCoil(method.Name);
                    }

                    // Methods are added one at a time inside the loop, each right after its own
                    // rename check.
                    pou.MethodManager.AddMethod(method);
                }
            }
        }
    }
}
