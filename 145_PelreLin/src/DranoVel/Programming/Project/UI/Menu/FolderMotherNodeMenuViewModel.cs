/*
 * Builds the right-click menu for a folder node in a programming project tree and supplies
 * handlers for its commands. AddPouCammand fills ContextMenuCommands with an Add Folder entry, one
 * or more add-POU entries, and then shared edit, import/export, build, device and property
 * commands. The add-POU entries are chosen from pouType or, for folders, from the keys of ancestor
 * nodes. GetCommandHandler maps the shared commands to local delegates or to the device's
 * operation holder. Copy puts the folder and its POU and DUT data on the clipboard as XML under a
 * format "FOLDER.<root type>", which CanPaste checks against this node's root type before
 * PasteOperation hands the XML to lu. Adding and deleting are left to subscribers of the events.
 */
using PelreLin.DIAStudio.UIFramework.Commands;
namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
	using PelreLin.DranoVel.Programming.Project.BaseReader;
	using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
	using PelreLin.DranoVel.Programming.Project.Type;
	using PelreLin.DranoVel.Programming.Project.UI.Option;
	using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
	using PelreLin.DranoVel.Programming.UI.Utility.Device;
	using PelreLin.DranoVel.UIFramework;
	using PelreLin.DranoVel.UIFramework.Commands;
	using PelreLin.DranoVel.UIFramework.Mvvm;
	using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
	using PelreLin.DranoVel.Localization;
	using PelreLin.DranoVel.UIFramework.Modules.TreeView;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;
	using System.Xml.Linq;
	using System.Linq;
	using System;
	using PelreLin.DranoVel.Programming.Utility.Xml;
	using PelreLin.DranoVel.Programming.Project.Library;
	using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
	using PelreLin.DranoVel.Programming.UI.Utility.Command;
	using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;

	public class FolderMotherNodeMenuViewModel : PouMotherNodeMenuViewModel
	{
		/// <summary>
		/// Signature of OnAddFolder; the Add Folder command passes the node this menu belongs to
		/// and ignores the returned node.
		/// </summary>
		public delegate FolderTreeNode AddFolder(ITreeNodeItem node);

		/// <summary>
		/// Signature of OnDeletePou; DeleteOperation passes the tree view's selected item, this
		/// folder's VirtualFolder and true.
		/// </summary>
		public delegate void DeletePou(ITreeNodeItem node, VirtualFolder folderName, bool IsDeleteParentNode);

		#region Event/Delegate

		/// <summary>
		/// Raised by the Add Program entry. It is also raised by the entry built in the last else
		/// branch of AddPouCammand, because that entry uses the same command.
		/// </summary>
		public event System.Action AddPou;

		public event Action AddFb;

		public event Action AddFunc;

		public event Action AddDUT;

		/// <summary>
		/// Raised with this.node by the Add Folder entry; handlers run only while CanEdit allows
		/// it.
		/// </summary>
		public event FolderMotherNodeMenuViewModel.AddFolder OnAddFolder;

		public event FolderMotherNodeMenuViewModel.DeletePou OnDeletePou;

		/// <summary>
		/// Raised by the Property command with the parent node, this folder's VirtualFolder and
		/// lu.libProjectLibrary.
		/// </summary>
		public event Action<ITreeNodeItem, VirtualFolder, ProgrammingLibrary> Properties;

		#endregion Event/Delegate

		#region Member

		private ProgrammingProjectFileReader projectFileReader;
		private ProgrammingProject programmingProject;
		private LibProjProgrammingRootNodeManager programmingRootNodeManager;

		#endregion Member

		#region Constructor

		public FolderMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject, ProgrammingProject programmingProject, ProgrammingProjectFileReader projectFileReader, PouTreeNodeManager pouTreeNodeManager, LibProjProgrammingRootNodeManager programmingRootNodeManager, IPouOptionManager pouOptionManager, PouType pouType)
			: base(node, deviceInfoObject, programmingProject, projectFileReader, pouTreeNodeManager, pouOptionManager, pouType)
		{
			// Lets the tree node start a folder copy itself, through the same CopyOperation used
			// by the Copy command.
			if (node is IProgramTreeNode)
			{
				(node as IProgramTreeNode).CopyAction = CopyOperation;
			}
			this.projectFileReader = projectFileReader;
			this.programmingProject = programmingProject;
			this.programmingRootNodeManager = programmingRootNodeManager;
		}

		#endregion Constructor

		#region Method

		public override void AddPouCammand()
		{
			// CanEdit gates every add entry built in this method, so all of them switch off
			// together when editing is not allowed.
			ICommand addFolderTreeNodeCommand = DelegateCommandFactory.Create(() => { OnAddFolder?.Invoke(this.node); }, CanEdit);

			CommandViewModel addFolderTreeNodeCmd = new CommandViewModel("Add Folder", addFolderTreeNodeCommand)
			{
				Key = "BOP_Add_Folder",
				Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
				IsEnabled = true
			};
			this.ContextMenuCommands.Add(addFolderTreeNodeCmd);

			// All three commands are built up front, and each branch below picks the one that
			// matches the node's kind.
			ICommand pouTreeNodeCommand = DelegateCommandFactory.Create(() => { AddPou?.Invoke(); }, CanEdit);
			ICommand fbTreeNodeCommand = DelegateCommandFactory.Create(() => { AddFb?.Invoke(); }, CanEdit);
			ICommand funcTreeNodeCommand = DelegateCommandFactory.Create(() => { AddFunc?.Invoke(); }, CanEdit);

			CommandViewModel pouTreeNodeCmd;

			//Add Program
			if (pouType == PouType.PROGRAM)
			{
				pouTreeNodeCmd = new CommandViewModel("Add Program", pouTreeNodeCommand)
				{
					Key = "PRG_NewProgram",
					Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
					IsEnabled = true
				};
				this.ContextMenuCommands.Add(pouTreeNodeCmd);
			}
			//Add Function Block
			else if (pouType == PouType.FUNCTION_BLOCK)
			{
				pouTreeNodeCmd = new CommandViewModel("Add Function Block", fbTreeNodeCommand)
				{
					Key = "PRG_ADD_FUNCTION_BLOCK",
					Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
					IsEnabled = true
				};
				this.ContextMenuCommands.Add(pouTreeNodeCmd);
			}
			//Add Function
			else if (pouType == PouType.FUNCTION)
			{
				pouTreeNodeCmd = new CommandViewModel("Add Function", funcTreeNodeCommand)
				{
					Key = "PRG_ADD_FUNCTION",
					Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
					IsEnabled = true
				};
				this.ContextMenuCommands.Add(pouTreeNodeCmd);
			}
			else if (pouType == PouType.FOLDER)
			{
				// For a folder, the entries come from its ancestors. Only a PRG_Program match ends
				// the walk. PRG_FunctionBlock and PRG_Function matches add their entry and keep
				// climbing, so each such ancestor up to the root, or up to a PRG_Program node,
				// adds an entry.
				ITreeNodeItem temP = node.ParentNode;
				while (temP != null)
				{
					if (temP.Key == "PRG_Program")
					{
						pouTreeNodeCmd = new CommandViewModel("Add Program", pouTreeNodeCommand)
						{
							Key = "PRG_NewProgram",
							Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
							IsEnabled = true
						};
						this.ContextMenuCommands.Add(pouTreeNodeCmd);
						break;
					}
					else if (temP.Key == "PRG_FunctionBlock")
					{
						pouTreeNodeCmd = new CommandViewModel("Add Function Block", fbTreeNodeCommand)
						{
							Key = "PRG_ADD_FUNCTION_BLOCK",
							Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
							IsEnabled = true
						};
						this.ContextMenuCommands.Add(pouTreeNodeCmd);
					}
					else if (temP.Key == "PRG_Function")
					{
						pouTreeNodeCmd = new CommandViewModel("Add Function", funcTreeNodeCommand)
						{
							Key = "PRG_ADD_FUNCTION",
							Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
							IsEnabled = true
						};
						this.ContextMenuCommands.Add(pouTreeNodeCmd);
					}

					temP = temP.ParentNode;
				}
			}
			else
			{
				// Any other pouType gets an entry with the Add Function label and key, bound to
				// the Add Program command that raises AddPou.
				pouTreeNodeCmd = new CommandViewModel("Add Function", pouTreeNodeCommand)
				{
					Key = "PRG_ADD_FUNCTION",
					Glyph = new BitmapImage(new System.Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
					IsEnabled = true
				};
				this.ContextMenuCommands.Add(pouTreeNodeCmd);
			}

			// The remaining entries are shared command instances looked up by type from
			// UIFrameworkManager.CommandManager, grouped by separators.
			this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));

			this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
			// ImportFbuCommand is offered only when this node or one of its ancestors is the
			// function-block mother node; ImportCommand is offered in both cases.
			if (isFBTreeNodeChild(node))
			{
				this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
				this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportFbuCommand)));
			}
			else
			{
				this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
			}

			this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
			this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));

			this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
			this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
		}

		/// <summary>
		/// Checks this node, then each parent in turn by recursion, and returns true at the first
		/// GeneralMotherNode keyed PRG_FunctionBlock. It returns false once a node with no parent
		/// is reached without a match.
		/// </summary>
		private bool isFBTreeNodeChild(ITreeNodeItem treeNode)
		{
			bool retVal = false;
			if (treeNode is GeneralMotherNode)
			{
				if ((treeNode as GeneralMotherNode).Key == "PRG_FunctionBlock")
				{
					retVal = true;
				}
			}
			if (retVal == false)
			{
				if (treeNode.ParentNode != null)
				{
					retVal = isFBTreeNodeChild(treeNode.ParentNode);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Commands with no branch here, such as ExportCommand, ImportCommand or UploadCommand, get
		/// a null handler.
		/// </summary>
		public override ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			ICommandHandler handler = null;

			if (command is CutCommand)
			{
				handler = new DelegateCommandHandler(CutOperation, CanCut);
			}
			else if (command is PasteCommand)
			{
				handler = new DelegateCommandHandler(PasteOperation, CanPaste);
			}
			else if (command is CopyCommand)
			{
				handler = new DelegateCommandHandler(CopyOperation, CanCopy);
			}
			else if (command is DeleteCommand)
			{
				handler = new DelegateCommandHandler(DeleteOperation, CanDelete);
			}
			else if (command is CheckCommand)
			{
				// Check and Compile reuse the handlers held by the device rather than building a
				// new one on each call.
				handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
			}
			else if (command is CompileCommand)
			{
				handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
			}
			else if (command is NewFolderCommand)
			{
				handler = new NewVirtualFolderCommandHandler(node, ValidDragOnFolder);
			}
			else if (command is PropertyCommand)
			{
				handler = new DelegateCommandHandler(() =>
				{
					// Assumes this.node is a FolderTreeNode. If it is not, the as-cast yields null
					// and reading Folder throws a NullReferenceException.
					this.Properties?.Invoke(this.node.ParentNode, (this.node as FolderTreeNode).Folder, lu.libProjectLibrary);
				}, () => { return !deviceInfoObject.CanNotEdit; });
			}
			return handler;
		}

		/// <summary>
		/// Copying needs an editable device and a node that allows copying.
		/// </summary>
		protected bool CanCopy()
		{
			return !this.deviceInfoObject.CanNotEdit && this.node.EnableCopy;
		}

		protected void CopyOperation()
		{
			// The clipboard XML has a root element named FOLDER, the text of PouType.FOLDER.
			XElement copy = new XElement(PouType.FOLDER.ToString());

			(this.node as FolderTreeNode).AppendXml(copy);

			// The folder's AppendXml must run first. CopyPouXml and CopyDutXml only fill
			// VirtualPou and VirtualDut elements that are already in copy, so without it they
			// match nothing.
			CopyTreeNodeXml(this.node, copy);
			// The clipboard format depends on where the folder sits. For example, a folder under a
			// PRG_Program node is stored as "FOLDER.PROGRAM", and the data is the XML as a string.
			Clipboard.SetData(this.GetFolderTypeString(), copy.ToString());
		}

		/// <summary>
		/// Walks the subtree depth first. Subfolders add no element of their own; their children
		/// are matched against the same copy tree. Each other child is tried as a POU first and
		/// then as a DUT.
		/// </summary>
		private void CopyTreeNodeXml(ITreeNodeItem folder, XElement copy)
		{
			foreach (var child in folder.Nodes)
			{
				if(child is FolderTreeNode)
				{
					CopyTreeNodeXml(child, copy);
				}
				else if (false == CopyPouXml(child, copy))
				{
					CopyDutXml(child, copy);
				}
			}
		}

		private bool CopyPouXml(ITreeNodeItem child, XElement copy)
		{
			// Descendants searches the whole copy tree, so the first element whose Name attribute
			// equals the child's EditName is taken. When two children share a name, both write
			// into that same element.
			var pouElem = copy.Descendants("VirtualPou").FirstOrDefault(el =>
			{
				return el.Attribute(PLCopenXMLTag.Name) != null && el.Attribute(PLCopenXMLTag.Name).Value == child.EditName;
			});
			if (pouElem != null)
			{
				(child as PouTreeNode).PouData.AppendXml(pouElem);
				return true;
			}
			return false;
		}

		private bool CopyDutXml(ITreeNodeItem child, XElement copy)
		{
			var dutElem = copy.Descendants("VirtualDut").FirstOrDefault(el =>
			{
				return el.Attribute(PLCopenXMLTag.Name) != null && el.Attribute(PLCopenXMLTag.Name).Value == child.EditName;
			});
			if (dutElem != null)
			{
				(child as DutTreeNode).DutData.AppendXml(dutElem);
				return true;
			}

			// A child that matches neither a VirtualPou nor a VirtualDut element adds nothing to
			// the copy.
			return false;
		}

		private bool CanCut()
		{
			return !this.deviceInfoObject.CanNotEdit && this.node.EnableCut;
		}

		/// <summary>
		/// Cut copies first and then deletes. Because DeleteOperation asks for confirmation,
		/// answering No leaves the folder on the clipboard while the node stays in place.
		/// </summary>
		private void CutOperation()
		{
			this.CopyOperation();
			this.DeleteOperation();
		}

		/// <summary>
		/// Climbs from the parent node, and the first ancestor with a known key decides the type.
		/// PRG_Programming counts as FUNCTION_BLOCK. The result is null when no ancestor matches.
		/// </summary>
		private PouType? GetRootType()
		{
			//RootType
			ITreeNodeItem tempParent = this.node.ParentNode;
			while (tempParent != null)
			{
				if (tempParent.Key == "PRG_Program")
				{
					return PouType.PROGRAM;
				}
				else if (tempParent.Key == "PRG_FunctionBlock" || tempParent.Key == "PRG_Programming")
				{
					return PouType.FUNCTION_BLOCK;
				}
				else if(tempParent.Key == "PRG_Function")
				{
					return PouType.FUNCTION;
				}

				tempParent = tempParent.ParentNode;
			}
			return null;
		}

		protected string GetFolderTypeString()
		{
			// When GetRootType returns null, the nullable's ToString gives an empty string and the
			// format becomes "FOLDER.".
			return PouType.FOLDER.ToString() + @"." + GetRootType().ToString();
		}

		/// <summary>
		/// These three strings match what GetFolderTypeString produces under a Program, Function
		/// Block or Function root, so CanPaste and IsClipboardConentVaild can test for each of
		/// them.
		/// </summary>
		protected static string FolderProgramTypeString()
		{
			return PouType.FOLDER.ToString() + @"." + PouType.PROGRAM.ToString();
		}
		protected static string FolderFBTypeString()
		{
			return PouType.FOLDER.ToString() + @"." + PouType.FUNCTION_BLOCK.ToString();
		}
		protected static string FolderFunctionTypeString()
		{
			return PouType.FOLDER.ToString() + @"." + PouType.FUNCTION.ToString();
		}

		/// <summary>
		/// Any clipboard folder or POU format whose kind differs from this node's root type blocks
		/// pasting. For example, "FOLDER.PROGRAM" data over a FUNCTION_BLOCK root returns false.
		/// "DataType" has no root check.
		/// </summary>
		protected override bool CanPaste()
		{
			var rootType = GetRootType();
			var folderTypeString = GetFolderTypeString();

			if (Clipboard.ContainsData(FolderProgramTypeString())
				&& rootType != PouType.PROGRAM)
			{
				return false;
			}

			if (Clipboard.ContainsData(FolderFBTypeString())
				&& rootType != PouType.FUNCTION_BLOCK)
			{
				return false;
			}

			if (Clipboard.ContainsData(FolderFunctionTypeString())
				&& rootType != PouType.FUNCTION)
			{
				return false;
			}

			if (Clipboard.ContainsData(PouType.PROGRAM.ToString())
				&& rootType != PouType.PROGRAM)
			{
				return false;
			}

			if (Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString())
				&& rootType != PouType.FUNCTION_BLOCK)
			{
				return false;
			}

			if (Clipboard.ContainsData(PouType.FUNCTION.ToString())
				&& rootType != PouType.FUNCTION)
			{
				return false;
			}

			// Beyond the type checks, pasting also needs an editable device and at least one
			// recognised format on the clipboard.
			if (this.deviceInfoObject.CanNotEdit ||
				(!Clipboard.ContainsData(FolderProgramTypeString()) &&
				!Clipboard.ContainsData(FolderFBTypeString()) &&
				!Clipboard.ContainsData(FolderFunctionTypeString()) &&
				!Clipboard.ContainsData(PouType.PROGRAM.ToString()) &&
				!Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()) &&
				!Clipboard.ContainsData(PouType.FUNCTION.ToString()) &&
				!Clipboard.ContainsData("DataType")))
			{
				return false;
			}

			return true;
		}

		protected override void PasteOperation()
		{
			string targetType = string.Empty;
			// The format chosen by IsClipboardConentVaild decides which clipboard entry is read;
			// nothing happens if none is present.
			if(IsClipboardConentVaild(out targetType))
			{
				// The clipboard data is turned into a string and parsed, so malformed XML makes
				// XDocument.Parse throw here.
				XDocument xdoc = XDocument.Parse(Clipboard.GetData(targetType).ToString());

				// The parsed root element goes to lu.PaserFolderLayoutXml with this node as the
				// target.
				lu.PaserFolderLayoutXml(node, xdoc.Root, true);
			}
		}

		/// <summary>
		/// Checks formats in a fixed order: the plain PROGRAM, FUNCTION_BLOCK and FUNCTION formats,
		/// then DataType, then the three folder formats. The first one present wins. When none is
		/// present it returns false and sets pouType to the empty string.
		/// </summary>
		private bool IsClipboardConentVaild(out string pouType)
		{
			bool retVal = false;
			string targetType = string.Empty;
			if (Clipboard.ContainsData(PouType.PROGRAM.ToString()))
			{
				targetType = PouType.PROGRAM.ToString();
				retVal = true;
			}
			else if (Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()))
			{
				targetType = PouType.FUNCTION_BLOCK.ToString();
				retVal = true;
			}
			else if (Clipboard.ContainsData(PouType.FUNCTION.ToString()))
			{
				targetType = PouType.FUNCTION.ToString();
				retVal = true;
			}
			else if (Clipboard.ContainsData("DataType"))
			{
				targetType = "DataType";
				retVal = true;
			}
			else if (Clipboard.ContainsData(FolderProgramTypeString()))
			{
				targetType = FolderProgramTypeString();
				retVal = true;
			}
			else if (Clipboard.ContainsData(FolderFBTypeString()))
			{
				targetType = FolderFBTypeString();
				retVal = true;
			}
			else if (Clipboard.ContainsData(FolderFunctionTypeString()))
			{
				targetType = FolderFunctionTypeString();
				retVal = true;
			}

			pouType = targetType;
			return retVal;
		}

		private void DeleteOperation()
		{
			// Only a Yes answer to the localized confirmation continues.
			if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_FOLDER_QUESTION"), UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default) == MessageBoxResult.Yes)
			{
				// The node passed to OnDeletePou is the tree view's current selection, taken from
				// the IoC container, rather than this.node; the folder passed is still this
				// node's.
				ITreeNodeItem parentNode = Caliburn.Micro.IoC.Get<ITreeViewManager>().SelectedItem;
				this.OnDeletePou?.Invoke(parentNode, (this.node as FolderTreeNode).Folder, true);
			}
		}

		/// <summary>
		/// Deleting needs an editable device and a node that allows deletion, just as CanCut and
		/// CanCopy check their own flags.
		/// </summary>
		private bool CanDelete()
		{
			return !this.deviceInfoObject.CanNotEdit && this.node.EnableDelete;
		}

		#endregion Method
	}
}
