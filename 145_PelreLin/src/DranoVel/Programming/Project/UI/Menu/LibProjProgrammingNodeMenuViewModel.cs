/*
 * Builds the right-click menu for a programming node in a library project and carries out paste
 * into that node. SetContextMenuCommands fills the menu: the add entries only raise events for a
 * subscriber to act on, and the remaining entries are shared commands fetched from the framework
 * command manager. GetCommandHandler sends check and compile to the device operation holder and
 * sends paste to this class's own paste methods. Paste takes the first matching clipboard format,
 * parses it as XML and passes the root to the library POU tree node manager, which builds the
 * content under this node.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class LibProjProgrammingNodeMenuViewModel : ProgrammingNodeMenuViewModel
    {
        /// <summary>
        /// Subscribers return a FolderTreeNode for the node passed in, but the Add Folder entry
        /// throws that return value away.
        /// </summary>
        public delegate FolderTreeNode AddFolder(ITreeNodeItem node);

        /// <summary>
        /// OnAddFolder is triggerred when the button that allows user adding folder node is pressed.
        /// </summary>
        public event AddFolder OnAddFolder;

        /// <summary>
        /// AddPou is triggerred when the button that allows user adding POU is pressed.
        /// </summary>
        public event Action AddPou;

        /// <summary>
        /// AddFb is triggerred when the button that allows user adding FB is pressed.
        /// </summary>
        public event Action AddFb;

        /// <summary>
        /// AddFunc is triggerred when the button that allows user adding Func is pressed.
        /// </summary>
        public event Action AddFunc;

        /// <summary>
        /// AddDUT is triggerred when the button that allows user adding DUT is pressed.
        /// </summary>
        public event Action AddDUT;

        /// <summary>
        /// The tree node this menu belongs to; both Add Folder and paste use it as their target.
        /// </summary>
        ITreeNodeItem node;
        ProgrammingProjectFunction programmingProjectFunction;
        /// <summary>
        /// The null initializer never lasts, because the constructor overwrites it with whatever is
        /// passed in, null included.
        /// </summary>
        DeviceOperationHolder deviceOperationHolder = null;

        /// <summary>
        /// The base call reads PouOptionManager and DeviceInfoObject from
        /// programmingProjectFunction before the body runs, so a null programmingProjectFunction
        /// throws at construction.
        /// </summary>
        public LibProjProgrammingNodeMenuViewModel(ProgrammingProjectFunction programmingProjectFunction, ITreeNodeItem node, DeviceOperationHolder deviceOperationHolder)
            :base(node, deviceOperationHolder, programmingProjectFunction.PouOptionManager, programmingProjectFunction.DeviceInfoObject)
        {
            this.node = node;
            this.deviceOperationHolder = deviceOperationHolder;
            this.programmingProjectFunction = programmingProjectFunction;
        }

        /// <summary>
        /// Any command other than check, compile or paste gets null from this method. Each paste
        /// request builds a new DelegateCommandHandler around PasteOperation and CanPaste.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is CheckCommand)
                handler = deviceOperationHolder.CheckOperation;
            else if (command is CompileCommand)
                handler = deviceOperationHolder.CompileOperation;
            else if (command is PasteCommand)
                handler = new DelegateCommandHandler(PasteOperation, CanPaste);

            return handler;
        }

        /// <summary>
        /// Entries are added in display order, and separators split them into add, paste,
        /// export/import, check/compile, upload/download/online/offline and property groups.
        /// </summary>
        protected override void SetContextMenuCommands()
        {
            // Add Folder
            var addFolderCommand = DelegateCommandFactory.Create(() =>
            {
                // With no subscriber the click does nothing, and any folder node a subscriber
                // returns is ignored.
                OnAddFolder?.Invoke(node);
            });
            CommandViewModel Folder = new CommandViewModel("Add Folder", addFolderCommand)
            {
                Key = "BOP_Add_Folder",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            // Add Folder, Add DUT and Add Function Block are always added and always enabled,
            // whatever the device's edit state.
            ContextMenuCommands.Add(Folder);

            // Add DUT
            var addDUTCommand = DelegateCommandFactory.Create(() =>
            {
                AddDUT?.Invoke();
            });
            CommandViewModel DUT = new CommandViewModel("Add DUT", addDUTCommand)
            {
                Key = "PRG_AddDUT",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(DUT);

            // Add FB
            var addFBCommand = DelegateCommandFactory.Create(() =>
            {
                AddFb?.Invoke();
            });
            CommandViewModel FB = new CommandViewModel("Add Function Block", addFBCommand)
            {
                Key = "PRG_ADD_FUNCTION_BLOCK",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(FB);

            // Add Function appears only when at least one function language is supported. With an
            // empty list, the add group holds just Folder, DUT and Function Block.
            if (PouOptionManager.FunctionLanguageSupportList.Count > 0)
            {
                var addFunctionCommand = DelegateCommandFactory.Create(() =>
                {
                    AddFunc?.Invoke();
                });
                CommandViewModel Function = new CommandViewModel("Add Function", addFunctionCommand)
                {
                    Key = "PRG_ADD_FUNCTION",
                    Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
                ContextMenuCommands.Add(Function);
            }

            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            // Paste is the shared framework command instance, and GetCommandHandler supplies its
            // handler for this menu.
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            // Check & Compile
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            // Upload & Download & Online & Offline
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));

            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            // Property
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(BatchSettingPouPasswordCommand)));
        }

        /// <summary>
        /// PasteOperation does not check CanNotEdit itself and depends on the CanPaste gate. It
        /// needs PouTreeNodeManager to be a LibProjPouTreeNodeManager and
        /// ProgrammingRootNodeManager to be a LibProjProgrammingRootNodeManager, because an as-cast
        /// to any other type gives null.
        /// </summary>
        public void PasteOperation()
        {
            string pouType = string.Empty;
            // When no known format is on the clipboard, the paste silently does nothing.
            if (IsClipboardConentVaild(out pouType))
            {
                // The clipboard object is turned into text with ToString and parsed as XML, so
                // text that is not well-formed XML makes XDocument.Parse throw.
                var bufferXml = XDocument.Parse(System.Windows.Clipboard.GetData(pouType).ToString());
                (programmingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager).PaserFolderLayoutXml(programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager, node, bufferXml.Root, true);
            }

        }

        /// <summary>
        /// CanPaste tests the same five formats as IsClipboardConentVaild, so whenever paste is
        /// enabled, PasteOperation finds a format to read.
        /// </summary>
        protected bool CanPaste()
        {
            if (!programmingProjectFunction.DeviceInfoObject.CanNotEdit &&
                (System.Windows.Clipboard.ContainsData(PouType.FOLDER.ToString()) ||
                 System.Windows.Clipboard.ContainsData(PouType.PROGRAM.ToString()) ||
                 System.Windows.Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()) ||
                 System.Windows.Clipboard.ContainsData(PouType.FUNCTION.ToString()) ||
                 System.Windows.Clipboard.ContainsData("DataType")))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Formats are checked in a fixed priority order: FOLDER, PROGRAM, FUNCTION_BLOCK,
        /// FUNCTION, then "DataType". If the clipboard holds both FOLDER and PROGRAM data, FOLDER
        /// is chosen.
        /// </summary>
        private bool IsClipboardConentVaild(out string pouType)
        {
            bool result = false;
            string type = string.Empty;
            if (System.Windows.Clipboard.ContainsData(PouType.FOLDER.ToString()))
            {
                type = PouType.FOLDER.ToString();
                result = true;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.PROGRAM.ToString()))
            {
                type = PouType.PROGRAM.ToString();
                result = true;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()))
            {
                type = PouType.FUNCTION_BLOCK.ToString();
                result = true;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.FUNCTION.ToString()))
            {
                type = PouType.FUNCTION.ToString();
                result = true;
            }
            else if (System.Windows.Clipboard.ContainsData("DataType"))
            {
                type = "DataType";
                result = true;
            }


            // When nothing matches, pouType comes back as an empty string and the method returns
            // false.
            pouType = type;
            return result;
        }

    }
}
