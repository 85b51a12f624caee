/*
 * Turns selected project items into an encrypted export file. Two recursive checks decide whether
 * a tree node, or anything under a folder, matches a checked entry of the export list, which is
 * itself a tree of Node entries with ChildNodes. AppendFolderXml mirrors the folder tree as
 * VirtualFolder, VirtualDut and VirtualPou elements and leaves out folders with no checked
 * content. ExportInProjectTree copies the selected items into a new project, serializes it,
 * appends the folder layout and saves with a password from the caller;
 * ExportFileInUserDefinedLibrary copies library POUs, asks for a password in a modal dialog and
 * writes no folder layout.
 */
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class ExportManager
    {
        /// <summary>
        /// Determine whether any Node is checked in the export list in a folder
        /// </summary>
        /// <param name="folderNode"></param>
        /// <param name="exportList"></param>
        /// <returns></returns>
        private bool IsFolderContainCheckedPou(FolderTreeNode folderNode, IEnumerable<Node> exportList)
        {
            // A checked folder counts at once, without its children being visited.
            if (IsNodeInExportListAndChecked(folderNode.ContentId, exportList))
            {
                return true;
            }
            else
            {
                // Depth-first search that returns on the first checked match; nested folders
                // recurse, and other nodes are matched by their content ID.
                foreach (var childTreeNode in folderNode?.Nodes)
                {
                    if (childTreeNode is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(childTreeNode as FolderTreeNode, exportList))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (IsNodeInExportListAndChecked(childTreeNode.ContentId, exportList))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Determine whether the node is in the export list and checked
        /// </summary>
        /// <param name="NodeId"></param>
        /// <param name="exportList"></param>
        /// <returns></returns>
        private bool IsNodeInExportListAndChecked(object NodeId, IEnumerable<Node> exportList)
        {
            foreach (var item in exportList)
            {
                // IDs are compared by their string form, so an ID held as an object matches the
                // same ID held as text.
                if (item.NodeId.ToString() == NodeId.ToString() && item.NodeIsChecked)
                {
                    return true;
                }
                // A checked child entry matches even when its parent entry in the list is
                // unchecked.
                if (item.ChildNodes != null)
                {
                    if (IsNodeInExportListAndChecked(NodeId, item.ChildNodes))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// create xml data in folder
        /// </summary>
        /// <param name="parentFolder"></param>
        /// <param name="source"></param>
        public void AppendFolderXml(FolderTreeNode parentFolder, XElement source, IEnumerable<Node> exportList)
        {
            // Each folder becomes a VirtualFolder element carrying its name, global ID and
            // comment.
            XElement fileXElement = new XElement("VirtualFolder");
            fileXElement.Add(new XAttribute(PLCopenXMLTag.Name, parentFolder.Folder.Name));
            fileXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, parentFolder.Folder.globalId));
            // XAttribute does not accept a null value, so a missing comment is written as an empty
            // string.
            fileXElement.Add(new XAttribute(PLCopenXMLTag.Comment, (string.IsNullOrEmpty(parentFolder.Folder.Comment)) ? "" : parentFolder.Folder.Comment));

            foreach (var item in parentFolder?.Nodes)
            {
                if (item is FolderTreeNode)
                {
                    // Subfolders are emitted only if something under them is checked, so empty
                    // branches are left out of the layout.
                    if (IsFolderContainCheckedPou(item as FolderTreeNode, exportList))
                    {
                        AppendFolderXml(item as FolderTreeNode, fileXElement, exportList);
                    }
                }
                else if (item is DutTreeNode)
                {
                    if (IsNodeInExportListAndChecked(item.ContentId, exportList))
                    {
                        // Only the name and content ID are written; the item's data goes into the
                        // project XML, which is built separately.
                        XElement dutXElement = new XElement("VirtualDut");
                        dutXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                        dutXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                        fileXElement.Add(dutXElement);
                    }
                }
                else if (item is PouTreeNode)
                {
                    if (IsNodeInExportListAndChecked(item.ContentId, exportList))
                    {
                        XElement pouXElement = new XElement("VirtualPou");
                        pouXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                        pouXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                        fileXElement.Add(pouXElement);
                    }
                }
            }
            // The folder is added to its parent only after its children are filled in; node types
            // other than folder, DUT and POU add nothing.
            source.Add(fileXElement);
        }
        /// <summary>
        /// Export the checked node to a .export file in offline mode
        /// </summary>
        public void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd, string deviceName)
        {
            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            ProgrammingProject project = createProgrammingProject();
            // Each top-level entry of the list is copied into the new project by its node ID.
            foreach (Node item in exportList)
            {
                ExportTreeNodeInProjectTree(item, project);
            }
            // The project is serialized first; the folder layout is then added inside the project
            // element, not beside it.
            XElement projectXElement = project.GetXml();
            document.Add(projectXElement);
            AppendFolderXml(programmingProjectFunction.PouTreeNodeManager, projectXElement, deviceName, exportList);
            // SaveFile shows the save dialog and encrypts the document with this password.
            SaveFile(document, passowrd);
        }
        /// <summary>
        /// Export the checked file to a .export file in user-defined library mode
        /// </summary>
        public void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            ProgrammingProject project = createProgrammingProject();
            foreach (PLCLibraryItem item in exportList)
            {
                ExportTreeNodeInUserDefinedLibrary(item, project);
            }
            XElement projectXElement = project.GetXml();
            document.Add(projectXElement);
            // The library path asks for its own export password in a modal dialog, limited to 12
            // characters.
            PasswordDialogExtView dialogView = new PasswordDialogExtView();
            PasswordDialogViewModel dialogViewModel = new PasswordDialogViewModel();
            dialogViewModel.PasswordVM.PasswordMaxLength = 12;
            dialogViewModel.PasswordVM.PasswordType = Security.UI.ViewModels.EPasswordType.ExportPassword;
            dialogView.DataContext = dialogViewModel;

            PopupWindowView window = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT"),
                CustomContent = dialogView,
                Owner = Window.GetWindow(Application.Current.MainWindow),
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false,
                ResizeMode = ResizeMode.NoResize
            };
            window.Owner = System.Windows.Application.Current.MainWindow;
            // The view model closes the window itself through this delegate when the dialog
            // finishes.
            dialogViewModel.Closed = window.Close;
            window.Closed += (s, e) =>
            {
            };
            // Blocks until the dialog is closed; the result is then read from the view model.
            window.ShowDialog();
            string password = string.Empty;
            // Any result other than OK ends the export before the save dialog is shown, so nothing
            // is written.
            if (dialogViewModel.DialogResult == MessageBoxResult.OK)
            {
                password = dialogViewModel.PasswordVM.Password;
            }
            else
            {
                return;
            }
            SaveFile(document, password);
        }
    }
}
