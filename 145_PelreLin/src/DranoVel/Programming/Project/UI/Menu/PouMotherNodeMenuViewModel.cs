/*
 * Builds the right-click menu shared by POU mother nodes in the project tree and connects its
 * entries to tree operations. The constructor stores its collaborators, installs paste callbacks
 * on program tree nodes, then calls AddPouCammand, so which entries appear depends on the pouType
 * passed in. The add entries only raise the AddPou and OnAddFolder events. Paste, check, compile
 * and new-folder entries get their handlers later through GetCommandHandler. Pasting reads XML
 * text from the clipboard under a format name built from PouType values and hands its root element
 * to the tree node manager, and editing entries are gated by the device info object's CanNotEdit
 * flag.
 */
using System;
using System.IO;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using System.Windows.Media.Imaging;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// 此類別為All POU節點及 Program/FB/Function 節點共用之右鍵功能清單，並呼叫相對應的 Handler 來 Tree 內的節點運作.
    /// </summary>
    public class PouMotherNodeMenuViewModel : ContextMenuViewModel
    {
        #region Private Member

        /// <summary>
        /// 每個 Pou 都有屬於自己的 Node
        /// </summary>
        protected ITreeNodeItem node = null;

        /// <summary>
        /// 裝置支援物件 (完成狀態、選項清單、裝置指定編輯單位)
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;

        private ProgrammingProject programmingProject;

        /// <summary>
        /// 處理Tree上節點的方法.
        /// </summary>
        protected PouTreeNodeManager lu;

        /// <summary>
        /// 讀取solution及pou lx 檔成實體物件
        /// </summary>
        private ProgrammingProjectFileReader projectFileReader;
        /// <summary>
        /// The POU category this menu serves decides which add entry appears, whether Add Folder
        /// and the FBU import are offered, and which clipboard data may be pasted.
        /// </summary>
        protected IPouOptionManager pouOptionManager;
        protected PouType pouType;

        #endregion Private Member

        #region Public Event Handler

        /// <summary>
        /// 加入新的 Folder 事件，用來判斷新增的 Folder 是從Public Declaration or Code 還是 externalFileFolder
        /// </summary>
        public delegate FolderTreeNode AddFolder(ITreeNodeItem node);

        /// <summary>
        /// Raised by the Add Folder entry with this menu's node as argument; subscribers create the
        /// folder, and the folder node they return is not used here.
        /// </summary>
        public event AddFolder OnAddFolder;
        /// <summary>
        /// Raised by the add entry for this menu's POU type, with no arguments; subscribers decide
        /// what to create.
        /// </summary>
        public event Action AddPou;

        #endregion Public Event Handler

        #region Public Function

        /// <summary>
        /// Pou Node 右鍵功能清單建構式
        /// 此清單功能包含
        /// 1.編輯動作
        /// 2.檔案處理動作
        /// 3.BLD作業動作
        /// 4. Monitor 動作
        /// </summary>
        /// <param name="node"> Pou Mother Node </param>
        /// <param name="deviceInfoObject"> 裝置支援物件 </param>
        public PouMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject, ProgrammingProject programmingProject,
            ProgrammingProjectFileReader projectFileReader,
            PouTreeNodeManager pouTreeNodeManager,
            IPouOptionManager pouOptionManager, PouType pouType) : base()
        {
            this.node = node;
            // On program tree nodes, tree-level paste then uses the same CanPaste check and
            // PasteOperation as the menu's Paste entry.
            if (node is IProgramTreeNode)
            {
                (node as IProgramTreeNode).CanPaste = CanPaste;
                (node as IProgramTreeNode).PasteAction = PasteOperation;
            }
            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.lu = pouTreeNodeManager;
            this.projectFileReader = projectFileReader;
            this.pouOptionManager = pouOptionManager;
            this.pouType = pouType;

            // Every field must be assigned before this call, because building the menu reads
            // pouType and the command predicates read deviceInfoObject.
            AddPouCammand();
        }

        #endregion Public Function

        #region Overrides

        #region Private Function
        /// <summary>
        /// Clipboard format name for a copied program folder, the enum names joined by a dot, e.g.
        /// FOLDER.PROGRAM; paste only recognises data stored under exactly these names.
        /// </summary>
        protected static string FolderProgramTypeString()
        {
            return PouType.FOLDER.ToString() + "." + PouType.PROGRAM.ToString();
        }

        /// <summary>
        /// Format name for a copied function block folder, e.g. FOLDER.FUNCTION_BLOCK.
        /// </summary>
        protected static string FolderFBTypeString()
        {
            return PouType.FOLDER.ToString() + "." + PouType.FUNCTION_BLOCK.ToString();
        }

        /// <summary>
        /// Format name for a copied function folder, e.g. FOLDER.FUNCTION.
        /// </summary>
        protected static string FolderFunctionTypeString()
        {
            return PouType.FOLDER.ToString() + "." + PouType.FUNCTION.ToString();
        }

        #endregion Private Function

        /// <summary>
        /// Pou類型的右鍵功能清單
        /// </summary>
        public virtual void AddPouCammand()
        {
            //Add pou
            ICommand addPouCommand = DelegateCommandFactory.Create(() =>
            {
                AddPou?.Invoke();
            }, CanEdit);

            // Stays null for any pouType other than the four handled below, and then no add entry
            // is shown.
            CommandViewModel command = null;
            if (pouType == PouType.PROGRAM)
            {
                // Each POU type gets its own caption and Key; all four share the same command,
                // which runs only while CanEdit returns true.
                command = new CommandViewModel("Add Program", addPouCommand)
                {
                    Key = "PRG_NewProgram",
                    Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
            }
            else if (pouType == PouType.FUNCTION_BLOCK)
            {
                command = new CommandViewModel("Add Function Block", addPouCommand)
                {
                    Key = "PRG_ADD_FUNCTION_BLOCK",
                    Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
            }
            else if (pouType == PouType.FUNCTION)
            {
                command = new CommandViewModel("Add Function", addPouCommand)
                {
                    Key = "PRG_ADD_FUNCTION",
                    Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
            }
            else if (pouType == PouType.INTERFACE)
            {
                command = new CommandViewModel("Add Interface", addPouCommand)
                {
                    Key = "PRG_ADD_INTERFACE",
                    Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
            }
            if (command != null)
            {
                this.ContextMenuCommands.Add(command);
            }
            // Interface menus get no Add Folder entry.
            if (pouType != PouType.INTERFACE)
            {
                //AddFolder
                ICommand addFolderCommand = DelegateCommandFactory.Create(() =>
                {
                    // Passes the mother node so that subscribers know where the folder belongs.
                    OnAddFolder?.Invoke(node);
                }, CanEdit);

                CommandViewModel cmd_AddFolder = new CommandViewModel("Add Folder", addFolderCommand)
                {
                    Key = "BOP_Add_Folder",
                    Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
                this.ContextMenuCommands.Add(cmd_AddFolder);
            }

            // Shared commands come from the framework command manager; this menu supplies their
            // handlers through GetCommandHandler.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));

            // Separators split the menu into edit, file, build and monitor groups.
            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            // Function block menus also offer the FBU import; every type gets the plain import.
            if (pouType == PouType.FUNCTION_BLOCK)
            {
                this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
                this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportFbuCommand)));
            }
            else
            {
                this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            }


            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));

        }

        /// <summary>
        /// Gives this menu's handler for a shared command. It returns null for any command not
        /// tested below, such as export, import, upload, download, online and offline.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is PasteCommand)
            {
                // Uses the same delegate pair that the constructor installs on program tree nodes.
                handler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CheckCommand)
            {
                // Check and compile use the handlers held by the device operation holder of the
                // current device.
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is NewFolderCommand)
            {
                // Drops onto the new folder are accepted only for POU nodes of this menu's type,
                // as decided by ValidDragOnFolder.
                handler = new NewVirtualFolderCommandHandler(node, ValidDragOnFolder);
            }

            return handler;
        }

        #endregion Overrides

        #region Private Function

        /// <summary>
        /// 編輯功能是否能使用的判斷方法
        /// </summary>
        /// <returns> 是否能夠執行編輯功能 </returns>
        protected virtual bool CanEdit()
        {
            // Editing is allowed exactly when the device does not report CanNotEdit.
            return !deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// 判斷是否可以貼上copy or cut的內容
        /// </summary>
        /// <returns> 是否可貼上 </returns>
        protected virtual bool CanPaste()
        {
            //驗證可貼入的資料是那一種類型的POU
            if (Clipboard.ContainsData(FolderProgramTypeString()) && pouType != PouType.PROGRAM)
            {
                // Rejects data of another category first. For example, a FUNCTION menu with
                // FOLDER.PROGRAM on the clipboard returns false here, even if a matching format is
                // also present.
                return false;
            }
            else if (Clipboard.ContainsData(FolderFBTypeString()) && pouType != PouType.FUNCTION_BLOCK)
            {
                return false;
            }
            else if (Clipboard.ContainsData(FolderFunctionTypeString()) && pouType != PouType.FUNCTION)
            {
                return false;
            }
            else if (Clipboard.ContainsData(PouType.PROGRAM.ToString()) && pouType != PouType.PROGRAM)
            {
                return false;
            }
            else if (Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()) && pouType != PouType.FUNCTION_BLOCK)
            {
                return false;
            }
            else if (Clipboard.ContainsData(PouType.FUNCTION.ToString()) && pouType != PouType.FUNCTION)
            {
                return false;
            }

            // Then it requires edit permission and an accepted format: any folder-qualified
            // format, which has already been checked against pouType, or a bare POU of this type.
            // A plain FOLDER or DataType entry on its own yields false here, though
            // IsClipboardConentVaild would accept it.
            if (CanEdit() && (Clipboard.ContainsData(FolderProgramTypeString()) || Clipboard.ContainsData(FolderFBTypeString()) || Clipboard.ContainsData(FolderFunctionTypeString()) || Clipboard.ContainsData(pouType.ToString())))
            {
                return true;
            }

            // Reached when editing is locked or the clipboard holds no accepted format.
            return false;
        }

        /// <summary>
        /// 判斷複製內容是否為正確的Pou節點
        /// </summary>
        /// <param name="pouType"> 複製內容型態 </param>
        /// <returns> 是否有效 </returns>
        private bool IsClipboardConentVaild(out string pouType)
        {
            // Probes formats in a fixed priority order: FOLDER, the three POU kinds, DataType,
            // then the folder-qualified kinds. The first format present names the data that
            // PasteOperation reads, so with several present the earlier one wins.
            bool isValid = false;
            string type = string.Empty;

            if (Clipboard.ContainsData(PouType.FOLDER.ToString()))
            {
                type = PouType.FOLDER.ToString();
                isValid = true;
            }
            else if (Clipboard.ContainsData(PouType.PROGRAM.ToString()))
            {
                type = PouType.PROGRAM.ToString();
                isValid = true;
            }
            else if (Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()))
            {
                type = PouType.FUNCTION_BLOCK.ToString();
                isValid = true;
            }
            else if (Clipboard.ContainsData(PouType.FUNCTION.ToString()))
            {
                type = PouType.FUNCTION.ToString();
                isValid = true;
            }
            else if (Clipboard.ContainsData("DataType"))
            {
                type = "DataType";
                isValid = true;
            }
            else if (Clipboard.ContainsData(FolderProgramTypeString()))
            {
                type = FolderProgramTypeString();
                isValid = true;
            }
            else if (Clipboard.ContainsData(FolderFBTypeString()))
            {
                type = FolderFBTypeString();
                isValid = true;
            }
            else if (Clipboard.ContainsData(FolderFunctionTypeString()))
            {
                type = FolderFunctionTypeString();
                isValid = true;
            }

            // With no format present the out value is an empty string and the result is false.
            pouType = type;

            return isValid;
        }

        /// <summary>
        /// 執行貼上的動作
        /// </summary>
        protected virtual void PasteOperation()
        {
            string folderType = string.Empty;
            // CanPaste is not evaluated inside this method; only the presence of a recognised
            // format is checked.
            if (IsClipboardConentVaild(out folderType))
            {
                //還原節點層級結構內容.
                XDocument doc = XDocument.Parse(Clipboard.GetData(folderType).ToString());

                // The clipboard content must parse as XML, because XDocument.Parse throws
                // otherwise. Its root is passed to the tree node manager together with the mother
                // node.
                lu.PaserFolderLayoutXml(node, doc.Root, true);
            }
        }

        /// <summary>
        /// 判斷是否節點內容是否物件可相拖
        /// </summary>
        /// <param name="node"> 節點 </param>
        /// <returns> 是否為有效拖拉 </returns>
        protected bool ValidDragOnFolder(ITreeNodeItem node)
        {
            // Only POU nodes qualify, and only when their type matches this menu. For example, a
            // FUNCTION POU on a PROGRAM menu's folder returns false, and folders or other nodes
            // always do.
            if (node is PouTreeNode)
            {
                return (node as PouTreeNode).PouData.PouType == pouType;
            }

            return false;
        }
        /// <summary>
        /// Appends each Action child of the Actions element to the POU's action list, in document
        /// order; a missing Actions element leaves the list unchanged.
        /// </summary>
        private void ReadActions(POU pou, XElement pouElement)
        {
            XElement actionsElment = pouElement.Element(PLCopenXMLTag.Actions);
            if (actionsElment != null)
            {
                foreach (XElement actionElement in actionsElment.Elements(PLCopenXMLTag.Action))
                {
                    // Parsing of each element is delegated to the project file reader's action
                    // reader.
                    SfcAction action = projectFileReader.ActionReader.ReadActionElement(actionElement);
                    pou.ActionManager.ActionList.Add(action);
                }
            }
        }

        /// <summary>
        /// Appends each Transition child of the Transitions element to the POU's transition list,
        /// in document order; a missing Transitions element leaves the list unchanged.
        /// </summary>
        private void ReadTransitions(POU pou, XElement pouElement)
        {
            XElement transitionsElment = pouElement.Element(PLCopenXMLTag.Transitions);
            if (transitionsElment != null)
            {
                foreach (XElement transitionElement in transitionsElment.Elements(PLCopenXMLTag.Transition))
                {
                    // Parsing of each element is delegated to the project file reader's transition
                    // reader.
                    Transition transition = projectFileReader.TransitionReader.ReadTransitionElement(transitionElement);
                    pou.TransitionManager.TransitionList.Add(transition);
                }
            }
        }

        #endregion Private Function
    }
}
