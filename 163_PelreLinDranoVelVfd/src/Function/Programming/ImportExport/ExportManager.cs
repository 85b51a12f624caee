/*
 * Builds an encrypted export file from selected programming tree items. ExportInProjectTree copies
 * each entry of a Node tree into a fresh project from the factory delegate, serializes it, and
 * then appends a FolderLayout element recording the folders and checked items of the POU tree.
 * ExportFileInUserDefinedLibrary copies library POUs instead and asks for the password through a
 * modal dialog. Both end in SaveFile, which asks for a path and writes the document through
 * CryptionService.EncryptXml. The chosen path is kept in a field and emptied when the user
 * cancels.
 */
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DranoVel.Vfd.Function.Programming.ImportExport
{
    public class ExportManager : IDisposable
    {
        /// <summary>
        /// Called once per export to get the empty project that receives the copies; Dispose sets
        /// it to null, so exports have to happen before Dispose.
        /// </summary>
        private Func<ProgrammingProject> createProgrammingProject = null;
        private ProgrammingProjectFunction programmingProjectFunction = null;
        /// <summary>
        /// Its DeviceTreeNode is searched by node id in ExportTreeNodeInProjectTree to find the
        /// item behind each export entry.
        /// </summary>
        private IDevice device = null;
        /// <summary>
        /// Set by SaveFile to the chosen file name, or to an empty string when the save dialog is
        /// cancelled.
        /// </summary>
        private string filePath;

        public ExportManager(
            Func<ProgrammingProject> createProgrammingProject,
            ProgrammingProjectFunction programmingProjectFunction,
            IDevice device
            )
        {
            this.createProgrammingProject = createProgrammingProject;
            this.programmingProjectFunction = programmingProjectFunction;
            this.device = device;
        }

        /// <summary>
        /// Depth-first search of exportList and every ChildNodes level for an entry with the same
        /// id that is checked. Ids are compared through ToString, so two id objects of different
        /// types still match when their text is equal. When an entry has the id but is unchecked,
        /// the else branch still searches its children. An empty list returns false.
        /// </summary>
        private bool IsNodeInExportListAndChecked(System.Object NodeId, IEnumerable<Node> exportList)
        {
            foreach (Node NodeAtExport in exportList)
            {
                if (NodeAtExport.NodeId.ToString().Equals(NodeId.ToString()) == true && NodeAtExport.NodeIsChecked == true)
                {
                    return true;
                }
                else
                {
                    if (NodeAtExport.ChildNodes != null)
                    {
                        if (IsNodeInExportListAndChecked(NodeId, NodeAtExport.ChildNodes) == true) return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Returns true when the folder itself or any folder, data type or POU below it, at any
        /// depth, is checked in the export list. Callers use it to skip folders that would come out
        /// empty.
        /// </summary>
        private bool IsFolderContainCheckedPou(FolderTreeNode folderNode, IEnumerable<Node> exportList)
        {
            if (IsNodeInExportListAndChecked(folderNode.ContentId, exportList) == true)
            {
                return true;
            }

            foreach (var node in folderNode?.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    if (IsFolderContainCheckedPou(node as FolderTreeNode, exportList) == true)
                    {
                        return true;
                    }
                }
                else
                {
                    if (IsNodeInExportListAndChecked(node.ContentId, exportList) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes a VirtualFolder element with the folder's name, global id and comment, then fills
        /// it from the folder's children. Subfolders recurse only when they hold something checked.
        /// Checked data types and POUs become VirtualDut and VirtualPou reference elements. Any
        /// other node kind is skipped. The folder element is added to source only after its
        /// children are in place.
        /// </summary>
        public void AppendFolderXml(FolderTreeNode parentFolder, XElement source, IEnumerable<Node> exportList)
        {
            var folderElement = new XElement("VirtualFolder");
            folderElement.Add(
                new XAttribute(
                    PLCopenXMLTag.Name,
                    parentFolder.Folder.Name));
            folderElement.Add(
                new XAttribute(
                    PLCopenXMLTag.GlobalID,
                    parentFolder.Folder.globalId));
            // A null or empty comment is written as an empty attribute, so the Comment attribute
            // is always present.
            folderElement.Add(
                new XAttribute(
                    PLCopenXMLTag.Comment,
                    string.IsNullOrEmpty(parentFolder.Folder.Comment) ? "" : parentFolder.Folder.Comment));

            foreach (var node in parentFolder.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    if (IsFolderContainCheckedPou(node as FolderTreeNode, exportList) == true)
                    {
                        this.AppendFolderXml(node as FolderTreeNode, folderElement, exportList);
                    }
                }
                else if (node is DutTreeNode)
                {
                    if (IsNodeInExportListAndChecked(node.ContentId, exportList) == true)
                    {
                        // The reference carries only the display name and content id, not the data
                        // type's own content.
                        XElement matchNode = new XElement("VirtualDut");
                        matchNode.Add(
                            new XAttribute(
                                PLCopenXMLTag.Name,
                                node.EditName));
                        matchNode.Add(
                            new XAttribute(
                                PLCopenXMLTag.GlobalID,
                                node.ContentId));

                        folderElement.Add(matchNode);
                    }
                }
                else if (node is PouTreeNode)
                {
                    if (IsNodeInExportListAndChecked(node.ContentId, exportList) == true)
                    {
                        XElement matchNode = new XElement("VirtualPou");
                        matchNode.Add(
                            new XAttribute(
                                PLCopenXMLTag.Name,
                                node.EditName));
                        matchNode.Add(
                            new XAttribute(
                                PLCopenXMLTag.GlobalID,
                                node.ContentId));

                        folderElement.Add(matchNode);
                    }
                }
            }

            // The element is added even if no child qualified. The private overload only calls
            // this for folders that passed IsFolderContainCheckedPou.
            source.Add(folderElement);
        }

        /// <summary>
        /// Builds a FolderLayout element with up to three sections, in this order. ProgramNode
        /// comes from ProgMotherNode. FBNode comes from FbMotherNode. A second FBNode comes from
        /// the node keyed "PRG_Programming" for the given device name. A section appears whenever
        /// its root node exists, even if nothing in it is checked. Top-level folders go through the
        /// public overload. Loose data types and POUs become references when checked. This overload
        /// checks membership before the node type, the reverse of the folder overload.
        /// </summary>
        private void AppendFolderXml(PouTreeNodeManager pouTreeNodeManager, XElement source, string deviceName, IEnumerable<Node> exportList)
        {
            var childNodes = IoC.Get<ITreeViewManager>().TreeNodeItems;
            ITreeNodeItem foundParentNode  = null;   
            var folderElement = new XElement("FolderLayout");

            // Without a program root no ProgramNode element is written at all, rather than an
            // empty one.
            if (pouTreeNodeManager.ProgMotherNode != null)
            {
                var programNode = new XElement("ProgramNode");
                folderElement.Add(programNode);

                foreach (var node in pouTreeNodeManager.ProgMotherNode?.Nodes)
                {
                    if (node is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(node as FolderTreeNode, exportList) == true)
                        {
                            this.AppendFolderXml(node as FolderTreeNode, programNode, exportList);
                        }
                    }
                    else
                    {
                        if (IsNodeInExportListAndChecked(node.ContentId, exportList) == true)
                        {
                            if (node is DutTreeNode)
                            {
                                XElement matchNode = new XElement("VirtualDut");
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.Name,
                                        node.EditName));
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.GlobalID,
                                        node.ContentId));

                                programNode.Add(matchNode);
                            }
                            else if (node is PouTreeNode)
                            {
                                XElement matchNode = new XElement("VirtualPou");
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.Name,
                                        node.EditName));
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.GlobalID,
                                        node.ContentId));

                                programNode.Add(matchNode);
                            }
                        }
                    }
                }
            }
            // Same per-child handling as the program section, written under FBNode instead.
            if (pouTreeNodeManager.FbMotherNode != null)
            {
                var fbNode = new XElement("FBNode");
                folderElement.Add(fbNode);

                foreach (var node in pouTreeNodeManager.FbMotherNode?.Nodes)
                {
                    if (node is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(node as FolderTreeNode, exportList) == true)
                        {
                            this.AppendFolderXml(node as FolderTreeNode, fbNode, exportList);
                        }
                    }
                    else
                    {
                        if (IsNodeInExportListAndChecked(node.ContentId, exportList) == true)
                        {
                            if (node is DutTreeNode)
                            {
                                XElement matchNode = new XElement("VirtualDut");
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.Name,
                                        node.EditName));
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.GlobalID,
                                        node.ContentId));

                                fbNode.Add(matchNode);
                            }
                            else if (node is PouTreeNode)
                            {
                                XElement matchNode = new XElement("VirtualPou");
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.Name,
                                        node.EditName));
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.GlobalID,
                                        node.ContentId));

                                fbNode.Add(matchNode);
                            }
                        }
                    }
                }
            }

            //add subroutine nodes
            foundParentNode = pouTreeNodeManager.GetNodeByKeyNameAndDeviceName("PRG_Programming",deviceName);

            // This section also uses the element name FBNode, so a layout can contain two FBNode
            // elements, told apart only by their position.
            if (foundParentNode != null)
            {
                var subroutineNode = new XElement("FBNode");
                folderElement.Add(subroutineNode);

                foreach (var node in foundParentNode?.Nodes)
                {
                    if (node is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(node as FolderTreeNode, exportList) == true)
                        {
                            this.AppendFolderXml(node as FolderTreeNode, subroutineNode, exportList);
                        }
                    }
                    else
                    {
                        if (IsNodeInExportListAndChecked(node.ContentId, exportList) == true)
                        {
                            if (node is DutTreeNode)
                            {
                                XElement matchNode = new XElement("VirtualDut");
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.Name,
                                        node.EditName));
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.GlobalID,
                                        node.ContentId));

                                subroutineNode.Add(matchNode);
                            }
                            else if (node is PouTreeNode)
                            {
                                XElement matchNode = new XElement("VirtualPou");

                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.Name,
                                        node.EditName));
                                matchNode.Add(
                                    new XAttribute(
                                        PLCopenXMLTag.GlobalID,
                                        node.ContentId));

                                subroutineNode.Add(matchNode);
                            }
                        }
                    }
                }
            }
            // The layout goes inside source, after whatever the project element already holds.
            source.Add(folderElement);
        }

        /// <summary>
        /// Order of steps: new project, copy each entry, serialize, add to the document, append the
        /// layout, then save. Only the top-level entries of exportList are copied, whatever their
        /// check state. The folder layout does look at check marks and child entries. The password
        /// is passed unchanged to SaveFile.
        /// </summary>
        public void ExportInProjectTree(IEnumerable<Node> exportList,string passowrd, string deviceName)
        {
            var document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            var projectData = createProgrammingProject();
            foreach (var node in exportList)
            {
                ExportTreeNodeInProjectTree(node, projectData);
            }

            var projectElement = projectData.GetXml();
            document.Add(projectElement);
            // Runs after projectData.GetXml, so the layout follows the serialized project content
            // inside projectElement.
            this.AppendFolderXml(programmingProjectFunction.PouTreeNodeManager, projectElement, deviceName,exportList);

            SaveFile(document, passowrd);
        }

        /// <summary>
        /// Only ProgrammingUserDefinedLibraryPouItem entries add content, and no folder layout is
        /// written. The project is built before the password dialog opens, so cancelling the dialog
        /// discards it without showing the save dialog.
        /// </summary>
        public void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
            var document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            var projectData = createProgrammingProject();
            foreach (var node in exportList)
            {
                ExportTreeNodeInUserDefinedLibrary(node, projectData);
            }

            var projectElement = projectData.GetXml();
            document.Add(projectElement);

            PasswordDialogView view = new PasswordDialogView();
            // Limits the password typed in the dialog to 12 characters.
            PasswordDialogViewModel viewModel = new PasswordDialogViewModel(maxLength: 12);

            view.DataContext = viewModel;

            PopupWindowView window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT");
            window.CustomContent = view;
            window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            window.ResizeMode = System.Windows.ResizeMode.NoResize;

            // The view model's Closed callback closes the window, which lets ShowDialog return
            // once the dialog's own buttons finish.
            viewModel.Closed =  window.Close;
            window.Closed += (s, e) => { };
            window.ShowDialog();

            string password = string.Empty;
            // Any result other than OK returns without saving.
            if (viewModel.DialogResult == System.Windows.MessageBoxResult.OK)
            {
                password = viewModel.Password;
            }
            else
                return;

            SaveFile(document, password);
        }

        /// <summary>
        /// Finds the device tree item by the entry's NodeId. A variable worksheet or data type is
        /// passed through DeepCopy and added to the project's GlobalVarManager or DutManager. A POU
        /// is handed to the project file reader's PouPasteOperation. An id that is not found, or
        /// any other node type, adds nothing.
        /// </summary>
        public void ExportTreeNodeInProjectTree(Node node, ProgrammingProject project)
        {
            var nodeFound = device.DeviceTreeNode.GetFirstOrDefaultNode(node.NodeId);
            if (nodeFound is VarWorkSheetTreeNode)
            {
                var varWorkSheetTreeNode = nodeFound as VarWorkSheetTreeNode;
                var varWorkSheet = varWorkSheetTreeNode.VarWorkSheetData.DeepCopy();
                project.GlobalVarManager.AddVarWorkSheet(varWorkSheet);
            }
            else if (nodeFound is DutTreeNode)
            {
                var dutTreeNode = nodeFound as DutTreeNode;
                DataType data = dutTreeNode.DutData.DeepCopy();
                project.DutManager.AddDataType(data);
            }
            else if (nodeFound is PouTreeNode)
            {
                // POU
                var pouTreeNode = nodeFound as PouTreeNode;
                programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(project, pouTreeNode.PouData, true);
            }       
        }

        /// <summary>
        /// Items of any other library type are ignored.
        /// </summary>
        private void ExportTreeNodeInUserDefinedLibrary(PLCLibraryItem node, ProgrammingProject project)
        {
            if (node is ProgrammingUserDefinedLibraryPouItem)
            {
                var programmingVariableTreeNode = node as ProgrammingUserDefinedLibraryPouItem;
                programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(project, programmingVariableTreeNode.Pou, true);
            }         
        } 

        /// <summary>
        /// The dialog's filter lists *.EXPORT files. On OK the document is encrypted with the
        /// password and written to the chosen path. On Cancel only filePath is cleared. Any other
        /// dialog result leaves filePath unchanged.
        /// </summary>
        private void SaveFile(XDocument exportFile, string password)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Export files (*.export)|*.EXPORT";       
            DialogResult result = saveFileDialog.ShowDialog();
            if(result == DialogResult.OK)
            {
                this.filePath = saveFileDialog.FileName;
                CryptionService.EncryptXml(exportFile, this.filePath, password);
            }
            else if(result == DialogResult.Cancel)
            {
                this.filePath = string.Empty;
            }
        }

        #region IDispose Support

        /// <summary>
        /// Only the project factory is released; the function, device and path fields keep their
        /// values.
        /// </summary>
        public void Dispose()
        {
            createProgrammingProject = null;
        }

        #endregion
    }
}
