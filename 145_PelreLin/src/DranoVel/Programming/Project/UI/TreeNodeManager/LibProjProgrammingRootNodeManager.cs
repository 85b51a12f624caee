/*
 * Builds the "Programming" root node of a library project's tree and the virtual-folder nodes
 * beneath it, and wires each node's context-menu view model to the add-folder, add-DUT, add-FB,
 * add-function, properties and delete handlers. A folder node comes either from
 * AddFolderEvent(string, Guid), which returns it without attaching it to a parent, or from the
 * modal add-folder dialog, which inserts it under its parent at a computed index. Every folder
 * created here has its ProjectModified event relayed through this manager's own ProjectModified
 * event, and Dispose walks the folders under the root to unhook those relays. Deleting a folder
 * detaches its node and removes the POUs and data types inside it from the project's managers,
 * recursing into nested folders.
 */
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    public class LibProjProgrammingRootNodeManager : ProgrammingRootNodeManager
    {
        /// <summary>
        /// The base constructor receives both dependencies, and they are assigned again here.
        /// programmingProjectFunction defaults to null, but AppendProgrammingRootNode, CanNotEdit,
        /// CanPaste and every folder method dereference it, so it must be set before any of them
        /// run.
        /// </summary>
        public LibProjProgrammingRootNodeManager(DeviceOperationHolder deviceOperationHolder, ProgrammingProjectFunction programmingProjectFunction = null) : base(deviceOperationHolder, programmingProjectFunction)
        {
            this.deviceOperationHolder = deviceOperationHolder;
            this.programmingProjectFunction = programmingProjectFunction;
        }

        /// <summary>
        /// Raised once for each ProjectModified coming from any folder node this manager subscribed
        /// to, with that folder's original sender and arguments.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Makes Dispose(bool) run its unsubscription only once, however many times Dispose is
        /// called.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Detaches the relay from this folder and then from every folder nested at any depth.
        /// Non-folder children are skipped because only FolderTreeNode instances are subscribed in
        /// this class.
        /// </summary>
        private void UnRegisterFolderEvent(FolderTreeNode folderNode)
        {
            if (folderNode == null)
            {
                return;
            }

            folderNode.ProjectModified -= ProjectModifiedEventHandler;

            foreach (var item in folderNode.Nodes)
            {
                if (!(item is FolderTreeNode))
                {
                    continue;
                }

                UnRegisterFolderEvent(item as FolderTreeNode);
            }
        }

        /// <summary>
        /// If the root node was never built, this only sets the flag. Otherwise it unhooks each
        /// top-level folder, and each of those recurses into its subfolders.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (programmingRootNode != null)
                {
                    foreach (var item in programmingRootNode?.Nodes)
                    {
                        if (!(item is FolderTreeNode))
                        {
                            continue;
                        }

                        UnRegisterFolderEvent(item as FolderTreeNode);
                    }
                }

                disposedValue = true;
            }
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }

        /// <summary>
        /// Creates the root with a fresh Guid as content id, a pack-URI icon and the key
        /// "PRG_Programming". It then attaches the menu view model and the paste predicate, adds
        /// the root to baseNode and subscribes the menu's events. The menu and the paste check both
        /// reach into programmingProjectFunction.
        /// </summary>
        public override void AppendProgrammingRootNode(UIFramework.Modules.TreeView.ITreeNodeItem baseNode)
        {
            programmingRootNode = LibTreeNodeItem.Create(Guid.NewGuid(), "Programming", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Programming.ico");
            programmingRootNode.Key = "PRG_Programming";

            programmingRootNode.ContextMenuViewModel = new LibProjProgrammingNodeMenuViewModel(programmingProjectFunction
                                                                                                        , programmingRootNode
                                                                                                        , deviceOperationHolder);
            (programmingRootNode as LibTreeNodeItem).CanPaste = CanPaste;
            // The cast back to the concrete menu type is what exposes OnAddFolder, AddDUT, AddFb
            // and AddFunc for subscription.
            var programmingMenuViewModel = (programmingRootNode.ContextMenuViewModel as LibProjProgrammingNodeMenuViewModel);
            baseNode.Nodes.Add(programmingRootNode);

            programmingMenuViewModel.OnAddFolder += AddFolderEvent;
            programmingMenuViewModel.AddDUT += programmingProjectFunction.DutViewManager.OnAddNewDutView;
            programmingMenuViewModel.AddFb += programmingProjectFunction.PouViewManager.OnPopupNewFbView;

            // The add-function entry is wired only when at least one language supports functions;
            // with an empty list, AddFunc stays unsubscribed.
            if (programmingProjectFunction.PouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                programmingMenuViewModel.AddFunc += programmingProjectFunction.PouViewManager.OnPopupNewFuncView;
            }
        }

        /// <summary>
        /// Missing device info counts as "cannot edit". The method is passed to FolderTreeNode as a
        /// delegate, so it is evaluated again on each call rather than captured once.
        /// </summary>
        private bool CanNotEdit()
        {
            return programmingProjectFunction.DeviceInfoObject == null ? true : programmingProjectFunction.DeviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Builds a folder from a caller-supplied name and Guid and returns it unattached, so the
        /// caller must place it in the tree. Apart from that and the Guid source, its wiring
        /// matches AddVirtualFolder.
        /// </summary>
        public virtual FolderTreeNode AddFolderEvent(string folderName, Guid guid)
        {
            var folder = new Project.BaseProject.Type.VirtualFolder();
            folder.Name = folderName;
            folder.globalId = guid;
            FolderTreeNode result = new FolderTreeNode(programmingProjectFunction
                                                                , programmingProjectFunction.DeviceInfoObject
                                                                , folder, CanNotEdit
                                                                , programmingProjectFunction.KeyWordManager.IsValidObjectName
                                                                , programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated, true);
            // Each folder subscribed here is unsubscribed by UnRegisterFolderEvent during Dispose,
            // provided it sits under the programming root by then.
            result.ProjectModified += ProjectModifiedEventHandler;
            //// bind contextmenu event to the folder node
            LibFolderMotherNodeMenuViewModel folderMotherNodeMenuViewModel = new LibFolderMotherNodeMenuViewModel(result
                                        , programmingProjectFunction.DeviceInfoObject
                                        , programmingProjectFunction.ProgrammingProject
                                        , programmingProjectFunction.ProgrammingProjectFileReader
                                       , programmingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager
                                       , programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager
                                       , programmingProjectFunction.PouOptionManager
                                       , Project.Type.PouType.FOLDER);

            folderMotherNodeMenuViewModel.OnAddFolder += AddFolderEvent;
            folderMotherNodeMenuViewModel.AddDUT += programmingProjectFunction.DutViewManager.OnAddNewDutView;
            folderMotherNodeMenuViewModel.AddFb += programmingProjectFunction.PouViewManager.OnPopupNewFbView;
            folderMotherNodeMenuViewModel.Properties += OnPopupFolderPropertiesView;

            if (programmingProjectFunction.PouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                folderMotherNodeMenuViewModel.AddFunc += programmingProjectFunction.PouViewManager.OnPopupNewFuncView;
            }

            folderMotherNodeMenuViewModel.OnDeletePou += DeleteFolderEvent;

            result.ContextMenuViewModel = folderMotherNodeMenuViewModel;

            // New folders start expanded.
            result.IsExpanded = true;
            return result;
        }


        /// <summary>
        /// The parent-node overload goes through the dialog. It returns null when the user cancels
        /// or closes the window without confirming.
        /// </summary>
        public virtual FolderTreeNode AddFolderEvent(UIFramework.Modules.TreeView.ITreeNodeItem node)
        {
            return AddVirtualFolderView(node);
        }

        /// <summary>
        /// ShowDialog blocks until the popup closes, so newFolder holds the result set by the
        /// confirm lambda, or null if the dialog was cancelled. Both the confirm and cancel paths
        /// detach KeyDownHandler before closing, so the view keeps no reference to this manager.
        /// </summary>
        private FolderTreeNode AddVirtualFolderView(UIFramework.Modules.TreeView.ITreeNodeItem node)
        {
            FolderTreeNode newFolder = null;
            AddItemView view = new AddItemView();
            PopupWindowView popupView = new PopupWindowView();
            popupView.Title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Add_Folder");
            popupView.Content = view;

            popupView.SizeToContent = SizeToContent.WidthAndHeight;
            popupView.Owner = Application.Current.MainWindow;
            popupView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupView.ShowIcon = false;
            view.KeyDown += KeyDownHandler;

            var viewModel = new AddVirtualFolderViewModel(node);
            view.DataContext = viewModel;
            viewModel.AddVirtualFolder += (v) =>
            {
                newFolder = AddVirtualFolder(node, v);
                view.KeyDown -= KeyDownHandler;
                popupView.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                view.KeyDown -= KeyDownHandler;
                popupView.Close();
            };

            popupView.ShowDialog();

            return newFolder;
        }

        /// <summary>
        /// Enter runs the confirm command and Escape runs the cancel command, each only when that
        /// command can execute. The key is marked handled either way, even if the command did not
        /// run. The cast assumes the view's DataContext is an AddVirtualFolderViewModel, which
        /// AddVirtualFolderView sets.
        /// </summary>
        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if ((sender is AddItemView) && ((sender as AddItemView).DataContext as AddVirtualFolderViewModel).ConfirmCommand.CanExecute(null))
                {
                    (((sender as AddItemView).DataContext as AddVirtualFolderViewModel).ConfirmCommand).Execute(null);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                if (sender is AddItemView && ((sender as AddItemView).DataContext as AddVirtualFolderViewModel).CancelCommand.CanExecute(null))
                {
                    (((sender as AddItemView).DataContext as AddVirtualFolderViewModel).CancelCommand).Execute(null);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Picks the insert position so that folders sit after a leading library-manager node and
        /// before the first POU node. Example with [LibMgr, FolderA, Pou1]: the start index is 1
        /// and Nodes[1] is a folder, so the method returns IndexOf(Pou1), which is 2. With [LibMgr,
        /// Pou1] it returns 1. With [FolderA] and no POU it returns Count, which is 1, so the
        /// folder is appended. With an empty list it returns 0.
        /// </summary>
        private int GetNewFolderNodeIdx(UIFramework.Modules.TreeView.ITreeNodeItem parentNode)
        {
            int newFolderIdx = 0;
            if (parentNode.Nodes.Count > 0 && parentNode.Nodes[0].Key == "PRG_LIBRARY_MANAGER")
            {
                newFolderIdx = 1;
            }

            if (parentNode.Nodes.Count == newFolderIdx)
            {
                return newFolderIdx;
            }

            if (parentNode.Nodes[newFolderIdx] is FolderTreeNode)
            {
                // The scan covers every child, not just those from the start index on. It is
                // reached only when the node at the start index is a folder.
                var firstPouNode = parentNode.Nodes.Where((node) => { return node is PouTreeNode; });
                var resultNode = firstPouNode.Count() > 0 ? firstPouNode.First() : null;
                if (resultNode == null)
                {
                    return parentNode.Nodes.Count;
                }
                else
                {
                    return parentNode.Nodes.IndexOf(resultNode);
                }
            }
            else
            {
                return newFolderIdx;
            }
        }

        /// <summary>
        /// Like AddFolderEvent(string, Guid), but it uses a new Guid and attaches the node to its
        /// parent at the index from GetNewFolderNodeIdx before wiring the menu.
        /// </summary>
        private FolderTreeNode AddVirtualFolder(UIFramework.Modules.TreeView.ITreeNodeItem node, string folderName)
        {
            Project.BaseProject.Type.VirtualFolder folder = new Project.BaseProject.Type.VirtualFolder();
            folder.Name = folderName;
            folder.globalId = Guid.NewGuid();
            FolderTreeNode result = new FolderTreeNode(programmingProjectFunction
                                                                , programmingProjectFunction.DeviceInfoObject
                                                                , folder, CanNotEdit
                                                                , programmingProjectFunction.KeyWordManager.IsValidObjectName
                                                                , programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated, true);
            result.ProjectModified += ProjectModifiedEventHandler;
            result.SetParentNode(node, GetNewFolderNodeIdx(node));
            //// bind contextmenu event to the folder node
            LibFolderMotherNodeMenuViewModel folderMotherNodeMenuViewModel = new LibFolderMotherNodeMenuViewModel(result
                                         , programmingProjectFunction.DeviceInfoObject
                                         , programmingProjectFunction.ProgrammingProject
                                         , programmingProjectFunction.ProgrammingProjectFileReader
                                       , programmingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager
                                       , programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager
                                       , programmingProjectFunction.PouOptionManager
                                       , Project.Type.PouType.FOLDER);

            folderMotherNodeMenuViewModel.OnAddFolder += AddFolderEvent;
            folderMotherNodeMenuViewModel.AddDUT += programmingProjectFunction.DutViewManager.OnAddNewDutView;
            folderMotherNodeMenuViewModel.AddFb += programmingProjectFunction.PouViewManager.OnPopupNewFbView;
            folderMotherNodeMenuViewModel.Properties += OnPopupFolderPropertiesView;

            if (programmingProjectFunction.PouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                folderMotherNodeMenuViewModel.AddFunc += programmingProjectFunction.PouViewManager.OnPopupNewFuncView;
            }

            folderMotherNodeMenuViewModel.OnDeletePou += DeleteFolderEvent;

            result.ContextMenuViewModel = folderMotherNodeMenuViewModel;

            result.IsExpanded = true;
            return result;
        }

        /// <summary>
        /// When rootNode is null, the node is found under the programming root by the folder's
        /// globalId. Only the outermost call detaches the node from its parent. Recursive calls
        /// pass false, because their nodes already left the tree along with the detached subtree.
        /// </summary>
        private void DeleteFolderEvent(UIFramework.Modules.TreeView.ITreeNodeItem rootNode, Project.BaseProject.Type.VirtualFolder folder, bool IsDeleteParentNode = true)
        {
            var pouManager = programmingProjectFunction.ProgrammingProject.PouManager;
            var dutManager = programmingProjectFunction.ProgrammingProject.DutManager;
            if (rootNode == null)
            {
                rootNode = programmingRootNode.GetFirstOrDefaultNode(folder.globalId);
            }

            if (IsDeleteParentNode)
            {
                rootNode.ParentNode.Nodes.Remove(rootNode);
            }

            // The child nodes stay in the detached subtree; only their data is removed from the
            // project's POU and DUT managers. Programs, function blocks and functions each go to
            // their own list, any other POU type is left untouched, and subfolders recurse.
            foreach (var treeNodeObj in rootNode.Nodes)
            {
                if (treeNodeObj is PouTreeNode)
                {
                    var data = (treeNodeObj as PouTreeNode).PouData;
                    if (data.PouType == Project.Type.PouType.PROGRAM)
                    {
                        pouManager.GetProgramPouList().Remove(data);
                    }
                    else if (data.PouType == Project.Type.PouType.FUNCTION_BLOCK)
                    {
                        pouManager.GetFbPouList().Remove(data);
                    }
                    else if (data.PouType == Project.Type.PouType.FUNCTION)
                    {
                        pouManager.GetFunctionPouList().Remove(data);
                    }
                }
                else if (treeNodeObj is DutTreeNode)
                {
                    var data = (treeNodeObj as DutTreeNode).DutData;
                    dutManager.DataTypeList.Remove(data);
                }
                else if (treeNodeObj is FolderTreeNode)
                {
                    DeleteFolderEvent(treeNodeObj, (treeNodeObj as FolderTreeNode).Folder, false);
                }
            }
        }

        /// <summary>
        /// Paste is allowed only when the device is editable and the clipboard holds at least one
        /// of these formats: the FOLDER, PROGRAM, FUNCTION_BLOCK or FUNCTION name, or "DataType".
        /// Unlike CanNotEdit, this method reads DeviceInfoObject.CanNotEdit directly.
        /// </summary>
        protected bool CanPaste()
        {
            if ((programmingProjectFunction.DeviceInfoObject.CanNotEdit) || (!Clipboard.ContainsData(Programming.Project.Type.PouType.FOLDER.ToString()) && !Clipboard.ContainsData(Programming.Project.Type.PouType.PROGRAM.ToString()) && !Clipboard.ContainsData(Programming.Project.Type.PouType.FUNCTION_BLOCK.ToString()) && !Clipboard.ContainsData(Programming.Project.Type.PouType.FUNCTION.ToString()) && !Clipboard.ContainsData("DataType")))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a modal, non-resizable properties window centred on the main window. Confirm and
        /// Cancel both just close it, Apply has no action here, and key presses on the popup are
        /// forwarded to the view model's OnKeyDown. The folder view goes into CustomContent,
        /// whereas the add-folder dialog uses Content.
        /// </summary>
        public virtual void OnPopupFolderPropertiesView(UIFramework.Modules.TreeView.ITreeNodeItem parentNode, Project.BaseProject.Type.VirtualFolder folder, Project.Library.ProgrammingLibrary libPrjLibrary)
        {
            FolderPropertiesView folderPropertiesView = new FolderPropertiesView();

            PopupWindowView popupView = new PopupWindowView();
            popupView.Title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");

            popupView.CustomContent = folderPropertiesView;

            popupView.ResizeMode = ResizeMode.NoResize;
            popupView.SizeToContent = SizeToContent.WidthAndHeight;
            popupView.Owner = Application.Current.MainWindow;
            popupView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupView.ShowIcon = false;

            var viewModel = new FolderPropertiesViewModel(parentNode, folder, programmingProjectFunction.ProgrammingProject, programmingProjectFunction.KeyWordManager, libPrjLibrary);
            folderPropertiesView.DataContext = viewModel;

            viewModel.Confirmed += (s, e) =>
            {
                popupView.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                popupView.Close();
            };

            viewModel.Apply += (s, e) =>
            {

            };

            popupView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };

            popupView.ShowDialog();
        }
    }
}
