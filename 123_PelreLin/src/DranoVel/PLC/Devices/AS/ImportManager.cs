/*
 * Imports items that the user ticked in a tree of Node objects into the current programming
 * project. The sources are global variable worksheets, data types and POUs from an XML document,
 * POUs from an ISP XML document, CSV variable tables, and whole files turned into a user-defined
 * library. Every import searches the importList trees recursively for a checked node whose name
 * matches the item, then adds the item through ProgrammingProjectFunction. On a name clash it
 * applies a remembered Rename/Replace choice or opens a modal conflict dialog whose callbacks
 * store that choice in fields shared by later items. After the items are added, the document's
 * FolderLayout is pruned to the selection and used to place the POUs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Converter;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DIAStudio.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Checker.Tag;
using System.Collections;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.IspProgramming.Function;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.Type;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.View;


namespace PelreLin.DranoVel.Plc.Devices.AS
{
    /// <summary>
    /// Holds the conflict choices across the items of one import, so a single instance should serve
    /// a whole import call; Dispose drops the injected delegates.
    /// </summary>
    public class ImportManager : IGlobalVarAndDutImport, IDisposable
    {
        /// <summary>
        /// When true, a clashing worksheet, DUT or POU name is resolved with varWorkSheetRadioEnum
        /// and no dialog is shown; it is set from the dialogs' ApplyToFollowingTargets event or
        /// SetApplyToFollowing, and cleared at the start of ImportToProjectTree and
        /// ImportIspToProjectTree.
        /// </summary>
        private bool applyToFollowingVarWorkSheetName = false;

        /// <summary>
        /// When true, clashing global variable names are resolved with radioEnum and no dialog is
        /// shown; together with radioEnum None it also suppresses the DUT, POU and worksheet
        /// dialogs, so those clashing items are dropped.
        /// </summary>
        private bool applyToFollowingVariableName = false;

        /// <summary>
        /// Read by the Closed handler of the worksheet, DUT and POU conflict dialogs: it stays true
        /// unless the Confirmed, Cancel or Skip handler ran, so closing the window any other way
        /// calls viewModel.OnCancel; it is set back to true after every close so the next dialog
        /// starts the same way.
        /// </summary>
        private bool isVarWorkSheetWindowCancel = true;

        /// <summary>
        /// Same role as isVarWorkSheetWindowCancel, but for the variable-name dialog opened by
        /// OnPopupSetDuplicatedVariableNameView.
        /// </summary>
        private bool isVariableWindowCancel = true;

        /// <summary>
        /// Choice applied to a clashing worksheet, DUT or POU: Rename appends the first free _n
        /// suffix and Replace removes the existing item first; any other value adds nothing. It
        /// starts as Rename and keeps the last dialog choice for the life of the instance, since no
        /// import method resets it.
        /// </summary>
        private WarningDuplicatedNameEnum varWorkSheetRadioEnum = WarningDuplicatedNameEnum.Rename;

        /// <summary>
        /// Choice applied to clashing global variables in SetDuplicatedVariableName; None there
        /// drops the duplicates instead of renaming or replacing, and it also takes part in the
        /// gate that skips the DUT, POU and worksheet dialogs.
        /// </summary>
        private WarningDuplicatedNameEnum radioEnum = WarningDuplicatedNameEnum.Rename;

        /// <summary>
        /// This list and the two below are cleared at the start of ImportCsvToProjectTree, so each
        /// CSV import starts with them empty.
        /// </summary>
        private List<Variable> invalidGlobalVarList = new List<Variable>();

        private List<Variable> tempInvalidVarPOUList = new List<Variable>();

        private List<InvalidVarPOU> invalidVarPOUList = new List<InvalidVarPOU>();

        /// <summary>
        /// Facade over the current project: its device info, managers, file reader and tree node
        /// managers are all reached through it, so it must not be null when the constructor runs.
        /// </summary>
        private ProgrammingProjectFunction programmingProjectFunction = null;

        /// <summary>
        /// Taken from programmingProjectFunction once at construction and cast to IVariableOption
        /// for every IspTagImportManager created during a CSV import.
        /// </summary>
        private IVariableOptionManager variableOptionManager = null;

        /// <summary>
        /// Taken from programmingProjectFunction at construction and passed to each
        /// IspTagImportManager together with the variable options.
        /// </summary>
        private ImportVariableChecker importVariableChecker = null;
        /// <summary>
        /// Supplies the ProgrammingLibraryManager that builds the user-defined library tree in both
        /// library import methods.
        /// </summary>
        private LibraryFunction libraryFunction = null;

        /// <summary>
        /// True only while ImportCsvToProjectTree runs; it makes IsCheckedNode(Node, POU, out Node)
        /// accept a matching checked node of any item type instead of requiring a PouTreeNode.
        /// </summary>
        private bool isImportCsv = false;

        /// <summary>
        /// Returns an empty project into which a document is loaded or nodes are exported, so
        /// imported items are read apart from the current project before being copied into it.
        /// </summary>
        private Func<PelreLin.DranoVel.Programming.Project.ProgrammingProject> createProgrammingProject = null;

        /// <summary>
        /// Called once per root node in ImportToUserDefinedLibrary to copy that node's subtree into
        /// the given project.
        /// </summary>
        private Action<Node, PelreLin.DranoVel.Programming.Project.ProgrammingProject> exportTreeNodeInProjectTree = null;

        /// <summary>
        /// Supplies the device name shown in the conflict dialogs; it is invoked with ?., and
        /// concatenating the resulting null gives an empty name rather than an exception.
        /// </summary>
        private Func<string> getDeviceName = null;

        #region public propertys
        /// <summary>
        /// True when DeviceOption.IsDvpEs3Series accepts the current device's product type and
        /// series; ImportPouChecker uses it to let such devices take C# POUs.
        /// </summary>
        public bool IsES3Series
        {
            get { return DeviceOption.IsDvpEs3Series(this.programmingProjectFunction.DeviceInfoObject.ProductType, this.programmingProjectFunction.DeviceInfoObject.ProductSeries); }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Stores the delegates and reads VariableOptionManager and ImportVariableChecker from
        /// programmingProjectFunction right away, so later changes to those properties are not seen
        /// by this instance.
        /// </summary>
        public ImportManager(Func<string> getDeviceName, ProgrammingProjectFunction programmingProjectFunction, LibraryFunction libraryFunction, Func<PelreLin.DranoVel.Programming.Project.ProgrammingProject> createProgrammingProject, Action<Node, PelreLin.DranoVel.Programming.Project.ProgrammingProject> exportTreeNodeInProjectTree)
        {
            this.getDeviceName = getDeviceName;
            this.programmingProjectFunction = programmingProjectFunction;
            this.variableOptionManager = programmingProjectFunction.VariableOptionManager;
            this.importVariableChecker = programmingProjectFunction.ImportVariableChecker;
            this.libraryFunction = libraryFunction;
            this.createProgrammingProject = createProgrammingProject;
            this.exportTreeNodeInProjectTree = exportTreeNodeInProjectTree;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Check Import GlobalVarWorkSheet Checker
        /// 檢查Import GlobalVarWorkSheet檢查
        /// </summary>
        /// <param name="workSheetName">Importted workSheetName / Importted 的workSheetName</param>
        /// <returns>checker result/檢查結果</returns>
        private bool ImportGlobalVarWorkSheetChecker(string workSheetName)
        {
            // Returns false only for a worksheet named OPC UA_Tag_Table when the device series is
            // one of the three compared here; any other name, or any other series, returns true.
            // For example a series of "AS200" with that sheet name yields false, and
            // ImportToProjectTree then shows the import-fail message instead of adding the sheet.
            if (this.programmingProjectFunction.DeviceInfoObject.ProductSeries == "DVP"
                && workSheetName == "OPC UA_Tag_Table")
            {
                return false;
            }
            else if (this.programmingProjectFunction.DeviceInfoObject.ProductSeries == "AS200"
                && workSheetName == "OPC UA_Tag_Table")
            {
                return false;
            }
            else if (this.programmingProjectFunction.DeviceInfoObject.ProductSeries == "AS100"
                && workSheetName == "OPC UA_Tag_Table")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check Import Pou Checker
        /// 檢查Import Pou檢查
        /// </summary>
        /// <param name="pou">Pou 實體</param>
        /// <returns>checker result / 檢查結果</returns>
        private bool ImportPouChecker(POU pou)
        {
            // Returns false only for a C# POU on the first series compared here when IsES3Series
            // is false; POUs in other languages, or on other series, pass. Only program POUs go
            // through this check in ImportToProjectTree; function blocks are added without it.
            if (this.programmingProjectFunction.DeviceInfoObject.ProductSeries == "DVP"
                && (pou.CodeLanguage == ProgrammingLanguage.CSharp
                && !IsES3Series))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Depth-first search that returns true as soon as the node or any descendant is checked
        /// and has a DisplayName exactly equal to name; a checked parent does not stand in for its
        /// children.
        /// </summary>
        private bool GetCheckedNode(Node node, string name)
        {
            if (node.NodeIsChecked && name == node.DisplayName)
            {
                return true;
            }

            foreach (Node child in node.ChildNodes)
            {
                if (GetCheckedNode(child, name))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        
        #region public methods

        /// <summary>
        /// Runs the CSV import in a fixed order (global tables, then programs, then function
        /// blocks), and every pass reads the same file for each item that is checked; isImportCsv
        /// is set around the passes because IsCheckedNode reads it.
        /// </summary>
        public void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
            this.isImportCsv = true;
            var projrct = this.programmingProjectFunction.ProgrammingProject;
            var keyWordManager = this.programmingProjectFunction.KeyWordManager;
            this.invalidGlobalVarList.Clear();
            this.tempInvalidVarPOUList.Clear();
            this.invalidVarPOUList.Clear();
            // Empties the VarSubCmtManager cache of the current project, when one exists, before
            // any variable table is changed.
            this.programmingProjectFunction.ProgrammingProject.VarSubCmtManager?.CleanVarSubCmtCache();
            ImportToGlobalVarTable(projrct, filePath, importList, keyWordManager);
            ImportToProgram(projrct, filePath, importList, keyWordManager);
            ImportToFunctionBlock(projrct, filePath, importList, keyWordManager);
            this.isImportCsv = false;
        }

        private void ImportToGlobalVarTable(PelreLin.DranoVel.Programming.Project.ProgrammingProject project, string filePath, IEnumerable<Node> importList, KeyWordManager keyWordManager)
        {
            // Walks the worksheets already in the current project, not a loaded copy; a worksheet
            // is read once for each root in importList whose subtree has it checked, so the same
            // sheet checked under two roots is read twice.
            foreach (var global in project.GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Node node in importList)
                {
                    if (GetCheckedNode(node, global.Name))
                    {
                        ImportCsvFileToGlobalVarTable(project, filePath, keyWordManager, global);
                    }
                }
            }
        }
        private void ImportCsvFileToGlobalVarTable(PelreLin.DranoVel.Programming.Project.ProgrammingProject project, string filePath, KeyWordManager keyWordManager, GlobalVarWorkSheet global)
        {
            // A new IspTagImportManager is built for each worksheet, with ClickProjtree set before
            // ReadCsvFileToGlobalVariableTable runs.
            IspTagImportManager ispTagImportManager = new IspTagImportManager(project, keyWordManager, (IVariableOption)this.variableOptionManager, this.importVariableChecker);
            ispTagImportManager.ClickProjtree = true;
            ispTagImportManager.ReadCsvFileToGlobalVariableTable(filePath, global);
        }
        private void ImportToProgram(PelreLin.DranoVel.Programming.Project.ProgrammingProject project, string filePath, IEnumerable<Node> importList, KeyWordManager keyWordManager)
        {
            // Program POUs of the current project are matched with the POU overload of
            // IsCheckedNode, which during a CSV import accepts DisplayName or NodeName matches on
            // any node type.
            foreach (var pou in project.PouManager.GetProgramPouList())
            {
                foreach (Node node in importList)
                {
                    Node checkNode = null;
                    if (IsCheckedNode(node, pou, out checkNode))
                    {
                        ImportCsvFileToPou(project, filePath, keyWordManager, pou);
                    }
                }
            }
        }
        private void ImportToFunctionBlock(PelreLin.DranoVel.Programming.Project.ProgrammingProject project, string filePath, IEnumerable<Node> importList, KeyWordManager keyWordManager)
        {
            // Same as ImportToProgram, but over the function block POUs returned by GetFbPouList.
            foreach (var pou in project.PouManager.GetFbPouList())
            {
                foreach (Node node in importList)
                {
                    Node checkNode = null;
                    if (IsCheckedNode(node, pou, out checkNode))
                    {
                        ImportCsvFileToPou(project, filePath, keyWordManager, pou);
                    }
                }
            }
        }

        private void ImportCsvFileToPou(PelreLin.DranoVel.Programming.Project.ProgrammingProject project, string filePath, KeyWordManager keyWordManager, POU pou)
        {
            // Each POU gets its own IspTagImportManager, configured like the one for global
            // tables, and ReadCsvFileToPouVariableTable fills that POU's variable table from the
            // file.
            IspTagImportManager ispTagImportManager = new IspTagImportManager(project, keyWordManager, (IVariableOption)this.variableOptionManager, this.importVariableChecker);
            ispTagImportManager.ClickProjtree = true;
            ispTagImportManager.ReadCsvFileToPouVariableTable(filePath, pou);
        }

        /// <summary>
        /// Depth-first search that returns true when a node with DisplayName equal to name and not
        /// checked exists anywhere under node; a checked node of the same name elsewhere does not
        /// change the result.
        /// </summary>
        private bool IsNodeExistAndUnChecked(Node node, string name)
        {
            if (node.DisplayName.Equals(name)&&(!node.NodeIsChecked))
            {
                return true;
            }

            foreach (Node child in node.ChildNodes)
            {
                if (IsNodeExistAndUnChecked(child, name))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Edits doc in place: VirtualPou and pou elements are removed when their POU is unchecked
        /// in the tree or already exists in the project, then the remaining FolderLayout builds the
        /// folder tree and ReadPouManager loads what is left of doc into the current project.
        /// </summary>
        private void ImportFolderToRrojectTree(XDocument doc, IEnumerable<Node> importList)
        {
            IEnumerable<XElement> virtualPous = doc?.Descendants("VirtualPou");
            string pouName;
            // Built as a comma-prefixed list, e.g. ",Main,Motor", and cut to "Main,Motor" by
            // Substring(1) before it is shown; an empty string means no clash was found.
            string pouDuplicatedName = "";
            // ToList takes a snapshot so removing elements from the document does not disturb the
            // enumeration.
            foreach (XElement data in virtualPous.ToList())
            {
                pouName = data.Attribute("name").Value.ToString();
                foreach (Node item in importList)
                {
                    if (IsNodeExistAndUnChecked(item, pouName))
                    {
                        data.Remove();
                    }
                    else if (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(pouName))
                    {
                        data.Remove();
                        pouDuplicatedName = pouDuplicatedName + "," + pouName;
                    }
                }
            }

            // The pou elements get the same filter as the VirtualPou entries, but their names are
            // not added to the warning text.
            foreach (XElement data in doc?.Descendants("pou").ToList())
            {
                pouName = data.Attribute("name").Value.ToString();
                foreach (Node item in importList)
                {
                    if (IsNodeExistAndUnChecked(item, pouName))
                    {
                        data.Remove();
                    }
                    else if (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(pouName))
                    {
                        data.Remove();
                    }
                }
            }

            // The warning lists only POUs that were dropped because the name already exists, not
            // those dropped for being unchecked.
            if (pouDuplicatedName != "")
            {
                string title = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
                pouDuplicatedName = pouDuplicatedName.Substring(1);
                MessageBoxService.Show(string.Format("{0} exists in the project or libraries.Refuse to load the POU to the project.",
                    pouDuplicatedName), title, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, ButtonType.Yes);
            }
            // FolderLayout is optional; without it no folders are created and only the POUs are
            // read.
            if (doc.Root.Element("FolderLayout") != null)
            {
                this.programmingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(doc.Root.Element("FolderLayout"));
            }
            // Runs after the pruning above, so only the remaining pou elements reach the current
            // project.
            this.programmingProjectFunction.ProgrammingProjectFileReader.ReadPouManager(this.programmingProjectFunction.ProgrammingProject, doc);
        }

        /// <summary>
        /// 修改專案
        /// 會拿匯入的xml中的folderLayout的東西來修改location，
        /// 並引用來源為1/16的BOP - projecttree會有重複Folder的問題
        /// </summary>
        /// <param name="doc"></param>
        public void ImportFolderAndRePositionPouToRrojectTree(XDocument doc)
        {
            // Moves POU nodes of the project tree into the folders described by the document's
            // FolderLayout; ImportToProjectTree calls it after its items are added and the layout
            // is pruned.
            this.programmingProjectFunction.PouTreeNodeManager.RePositionPouToFolderByXml(doc.Root.Element("FolderLayout"));
        }

        /// <summary>
        /// Rebuilds the ticked ISP folder structure under the project tree child keyed
        /// "PRG_FunctionBlock"; First throws InvalidOperationException when no such child exists.
        /// Root nodes labelled with the localized Programming or FunctionBlock text are passed
        /// through, so their children go straight under that node.
        /// </summary>
        private void ImportIspFolderToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            ///先把原始project裡面的programming Node取出來
            var programmingNode = this.programmingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode.Nodes.Where(node => node.Key == "PRG_FunctionBlock").First();
            // Only root nodes are examined here; nested levels are handled by
            // ImportIspChildFolderToProjectTree.
            foreach (var node in importList)
            {
                if (node.NodeIsChecked && node.ChildNodes.Count > 0)
                {
                    ///如果是只勾選Programming或FunctionBlock就直接從子節點開始新增
                    if (node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")) ||
                        node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock")))
                    {
                        ImportIspChildFolderToProjectTree(node, programmingNode);
                    }
                    else
                    {
                        // A checked root with children becomes a new folder, and it is created
                        // without the SearchTreeNode lookup used for childless roots.
                        var folder = this.programmingProjectFunction.PouTreeNodeManager.CreateFoldertoParentNode(node.DisplayName, string.Empty, programmingNode);
                        ImportIspChildFolderToProjectTree(node, folder);
                    }
                }
                else if (node.NodeIsChecked && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")) &&
                    !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock")) && node.ItemType != typeof(PouTreeNode))
                {
                    // A checked root without children, not a label and not a POU, becomes a folder
                    // only when SearchTreeNode finds no node with that DisplayName under the
                    // programming node.
                    ITreeNodeItem itemDelete = null;
                    if (!this.programmingProjectFunction.PouTreeNodeManager.SearchTreeNode(programmingNode.Nodes, node.DisplayName, out itemDelete))
                    {
                        this.programmingProjectFunction.PouTreeNodeManager.CreateFoldertoParentNode(node.DisplayName, string.Empty, programmingNode);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the children of one import node and mirrors them under parentNode: POU nodes move
        /// the already imported PouTreeNode, folder nodes reuse or create a folder and recurse;
        /// unchecked children are ignored along with their subtrees.
        /// </summary>
        private void ImportIspChildFolderToProjectTree(Node importChild, ITreeNodeItem parentNode)
        {
            ///先把原始project裡面的programming Node取出來
            var programmingNode = this.programmingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode.Nodes.Where(childNode => childNode.Key == "PRG_FunctionBlock").First();
            foreach (var node in importChild.ChildNodes)
            {
                if (node.NodeIsChecked && node.ChildNodes.Count > 0)
                {
                    ///如果是只勾選Programming或FunctionBlock就直接從子節點開始新增
                    if (node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")) ||
                        node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock")))
                    {
                        ImportIspChildFolderToProjectTree(node, parentNode);
                    }
                    else if (node.ItemType == typeof(PouTreeNode))
                    {
                        PouTreeNode pou = null;
                        if (this.programmingProjectFunction.PouTreeNodeManager.SearchPouTreeNode(programmingNode.Nodes, node.NodeName, out pou))
                        {
                            // Moves the imported POU under the current folder; the lookup uses
                            // NodeName, which ImportIspToProjectTree updates when a clash renamed
                            // the POU.
                            pou.ParentNode = parentNode;
                        }
                    }
                    else
                    {
                        ITreeNodeItem child = null;
                        // SearchTreeNode searches all of programmingNode.Nodes, so a same-named
                        // folder found anywhere becomes the parent for the recursion; a new folder
                        // is created under parentNode only when none exists.
                        if (!this.programmingProjectFunction.PouTreeNodeManager.SearchTreeNode(programmingNode.Nodes, node.DisplayName, out child))
                        {
                            child = this.programmingProjectFunction.PouTreeNodeManager.CreateFoldertoParentNode(node.DisplayName, string.Empty, parentNode);
                        }
                        ImportIspChildFolderToProjectTree(node, child);
                    }
                }
                else if (node.NodeIsChecked)
                {
                    // Childless checked nodes get the same handling as above without recursion; a
                    // childless folder is created only when its name is not already in the tree.
                    if (node.ItemType == typeof(PouTreeNode))
                    {
                        PouTreeNode pou = null;
                        if (this.programmingProjectFunction.PouTreeNodeManager.SearchPouTreeNode(programmingNode.Nodes, node.NodeName, out pou))
                        {
                            pou.ParentNode = parentNode;
                        }
                    }
                    else
                    {
                        ITreeNodeItem child = null;
                        if (!this.programmingProjectFunction.PouTreeNodeManager.SearchTreeNode(programmingNode.Nodes, node.DisplayName, out child))
                        {
                            this.programmingProjectFunction.PouTreeNodeManager.CreateFoldertoParentNode(node.DisplayName, string.Empty, parentNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get Node of Display Name
        /// 依據DisplayName尋找該節點
        /// 會取取得第一個相同DisplayName的節點
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="displayName">DisplayName of node/節點displayName</param>
        /// <returns>Node</returns>
        private Node GetNodeByDisplayName(Node node, string displayName)
        {
            // Pre-order search: the node itself is tested before its children, and null comes back
            // when nothing in the subtree matches.
            if (node.DisplayName.Equals(displayName))
            {
                return node;
            }

            foreach (Node child in node.ChildNodes)
            {
                Node result = GetNodeByDisplayName(child, displayName);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// pouName是否被選取
        /// </summary>
        /// <param name="pouName">pouName</param>
        /// <param name="exportList">exportList</param>
        /// <returns>結果</returns>
        private bool IsNodeInExportListAndChecked(string pouName, IEnumerable<Node> exportList)
        {
            // Returns true at the first node, at any depth, whose DisplayName equals pouName and
            // that is checked; a same-named unchecked node does not stop the search, its children
            // are still examined.
            foreach (Node child in exportList)
            {
                if (child.DisplayName == pouName && child.NodeIsChecked)
                {
                    return true;
                }
                else if (child.ChildNodes != null)
                {
                    if (IsNodeInExportListAndChecked(pouName, child.ChildNodes))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when any VirtualPou under data, at any depth of VirtualFolder nesting,
        /// names a POU that is checked in exportList; VirtualDut and any other element are skipped.
        /// </summary>
        private bool IsFolderContaindCheckedPOU(XElement data, IEnumerable<Node> exportList)
        {
            var childs = data?.Elements();
            foreach (XElement element in childs)
            {
                if (element.Name.LocalName == "VirtualFolder")
                {
                    if (IsFolderContaindCheckedPOU(element, exportList))
                    {
                        return true;
                    }
                }
                else if (element.Name.LocalName == "VirtualPou")
                {
                    // A VirtualPou without a name attribute passes null, which equals no
                    // DisplayName that is set.
                    if (IsNodeInExportListAndChecked(element.Attribute("name")?.Value, exportList))
                    {
                        return true;
                    }

                }
                else if (element.Name.LocalName == "VirtualDut")
                {
                    continue;
                }
                else
                {
                    continue;
                }

            }
            return false;
        }

        /// <summary>
        /// 選取Project Files的專案底下的選取POU的部分需轉型成XML
        /// 把沒有選取POU的Folder要移除
        /// </summary>
        /// <param name="data">XmlElement Data of the root</param>
        /// <param name="item">目標Node</param>
        private void RemoveNonSelectedFolder(XElement data, Node item)
        {
            // A null item, for instance when no program or function block root node was found,
            // leaves the layout untouched.
            if (item == null)
            {
                return;
            }

            // Elements to drop are collected first and removed after the loop, so the Elements()
            // enumeration is not changed while it runs.
            var foldersToRemove = new ObservableCollection<XElement>();
            var childs = data?.Elements();
            foreach (XElement element in childs)
            {
                if (element.Name.LocalName == "VirtualFolder")
                {
                    // Set true exactly when the element was queued for removal, which keeps the
                    // recursion below from descending into a folder that is being dropped.
                    bool nodeNotFound = false;
                    Node targetNode = null;
                    foreach (Node folder in item.ChildNodes)
                    {
                        // Only FolderTreeNode children match a VirtualFolder by name; a
                        // VirtualFolder with no matching node is kept as it is.
                        if (folder.DisplayName.Equals(element.Attribute("name")?.Value) && folder.ItemType ==
                            typeof(FolderTreeNode))
                        {
                            targetNode = folder;
                            if (!folder.NodeIsChecked)
                            {
                                foldersToRemove.Add(element);
                                nodeNotFound = true;
                                break;
                            }
                        }
                    }
                    if (!nodeNotFound && targetNode != null)
                    {
                        // A checked folder is pruned recursively against its own node, so an
                        // unchecked subfolder inside a checked folder is still removed.
                        RemoveNonSelectedFolder(element, targetNode);
                    }
                }
            }

            foreach (var fol in foldersToRemove)
            {
                fol.Remove();
            }
        }

        /// <summary>
        /// Collects the DisplayNames of unchecked PouTreeNode children, recursing into every
        /// FolderTreeNode whether checked or not; Union drops repeats, so two unchecked "Init" POUs
        /// in different folders give one entry.
        /// </summary>
        private List<string> GetNonSelPou(Node item)
        {
            var result = new List<string>();
            foreach (Node folder in item.ChildNodes)
            {
                if (folder.ItemType == typeof(FolderTreeNode))
                {
                    result = result.Union(GetNonSelPou(folder)).ToList();
                }
                else if (folder.ItemType == typeof(PouTreeNode) && !folder.NodeIsChecked)
                {
                    result.Add(folder.DisplayName);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns every VirtualPou element, at any depth of VirtualFolder nesting, whose name
        /// attribute is in pouToRemoveList; other element kinds are ignored.
        /// </summary>
        private List<XElement> GetElementPouToRemove(XElement data, List<string> pouToRemoveList)
        {
            var result = new List<XElement>();
            var childs = data?.Elements();
            foreach (XElement element in childs)
            {
                if (element.Name.LocalName == "VirtualFolder")
                {
                    result = result.Union(GetElementPouToRemove(element, pouToRemoveList)).ToList();
                }
                else if (element.Name.LocalName == "VirtualPou")
                {
                    foreach (var pouName in pouToRemoveList)
                    {
                        if (pouName.Equals(element.Attribute("name")?.Value))
                        {
                            result.Add(element);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes from the layout the VirtualPou entries of all POUs left unchecked under item;
        /// names are matched anywhere in data, not per folder.
        /// </summary>
        private void RemoveNonSelectedPou(XElement data, Node item)
        {
            if (item == null)
            {
                return;
            }

            var pouToRemoveList = GetNonSelPou(item);
            var foldersToRemove = GetElementPouToRemove(data, pouToRemoveList);
            foreach (var fol in foldersToRemove)
            {
                fol.Remove();
            }
        }

        /// <summary>
        /// Prunes the program and function block parts of FolderLayout to the selection; folders
        /// are removed before POU entries, so entries inside a dropped folder go with it.
        /// </summary>
        private void RemoveAllNonSeledtedFolder(XElement folderLayout, IEnumerable<Node> importList)
        {
            if (folderLayout == null)
            {
                return;
            }

            Node programRootNode = null;
            foreach (Node importNode in importList)
            {
                // The roots are found by their localized DisplayName, the first match in
                // importList order; a missing root leaves item null and that part of the layout
                // unchanged.
                programRootNode = GetNodeByDisplayName(importNode, UIFrameworkManager.LanguageManager.GetString("PRG_Program"));
                if (programRootNode != null)
                {
                    break;
                }
            }
            Node fbRootNode = null;
            foreach (Node importNode in importList)
            {
                fbRootNode = GetNodeByDisplayName(importNode, UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock"));
                if (fbRootNode != null)
                {
                    break;
                }
            }

            // Each layout part is handled against its own root: ProgramNode against the program
            // root and FBNode against the function block root.
            RemoveNonSelectedFolder(folderLayout.Element("ProgramNode"), programRootNode);
            RemoveNonSelectedFolder(folderLayout.Element("FBNode"), fbRootNode);
            RemoveNonSelectedPou(folderLayout.Element("ProgramNode"), programRootNode);
            RemoveNonSelectedPou(folderLayout.Element("FBNode"), fbRootNode);

        }

        /// <summary>
        /// 選取Project Files的專案並且轉成XML
        /// </summary>
        /// <param name="doc">XmlDocument Data</param>
        /// <param name="isAutoCreateVariableTable">是否自動建立變數表</param>
        public void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList, bool isAutoCreateVariableTable = true)
        {

            // Counts every checked item handed to an add method, including ones a conflict dialog
            // later skips; only when it stays 0 is the "no items" notice shown.
            int countImportPou = 0;
            this.applyToFollowingVarWorkSheetName = false;
            this.applyToFollowingVariableName = false;

            // The document is loaded into a separate empty project, and only the checked items are
            // then copied into the current project.
            PelreLin.DranoVel.Programming.Project.ProgrammingProject importProject = this.createProgrammingProject();

            this.programmingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(importProject, doc, isAutoCreateVariableTable);
            // The VarSubCmtManager cache of the current project is cleared after the document is
            // loaded and before any of its items are added.
            this.programmingProjectFunction.ProgrammingProject.VarSubCmtManager?.CleanVarSubCmtCache();

            foreach (GlobalVarWorkSheet globalVarWorkSheet in importProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Node node in importList)
                {
                    // A worksheet is handled once for each root in importList whose subtree has it
                    // checked.
                    if (IsCheckedNode(node, globalVarWorkSheet))
                    {
                        if (ImportGlobalVarWorkSheetChecker(globalVarWorkSheet.Name))
                        {
                            AddVarWorkSheetToProjectTree(globalVarWorkSheet);
                            countImportPou++;
                        }
                        else
                        {
                            // {4} is a line break, so the message reads e.g. "PLC1 <import-fail
                            // text>" then "Tag_Sheet  [OPC UA]" on the next line.
                            MessageBoxService.Show(
                                    string.Format(
                                        "{0} {1} {4} {2}  [{3}]", this.programmingProjectFunction.DeviceInfoObject.Name, UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL"), globalVarWorkSheet.Name, "OPC UA", Environment.NewLine),
                                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                    "",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error,
                                    ButtonType.Yes);
                        }
                    }
                }
            }

            // Data types are added after the worksheets and before any POU; each added DUT goes
            // through the same name-clash handling as worksheets.
            foreach (DataType dut in importProject.DutManager.DataTypeList)
            {
                foreach (Node node in importList)
                {
                    if (IsCheckedNode(node, dut))
                    {
                        AddDutToProjectTree(dut);
                        countImportPou++;
                    }
                }
            }

            foreach (POU pou in importProject.PouManager.GetProgramPouList())
            {
                foreach (Node node in importList)
                {
                    Node checkNode = null;
                    if (IsCheckedNode(node, pou, out checkNode))
                    {
                        if (ImportPouChecker(pou))
                        {
                            AddPouToProjectTree(doc, pou);
                            countImportPou++;
                        }
                        else
                        {
                            // Same layout as the worksheet message, with the localized PRG_C text
                            // in brackets instead of "OPC UA".
                            MessageBoxService.Show(
                                    string.Format(
                                        "{0} {1} {4} {2}  [{3}]", this.programmingProjectFunction.DeviceInfoObject.Name, UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL"), pou.Name, UIFrameworkManager.LanguageManager.GetString("PRG_C"), Environment.NewLine),
                                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                    "",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error,
                                    ButtonType.Yes);
                        }
                    }
                }
            }

            // Function block POUs are added without ImportPouChecker, so the language check above
            // applies to program POUs only.
            foreach (POU fb in importProject.PouManager.GetFbPouList())
            {
                foreach (Node node in importList)
                {
                    Node checkNode = null;
                    if (IsCheckedNode(node, fb, out checkNode))
                    {
                        AddPouToProjectTree(doc, fb);
                        countImportPou++;
                    }
                }
            }

            // Runs after the POU loops, so VirtualPou entries already carry any new names and
            // globalIds written by ReplaceVirtualPouName when RePositionPouToFolderByXml places
            // the POUs.
            RemoveAllNonSeledtedFolder(doc.Root.Element("FolderLayout"), importList);
            ImportFolderAndRePositionPouToRrojectTree(doc);
            if (countImportPou <= 0)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ImportNoItems"), UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), MessageBoxImage.Information);
            }

        }
        
        /// <summary>
        /// Exports each root node's subtree into one new project, then builds a user-defined
        /// library tree from that project under fileName.
        /// </summary>
        public void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {
            XDocument doc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"));
            PelreLin.DranoVel.Programming.Project.ProgrammingProject importProject = this.createProgrammingProject();

            foreach (Node importNode in importList)
            {
                this.exportTreeNodeInProjectTree(importNode, importProject);
            }

            if (doc != null)
            {
                this.libraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(importProject, fileName);
            }

        }

        /// <summary>
        /// Decrypts the file, asking for a password through a modal dialog when DecryptXml calls
        /// back, loads it into a new project, empties its DUTs, worksheets and program POUs, and
        /// builds a user-defined library named after the file.
        /// </summary>
        public void ImportFileToUserDefinedLibrary(string filePath)
        {
            XDocument doc = null;
            try
            {
                bool isCancel = false;
                // The first password prompt shows no error text; any later call from DecryptXml
                // shows the SEC_ErrPwd message above the password box.
                bool isFirst = true;
                doc = CryptionService.DecryptXml(filePath, () =>
                {
                    PasswordDialogView passwordDialogView = new PasswordDialogView();
                    // The password dialog accepts at most 12 characters.
                    PasswordDialogViewModel passwordDialogViewModel = new PasswordDialogViewModel(maxLength: 12);
                    passwordDialogView.DataContext = passwordDialogViewModel;
                    PopupWindowView view = new PopupWindowView
                    {

                        Title = UIFrameworkManager.LanguageManager.GetString("SEC_Pwd"),

                        CustomContent = passwordDialogView,

                        Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),

                        SizeToContent = SizeToContent.WidthAndHeight,

                        ShowIcon = false,

                        WindowStartupLocation = WindowStartupLocation.CenterOwner,

                        ResizeMode = ResizeMode.NoResize
                    };
                    view.Owner = System.Windows.Application.Current.MainWindow;

                    // Lets the view model close the window, which ends the blocking ShowDialog
                    // below.
                    passwordDialogViewModel.Closed = view.Close;
                    view.Closed += (s, e) => { };
                    if (!isFirst)
                    {
                        passwordDialogViewModel.PasswordVM.ErrorMessage =
                            IoC.Get<ILanguageManager>().GetString("SEC_ErrPwd");
                    }
                    else
                    {
                        isFirst = false;
                    }
                    view.ShowDialog();
                    if (passwordDialogViewModel.DialogResult == MessageBoxResult.OK)
                    {
                        return passwordDialogViewModel.Password;
                    }
                    else
                    {
                        isCancel = true;
                        // On cancel the callback still has to return a string, so it returns an
                        // empty one and records the cancel in isCancel, which is checked once
                        // DecryptXml returns.
                        return "";
                    }
                });

                if (isCancel)
                {
                    return;
                }

                if (doc == null)
                {
                    // A null result, with no cancel, is reported in an error box.
                    MessageBoxService.Show("The file can not be exported.", UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"), "", MessageBoxButton.OKCancel, MessageBoxImage.Error, ButtonType.Yes);
                }
            }
            catch (Exception ex)
            {
                // An exception from the decryption or the dialog is shown as an error box with its
                // message.
                MessageBoxService.Show(ex.Message, UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"), "", MessageBoxButton.OKCancel, MessageBoxImage.Error, ButtonType.Yes);
            }

            // For example "MotorLib.xml" gives a library named "MotorLib".
            string libraryName = Path.GetFileNameWithoutExtension(filePath);
            PelreLin.DranoVel.Programming.Project.ProgrammingProject library = this.createProgrammingProject();

            this.programmingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(library, doc, true);
            // Each collection is emptied by removing index 0 until Count is 0; the list returned
            // by GetProgramPouList is emptied the same way, and the function block POUs are left
            // as loaded.
            while (library.DutManager.DataTypeList.Count != 0)
            {
                library.DutManager.DataTypeList.RemoveAt(0);
            }
            while (library.GlobalVarManager.GlobalVarWorkSheetList.Count != 0)
            {
                library.GlobalVarManager.GlobalVarWorkSheetList.RemoveAt(0);
            }
            while (library.PouManager.GetProgramPouList().Count != 0)
            {
                library.PouManager.GetProgramPouList().RemoveAt(0);
            }

            if (doc != null)
            {
                this.libraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(library, libraryName);
            }
        }

        /// <summary>
        /// Imports POUs from an ISP XML document: every POU element under the document's first
        /// element is parsed, the checked ones are added with clash handling, and the folder
        /// structure is rebuilt afterwards by ImportIspFolderToProjectTree.
        /// </summary>
        public void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            this.applyToFollowingVarWorkSheetName = false;
            this.applyToFollowingVariableName = false;

            ISPProjectConverter ispConverter = IoC.Get<IProjectConverter>() as ISPProjectConverter;
            foreach (XElement pou in doc.Elements().FirstOrDefault()?.Elements())
            {
                POU importIspPou = null;
                switch (pou.Name.LocalName)
                {
                    // Group folder elements and any element other than POU are skipped here;
                    // folders come only from the import tree in ImportIspFolderToProjectTree.
                    case "GroupPOUFolder":
                        //Do Nothing
                        break;
                    case "POU":
                        {
                            string orginalPouName = pou.Attribute("P_Name")?.Value;

                            // The converter is given the project's ApiManager only when the
                            // project's factory is an IspProgrammingFactory; otherwise it keeps
                            // whatever ApiManager it had.
                            if (programmingProjectFunction.ProgrammingProject.ProgrammingFactory is IspProgrammingFactory)
                            {
                                ispConverter.ApiManager = (programmingProjectFunction.ProgrammingProject.ProgrammingFactory as IspProgrammingFactory).ApiManager;
                            }

                            // Every POU element is parsed before the check, and matching uses the
                            // parsed POU's name.
                            importIspPou = ispConverter.ParserPouFromIspXML(pou);
                            foreach (Node node in importList)
                            {
                                Node checkNode = null;
                                if (IsCheckedNode(node, importIspPou, out checkNode))
                                {
                                    AddIspPouToProjectTree(doc, importIspPou);
                                    // A clash resolved by renaming changes the POU's name, e.g.
                                    // "Motor" becomes "Motor_1"; the checked node's NodeName is
                                    // updated so the folder step can find the renamed POU by
                                    // NodeName.
                                    if (orginalPouName != importIspPou.Name)
                                    {
                                        checkNode.NodeName = importIspPou.Name;
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        //Do Nothing
                        break;
                }
            }

            ImportIspFolderToProjectTree(doc, importList);
        }

        /// <summary>
        /// 判斷Node有被勾選且檢查跟節點的名稱與Tag_Table傳入相等
        /// </summary>
        /// <param name="node">Import Node</param>
        /// <param name="varWorkSheet">GlobalVarWorkSheet</param>
        /// <returns>result</returns>
        private bool IsCheckedNode(Node node, GlobalVarWorkSheet varWorkSheet)
        {
            // Depth-first; the match needs both an exact DisplayName equal to the worksheet name
            // and a checked node.
            if (node.DisplayName.Equals(varWorkSheet.Name) && (node.NodeIsChecked ))
            {
                return true;
            }

            foreach (Node child in node.ChildNodes)
            {
                if (IsCheckedNode(child, varWorkSheet))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsCheckedNode(Node node, DataType dut)
        {
            // Same depth-first rule as for worksheets, matched against the data type's name.
            if (node.DisplayName.Equals(dut.Name) && (node.NodeIsChecked ))
            {
                return true;
            }

            foreach (Node child in node.ChildNodes)
            {
                if (IsCheckedNode(child, dut))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 判斷Node有被勾選且檢查跟節點的名稱與Pou傳入相等
        /// </summary>
        /// <param name="node">Import Node</param>
        /// <param name="pou">Pou</param>
        /// <returns>result</returns>
        private bool IsCheckedNode(Node node, POU pou, out Node CheckNode)
        {
            // In CSV mode any checked node whose DisplayName or NodeName equals the POU name
            // matches; otherwise the node must also be a PouTreeNode, so a checked folder named
            // like a POU does not match.
            if (this.isImportCsv)
            {
                if (node.DisplayName.Equals(pou.Name) && (node.NodeIsChecked))
                {
                    CheckNode = node;
                    return true;
                }
                else if (node.NodeName.Equals(pou.Name) && (node.NodeIsChecked))
                {
                    CheckNode = node;
                    return true;
                }
            }
            else
            {
                if (node.DisplayName.Equals(pou.Name) && (node.NodeIsChecked ) && node.ItemType.Equals(typeof(PouTreeNode)))
                {
                    CheckNode = node;
                    return true;
                }
                else if (node.NodeName.Equals(pou.Name) && (node.NodeIsChecked ) && node.ItemType.Equals(typeof(PouTreeNode)))
                {
                    CheckNode = node;
                    return true;
                }
            }


            // Each recursive call assigns CheckNode, so it ends up as the first matching node in
            // depth-first order, or null when nothing matched.
            foreach (Node child in node.ChildNodes)
            {
                if (IsCheckedNode(child, pou, out CheckNode))
                {
                    return true;
                }
            }
            CheckNode = null;
            return false;
        }

        /// <summary>
        /// 將Dut加至專案
        /// </summary>
        /// <param name="dut">匯入的Dut</param>
        public void AddDutToProjectTree(DataType dut)
        {
            ///如果有重複的Dut名稱
            if (this.programmingProjectFunction.ProgrammingProject.DutManager.IsDutExist(dut.Name))
            {
                ///如果有Apply to following的話就直接修改
                if (this.applyToFollowingVarWorkSheetName)
                {
                    SetDuplicatedDutVariableName(dut);
                }
                ///如果沒有勾選的時候就重新詢問是否要修改
                else if (!(this.radioEnum == WarningDuplicatedNameEnum.None && this.applyToFollowingVariableName))
                {
                    this.OnPopupSetDuplicatedDutVariableNameView(dut);
                }
            }
            else
            {
                //加入專案
                DataType temDataType = dut.DeepCopy();
                this.programmingProjectFunction.ProgrammingProject.DutManager.AddDataType(temDataType);
            }
        }

        private string GetDefaultNameNumber(string name, string countNumber)
        {
            // For example ("Motor", "2") gives "Motor_2".
            return name + "_" + countNumber;
        }

        /// <summary>
        /// 設定重複的Dut變數Table
        /// </summary>
        /// <param name="dut">Dut實體</param>
        private void SetDuplicatedDutVariableName(DataType dut)
        {
            // Rename tries Motor_1, Motor_2, and so on until a name is free: with Motor and
            // Motor_1 taken, the DUT becomes Motor_2 and its code is rewritten before a deep copy
            // is added. Replace removes the existing DUT of that name, and any other choice adds
            // nothing.
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename)
            {
                int countNumber = 1;
                while (this.programmingProjectFunction.ProgrammingProject.DutManager.IsDutExist(GetDefaultNameNumber(dut.Name, countNumber.ToString())))
                {
                    countNumber++;
                }
                dut.Name = dut.Name + "_" + countNumber.ToString();

                DutNameRewriter dutNameRewriter = new DutNameRewriter();
                dutNameRewriter.ReplaceDutNameInCode(dut);

                //加入專案
                DataType temDataType = dut.DeepCopy();
                this.programmingProjectFunction.ProgrammingProject.DutManager.AddDataType(temDataType);
            }
            else if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace)
            {
                DataType oldDut;
                // Replace only acts when TryGetDut finds the existing DUT; otherwise nothing is
                // added.
                if (this.programmingProjectFunction.ProgrammingProject.DutManager.TryGetDut(dut.Name, out oldDut))
                {
                    this.programmingProjectFunction.ProgrammingProject.DutManager.RemoveDataType(oldDut);

                    DutNameRewriter dutNameRewriter = new DutNameRewriter();
                    dutNameRewriter.ReplaceDutNameInCode(dut);

                    //加入專案
                    DataType temDataType = dut.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.DutManager.AddDataType(temDataType);
                }
            }
        }

        /// <summary>
        /// 開啟設定重複的Dut變數Table的視窗
        /// </summary>
        /// <param name="dut">Dut實體</param>
        private void OnPopupSetDuplicatedDutVariableNameView(DataType dut)
        {
            // Modal conflict dialog for one DUT; the handlers here record the apply choice and
            // close the window, and the DutManager and the DUT are handed to the view model.
            WarningDuplicatedNameView warningDuplicatedNameView = new WarningDuplicatedNameView();
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = warningDuplicatedNameView,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };
            WarningDuplicatedDutNameViewModel viewModel = new WarningDuplicatedDutNameViewModel(this.programmingProjectFunction.ProgrammingProject.DutManager, dut);
            // For example the target text and "PLC1", then " -  MyDut".
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + getDeviceName?.Invoke() + " -  " + dut.Name;
            warningDuplicatedNameView.DataContext = viewModel;
            // Stores the radio choice and the apply flag, so later clashes in this import, and
            // later imports on this instance, use them.
            viewModel.ApplyToFollowingTargets += (WarningDuplicatedNameEnum RadioEnum, bool ApplyIsChecked) =>
                {
                    this.varWorkSheetRadioEnum = RadioEnum;
                    this.applyToFollowingVarWorkSheetName = ApplyIsChecked;
                };

            viewModel.Confirmed += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Cancel += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Skip += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            // Closing without Confirmed, Cancel or Skip (for example with the title bar) leaves
            // the flag true, so OnCancel runs; in every case the flag is set back to true for the
            // next dialog.
            popupWindowView.Closed += (s, e) =>
                {
                    if (this.isVarWorkSheetWindowCancel)
                    {
                        viewModel.OnCancel();
                        this.isVarWorkSheetWindowCancel = true;
                    }
                    else
                    {
                        this.isVarWorkSheetWindowCancel = true;
                    }
                };
            // ShowDialog blocks, so the import loop waits for each conflict to be resolved before
            // taking the next item.
            popupWindowView.ShowDialog();

        }

        /// <summary>
        /// 修改Virtual Pou為Copy的Pou
        /// </summary>
        /// <param name="doc">XmlDocument Data</param>
        private void ReplaceVirtualPouName(XDocument doc, string oldPouName, POU newPou)
        {
            // Rewrites the first VirtualPou under any FolderLayout whose name equals oldPouName
            // with the POU's current name and globalId, so the later repositioning places the
            // renamed or replaced POU; nothing happens when none matches.
            if (doc == null)
            {
                return;
            }

            IEnumerable<XElement> xfolderLayout = doc?.Descendants("FolderLayout");

            if (xfolderLayout == null) { return; }
            //取得目前pou叫這個名字的
            var xPouList = from el in xfolderLayout.Descendants("VirtualPou")
                           where el.Attribute("name")?.Value == oldPouName
                           select el;

            if (xPouList != null && xPouList.Count() > 0)
            {
                XElement xVirtualPou = xPouList.First();
                xVirtualPou.Attribute("name").Value = newPou.Name;
                xVirtualPou.Attribute("globalId").Value = newPou.GlobalId.ToString();
            }
        }

        /// <summary>
        /// 將POU加至專案
        /// </summary>
        /// <param name="pou">匯入的POU</param>
        public void AddPouToProjectTree(XDocument doc, POU pou, bool IsLibraryPou = false)
        {
            //如果有重複的Pou名稱
            if (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(pou.Name))
            {
                // The name is saved before DuplicatedPouChecker, which may rename the POU, so the
                // old layout entry can still be found.
                string oldPouName = pou.Name; //Copy原本名稱去換FolderLayout

                //判斷要Overwrite還是Rename
                DuplicatedPouChecker(pou);
                ReplaceVirtualPouName(doc, oldPouName, pou);

            }
            else
            {
                // A POU with a new name is pasted into the current project directly, with no
                // dialog.
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
            }
        }

        private void LoadRelatePouFromLibrary(POU pou, String sourcePouName)
        {
            // LoadRelateFB fills the list with library items the POU depends on and the dictionary
            // with variables keyed by worksheet name; they are processed only when it returns
            // true.
            List<ILibraryItem> relateLibraryFBItemList = new List<ILibraryItem>();
            Dictionary<string, List<Variable>> dictionaryVariables = new Dictionary<string, List<Variable>>();

            if (this.programmingProjectFunction.ProgrammingProjectFileReader.LoadRelateFB(relateLibraryFBItemList, dictionaryVariables, this.programmingProjectFunction.ProgrammingProject, pou, sourcePouName, true))
            {
                foreach (ILibraryItem item in relateLibraryFBItemList)
                {
                    if ((item as LibraryItem).Content is POU)
                    {
                        POU relatePou = (item as LibraryItem).Content as POU;
                        if (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(relatePou.Name))
                        {
                            // A POU whose name is already taken is rebuilt from its XML through
                            // CreatePouOperation, and the result goes through the usual
                            // rename/replace handling.
                            XElement relatePouElement = relatePou.GetXmlElement();
                            POU newRelatePou = this.programmingProjectFunction.ProgrammingProjectFileReader.CreatePouOperation(
                                this.programmingProjectFunction.ProgrammingProject, relatePouElement, true, "", true);
                            DuplicatedPouChecker(newRelatePou);
                        }
                        else
                        {
                            this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, relatePou, true);
                        }
                    }
                    else if ((item as LibraryItem).Content is DataType)
                    {
                        // Data types from the library are deep copied and go through
                        // AddDutToProjectTree, which has its own clash handling.
                        DataType dut = (((item as LibraryItem).Content as DataType).DeepCopy());
                        AddDutToProjectTree(dut);
                    }
                }
                // The collected variables are merged into worksheets after all related POUs and
                // DUTs are in.
                CopyVariabletoWorkSheet(dictionaryVariables);
            }
        }

        /// <summary>
        /// 判斷Pou重複名稱的分別
        /// </summary>
        /// <param name="pou">目標Pou</param>
        private void DuplicatedPouChecker(POU pou)
        {
            //如果有Apply to following的話就直接修改
            if (this.applyToFollowingVarWorkSheetName)
            {
                SetDuplicatedPouVariableName(pou);
            }
            //如果沒有勾選的時候就重新詢問是否要修改
            else if (!(this.radioEnum == WarningDuplicatedNameEnum.None && this.applyToFollowingVariableName))
            {
                this.OnPopupSetDuplicatedPouVariableNameView(pou);
            }
        }

        /// <summary>
        /// Unlike AddPouToProjectTree, a clash here opens the dialog whenever the apply flag is
        /// false, with no radioEnum test, and no folder layout is rewritten.
        /// </summary>
        private void AddIspPouToProjectTree(XDocument doc, POU pou)
        {
            //如果有重複的Pou名稱
            if (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(pou.Name))
            {
                if (this.applyToFollowingVarWorkSheetName)
                {
                    SetDuplicatedPouVariableName(pou);
                }
                //如果沒有勾選的時候就重新詢問是否要修改
                else
                {
                    this.OnPopupSetDuplicatedPouVariableNameView(pou);
                }
            }
            else
            {
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
            }
        }

        /// <summary>
        /// 設定重複的Pou變數Table
        /// </summary>
        /// <param name="pou">Pou實體</param>
        private void SetDuplicatedPouVariableName(POU pou)
        {
            // Rename works as for DUTs, e.g. Main with Main_1 taken becomes Main_2, and the
            // renamed POU is pasted; Replace removes the existing POU of that name and pastes the
            // new one, and any other choice adds nothing.
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename)
            {
                int countNumber = 1;
                while (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(GetDefaultNameNumber(pou.Name, countNumber.ToString())))
                {
                    countNumber++;
                }
                pou.Name = pou.Name + "_" + countNumber.ToString();
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
            }
            else if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace)
            {
                //將原本的Pou刪除
                POU tempPou;
                if (this.programmingProjectFunction.ProgrammingProject.PouManager.TryGetPouByName(pou.Name, out tempPou))
                {
                    this.programmingProjectFunction.ProgrammingProject.PouManager.RemovePou(tempPou);

                    this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
                }
            }
        }

        /// <summary>
        /// 開啟設定重複的Pou變數Table的視窗
        /// </summary>
        /// <param name="pou">Pou實體</param>
        private void OnPopupSetDuplicatedPouVariableNameView(POU pou)
        {
            WarningDuplicatedNameView warningDuplicatedNameView = new WarningDuplicatedNameView();
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = warningDuplicatedNameView,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };

            // Used in the target text, e.g. the target text and "PLC1", then " -  ", the POU type
            // string, "." and "Main".
            string pouTypeString = pou.PouTypeString();
            WarningDuplicatedPouNameViewModel viewModel = new WarningDuplicatedPouNameViewModel(this.programmingProjectFunction.ProgrammingProject.PouManager, pou);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + getDeviceName?.Invoke() + " -  " + pouTypeString + "." + pou.Name;
            warningDuplicatedNameView.DataContext = viewModel;
            viewModel.ApplyToFollowingTargets += (WarningDuplicatedNameEnum RadioEnum, bool ApplyIsChecked) =>
                {
                    this.varWorkSheetRadioEnum = RadioEnum;
                    this.applyToFollowingVarWorkSheetName = ApplyIsChecked;
                };

            viewModel.Confirmed += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };
            viewModel.Cancel += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Skip += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            // Same closing rule as the DUT dialog: OnCancel runs only when none of the three view
            // model events fired.
            popupWindowView.Closed += (s, e) =>
                {
                    if (this.isVarWorkSheetWindowCancel)
                    {
                        viewModel.OnCancel();
                        this.isVarWorkSheetWindowCancel = true;
                    }
                    else
                    {
                        this.isVarWorkSheetWindowCancel = true;
                    }
                };
            popupWindowView.ShowDialog();

        }

        /// <summary>
        /// Set Apply To Following
        /// </summary>
        /// <param name="bApply">設定</param>
        public void SetApplyToFollowing(bool bApply)
        {
            // ImportToProjectTree and ImportIspToProjectTree clear this flag at their start, so a
            // value set before calling either does not carry into it.
            this.applyToFollowingVarWorkSheetName = bApply;
        }

        /// <summary>
        /// Set Apply To Following Variable Name
        /// </summary>
        /// <param name="bApply">設定</param>
        public void SetApplyToFollowingVariableName(bool bApply)
        {
            // Also cleared at the start of ImportToProjectTree and ImportIspToProjectTree; it
            // selects whether clashing variables use radioEnum without a dialog.
            this.applyToFollowingVariableName = bApply;
        }
        /// <summary>
        /// 將VarWorkSheet加至專案
        /// </summary>
        /// <param name="varWorkSheet">匯入的Global</param>
        public void AddVarWorkSheetToProjectTree(GlobalVarWorkSheet varWorkSheet)
        {
            //如果有重複的名稱
            if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsDefGlobalWorkSheetAndExist(varWorkSheet.Name))
            {
                // In a library project a clash with the default sheet is treated as a worksheet
                // name conflict; otherwise the variables are merged into the existing sheet.
                if (this.programmingProjectFunction.IsLibraryProject)
                {
                    OnPopupCheckDuplicatedVarWorkSheetNameView(varWorkSheet);
                }
                else
                {
                    CheckVariableInWorkSheet(varWorkSheet);
                }
            }
            else
            {
                if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(varWorkSheet.Name))
                {
                    // These four tables are merged variable by variable into the existing sheet;
                    // any other existing name is a worksheet name conflict.
                    if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                        || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                        || varWorkSheet.Name.Equals("OPC UA_Tag_Table")
                        || varWorkSheet.Name.Equals("C_Tag_Table"))
                    {
                        CheckVariableInWorkSheet(varWorkSheet);
                    }
                    else
                    {
                        OnPopupCheckDuplicatedVarWorkSheetNameView(varWorkSheet);
                    }
                }
                else
                {
                    //直接加入
                    CheckVariableInWorkSheet(varWorkSheet);
                }
            }
        }

        /// <summary>
        /// Splits the sheet's variables into those whose names already exist globally and the rest;
        /// the rest are added at once only for the special tables or the project's first sheet,
        /// other sheets are copied as a whole after the loop or handled by the dialog.
        /// </summary>
        private void CheckVariableInWorkSheet(GlobalVarWorkSheet varWorkSheet)
        {
            List<Variable> duplicatedVarList = new List<Variable>();
            string firstWorkSheetName = string.Empty;
            // With no worksheet in the project the first-sheet name stays empty and matches no
            // sheet name that is set.
            if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Count > 0)
            {
                firstWorkSheetName = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0].Name;
            }
            foreach (Variable variable in varWorkSheet.VariableWorkSheet)
            {
                if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated(variable.Name))
                {
                    duplicatedVarList.Add(variable);
                }
                else
                {
                    if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                            || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                            || varWorkSheet.Name.Equals("OPC UA_Tag_Table")
                            || varWorkSheet.Name.Equals(firstWorkSheetName)
                            || varWorkSheet.Name.Equals("C_Tag_Table"))
                    {
                        GlobalVarWorkSheet tempGlobalVarWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(
                                                                        (workSheet) => workSheet.Name.Equals(varWorkSheet.Name)).FirstOrDefault();
                        // && binds tighter than ||, so each pair reads "found and named X"; RETAIN
                        // is removed only for the two EIP tables and OPC UA_Tag_Table, not for
                        // C_Tag_Table or the first sheet.
                        if (tempGlobalVarWorkSheet != null && tempGlobalVarWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                            || tempGlobalVarWorkSheet != null && tempGlobalVarWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                            || tempGlobalVarWorkSheet != null && tempGlobalVarWorkSheet.Name.Equals("OPC UA_Tag_Table"))
                        {
                            if (variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                            {
                                variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                            }
                        }

                        // When the project has no sheet of this name, the variable is not added
                        // here.
                        if (tempGlobalVarWorkSheet != null)
                        {
                            tempGlobalVarWorkSheet.AddVariable(variable);
                        }
                    }
                }
            }

            // For example importing sheet "Motion" with A and B where A already exists: B is not
            // added yet, and the dialog path, or SetDuplicatedVariableName when the apply flag is
            // set, decides A and later copies the sheet with B.
            if (duplicatedVarList.Count > 0)
            {
                OnPopupCheckDuplicatedVariableNameView(varWorkSheet, duplicatedVarList, false);
            }
            else
            {
                if (!varWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                        && !varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                        && !varWorkSheet.Name.Equals("OPC UA_Tag_Table")
                        && !varWorkSheet.Name.Equals(firstWorkSheetName)
                        && !varWorkSheet.Name.Equals("C_Tag_Table"))
                {
                    // A deep copy of the whole sheet is added only when none of its variables
                    // clashed and it is not a special or first sheet.
                    GlobalVarWorkSheet tempVarWorkSheet = varWorkSheet.DeepCopy();

                    //加入專案
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(tempVarWorkSheet);
                }
            }
        }

        private void CopyVariabletoWorkSheet(Dictionary<string, List<Variable>> DictionaryVariables)
        {
            // Each key is a worksheet name; a missing sheet is created empty, given the manager's
            // duplicate-name check and added straight to the list before its variables are
            // checked.
            foreach (KeyValuePair<string, List<Variable>> dic in DictionaryVariables)
            {
                GlobalVarWorkSheet varWorkSheet;
                if (!this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(dic.Key))
                {
                    varWorkSheet = new GlobalVarWorkSheet();
                    varWorkSheet.Name = dic.Key;
                    varWorkSheet.CheckNameDuplicated = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(varWorkSheet);
                }
                else
                {
                    varWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where((workSheet) => workSheet.Name.Equals(dic.Key)).FirstOrDefault();
                }

                // Uses the overload that adds variables to the sheet one by one, because the sheet
                // is already in the project.
                CheckVariableInWorkSheet(varWorkSheet, dic.Value);
            }
        }

        /// <summary>
        /// Like the one-argument overload, except that variables of an ordinary sheet are added
        /// directly to varWorkSheet, and clashes go to the dialog with IsCopyRelate true.
        /// </summary>
        private void CheckVariableInWorkSheet(GlobalVarWorkSheet varWorkSheet, List<Variable> variables)
        {
            List<Variable> duplicatedVarList = new List<Variable>();
            string firstWorkSheetName = string.Empty;
            if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Count > 0)
            {
                firstWorkSheetName = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0].Name;
            }
            foreach (Variable variable in variables)
            {
                if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated(variable.Name))
                {
                    duplicatedVarList.Add(variable);
                }
                else
                {
                    if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                            || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                            || varWorkSheet.Name.Equals("OPC UA_Tag_Table")
                            || varWorkSheet.Name.Equals(firstWorkSheetName)
                            || varWorkSheet.Name.Equals("C_Tag_Table"))
                    {
                        GlobalVarWorkSheet tempGlobalVarWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(
                                                                        (workSheet) => workSheet.Name.Equals(varWorkSheet.Name)).FirstOrDefault();
                        // Same precedence as the first overload: RETAIN is removed only for the
                        // two EIP tables and OPC UA_Tag_Table.
                        if (tempGlobalVarWorkSheet != null && tempGlobalVarWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                            || tempGlobalVarWorkSheet != null && tempGlobalVarWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                            || tempGlobalVarWorkSheet != null && tempGlobalVarWorkSheet.Name.Equals("OPC UA_Tag_Table"))
                        {
                            if (variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                            {
                                variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                            }
                        }

                        if (tempGlobalVarWorkSheet != null)
                        {
                            tempGlobalVarWorkSheet.AddVariable(variable);
                        }
                    }
                    else
                    {
                        varWorkSheet?.AddVariable(variable);
                    }
                }
            }
            if (duplicatedVarList.Count > 0)
            {
                OnPopupCheckDuplicatedVariableNameView(varWorkSheet, duplicatedVarList, true);
            }
        }

        /// <summary>
        /// 判斷GlobalVarTable重複名稱的分別
        /// </summary>
        /// <param name="varWorkSheet">目標GlobalVarTable</param>
        private void OnPopupCheckDuplicatedVarWorkSheetNameView(GlobalVarWorkSheet varWorkSheet)
        {
            // Same gate as for DUTs and POUs: the stored choice with the apply flag, the dialog
            // otherwise, and no action when radioEnum is None with the variable apply flag set.
            if (this.applyToFollowingVarWorkSheetName)
            {
                SetDuplicatedVarWorkSheetName(varWorkSheet);
            }
            else if (!(this.radioEnum == WarningDuplicatedNameEnum.None && this.applyToFollowingVariableName))
            {
                this.OnPopupSetDuplicatedVarWorkSheetNameView(varWorkSheet);
            }
        }

        /// <summary>
        /// 設定重複的Global變數Table
        /// </summary>
        /// <param name="varWorkSheet">匯入的Global</param>
        private void SetDuplicatedVarWorkSheetName(GlobalVarWorkSheet varWorkSheet)
        {
            // Rename gives the sheet the first free _n suffix, e.g. Tags with Tags_1 taken becomes
            // Tags_2; Replace removes the first existing sheet of that name, and ElementAt(0)
            // throws if none is left.
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename)
            {
                int countNumber = 1;
                while (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(GetDefaultNameNumber(varWorkSheet.Name, countNumber.ToString())))
                {
                    countNumber++;
                }
                varWorkSheet.Name = varWorkSheet.Name + "_" + countNumber.ToString();
            }
            else if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace)
            {
                //將原本的GlobalTable刪除
                IEnumerable<GlobalVarWorkSheet> globalWorkSheetList = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(
                                                                    (workSheet) => workSheet.Name.Equals(varWorkSheet.Name));
                this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Remove(globalWorkSheetList.ElementAt(0));
            }

            // After Rename or Replace the variables are checked against the remaining global
            // names, which adds the sheet or raises variable conflicts; other choices add nothing.
            if (this.varWorkSheetRadioEnum != WarningDuplicatedNameEnum.None)
            {
                //逐項檢查
                CheckVariableInWorkSheet(varWorkSheet);
            }
        }

        /// <summary>
        /// 開啟設定重複的Global變數Table的視窗
        /// </summary>
        /// <param name="varWorkSheet">匯入的Global</param>
        private void OnPopupSetDuplicatedVarWorkSheetNameView(GlobalVarWorkSheet varWorkSheet)
        {
            WarningDuplicatedNameView warningDuplicatedNameView = new WarningDuplicatedNameView();
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = warningDuplicatedNameView,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };
            // Modal dialog for a clashing worksheet name, handed the GlobalVarManager and the
            // imported sheet.
            WarningDuplicatedVarWorkSheetNameViewModel viewModel = new WarningDuplicatedVarWorkSheetNameViewModel(this.programmingProjectFunction.ProgrammingProject.GlobalVarManager, varWorkSheet);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + getDeviceName?.Invoke() + " -  " + varWorkSheet.Name;
            warningDuplicatedNameView.DataContext = viewModel;
            viewModel.ApplyToFollowingTargets += (WarningDuplicatedNameEnum RadioEnum, bool ApplyIsChecked) =>
                {
                    this.varWorkSheetRadioEnum = RadioEnum;
                    this.applyToFollowingVarWorkSheetName = ApplyIsChecked;
                };

            viewModel.Confirmed += (s, e) =>
                {
                    // Only Confirmed goes on to the variable check, which uses the sheet as the
                    // dialog left it; Cancel and Skip add nothing.
                    CheckVariableInWorkSheet(varWorkSheet);
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Cancel += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Skip += (s, e) =>
                {
                    this.isVarWorkSheetWindowCancel = false;
                    popupWindowView.Close();
                };

            popupWindowView.Closed += (s, e) =>
                {
                    if (this.isVarWorkSheetWindowCancel)
                    {
                        viewModel.OnCancel();
                        this.isVarWorkSheetWindowCancel = true;
                    }
                    else
                    {
                        this.isVarWorkSheetWindowCancel = true;
                    }
                };
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// 判斷Variable重複名稱的分別
        /// </summary>
        /// <param name="varWorkSheet">目標GlobalVarTable</param>
        /// <param name="duplicatedVarList">重複的List</param>
        private void OnPopupCheckDuplicatedVariableNameView(GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList, bool IsCopyRelate)
        {
            // With the apply flag set the stored radioEnum is applied without a dialog;
            // IsCopyRelate only matters on the dialog path.
            if (this.applyToFollowingVariableName)
            {
                SetDuplicatedVariableName(varWorkSheet, duplicatedVarList);
            }
            else
            {
                OnPopupSetDuplicatedVariableNameView(varWorkSheet, duplicatedVarList, IsCopyRelate);
            }
        }

        /// <summary>
        /// 設定重複的Variable變數Table
        /// </summary>
        /// <param name="varWorkSheet">目標GlobalVarTable</param>
        /// <param name="duplicatedVarList">重複的List</param>
        private void SetDuplicatedVariableName(GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList)
        {
            // Indexing [0] needs at least one worksheet in the project; it throws
            // ArgumentOutOfRangeException otherwise.
            GlobalVarWorkSheet firstWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0];
            // Rename gives each duplicate the first suffix free in the project, e.g. Speed with
            // Speed_1 taken becomes Speed_2; Replace deletes the existing variable from the sheet
            // named by its VarWorkSheetName; None removes the clashing variables from the imported
            // sheet.
            if (this.radioEnum == WarningDuplicatedNameEnum.Rename)
            {
                foreach (Variable variable in duplicatedVarList)
                {
                    int countNumber = 1;
                    while (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated(GetDefaultNameNumber(variable.Name, countNumber.ToString())))
                    {
                        countNumber++;
                    }
                    variable.Name = variable.Name + "_" + countNumber.ToString();
                }
            }
            else if (this.radioEnum == WarningDuplicatedNameEnum.Replace)
            {
                //將原本重複的Variable刪除
                foreach (Variable variable in duplicatedVarList)
                {
                    Variable tempVariable = null;
                    if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetVariableByName(variable.Name, out tempVariable))
                    {
                        // Global workSheet只會有一個
                        (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(
                                                                                                            (sheet) => sheet.Name == tempVariable.VarWorkSheetName)).ElementAt(0).VariableWorkSheet.Remove(tempVariable);
                    }
                }
            }
            else
            {
                foreach (Variable variable in duplicatedVarList)
                {
                    if (varWorkSheet.CheckNameDuplicated(variable.Name))
                    {
                        varWorkSheet.RemoveVariable(variable);
                    }
                }
            }

            // Special tables and the project's first sheet receive the duplicates individually;
            // any other sheet is copied as a whole below.
            if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
            || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
            || varWorkSheet.Name.Equals("OPC UA_Tag_Table")
            || varWorkSheet.Name.Equals(firstWorkSheet.Name)
            || varWorkSheet.Name.Equals("C_Tag_Table")
            )
            {
                // ElementAt(0) throws when the project has no sheet of this name.
                GlobalVarWorkSheet tempGlobalVarWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(
                                                                workSheet => workSheet.Name.Equals(varWorkSheet.Name)).ElementAt(0);

                // Unless Skip was chosen, only the duplicates are merged into the existing special
                // or first sheet here.
                // The non-clashing variables were already added by CheckVariableInWorkSheet.
                foreach (Variable variable in duplicatedVarList)
                {
                    if (this.radioEnum == WarningDuplicatedNameEnum.None)
                    {
                        break;
                    }
                    if (tempGlobalVarWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                        || tempGlobalVarWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                        || tempGlobalVarWorkSheet.Name.Equals("OPC UA_Tag_Table"))
                    {
                        if (variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                        {
                            variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                        }
                    }
                    tempGlobalVarWorkSheet.AddVariable(variable);
                }
            }
            else
            {
                // A sheet with no variables left, for example after None removed every duplicate,
                // is not added.
                if (varWorkSheet.VariableWorkSheet.Count > 0)
                {
                    //加入專案
                    GlobalVarWorkSheet tempVarWorkSheet = varWorkSheet.DeepCopy();

                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(tempVarWorkSheet);
                }
            }
        }

        /// <summary>
        /// Modal dialog for clashing local variables of a POU; Confirmed adds every variable in
        /// list to the POU's variable sheet, turning each into VAR_TEMP for a PROGRAM and clearing
        /// its address for a FUNCTION_BLOCK.
        /// </summary>
        private void OnPopupSetDuplicatedLocalVariableNameView(POU pou, IEnumerable<Variable> list, List<Variable> duplicatedVarList)
        {
            WarningDuplicatedNameView warningDuplicatedNameView = new WarningDuplicatedNameView();
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = warningDuplicatedNameView,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };
            WarningDuplicatedLocalVariableNameViewModel viewModel = new WarningDuplicatedLocalVariableNameViewModel(pou, duplicatedVarList);
            // For example the target text, "PLC1", " -  3 ", the duplicated-variables text, then "
            // -  Main".
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + getDeviceName?.Invoke() + " -  " + duplicatedVarList.Count.ToString() + " " + IoC.Get<ILanguageManager>().GetString("PRG_DUPLICATED_VARIABLES") + " -  " + pou.Name;
            warningDuplicatedNameView.DataContext = viewModel;

            viewModel.Confirmed += (s, e) =>
                {
                    foreach (Variable variable in list)
                    {
                        if (pou.PouType == PouType.PROGRAM)
                        {
                            variable.VariableClass = VarScope.VAR_TEMP;
                        }
                        else if (pou.PouType == PouType.FUNCTION_BLOCK)
                        {
                            variable.Address = string.Empty;
                        }
                        pou.GetVarWorkSheet().AddVariable(variable);
                    }

                    popupWindowView.Close();
                };

            // Cancel and Skip only close the window; no Closed handler is attached here, so
            // closing by other means adds nothing either.
            viewModel.Cancel += (s, e) =>
                {
                    popupWindowView.Close();
                };

            viewModel.Skip += (s, e) =>
                {
                    popupWindowView.Close();
                };
            popupWindowView.ShowDialog();

        }

        /// <summary>
        /// 開啟設定重複的Variable變數Table的視窗
        /// </summary>
        /// <param name="varWorkSheet">目標GlobalVarTable</param>
        /// <param name="duplicatedVarList">重複的List</param>
        private void OnPopupSetDuplicatedVariableNameView(GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList, bool IsCopyRelate)
        {
            GlobalVarWorkSheet firstWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0];
            WarningDuplicatedNameView warningDuplicatedNameView = new WarningDuplicatedNameView();
            PopupWindowView popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = warningDuplicatedNameView,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };
            // Modal dialog listing the clashing variables, with the GlobalVarManager handed to its
            // view model.
            WarningDuplicatedVariableNameViewModel viewModel = new WarningDuplicatedVariableNameViewModel(this.programmingProjectFunction.ProgrammingProject.GlobalVarManager, duplicatedVarList);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + getDeviceName?.Invoke() + " -  " + duplicatedVarList.Count.ToString() + " " + IoC.Get<ILanguageManager>().GetString("PRG_DUPLICATED_VARIABLES") + " -  " + varWorkSheet.Name;
            warningDuplicatedNameView.DataContext = viewModel;
            // Stores radioEnum and the variable apply flag for later clashes on this instance.
            viewModel.ApplyToFollowingTargets += (WarningDuplicatedNameEnum RadioEnum, bool ApplyIsChecked) =>
                {
                    this.radioEnum = RadioEnum;
                    this.applyToFollowingVariableName = ApplyIsChecked;
                };

            viewModel.Confirmed += (s, e) =>
                {
                    // When IsDefGlobalWorkSheetAndExist is true for the sheet's name, the
                    // duplicates are appended to the sheet returned by
                    // TryGetDefaultGlobalWorkSheet.
                    if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsDefGlobalWorkSheetAndExist(varWorkSheet.Name))
                    {
                        GlobalVarWorkSheet globalWorkSheet;
                        if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetDefaultGlobalWorkSheet(out globalWorkSheet))
                        {
                            foreach (Variable variable in duplicatedVarList)
                            {
                                globalWorkSheet.AddVariable(variable);
                            }
                        }
                    }
                    else
                    {
                        // The special tables take the duplicates into the existing sheet of that
                        // name, with RETAIN removed for all but C_Tag_Table; ElementAt(0) throws
                        // if that sheet is missing.
                        if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                        || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                        || varWorkSheet.Name.Equals("OPC UA_Tag_Table")
                        || varWorkSheet.Name.Equals("C_Tag_Table"))
                        {
                            GlobalVarWorkSheet tempGlobalVarWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Where(
                                                                            (globalWorkSheet) => globalWorkSheet.Name.Equals(varWorkSheet.Name)).ElementAt(0);
                            foreach (Variable variable in duplicatedVarList)
                            {
                                if (tempGlobalVarWorkSheet.Name.Equals("EIP_Produced_Tag_Table")
                                    || tempGlobalVarWorkSheet.Name.Equals("EIP_Consumed_Tag_Table")
                                    || tempGlobalVarWorkSheet.Name.Equals("OPC UA_Tag_Table"))
                                {
                                    if (variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                                    {
                                        variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                                    }
                                }
                                tempGlobalVarWorkSheet.AddVariable(variable);
                            }
                        }
                        else
                        {
                            // For related-library variables, an existing sheet (the project's own
                            // instance from CopyVariabletoWorkSheet) gets only the duplicates,
                            // while a missing one is added as a deep copy.
                            if (IsCopyRelate)
                            {
                                if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(varWorkSheet.Name))
                                {
                                    foreach (Variable variable in duplicatedVarList)
                                    {
                                        varWorkSheet.AddVariable(variable);
                                    }
                                }
                                else
                                {
                                    //加入專案
                                    GlobalVarWorkSheet tempVarWorkSheet = varWorkSheet.DeepCopy();
                                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(tempVarWorkSheet);
                                }
                            }
                            else
                            {
                                //加入專案
                                GlobalVarWorkSheet tempVarWorkSheet = varWorkSheet.DeepCopy();
                                this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(tempVarWorkSheet);
                            }
                        }
                    }

                    this.isVariableWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Cancel += (s, e) =>
                {
                    this.isVariableWindowCancel = false;
                    popupWindowView.Close();
                };

            viewModel.Skip += (s, e) =>
                {
                    this.isVariableWindowCancel = false;
                    popupWindowView.Close();
                };

            // Same closing rule as the other dialogs, using isVariableWindowCancel.
            popupWindowView.Closed += (s, e) =>
                {
                    if (this.isVariableWindowCancel)
                    {
                        viewModel.OnCancel();
                        this.isVariableWindowCancel = true;
                    }
                    else
                    {
                        this.isVariableWindowCancel = true;
                    }
                };
            popupWindowView.ShowDialog();
        }


        public void Dispose()
        {
            // Only the three delegates are released; getDeviceName is invoked with ?. and survives
            // this, but createProgrammingProject and exportTreeNodeInProjectTree are called
            // directly, so the import methods that use them cannot run after Dispose.
            this.getDeviceName = null;
            this.createProgrammingProject = null;
            this.exportTreeNodeInProjectTree = null;
        }

        #endregion
    }
}
