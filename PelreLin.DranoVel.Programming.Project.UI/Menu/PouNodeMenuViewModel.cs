using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// Context menu of a program, function block, function or interface node: cut, copy, paste,
    /// delete, check, compile and properties. Copy writes the POU under a VirtualPou element in a root
    /// named after its PouType, the form the mother and folder nodes paste.
    /// </summary>
    public class PouNodeMenuViewModel : ContextMenuViewModel
    {
        private readonly PouTreeNode node;
        private readonly DeviceInfoObject deviceInfoObject;
        private readonly ProgrammingProject programmingProject;
        private readonly ProgrammingProjectFileReader projectFileReader;
        private readonly VarSubCmtManager varSubCmtManager;
        private readonly IPouOptionManager pouOptionManager;
        private readonly PouType pouType;

        /// <summary>Raised with the POU that Delete confirmed; the tree manager removes it from its list.</summary>
        public event Action<POU> DeletePou;

        /// <summary>Raised by Properties with the POU and the library project it belongs to.</summary>
        public event Action<POU, ProgrammingLibrary> Properties;

        public PouNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject, ProgrammingProject programmingProject,
            ProgrammingProjectFileReader projectFileReader, VarSubCmtManager varSubCmtManager, IPouOptionManager pouOptionManager, PouType pouType)
        {
            this.node = node as PouTreeNode;
            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.projectFileReader = projectFileReader;
            this.varSubCmtManager = varSubCmtManager;
            this.pouOptionManager = pouOptionManager;
            this.pouType = pouType;
            if (this.node != null)
            {
                this.node.CanPaste = CanPaste;
                this.node.PasteAction = PasteOperation;
                this.node.CopyAction = CopyOperation;
            }

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is CutCommand)
                return new DelegateCommandHandler(CutOperation, CanEdit);
            if (command is CopyCommand)
                return new DelegateCommandHandler(CopyOperation, () => node != null);
            if (command is PasteCommand)
                return new DelegateCommandHandler(PasteOperation, CanPaste);
            if (command is DeleteCommand)
                return new DelegateCommandHandler(DeleteOperation, CanEdit);
            if (command is CheckCommand)
                return deviceInfoObject.DeviceOperationHolder.CheckOperation;
            if (command is CompileCommand)
                return deviceInfoObject.DeviceOperationHolder.CompileOperation;
            if (command is PropertyCommand)
                return new DelegateCommandHandler(() => Properties?.Invoke(node.PouData, node.libProjectLibrary), CanEdit);
            return null;
        }

        private bool CanEdit()
        {
            return node != null && !deviceInfoObject.CanNotEdit;
        }

        private void CopyOperation()
        {
            XElement copy = new XElement(pouType.ToString());
            XElement virtualPou = new XElement("VirtualPou", new XAttribute(PLCopenXMLTag.Name, node.PouData.Name));
            node.PouData.AppendXml(virtualPou);
            copy.Add(virtualPou);
            Clipboard.SetData(pouType.ToString(), copy.ToString());
        }

        private bool CanPaste()
        {
            return !deviceInfoObject.CanNotEdit && Clipboard.ContainsData(pouType.ToString());
        }

        /// <summary>
        /// Pastes the copied POUs of this node's kind into the project; the reader renames a POU
        /// whose name is taken.
        /// </summary>
        private void PasteOperation()
        {
            if (!Clipboard.ContainsData(pouType.ToString()))
                return;
            XDocument doc = XDocument.Parse(Clipboard.GetData(pouType.ToString()).ToString());
            foreach (XElement virtualPou in doc.Root.Elements("VirtualPou").Where(e => e.FirstNode != null))
            {
                projectFileReader.PouPasteOperation(programmingProject, XElement.Parse(virtualPou.FirstNode.ToString()), true, "", true);
            }
        }

        private void CutOperation()
        {
            CopyOperation();
            DeleteOperation();
        }

        private void DeleteOperation()
        {
            var result = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
                UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default);
            if (result == MessageBoxResult.Yes)
            {
                DeletePou?.Invoke(node.PouData);
            }
        }
    }
}
