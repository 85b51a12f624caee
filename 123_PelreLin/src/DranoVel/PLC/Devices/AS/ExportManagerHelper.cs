/*
 * Holds the export manager's shared fields and helpers: copying one selected tree node or library
 * item into the export project according to its kind, and writing the finished document as an
 * encrypted .export file.
 */
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class ExportManager : IDisposable
    {
        /// <summary>
        /// Set by the constructor; Dispose clears the factory while the other fields stay set.
        /// </summary>
        private Func<ProgrammingProject> createProgrammingProject;
        private ProgrammingProjectFunction programmingProjectFunction;
        private IDevice device;
        /// <summary>
        /// xml saved file path
        /// </summary>
        private string filePath;

        public void Dispose()
        {
            createProgrammingProject = null;
        }

        public void ExportTreeNodeInProjectTree(Node node, ProgrammingProject project)
        {
            // The node is found by ID in this device's tree; DeviceTreeNode must be a TreeNodeItem
            // for the cast, and an ID with no match adds nothing.
            ITreeNodeItem treeNodeItem = ((TreeNodeItem)device.DeviceTreeNode).GetFirstOrDefaultNode(node.NodeId);
            if (treeNodeItem is VarWorkSheetTreeNode)
            {
                // Worksheets and data types are added as deep copies of the tree's data.
                GlobalVarWorkSheet varWorkSheet = (treeNodeItem as VarWorkSheetTreeNode).VarWorkSheetData.DeepCopy();
                project.GlobalVarManager.AddVarWorkSheet(varWorkSheet);
            }
            else if (treeNodeItem is DutTreeNode)
            {
                DataType dataType = (treeNodeItem as DutTreeNode).DutData.DeepCopy();
                project.DutManager.AddDataType(dataType);
            }
            else if (treeNodeItem is PouTreeNode)
            {
                PouTreeNode treeNode = treeNodeItem as PouTreeNode;
                // POUs are added through the reader's paste operation on the export project
                // instead of being copied directly.
                programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(project, treeNode.PouData, true);
            }
        }

        private void ExportTreeNodeInUserDefinedLibrary(PLCLibraryItem node, ProgrammingProject project)
        {
            // Only POU library items are copied; any other library item is skipped.
            if (node is ProgrammingUserDefinedLibraryPouItem)
            {
                ProgrammingUserDefinedLibraryPouItem userDefinedLibraryPouItem = node as ProgrammingUserDefinedLibraryPouItem;
                programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(project, userDefinedLibraryPouItem.Pou, true);
            }
        }

        /// <summary>
        /// write data to xml file 
        /// </summary>
        /// <param name="exportFile"></param>
        private void SaveFile(XDocument exportFile, string password)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The filter offers only .export files.
            saveFileDialog.Filter = "Export files (*.export)|*.EXPORT";
            var dialogResult = saveFileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // The chosen path is kept in filePath, and the document is encrypted to it with
                // the given password.
                filePath = saveFileDialog.FileName;
                CryptionService.EncryptXml(exportFile, filePath, password);
            }
            else if (dialogResult == DialogResult.Cancel)
            {
                // Cancel clears filePath; any other result that is not OK leaves it unchanged.
                filePath = string.Empty;
                return;
            }
        }
    }
}
