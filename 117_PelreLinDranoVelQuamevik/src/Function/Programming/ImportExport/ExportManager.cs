using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using PelreLin.DranoVel.Tag;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using Microsoft.Win32;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using System.Windows.Forms;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Cryption;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.ImportExport
{
    /// <summary>
    /// The class represents for import and export .dax file
    /// </summary>
    public class ExportManager : IDisposable
    {
        #region Data Members
        /// <summary>
        /// The factory gives each export a new, separate project that collects only the chosen
        /// items.
        /// </summary>
        private Func<ProgrammingProject> createProgrammingProject;
        /// <summary>
        /// Function to read and write programming project file
        /// </summary>
        private ProgrammingProjectFunction programmingProjectFunction;
        /// <summary>
        /// It present for the device tree node data set of the project
        /// </summary>
        private PelreLin.DranoVel.Product.Modules.TreeNodes.DeviceTreeNode deviceTreeNode;
        /// <summary>
        /// Reprensents for the device
        /// </summary>
        private PelreLin.DranoVel.Product.Device.IDevice device;
        /// <summary>
        /// The path of the export file
        /// </summary>
        private string filePath;
        #endregion
        #region Constructors
        /// <summary>
        /// Create an instance of ExportManager
        /// </summary>
        /// <param name="createProgrammingProject">Action to create project programming</param>
        /// <param name="programmingProjectFunction">The programming project form</param>
        /// <param name="deviceTreeNode">The device node</param>
        public ExportManager(Func<ProgrammingProject> createProgrammingProject,
            ProgrammingProjectFunction programmingProjectFunction,
            PelreLin.DranoVel.Product.Modules.TreeNodes.DeviceTreeNode deviceTreeNode)
        {
            this.createProgrammingProject = createProgrammingProject;
            this.programmingProjectFunction = programmingProjectFunction;
            this.deviceTreeNode = deviceTreeNode;
        }
        /// <summary>
        /// Check if a NodeId exist and is checked in the export list
        /// </summary>
        /// <param name="NodeId">The NodeId to check</param>
        /// <param name="exportList">The export node list</param>
        /// <returns>True if the node exist and checked, false otherwise</returns>
        private bool IsNodeInExportListAndChecked(object NodeId, IEnumerable<Node> exportList)
        {
            foreach (Node node in exportList)
            {
                // Ids are compared by their string form, so ids of different runtime types still
                // match when they print the same. The NodeId argument must not be null. A node
                // counts only when NodeIsChecked is exactly true.
                if ((node.NodeId).ToString() == NodeId.ToString() && node.NodeIsChecked == true)
                {
                    return true;
                }
                // The search is depth-first through every level of ChildNodes and stops at the
                // first checked match, so an id checked deep in the list still returns true.
                if (node.ChildNodes != null)
                {
                    if (IsNodeInExportListAndChecked(NodeId, node.ChildNodes))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Check if the folder node contain at least one Pou that checked
        /// </summary>
        /// <param name="folderNode">The node to check</param>
        /// <param name="exportList">The export node list</param>
        /// <returns>True if the node contain at least one node checked, false otherwise</returns>
        private bool IsFolderContainCheckedPou(FolderTreeNode folderNode, IEnumerable<Node> exportList)
        {
            // A folder that is itself checked counts, even when none of its children are checked.
            if (IsNodeInExportListAndChecked(folderNode.ContentId, exportList))
            {
                return true;
            }
            foreach (ITreeNodeItem oneNode in folderNode?.Nodes)
            {
                // Subfolders are handled by recursion. That call checks the subfolder's own id
                // first, so the continue skips the duplicate id check below.
                if (oneNode is FolderTreeNode)
                {
                    if (IsFolderContainCheckedPou(oneNode as FolderTreeNode, exportList))
                    {
                        return true;
                    }
                    continue;
                }
                if (IsNodeInExportListAndChecked(oneNode.ContentId, exportList))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Recursive function AppendFolder
        /// </summary>
        /// <param name="parentFolder">Folder parent</param>
        /// <param name="source">XElement source</param>
        /// <param name="exportList">The export list of nodes</param>
        public void AppendFolderXml(FolderTreeNode parentFolder, XElement source, IEnumerable<Node> exportList)
        {
            // Each folder becomes one VirtualFolder element with name, global id and comment
            // attributes. Its exported DUTs and POUs become VirtualDut and VirtualPou children, in
            // tree order.
            XElement folderLayout = new XElement("VirtualFolder");
            folderLayout.Add(new XAttribute(PLCopenXMLTag.Name, parentFolder.Folder.Name));
            folderLayout.Add(new XAttribute(PLCopenXMLTag.GlobalID, parentFolder.Folder.globalId));
            // A null comment is written as an empty attribute, so the Comment attribute is always
            // present.
            folderLayout.Add(new XAttribute(PLCopenXMLTag.Comment, string.IsNullOrEmpty(parentFolder.Folder.Comment)? "": parentFolder.Folder.Comment));
            // Only subfolders with at least one checked descendant are written, so the layout
            // never carries a branch without an exported item.
            foreach (ITreeNodeItem child in (parentFolder as TreeNodeItem).Nodes)
            {
                if (child is FolderTreeNode)
                {
                    if (IsFolderContainCheckedPou(child as FolderTreeNode, exportList))
                    {
                        AppendFolderXml(child as FolderTreeNode, folderLayout, exportList);
                    }
                }
                else if (child is DutTreeNode)
                {
                    if (IsNodeInExportListAndChecked(child.ContentId, exportList))
                    {
                        XElement FBNode = new XElement("VirtualDut");
                        FBNode.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                        FBNode.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                        folderLayout.Add(FBNode);
                    }
                }
                else if (child is PouTreeNode)
                {
                    if (IsNodeInExportListAndChecked(child.ContentId, exportList))
                    {
                        XElement FBNode = new XElement("VirtualPou");
                        FBNode.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                        FBNode.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                        folderLayout.Add(FBNode);
                    }
                }
            }
            // The folder is attached to its parent only after all its children are added. Nested
            // folders therefore appear inside their parent in the same order as the tree.
            source.Add(folderLayout);
        }
        /// <summary>
        /// Add nodes from partent folder node into source
        /// </summary>
        /// <param name="pouTreeNodeManager">Container of nodes</param>
        /// <param name="source">XDocument source target</param>
        /// <param name="deviceName">device name</param>
        /// <param name="exportList">export list of nodes</param>
        private void AppendFolderXml(PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager.PouTreeNodeManager pouTreeNodeManager, XElement source, string deviceName, IEnumerable<Node> exportList)
        {

            var rootNode = Caliburn.Micro.IoC.Get<ITreeViewManager>().TreeNodeItems;
            ITreeNodeItem programmingNode = null;
            // The layout records where each exported item sat in the project tree, by name and
            // global id, so a later import can rebuild the folders.
            XElement folderLayout = new XElement("FolderLayout");
            //Program node
            if (pouTreeNodeManager.ProgMotherNode != null)
            {
                // The ProgramNode section is added whenever the program root exists, even if
                // nothing under it is checked, so import may see an empty section.
                XElement FBNode1 = new XElement("ProgramNode");
                folderLayout.Add(FBNode1);
                // Direct children of the root that are not folders are written only if checked. A
                // folder is written only if it holds at least one checked item.
                foreach (ITreeNodeItem child in pouTreeNodeManager.ProgMotherNode?.Nodes)
                {
                    if (child is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(child as FolderTreeNode, exportList))
                        {
                            AppendFolderXml(child as FolderTreeNode, FBNode1, exportList);
                        }
                    }
                    else if (IsNodeInExportListAndChecked(child.ContentId, exportList))
                    {
                        if (child is DutTreeNode)
                        {
                            XElement node = new XElement("VirtualDut");
                            node.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                            node.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                            FBNode1.Add(node);
                        }
                        else if (child is PouTreeNode)
                        {
                            XElement node = new XElement("VirtualPou");
                            node.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                            node.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                            FBNode1.Add(node);
                        }
                    }
                }
            }

            //FB node
            if (pouTreeNodeManager.FbMotherNode != null)
            {
                // This section mirrors the program section for the function block root.
                XElement FBNode2 = new XElement("FBNode");
                folderLayout.Add(FBNode2);
                foreach (ITreeNodeItem child in pouTreeNodeManager.FbMotherNode?.Nodes)
                {
                    if (child is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(child as FolderTreeNode, exportList))
                        {
                            AppendFolderXml(child as FolderTreeNode, FBNode2, exportList);
                        }
                    }
                    else if (IsNodeInExportListAndChecked(child.ContentId, exportList))
                    {
                        if (child is DutTreeNode)
                        {
                            XElement node = new XElement("VirtualDut");
                            node.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                            node.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                            FBNode2.Add(node);
                        }
                        else if (child is PouTreeNode)
                        {
                            XElement node = new XElement("VirtualPou");
                            node.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                            node.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                            FBNode2.Add(node);
                        }
                    }
                }
            }           
            // This root is looked up by key name and by the given device, and is null when that
            // device has no such node. The section is then left out.
            programmingNode = pouTreeNodeManager.GetNodeByKeyNameAndDeviceName("PRG_Programming", deviceName);
            if (programmingNode != null)
            {
                // This section uses the same element name as the function block section, so the
                // layout can hold two FBNode elements, in this order.
                XElement FBNode3 = new XElement("FBNode");
                folderLayout.Add(FBNode3);
                foreach (ITreeNodeItem child in programmingNode?.Nodes)
                {
                    if (child is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(child as FolderTreeNode, exportList))
                        {
                            AppendFolderXml(child as FolderTreeNode, FBNode3, exportList);
                        }
                    }
                    else if (IsNodeInExportListAndChecked(child.ContentId, exportList))
                    {
                        if (child is DutTreeNode)
                        {
                            XElement node = new XElement("VirtualDut");
                            node.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                            node.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                            FBNode3.Add(node);
                        }
                        else if (child is PouTreeNode)
                        {
                            XElement node = new XElement("VirtualPou");
                            node.Add(new XAttribute(PLCopenXMLTag.Name, child.EditName));
                            node.Add(new XAttribute(PLCopenXMLTag.GlobalID, child.ContentId));
                            FBNode3.Add(node);
                        }
                    }
                }
            }
            // The layout is appended as the last child of the project element, after the exported
            // content.
            source.Add(folderLayout);
        }

        /// <summary>
        /// Export selected item in a export list instance to a file
        /// </summary>
        /// <param name="exportList">Collection of items want to export</param>
        /// <param name="passowrd">The password of export file</param>
        /// <param name="deviceName">The device want to export</param>
        public void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd, string deviceName)
        {
            // Create export file
            XDocument exportFile = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            //Project programming contain item will export
            ProgrammingProject projectProgramming = createProgrammingProject();
            // Only the nodes at the top of the list are passed here. Their ChildNodes are not
            // walked by this loop.
            foreach (Node node in exportList)
            {
                this.ExportTreeNodeInProjectTree(node, projectProgramming);
            }
            //Insert entire project programming to export file
            XElement source = projectProgramming.GetXml();
            // The project XML is built only after all items have been added, so it holds every
            // copied item.
            exportFile.Add(source);

            //Insert the importnat node that manager external export node may be required to import later
            this.AppendFolderXml(this.programmingProjectFunction.PouTreeNodeManager, source, deviceName, exportList);

            // Save to file
            this.SaveFile(exportFile, string.Empty);
        }

        /// <summary>
        /// Export user defined library items to .dax file
        /// </summary>
        /// <param name="exportList">Collection of items want to export</param>
        public void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
            // Create export file
            XDocument exportFile = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            //Project programming contain item will export
            ProgrammingProject projectProgramming = createProgrammingProject();
            foreach (PLCLibraryItem item in exportList)
            {
                this.ExportTreeNodeInUserDefinedLibrary(item, projectProgramming);
            }
            //Insert entire project programming to export file
            XElement source = projectProgramming.GetXml();
            exportFile.Add(source);

            #region Password
            // The popup is owned by the main window and shown modally, so the save dialog below
            // opens only after it closes.
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT"),
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
            };
            popupWindowView.Closed += delegate(object s, System.EventArgs e)
            {
            };
            // Show dialog
            popupWindowView.ShowDialog();
            #endregion

            // Save to file
            this.SaveFile(exportFile, string.Empty);
        }

        /// <summary>
        /// Base on node type to get data and export to export file
        /// </summary>
        /// <param name="node">The node type represent for item</param>
        /// <param name="project">Project programming contain items</param>
        public void ExportTreeNodeInProjectTree(Node node, ProgrammingProject project)
        {
            // The node is looked up in this device's tree. An id that is not found, or a node of
            // any other type, adds nothing to the export.
            ITreeNodeItem searchNode = this.deviceTreeNode.GetFirstOrDefaultNode(node.NodeId);
            if (searchNode is VarWorkSheetTreeNode)
            {
                // A deep copy is added so the export project holds its own instance and leaves the
                // live worksheet untouched.
                GlobalVarWorkSheet workSheet = (searchNode as VarWorkSheetTreeNode).VarWorkSheetData.DeepCopy();
                project.GlobalVarManager.AddVarWorkSheet(workSheet);
            }
            else if (searchNode is DutTreeNode)
            {
                // The data type is deep-copied for the same reason as the worksheet.
                DataType dataType = (searchNode as DutTreeNode).DutData.DeepCopy();
                project.DutManager.AddDataType(dataType);
            }
            else if (searchNode is PouTreeNode)
            {
                PouTreeNode pouNode = searchNode as PouTreeNode;
                // POUs are added through the file reader's paste operation rather than directly to
                // a manager.
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(project, pouNode.PouData, true);
            }
        }
        
        private void ExportTreeNodeInUserDefinedLibrary(PLCLibraryItem node, ProgrammingProject project)
        {
            // Only POU items are exported from the library. Any other library item type is
            // skipped.
            if (node is ProgrammingUserDefinedLibraryPouItem)
            {
                ProgrammingUserDefinedLibraryPouItem pouItem = node as ProgrammingUserDefinedLibraryPouItem;
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(project, pouItem.Pou, true);
            }
        }

        /// <summary>
        /// Display save dialog to saving export file
        /// </summary>
        private void SaveFile(XDocument exportFile, string password)
        {
            // Configurate file settings.

            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            // Only files with the export extension are offered in the dialog.
            saveFileDialog.Filter = "Export files (*.export)|*.EXPORT";

            System.Windows.Forms.DialogResult dialogResult = saveFileDialog.ShowDialog();
            // OK stores the chosen path and writes the export file there; Cancel clears it. Any
            // other dialog result leaves the previous path unchanged.
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                this.filePath = saveFileDialog.FileName;
                CryptionService.EncryptXml(exportFile, this.filePath, password);
                return;
            }
            else if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                this.filePath = string.Empty;
            }
        }
        #endregion
        #region IDisposable Interface

        /// <summary>
        /// Dispose data source.
        /// </summary>
        public void Dispose()
        {
            // After Dispose the factory is gone, so any later export call throws when it tries to
            // create its project.
            this.createProgrammingProject = null;
        }
        #endregion IDisposable Interface

    }
}
