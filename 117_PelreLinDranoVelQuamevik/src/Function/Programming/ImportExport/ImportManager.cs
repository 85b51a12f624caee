/*
 * Imports project items into the open programming project, or into a user-defined library, from an
 * XML project document, an encrypted file or a CSV tag file, keeping only what the user checked in
 * a node tree. For XML imports a temporary project is filled from the document, and each checked
 * global variable sheet, data type, program and function block is copied into the live project in
 * that order; the folder layout in the document is then pruned to the selection and used to
 * reposition POUs. Name clashes are settled by popup dialogs or by a choice remembered from an
 * earlier dialog. Sheets, data types and POUs share one pair of remembered-choice fields, and
 * variables have their own pair. ImportToProjectTree resets both "apply to following" flags at its
 * start, so a remembered choice lasts for one import.
 */
using PelreLin.DranoVel.CornerProgramming.Converter;
using PelreLin.DranoVel.CornerProgramming.Function;
using System;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker.Dut;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.ImportExport
{
    /// <summary>
    /// Implements IDisposable only to drop the two delegates, and IGlobalVarAndDutImport so callers
    /// can drive sheet, data type and POU insertion one item at a time.
    /// </summary>
    public class ImportManager : IDisposable, IGlobalVarAndDutImport
    {
        /// <summary>
        /// True means "the open conflict dialog was closed without pressing any button". It is
        /// shared by the data type, POU and sheet dialogs; each button handler clears it before
        /// closing, and the Closed handler sets it back to true.
        /// </summary>
        private bool isVarWorkSheetWindowCancel = true;
        /// <summary>
        /// Same protocol as isVarWorkSheetWindowCancel, but used only by the global variable
        /// conflict dialog.
        /// </summary>
        private bool isVariableWindowCancel = true;
        /// <summary>
        /// When true, sheet, data type and POU name clashes are settled with varWorkSheetRadioEnum
        /// and no dialog is shown. The conflict dialogs set it through ApplyToFollowingTargets, and
        /// SetApplyToFollowing sets it directly.
        /// </summary>
        private bool applyToFollowingVarWorkSheetName;
        /// <summary>
        /// When true, variable name clashes are settled with radioEnum and no dialog is shown. Data
        /// type, POU and sheet clashes also read it: together with radioEnum == None it makes them
        /// skip silently.
        /// </summary>
        private bool applyToFollowingVariableName;
        /// <summary>
        /// These three lists are cleared at the start of each CSV import.
        /// </summary>
        private List<Variable> invalidGlobalVarList = new List<Variable>();
        private List<Variable> tempInvalidVarPOUList = new List<Variable>();
        private List<InvalidVarPOU> invalidVarPOUList = new List<InvalidVarPOU>();
        /// <summary>
        /// Remembered Rename, Replace or None choice for sheet, data type and POU clashes. It is
        /// not reset between imports, so it only takes effect again once
        /// applyToFollowingVarWorkSheetName is set.
        /// </summary>
        private WarningDuplicatedNameEnum varWorkSheetRadioEnum;
        /// <summary>
        /// Remembered Rename, Replace or None choice for global variable clashes. It is written
        /// only by the variable conflict dialog.
        /// </summary>
        private WarningDuplicatedNameEnum radioEnum;

        private ProgrammingProjectFunction programmingProjectFunction;
        private IVariableOptionManager variableOptionManager;
        private LibraryFunction libraryFunction;
        /// <summary>
        /// Factory for the empty temporary projects that imported documents are loaded into, so
        /// that they can be filtered before anything reaches the live project.
        /// </summary>
        private Func<ProgrammingProject> createProgrammingProject;
        /// <summary>
        /// Copies one tree node, with its contents, into the given project.
        /// ImportToUserDefinedLibrary uses it to build a library from the current project.
        /// </summary>
        private Action<Node, ProgrammingProject> exportTreeNodeInProjectTree;
        /// <summary>
        /// Shown in every conflict dialog's target text so the user can see which device is being
        /// imported into.
        /// </summary>
        private string deviceName;

        public ImportManager(string deviceName, ProgrammingProjectFunction programmingProjectFunction, LibraryFunction libraryFunction, Func<ProgrammingProject> createProgrammingProject, Action<Node, ProgrammingProject> exportTreeNodeInProjectTree)
        {
            this.deviceName = deviceName;
            this.programmingProjectFunction = programmingProjectFunction;
            // Cached once here. The CSV helpers cast it to IVariableOption, and that cast throws
            // InvalidCastException if the manager does not implement the interface.
            this.variableOptionManager = programmingProjectFunction.VariableOptionManager;
            this.libraryFunction = libraryFunction;
            this.createProgrammingProject = createProgrammingProject;
            this.exportTreeNodeInProjectTree = exportTreeNodeInProjectTree;
        }

        /// <summary>
        /// Depth-first search below node for a checked node whose display name equals name,
        /// stopping at the first hit. A checked node with that name anywhere in the subtree counts,
        /// whatever its kind.
        /// </summary>
        private bool GetCheckedNode(Node node, string name)
        {
            if (node.NodeIsChecked && name == node.DisplayName)
            {
                return true;
            }
            else
            {
                foreach (Node item in node.ChildNodes)
                {
                    if (GetCheckedNode(item, name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the same CSV file once into each checked target: first the global variable sheets,
        /// then program POUs, then function block POUs. A target is chosen by its name only, so a
        /// sheet and a POU with the same checked name would both receive the file.
        /// </summary>
        public void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
            PelreLin.DranoVel.Programming.Project.ProgrammingProject project = this.programmingProjectFunction.ProgrammingProject;
            KeyWordManager keyWordManager = this.programmingProjectFunction.KeyWordManager;

            // Reset so that nothing from a previous import carries over into this one.
            invalidGlobalVarList.Clear();
            tempInvalidVarPOUList.Clear();
            invalidVarPOUList.Clear();

            // Import to Global Variable Table
            ImportToGlobalVarTable(project, filePath, importList, keyWordManager);

            // Import to Corresponding POU
            ImportToProgram(project, filePath, importList, keyWordManager);
            ImportToFunctionBlock(project, filePath, importList, keyWordManager);
        }

        /// <summary>
        /// For each sheet of the live project, every import root with a checked node of that
        /// sheet's name triggers another read of the file. Two matching roots mean two reads.
        /// </summary>
        private void ImportToGlobalVarTable(ProgrammingProject project, string filePath, IEnumerable<Node> importList, KeyWordManager keyWordManager)
        {
            foreach (GlobalVarWorkSheet var in project.GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Node node in importList)
                {
                    if (GetCheckedNode(node, var.Name))
                    {
                        ImportCsvFileToGlobalVarTable(project, filePath, keyWordManager, var);
                    }
                }
            }
        }

        /// <summary>
        /// A new converter is built for each target. It is handed the project and the variable
        /// options, so it can check the rows against them.
        /// </summary>
        private void ImportCsvFileToGlobalVarTable(ProgrammingProject project, string filePath, KeyWordManager keyWordManager, GlobalVarWorkSheet var)
        {
            var converter = new CornerTagImportManager(project, (IVariableOption)variableOptionManager);
            converter.ReadCsvFileToGlobalVariableTable(filePath, var);
        }

        /// <summary>
        /// Same matching rule as ImportToGlobalVarTable, applied to the program POUs of the live
        /// project.
        /// </summary>
        private void ImportToProgram(ProgrammingProject project, string filePath, IEnumerable<Node> importList, KeyWordManager keyWordManager)
        {
            foreach (POU pou in project.PouManager.GetProgramPouList())
            {
                foreach (Node node in importList)
                {
                    if (IsCheckedNode(node, pou))
                    {
                        ImportCsvFileToPou(project, filePath, keyWordManager, pou);
                    }
                }
            }
        }

        /// <summary>
        /// Same as ImportToProgram, applied to the function block POUs.
        /// </summary>
        private void ImportToFunctionBlock(ProgrammingProject project, string filePath, IEnumerable<Node> importList, KeyWordManager keyWordManager)
        {
            foreach (POU pou in project.PouManager.GetFbPouList())
            {
                foreach (Node node in importList)
                {
                    if (IsCheckedNode(node, pou))
                    {
                        ImportCsvFileToPou(project, filePath, keyWordManager, pou);
                    }
                }
            }
        }

        private void ImportCsvFileToPou(ProgrammingProject project, string filePath, KeyWordManager keyWordManager, POU pou)
        {
            var converter = new CornerTagImportManager(project, (IVariableOption)variableOptionManager);
            converter.ReadCsvFileToPouVariableTable(filePath, pou);
        }

        /// <summary>
        /// Depth-first search for a node with the given display name that is not checked. It tells
        /// apart "present in the tree but deselected" from "checked" and from "absent": an absent
        /// name returns false.
        /// </summary>
        private bool IsNodeExistAndUnChecked(Node node, string name)
        {
            if (node.DisplayName.Equals(name) && !node.NodeIsChecked)
            {
                return true;
            }
            else
            {
                foreach (Node item in node.ChildNodes)
                {
                    if (IsNodeExistAndUnChecked(item, name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Trims an XML document before its POUs are read into the live project. VirtualPou and pou
        /// elements are removed when the tree holds them unchecked, or when the live project
        /// already has a POU of that name. The names in the second case are gathered for one
        /// warning message, and the remaining pou elements are then read by ReadPouManager.
        /// </summary>
        private void ImportFolderToRrojectTree(XDocument doc, IEnumerable<Node> importList)
        {
            IEnumerable<XElement> nodeList = doc?.Descendants("VirtualPou");
            string s;
            string nameList = "";
            // ToList takes a snapshot of the descendants first, because removing elements while a
            // lazy Descendants sequence is being walked would change the sequence during the walk.
            foreach (XElement data in nodeList.ToList())
            {
                s = data.Attribute("name").Value.ToString(); ;
                foreach (Node node in importList)
                {
                    if (IsNodeExistAndUnChecked(node, s))
                    {
                        data.Remove();
                    }
                    else if (programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(s))
                    {
                        data.Remove();
                        // Only the VirtualPou pass collects names, so the warning lists each
                        // clashing POU once, not once more for its pou element.
                        nameList = nameList + ',' + s;
                    }
                }
            }
            // Same filtering for the pou elements that hold the POU bodies, so ReadPouManager
            // below never sees a deselected POU or one with a clashing name.
            foreach (XElement data in doc?.Descendants("pou").ToList())
            {
                s = data.Attribute("name").Value.ToString(); ;
                foreach (Node node in importList)
                {
                    if (IsNodeExistAndUnChecked(node, s))
                    {
                        data.Remove();
                    }
                    else if (programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(s))
                    {
                        data.Remove();
                    }
                }
            }
            if (nameList != "")
            {
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
                nameList = nameList.Substring(0, nameList.Length);
                string message = string.Format("{0} exists in the project or libraries.Refuse to load the POU to the project.", nameList);
                MessageBoxService.Show(message, caption, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.OK);
            }
            // The folder tree is built before ReadPouManager, so folder nodes exist when the POUs
            // are read.
            if (doc.Root.Element("FolderLayout") != null)
            {
                programmingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(doc.Root.Element("FolderLayout"));
            }
            programmingProjectFunction.ProgrammingProjectFileReader.ReadPouManager(programmingProjectFunction.ProgrammingProject, doc);
        }

        /// <summary>
        /// Moves existing POU nodes into the folders described by the document's FolderLayout
        /// element. The element can be null if the document has no layout, and it is passed on as
        /// it is.
        /// </summary>
        public void ImportFolderAndRePositionPouToRrojectTree(XDocument doc)
        {
            programmingProjectFunction.PouTreeNodeManager.RePositionPouToFolderByXml(doc.Root.Element("FolderLayout"));
        }

        /// <summary>
        /// Depth-first search returning the first node, the root itself included, whose display
        /// name equals displayName, or null if there is none.
        /// </summary>
        private Node GetNodeByDisplayName(Node node, string displayName)
        {
            if (node.DisplayName.Equals(displayName))
            {
                return node;
            }
            else
            {
                foreach (Node item in node.ChildNodes)
                {
                    Node result = GetNodeByDisplayName(item, displayName);
                    if (!(result is null))
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Like IsCheckedNode, but it walks a sequence of roots and guards against a null
        /// ChildNodes collection.
        /// </summary>
        private bool IsNodeInExportListAndChecked(string pouName, IEnumerable<Node> exportList)
        {
            foreach (Node node in exportList)
            {
                if (node.DisplayName == pouName && node.NodeIsChecked) return true;
                if (node.ChildNodes != null && IsNodeInExportListAndChecked(pouName, node.ChildNodes)) return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if a folder element contains, at any depth of nested VirtualFolder
        /// elements, a VirtualPou whose name is checked in the export tree. Elements of other kinds
        /// are ignored.
        /// </summary>
        private bool IsFolderContaindCheckedPOU(XElement data, IEnumerable<Node> exportList)
        {
            foreach (XElement element in data?.Elements())
            {
                if (element.Name.LocalName == "VirtualFolder")
                {
                    if (IsFolderContaindCheckedPOU(element, exportList)) return true;
                }
                else if (element.Name.LocalName == "VirtualPou")
                {
                    if (IsNodeInExportListAndChecked(element.Attribute("name")?.Value, exportList)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the VirtualFolder children of a layout element side by side with the tree node,
        /// matching each one by name to a child of type FolderTreeNode. An unchecked matching
        /// folder has its element removed, with everything inside it. A checked one is searched
        /// recursively. A folder with no matching tree node is kept and is not searched.
        /// </summary>
        private void RemoveNonSelectedFolder(XElement data, Node node)
        {
            if (node == null)
            {
                return;
            }

            // Removals are collected and applied after the loop, so the Elements() sequence does
            // not change while it is enumerated.
            ObservableCollection<XElement> elementToRemoveList = new ObservableCollection<XElement>();

            foreach (XElement element in data?.Elements())
            {
                if (element.Name.LocalName == "VirtualFolder")
                {
                    bool subResult = false;

                    Node nodeTemp = null;
                    foreach (Node item in node.ChildNodes)
                    {
                        if (item.DisplayName.Equals(element.Attribute("name")?.Value)
                            &&
                            item.ItemType == typeof(FolderTreeNode))
                        {
                            nodeTemp = item;
                            if (!item.NodeIsChecked)
                            {
                                elementToRemoveList.Add(element);
                                subResult = true;
                                // The break stops at the first unchecked match, so a later tree
                                // node with the same name cannot keep this folder.
                                break;
                            }

                        }
                    }

                    // Only a matched folder that stays is searched; a removed folder takes its
                    // subtree with it.
                    if (!subResult && nodeTemp != null)
                    {
                        RemoveNonSelectedFolder(element, nodeTemp);
                    }
                }
            }

            foreach (XElement element in elementToRemoveList)
            {
                element.Remove();
            }
        }

        /// <summary>
        /// Gathers the display names of unchecked PouTreeNode nodes below item, going into
        /// FolderTreeNode children recursively. Union removes repeats, so a name unchecked in two
        /// folders appears once. Example: folder A with POUs P1 (unchecked) and P2 (checked), and a
        /// root-level P3 (unchecked), gives ["P1", "P3"].
        /// </summary>
        private List<string> GetNonSelPou(Node item)
        {
            List<string> pouNameToRemoveList = new List<string>();
            foreach (Node itemChild in item.ChildNodes)
            {
                if (itemChild.ItemType == typeof(FolderTreeNode))
                {
                    pouNameToRemoveList = pouNameToRemoveList.Union(GetNonSelPou(itemChild)).ToList();
                }
                else if (itemChild.ItemType == typeof(PouTreeNode))
                {
                    if (!itemChild.NodeIsChecked)
                    {
                        pouNameToRemoveList.Add(itemChild.DisplayName);
                    }
                }
            }
            return pouNameToRemoveList;
        }

        /// <summary>
        /// Collects the VirtualPou elements at any folder depth whose name attribute is in
        /// pouToRemoveList. The elements are only returned here, so RemoveNonSelectedPou can remove
        /// them after the search has finished.
        /// </summary>
        private List<XElement> GetElementPouToRemove(XElement data, List<string> pouToRemoveList)
        {
            List<XElement> elementToRemoveList = new List<XElement>();
            foreach (XElement element in data?.Elements())
            {
                if (element.Name.LocalName == "VirtualFolder")
                {
                    elementToRemoveList = elementToRemoveList.Union(GetElementPouToRemove(element, pouToRemoveList)).ToList();
                }
                else if (element.Name.LocalName == "VirtualPou")
                {
                    foreach (string itemChild in pouToRemoveList)
                    {
                        if (itemChild.Equals(element.Attribute("name")?.Value))
                        {
                            elementToRemoveList.Add(element);
                            break;
                        }
                    }
                }
            }
            return elementToRemoveList;
        }

        /// <summary>
        /// Removes from the layout every VirtualPou whose tree node is unchecked. A null node means
        /// the tree has no root of this kind, and the layout is then left as it is.
        /// </summary>
        private void RemoveNonSelectedPou(XElement data, Node node)
        {
            if (node == null)
            {
                return;
            }
            List<string> pouNameToRemoveList = GetNonSelPou(node);

            foreach (XElement element in GetElementPouToRemove(data, pouNameToRemoveList))
            {
                element.Remove();
            }
        }

        /// <summary>
        /// Prunes the document's folder layout so that it matches the tree selection, for the
        /// program section and for the function block section. The roots are found by comparing
        /// display names with the localized strings PRG_Program and PRG_FunctionBlock, so each tree
        /// root must be named with the text of the current language.
        /// </summary>
        private void RemoveAllNonSeledtedFolder(XElement folderLayout, IEnumerable<Node> importList)
        {
            if (folderLayout == null) { return; }

            Node programmingRoot = null;
            Node functionBlockRoot = null;
            foreach (Node node in importList)
            {
                programmingRoot = GetNodeByDisplayName(node, UIFrameworkManager.LanguageManager.GetString("PRG_Program"));
                if (programmingRoot != null) break;
            }
            foreach (Node node in importList)
            {
                functionBlockRoot = GetNodeByDisplayName(node, UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock"));
                if (functionBlockRoot != null) break;
            }

            // Folders are pruned before POUs, so the POU pass does not search folders that have
            // already been removed.
            RemoveNonSelectedFolder(folderLayout.Element("ProgramNode"), programmingRoot);
            RemoveNonSelectedFolder(folderLayout.Element("FBNode"), functionBlockRoot);

            RemoveNonSelectedPou(folderLayout.Element("ProgramNode"), programmingRoot);
            RemoveNonSelectedPou(folderLayout.Element("FBNode"), functionBlockRoot);
        }

        /// <summary>
        /// Imports the checked items of an XML project document into the live project. The whole
        /// document is first loaded into a temporary project, then each checked sheet, data type,
        /// program POU and function block POU is inserted in that order, handling name clashes
        /// along the way. Last, the layout is pruned and POUs are moved into the imported folders.
        /// </summary>
        public void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            int numberOfImportedItems = 0;
            // Both "apply to following" flags are reset, so the first clash in this import always
            // opens a dialog. The remembered enums are kept, but they are only read again after a
            // dialog sets its flag.
            applyToFollowingVarWorkSheetName = false;
            applyToFollowingVariableName = false;
            ProgrammingProject importingProject = createProgrammingProject();
            programmingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(importingProject, doc, true);

            foreach (GlobalVarWorkSheet var in importingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Node node in importList)
                {
                    // The name check runs against every root, so an item checked under several
                    // roots is inserted, and counted, once per root.
                    if (IsCheckedNode(node, var))
                    {
                        AddVarWorkSheetToProjectTree(var);
                        // Counted when an insert is attempted, even if the user then skips the
                        // item in a conflict dialog; the "no items" message only appears when
                        // nothing checked was found.
                        numberOfImportedItems++;
                    }
                }
            }

            foreach (DataType dut in importingProject.DutManager.DataTypeList)
            {
                foreach (Node node in importList)
                {
                    if (IsCheckedNode(node, dut))
                    {
                        AddDutToProjectTree(dut);
                        numberOfImportedItems++;
                    }
                }
            }

            foreach (POU pou in importingProject.PouManager.GetProgramPouList())
            {
                foreach (Node node in importList)
                {
                    if (IsCheckedNode(node, pou))
                    {
                        // The document is passed along so that a POU renamed because of a clash
                        // also has its VirtualPou entry renamed, which keeps the later
                        // repositioning step working.
                        AddPouToProjectTree(doc, pou);
                        numberOfImportedItems++;
                    }
                }
            }

            foreach (POU pou in importingProject.PouManager.GetFbPouList())
            {
                foreach (Node node in importList)
                {
                    if (IsCheckedNode(node, pou))
                    {
                        AddPouToProjectTree(doc, pou);
                        numberOfImportedItems++;
                    }
                }
            }
            // Runs only after all POUs are inserted, because AddPouToProjectTree rewrites
            // VirtualPou names in the same layout that is pruned here.
            RemoveAllNonSeledtedFolder(doc.Root.Element("FolderLayout"), importList);
            ImportFolderAndRePositionPouToRrojectTree(doc);
            if (numberOfImportedItems <= 0)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ImportNoItems"), UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), System.Windows.MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Builds a user-defined library named fileName from tree nodes of the current project:
        /// each node is copied into a fresh project through the export delegate, and the library is
        /// created from that project.
        /// </summary>
        public void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {
            // myExportObj is a new document and is never null, so the library tree is always
            // created.
            XDocument myExportObj = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

            ProgrammingProject defaultProject = createProgrammingProject();
            foreach (Node node in importList)
            {
                exportTreeNodeInProjectTree(node, defaultProject);
            }

            if (!(myExportObj is null))
            {
                libraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(defaultProject, fileName);
            }
        }

        /// <summary>
        /// Loads a library file into a new user-defined library that takes the file name without
        /// its extension. The file is decrypted into XML through CryptionService; the callback
        /// shows a modal password window before it returns.
        /// </summary>
        public void ImportFileToUserDefinedLibrary(string filePath)
        {
            XDocument myExportObj = null;
            try
            {
                myExportObj = CryptionService.DecryptXml(filePath, () =>
                {
                    PopupWindowView pw = new PopupWindowView
                    {
                        Title = UIFrameworkManager.LanguageManager.GetString("SEC_Pwd"),
                        SizeToContent = SizeToContent.WidthAndHeight,
                        Owner = Application.Current.MainWindow,
                        ShowIcon = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    pw.Closed += (s, e) => { return; };
                    pw.ShowDialog();

                    return "";
                });
                // A null result, or an exception during decryption, is reported to the user in a
                // message box, and no library is created at the end of the method.
                if (myExportObj == null)
                {
                    MessageBoxService.Show("The file can not be exported.",
                UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"), "", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation, ButtonType.OK);
                }
            }
            catch (Exception exc)
            {
                MessageBoxService.Show(exc.Message,
                UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"), "", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation, ButtonType.OK);
            }

            // Example: "C:\libs\Motion.lib" gives the library name "Motion".
            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);

            ProgrammingProject importingProject = createProgrammingProject();
            programmingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(importingProject, myExportObj, true);

            // Data types, global variable sheets and program POUs are removed from the temporary
            // project, so none of them go into the library tree.
            while (importingProject.DutManager.DataTypeList.Count != 0)
            {
                importingProject.DutManager.DataTypeList.RemoveAt(0);
            }
            while (importingProject.GlobalVarManager.GlobalVarWorkSheetList.Count != 0)
            {
                importingProject.GlobalVarManager.GlobalVarWorkSheetList.RemoveAt(0);
            }
            // Each pass calls GetProgramPouList again and removes its first entry, until the list
            // it returns is empty.
            while (importingProject.PouManager.GetProgramPouList().Count != 0)
            {
                importingProject.PouManager.GetProgramPouList().RemoveAt(0);
            }

            if (!(myExportObj is null))
            {
                libraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(importingProject, fileName);
            }
        }

        /// <summary>
        /// Three overloads share one rule: depth-first search for a checked node whose display name
        /// equals the item's Name. Matching is by name only, so items of different kinds with the
        /// same name are matched by the same node.
        /// </summary>
        private bool IsCheckedNode(Node node, GlobalVarWorkSheet varWorkSheet)
        {
            if (node.DisplayName.Equals(varWorkSheet.Name) && node.NodeIsChecked)
            {
                return true;
            }
            else
            {
                foreach (Node item in node.ChildNodes)
                {
                    if (IsCheckedNode(item, varWorkSheet))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsCheckedNode(Node node, DataType dut)
        {
            if (node.DisplayName.Equals(dut.Name) && node.NodeIsChecked)
            {
                return true;
            }
            else
            {
                foreach (Node item in node.ChildNodes)
                {
                    if (IsCheckedNode(item, dut))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsCheckedNode(Node node, POU pou)
        {
            if (node.DisplayName.Equals(pou.Name) && node.NodeIsChecked)
            {
                return true;
            }
            else
            {
                foreach (Node item in node.ChildNodes)
                {
                    if (IsCheckedNode(item, pou))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts an imported data type into the live project. With no name clash, a deep copy is
        /// added, so the live project does not share objects with the temporary one. On a clash, a
        /// remembered choice is applied if one is set. Otherwise, if variable clashes are set to be
        /// skipped silently, the data type is skipped too. In any other case a dialog is shown.
        /// </summary>
        public void AddDutToProjectTree(DataType dut)
        {
            if (this.programmingProjectFunction.ProgrammingProject.DutManager.IsDutExist(dut.Name))
            {
                if (this.applyToFollowingVarWorkSheetName)
                {
                    this.SetDuplicatedDutVariableName(dut);
                    return;
                }
                // This check reads the variable-level settings (radioEnum and
                // applyToFollowingVariableName), not the sheet-level ones, and with None plus
                // "apply" it drops the data type without asking.
                if (this.radioEnum == WarningDuplicatedNameEnum.None && this.applyToFollowingVariableName)
                {
                    return;
                }
                this.OnPopupSetDuplicatedDutVariableNameView(dut);
                return;
            }
            else
            {
                var workSheet = dut.DeepCopy();
                this.programmingProjectFunction.ProgrammingProject.DutManager.AddDataType(workSheet);
            }
        }

        /// <summary>
        /// Builds the candidate name for rename loops, e.g. ("Motor", "2") gives "Motor_2".
        /// </summary>
        private string GetDefaultNameNumber(string name, string countNumber)
        {
            return name + "_" + countNumber;
        }

        /// <summary>
        /// Applies the remembered sheet-level choice to a clashing data type. Rename tries suffixes
        /// from _1 upwards until a free name is found: with "Motor" and "Motor_1" already present,
        /// i ends at 2 and the data type becomes "Motor_2". Replace removes the existing data type
        /// and adds a copy of the imported one. Any other value adds nothing, so the data type is
        /// skipped.
        /// </summary>
        private void SetDuplicatedDutVariableName(DataType dut)
        {
            int i;
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename)
            {
                for (i = 1; this.programmingProjectFunction.ProgrammingProject.DutManager.IsDutExist(this.GetDefaultNameNumber(dut.Name, i.ToString())); i++)
                {
                }
                dut.Name = dut.Name + "_" + i.ToString();
                // DutNameRewriter runs on the imported object before it is copied, so the copy
                // that is added carries the rewritten code.
                new DutNameRewriter().ReplaceDutNameInCode(dut);
                var dutCopied = dut.DeepCopy();
                this.programmingProjectFunction.ProgrammingProject.DutManager.AddDataType(dutCopied);
                return;
            }
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace)
            {
                DataType existDut;
                // If TryGetDut fails, for example because the existing data type was removed in
                // the meantime, nothing is added.
                if (this.programmingProjectFunction.ProgrammingProject.DutManager.TryGetDut(dut.Name, out existDut))
                {
                    this.programmingProjectFunction.ProgrammingProject.DutManager.RemoveDataType(existDut);
                    new DutNameRewriter().ReplaceDutNameInCode(dut);
                    var dutCopied = dut.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.DutManager.AddDataType(dutCopied);
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the modal conflict dialog for one data type. The handlers attached here only
        /// record the "apply to following" choice into varWorkSheetRadioEnum and
        /// applyToFollowingVarWorkSheetName, and close the window. Anything the chosen button does
        /// to the data type is left to WarningDuplicatedDutNameViewModel, which gets the data type
        /// manager and the imported data type.
        /// </summary>
        private void OnPopupSetDuplicatedDutVariableNameView(DataType dut)
        {
            var view = new WarningDuplicatedNameView();

            var pw = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };
            var viewModel = new WarningDuplicatedDutNameViewModel(this.programmingProjectFunction.ProgrammingProject.DutManager, dut);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + this.deviceName + " -  " + dut.Name;
            view.DataContext = viewModel;

            // Stores the choice on the shared sheet-level fields, so a choice made here also
            // settles later sheet and POU clashes.
            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) =>
            {
                this.varWorkSheetRadioEnum = RadioEnum;
                this.applyToFollowingVarWorkSheetName = ApplyIsChecked;
            };

            viewModel.Confirmed += (s, e) =>
            {
                // Cleared before Close, so that the Closed handler, which Close runs at once, sees
                // a button press and does not treat it as a cancel.
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            viewModel.Skip += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            // A close without any button, such as the window's close box, leaves the flag true;
            // the view model's OnCancel then runs. The flag is reset to true in both paths, ready
            // for the next dialog.
            pw.Closed += (s, e) =>
            {
                if (this.isVarWorkSheetWindowCancel)
                {
                    viewModel.OnCancel();
                    this.isVarWorkSheetWindowCancel = true;
                    return;
                }
                this.isVarWorkSheetWindowCancel = true;
            };

            // ShowDialog blocks, so the import loop waits for the user's answer before it moves on
            // to the next item.
            pw.ShowDialog();
        }

        /// <summary>
        /// Points the first VirtualPou of the given old name in the document's FolderLayout at the
        /// POU as it is now, writing both its name and its GlobalId. If the name did not change,
        /// only globalId is rewritten. A null document, or no matching element, leaves the layout
        /// as it is.
        /// </summary>
        private void ReplaceVirtualPouName(XDocument doc, string oldPouName, POU newPou)
        {
            if (doc == null)
            {
                return;
            }
            var folderLayout = doc?.Descendants("FolderLayout");
            if (folderLayout == null)
            {
                return;
            }

            var virtualPous = from el in folderLayout.Descendants("VirtualPou")
                              where (string)el.Attribute("name") == oldPouName
                              select el;
            if (virtualPous != null)
            {
                if (virtualPous.Count() > 0)
                {
                    var node = virtualPous.First();
                    node.Attribute("name").Value = newPou.Name;
                    node.Attribute("globalId").Value = newPou.GlobalId.ToString();
                }
            }
        }

        /// <summary>
        /// Inserts an imported POU into the live project through PouPasteOperation when its name is
        /// free. On a clash, it uses the remembered choice, or a dialog, or skips silently under
        /// the same rule as for data types. In every clash case the folder layout entry is updated
        /// afterwards.
        /// </summary>
        public void AddPouToProjectTree(XDocument doc, POU pou, bool IsLibraryPou = false)
        {
            if (this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(pou.Name))
            {
                // The name is taken before any rename, because ReplaceVirtualPouName looks up the
                // layout entry by the name the document was written with.
                string oldPouName = pou.Name;
                if (this.applyToFollowingVarWorkSheetName)
                {
                    this.SetDuplicatedPouVariableName(pou);
                }
                else
                {
                    if (this.radioEnum != WarningDuplicatedNameEnum.None || !this.applyToFollowingVariableName)
                    {
                        this.OnPopupSetDuplicatedPouVariableNameView(pou);
                    }
                }

                ReplaceVirtualPouName(doc, oldPouName, pou);
            }
            else
            {
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
            }
        }

        /// <summary>
        /// POU version of SetDuplicatedDutVariableName: the same suffix search and the same Replace
        /// and skip rules, with the POU added through PouPasteOperation instead of AddDataType and
        /// without rewriting any code.
        /// </summary>
        private void SetDuplicatedPouVariableName(POU pou)
        {
            int i;
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename)
            {
                for (i = 1; this.programmingProjectFunction.ProgrammingProject.PouManager.IsPouExist(this.GetDefaultNameNumber(pou.Name, i.ToString())); i++)
                {
                }
                pou.Name = pou.Name + "_" + i.ToString();
                this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
                return;
            }
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace)
            {
                POU existPou;
                if (this.programmingProjectFunction.ProgrammingProject.PouManager.TryGetPouByName(pou.Name, out existPou))
                {
                    this.programmingProjectFunction.ProgrammingProject.PouManager.RemovePou(existPou);
                    this.programmingProjectFunction.ProgrammingProjectFileReader.PouPasteOperation(this.programmingProjectFunction.ProgrammingProject, pou, true);
                    return;
                }
            }
        }

        /// <summary>
        /// Modal conflict dialog for one POU; it follows the same protocol as the data type dialog.
        /// The target text adds the POU type string in front of the name, e.g. "&lt;device&gt; -
        /// &lt;type&gt;.&lt;name&gt;", so that a program and a function block can be told apart.
        /// </summary>
        private void OnPopupSetDuplicatedPouVariableNameView(POU pou)
        {
            var view = new WarningDuplicatedNameView();

            var pw = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };

            var pouTypeString = pou.PouTypeString();
            var viewModel = new WarningDuplicatedPouNameViewModel(this.programmingProjectFunction.ProgrammingProject.PouManager, pou);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + this.deviceName + @" -  " + pouTypeString + @"." + pou.Name;
            view.DataContext = viewModel;

            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) =>
            {
                this.varWorkSheetRadioEnum = RadioEnum;
                this.applyToFollowingVarWorkSheetName = ApplyIsChecked;
            };

            viewModel.Confirmed += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            viewModel.Skip += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            pw.Closed += (s, e) =>
            {
                if (this.isVarWorkSheetWindowCancel)
                {
                    viewModel.OnCancel();
                    this.isVarWorkSheetWindowCancel = true;
                    return;
                }
                this.isVarWorkSheetWindowCancel = true;
            };

            pw.ShowDialog();
        }

        /// <summary>
        /// Lets a caller outside the XML import loop turn the remembered sheet, data type and POU
        /// choice on or off.
        /// </summary>
        public void SetApplyToFollowing(bool bApply)
        {
            this.applyToFollowingVarWorkSheetName = bApply;
        }


        /// <summary>
        /// Lets a caller turn the remembered variable choice on or off.
        /// </summary>
        public void SetApplyToFollowingVariableName(bool bApply)
        {
            this.applyToFollowingVariableName = bApply;
        }

        /// <summary>
        /// Inserts an imported global variable sheet. The default sheet, when it exists, is merged
        /// variable by variable, but a library project asks first. The EIP produced and consumed
        /// tag tables are always merged into the existing table. Any other sheet with an existing
        /// name goes to the sheet-level conflict handling. A new name goes straight to the variable
        /// check.
        /// </summary>
        public void AddVarWorkSheetToProjectTree(GlobalVarWorkSheet varWorkSheet)
        {
            if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsDefGlobalWorkSheetAndExist(varWorkSheet.Name))
            {
                if (this.programmingProjectFunction.IsLibraryProject)
                {
                    this.OnPopupCheckDuplicatedVarWorkSheetNameView(varWorkSheet);
                    return;
                }

                this.CheckVariableInWorkSheet(varWorkSheet);
            }
            else if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(varWorkSheet.Name))
            {
                if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                {
                    this.CheckVariableInWorkSheet(varWorkSheet);
                }
                else
                {
                    this.OnPopupCheckDuplicatedVarWorkSheetNameView(varWorkSheet);
                }
            }
            else
            {
                this.CheckVariableInWorkSheet(varWorkSheet);
            }
        }

        /// <summary>
        /// Sorts the incoming variables into those whose name already exists anywhere in the
        /// project's global variables, and those whose name is free. For the merge sheets (the two
        /// EIP tables and the first sheet of the list), free variables are added at once to the
        /// existing sheet of the same name. For other sheets they stay in the incoming sheet, which
        /// is copied in as a whole later.
        /// </summary>
        private void CheckVariableInWorkSheet(GlobalVarWorkSheet varWorkSheet)
        {
            List<Variable> tempList = new List<Variable>();

            // The first sheet of the project's list is taken as the default sheet, so the list
            // must not be empty here.
            VarWorkSheet defaultWorkSheet = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0];
            foreach (Variable variable in varWorkSheet.VariableWorkSheet)
            {
                if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated(variable.Name))
                {
                    tempList.Add(variable);
                }
                else
                {
                    if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") || varWorkSheet.Name.Equals(defaultWorkSheet.Name))
                    {
                        // ElementAt(0) throws if the live project has no sheet of this name, so
                        // the merge path requires the target sheet to exist already.
                        GlobalVarWorkSheet existingWorkSheet = (from workSheet in this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList
                                                                where workSheet.Name.Equals(varWorkSheet.Name)
                                                                select workSheet).ElementAt(0);

                        if (existingWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || existingWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                        {
                            // The RETAIN qualifier is removed from every variable that goes into
                            // an EIP produced or consumed table.
                            if (variable.VariableQualifiers.Contains(VarQualifier.RETAIN))
                            {
                                variable.VariableQualifiers.Remove(VarQualifier.RETAIN);
                            }
                        }
                        existingWorkSheet.AddVariable(variable);
                    }
                }
            }

            // Duplicate with Old Tags
            if (tempList.Count > 0)
            {
                this.OnPopupCheckDuplicatedVariableNameView(varWorkSheet, tempList);
            }
            else
            {
                if (!varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") && !varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") && !varWorkSheet.Name.Equals(defaultWorkSheet.Name))
                {
                    GlobalVarWorkSheet workSheet = varWorkSheet.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(workSheet);
                }
            }
        }

        /// <summary>
        /// Sheet-level clash dispatch: apply the remembered choice if one is set. Otherwise show
        /// the dialog, unless variable clashes are set to "None and apply to following", in which
        /// case the sheet is skipped silently.
        /// </summary>
        private void OnPopupCheckDuplicatedVarWorkSheetNameView(GlobalVarWorkSheet varWorkSheet)
        {
            if (this.applyToFollowingVarWorkSheetName)
            {
                this.SetDuplicatedVarWorkSheetName(varWorkSheet);
                return;
            }
            if (this.radioEnum != WarningDuplicatedNameEnum.None || !this.applyToFollowingVariableName)
            {
                this.OnPopupSetDuplicatedVarWorkSheetNameView(varWorkSheet);
            }
        }

        /// <summary>
        /// Applies the remembered choice to a clashing sheet. Rename finds the first free suffix,
        /// e.g. "IO" becomes "IO_1" if that name is free, and Replace removes the first existing
        /// sheet with the same name. Either choice then moves on to the variable check; None skips
        /// the sheet.
        /// </summary>
        private void SetDuplicatedVarWorkSheetName(GlobalVarWorkSheet varWorkSheet)
        {
            if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Rename)
            {
                int i;
                for (i = 1; this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(this.GetDefaultNameNumber(varWorkSheet.Name, i.ToString())); i++)
                {
                }
                varWorkSheet.Name = varWorkSheet.Name + "_" + i.ToString();
            }
            else if (this.varWorkSheetRadioEnum == WarningDuplicatedNameEnum.Replace)
            {
                IEnumerable<GlobalVarWorkSheet> sheetList = from workSheet in this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList
                                                            where workSheet.Name.Equals(varWorkSheet.Name)
                                                            select workSheet;

                // Only the first sheet with this name is removed; ElementAt(0) requires at least
                // one such sheet.
                this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Remove(sheetList.ElementAt(0));
            }

            if (this.varWorkSheetRadioEnum != WarningDuplicatedNameEnum.None)
            {
                this.CheckVariableInWorkSheet(varWorkSheet);
            }
        }

        /// <summary>
        /// Modal conflict dialog for a whole sheet. Unlike the data type and POU dialogs, Confirmed
        /// runs the variable check itself on the same sheet object that the view model was given.
        /// </summary>
        private void OnPopupSetDuplicatedVarWorkSheetNameView(GlobalVarWorkSheet varWorkSheet)
        {
            var view = new WarningDuplicatedNameView();

            var pw = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };

            var viewModel = new WarningDuplicatedVarWorkSheetNameViewModel(this.programmingProjectFunction.ProgrammingProject.GlobalVarManager, varWorkSheet);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + this.deviceName + @" -  " + varWorkSheet.Name;
            view.DataContext = viewModel;

            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) =>
            {
                this.varWorkSheetRadioEnum = RadioEnum;
                this.applyToFollowingVarWorkSheetName = ApplyIsChecked;
            };

            viewModel.Confirmed += (s, e) =>
            {
                // Runs before Close, so any variable-level dialogs it opens appear while this
                // dialog is still open.
                this.CheckVariableInWorkSheet(varWorkSheet);
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            viewModel.Skip += (s, e) =>
            {
                this.isVarWorkSheetWindowCancel = false;
                pw.Close();
            };

            pw.Closed += (s, e) =>
            {
                if (this.isVarWorkSheetWindowCancel)
                {
                    viewModel.OnCancel();
                    this.isVarWorkSheetWindowCancel = true;
                    return;
                }
                this.isVarWorkSheetWindowCancel = true;
            };

            pw.ShowDialog();
        }

        /// <summary>
        /// Variable-level clash dispatch: apply the remembered radioEnum choice if "apply to
        /// following" is set, otherwise ask through the dialog.
        /// </summary>
        private void OnPopupCheckDuplicatedVariableNameView(GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList)
        {
            if (this.applyToFollowingVariableName)
            {
                this.SetDuplicatedVariableName(varWorkSheet, duplicatedVarList);
                return;
            }
            this.OnPopupSetDuplicatedVariableNameView(varWorkSheet, duplicatedVarList);
        }

        /// <summary>
        /// Applies the remembered choice to a list of clashing variables. Rename gives each one the
        /// first free suffix, so "Speed", with "Speed_1" taken, becomes "Speed_2". Replace deletes
        /// the existing variable from whichever sheet holds it. Any other value removes the
        /// clashing variables from the incoming sheet. After that, merge sheets receive the
        /// clashing variables only under Rename or Replace, and other sheets are added as a copy if
        /// they still hold any variables.
        /// </summary>
        private void SetDuplicatedVariableName(GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList)
        {
            VarWorkSheet defaultTagTable = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0];
            if (this.radioEnum == WarningDuplicatedNameEnum.Rename)
            {
                foreach (Variable var in duplicatedVarList)
                {
                    int i;
                    // The search checks the live project only; the names already given to other
                    // variables in this list are not part of it.
                    for (i = 1; this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated(this.GetDefaultNameNumber(var.Name, i.ToString())); i++)
                    {
                    }
                    var.Name = var.Name + "_" + i.ToString();
                }
            }
            else if (this.radioEnum == WarningDuplicatedNameEnum.Replace)
            {
                foreach (Variable var in duplicatedVarList)
                {
                    Variable existingVariable = null;
                    // The existing variable's own VarWorkSheetName is used to find its sheet, so
                    // the variable is removed from where it actually lives, not from the sheet
                    // being imported.
                    if (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetVariableByName(var.Name, out existingVariable))
                    {
                        (from sheet in this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList
                         where sheet.Name == existingVariable.VarWorkSheetName
                         select sheet).ElementAt(0).VariableWorkSheet.Remove(existingVariable);
                    }
                }
            }
            else
            {
                foreach (Variable var in duplicatedVarList)
                {
                    if (varWorkSheet.CheckNameDuplicated(var.Name))
                    {
                        varWorkSheet.RemoveVariable(var);
                    }
                }
            }

            if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") || varWorkSheet.Name.Equals(defaultTagTable.Name))
            {
                GlobalVarWorkSheet existingWorkSheet = (from workSheet in this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList
                                                        where workSheet.Name.Equals(varWorkSheet.Name)
                                                        select workSheet).ElementAt(0);

                foreach (Variable var in duplicatedVarList)
                {
                    // Under None, or any other value, the clashing variables have already been
                    // dropped, so none of them are merged.
                    if (this.radioEnum != WarningDuplicatedNameEnum.Rename && this.radioEnum != WarningDuplicatedNameEnum.Replace)
                    {
                        break;
                    }
                    if (existingWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || existingWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                    {
                        if (var.VariableQualifiers.Contains(VarQualifier.RETAIN))
                        {
                            var.VariableQualifiers.Remove(VarQualifier.RETAIN);
                        }
                    }
                    existingWorkSheet.AddVariable(var);
                }
            }
            else
            {
                // For a non-merge sheet, the renamed or kept variables are still inside
                // varWorkSheet, so copying the whole sheet brings them in; a sheet left empty by
                // removals is not added.
                if (varWorkSheet.VariableWorkSheet.Count > 0)
                {
                    GlobalVarWorkSheet workSheet = varWorkSheet.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(workSheet);
                }
            }
        }

        /// <summary>
        /// Conflict dialog keyed by a sheet name: Confirmed adds every variable of variableList to
        /// the first live sheet with that name, and Cancel or Skip only close the window. It
        /// records no remembered choice and has no Closed handler.
        /// </summary>
        private void OnPopupSetDuplicatedVariableNameView(string name, IEnumerable<Variable> variableList, List<Variable> duplicatedVarList)
        {
            var view = new WarningDuplicatedNameView();

            var pw = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };

            var viewModel = new WarningDuplicatedVariableNameViewModel(this.programmingProjectFunction.ProgrammingProject.GlobalVarManager, duplicatedVarList);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + name + @" -  " + duplicatedVarList.Count.ToString() + " " + IoC.Get<PelreLin.DranoVel.UIFramework.Globalization.ILanguageManager>().GetString("PRG_DUPLICATED_VARIABLES");
            view.DataContext = viewModel;

            viewModel.Confirmed += (s, e) =>
            {
                // ElementAt(0) requires a live sheet with this name; the variables are added to
                // that sheet, not to a copy.
                GlobalVarWorkSheet varWorkSheet = (from sheet in (this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                                                   where sheet.Name.Equals(name)
                                                   select sheet).ElementAt(0);

                foreach (Variable var in variableList)
                {
                    varWorkSheet.AddVariable(var);
                }

                pw.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                pw.Close();
            };

            viewModel.Skip += (s, e) =>
            {
                pw.Close();
            };

            pw.ShowDialog();
        }

        /// <summary>
        /// Conflict dialog for the local variables of a POU. On Confirm, each variable of list is
        /// fitted to the POU kind before it is added: for a FUNCTION its class is set to Local, and
        /// for a FUNCTION_BLOCK its address is cleared.
        /// </summary>
        private void OnPopupSetDuplicatedLocalVariableNameView(POU pou, IEnumerable<Variable> list, List<Variable> duplicatedVarList)
        {
            var view = new WarningDuplicatedNameView();

            var pw = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };

            var viewModel = new WarningDuplicatedLocalVariableNameViewModel(pou, duplicatedVarList);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + this.deviceName + @" -  " + duplicatedVarList.Count.ToString() + " " + IoC.Get<PelreLin.DranoVel.UIFramework.Globalization.ILanguageManager>().GetString("PRG_DUPLICATED_VARIABLES") + @" -  " + pou.Name;
            view.DataContext = viewModel;

            viewModel.Confirmed += (s, e) =>
            {
                foreach (Variable var in list)
                {
                    if (pou.PouType == PouType.FUNCTION)
                    {
                        var.VariableClass = VarScope.Local;
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        var.Address = string.Empty;
                    }
                    pou.GetVarWorkSheet().AddVariable(var);
                }
                pw.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                pw.Close();
            };

            viewModel.Skip += (s, e) =>
            {
                pw.Close();
            };

            pw.ShowDialog();
        }

        /// <summary>
        /// Modal dialog for the variable clashes of one sheet; it stores the choice in radioEnum
        /// and applyToFollowingVariableName. Confirmed adds every clashing variable to the existing
        /// merge sheet, with RETAIN removed for the EIP tables, or adds a deep copy of a non-merge
        /// sheet with all its variables. Cancel and Skip both drop the clashing variables from the
        /// incoming sheet and add a copy of what is left, if anything is left.
        /// </summary>
        private void OnPopupSetDuplicatedVariableNameView(GlobalVarWorkSheet varWorkSheet, List<Variable> duplicatedVarList)
        {
            // Read once before the dialog opens, so the handlers compare against the default sheet
            // as it was at that moment.
            VarWorkSheet defaultTagTable = this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList[0];

            var view = new WarningDuplicatedNameView();

            var pw = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_NAME_CONFLICTS"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false
            };

            var viewModel = new WarningDuplicatedVariableNameViewModel(this.programmingProjectFunction.ProgrammingProject.GlobalVarManager, duplicatedVarList);
            viewModel.TargetText = UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_TARGET") + this.deviceName + @" -  " + duplicatedVarList.Count.ToString() + " " + IoC.Get<PelreLin.DranoVel.UIFramework.Globalization.ILanguageManager>().GetString("PRG_DUPLICATED_VARIABLES") + @" -  " + varWorkSheet.Name;
            view.DataContext = viewModel;

            viewModel.ApplyToFollowingTargets += (RadioEnum, ApplyIsChecked) =>
            {
                this.radioEnum = RadioEnum;
                this.applyToFollowingVariableName = ApplyIsChecked;
            };

            viewModel.Confirmed += (s, e) =>
            {
                if (varWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table") || varWorkSheet.Name.Equals(defaultTagTable.Name))
                {
                    GlobalVarWorkSheet existingWorkSheet = (from globalWorkSheet in this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList
                                                            where globalWorkSheet.Name.Equals(varWorkSheet.Name)
                                                            select globalWorkSheet).ElementAt(0);

                    foreach (Variable var in duplicatedVarList)
                    {
                        if (existingWorkSheet.Name.Equals("EIP_Produced_Tag_Table") || existingWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                        {
                            if (var.VariableQualifiers.Contains(VarQualifier.RETAIN))
                            {
                                var.VariableQualifiers.Remove(VarQualifier.RETAIN);
                            }
                        }
                        existingWorkSheet.AddVariable(var);
                    }
                }
                else
                {
                    GlobalVarWorkSheet workSheet = varWorkSheet.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(workSheet);
                }

                this.isVariableWindowCancel = false;
                pw.Close();
            };

            viewModel.Cancel += (s, e) =>
            {
                // The removal goes through CheckNameDuplicated on the incoming sheet, so only
                // variables still present there by name are removed.
                foreach (Variable var in duplicatedVarList)
                {
                    if (varWorkSheet.CheckNameDuplicated(var.Name))
                    {
                        varWorkSheet.RemoveVariable(var);
                    }
                }

                if (varWorkSheet.VariableWorkSheet.Count > 0)
                {
                    GlobalVarWorkSheet workSheet = varWorkSheet.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(workSheet);
                }

                this.isVariableWindowCancel = false;
                pw.Close();
            };

            viewModel.Skip += (s, e) =>
            {
                foreach (Variable var in duplicatedVarList)
                {
                    if (varWorkSheet.CheckNameDuplicated(var.Name))
                    {
                        varWorkSheet.RemoveVariable(var);
                    }
                }

                if (varWorkSheet.VariableWorkSheet.Count > 0)
                {
                    GlobalVarWorkSheet workSheet = varWorkSheet.DeepCopy();
                    this.programmingProjectFunction.ProgrammingProject.GlobalVarManager.AddVarWorkSheet(workSheet);
                }

                this.isVariableWindowCancel = false;
                pw.Close();
            };

            // Same close protocol as the other dialogs, but with its own flag
            // isVariableWindowCancel, so a variable dialog opened while a sheet dialog is still
            // open does not clear the sheet dialog's flag.
            pw.Closed += (s, e) =>
            {
                if (this.isVariableWindowCancel)
                {
                    viewModel.OnCancel();
                    this.isVariableWindowCancel = true;
                    return;
                }
                this.isVariableWindowCancel = true;
            };

            pw.ShowDialog();
        }

        /// <summary>
        /// Drops the two delegates only. Any later call that builds a temporary project or exports
        /// a node would throw NullReferenceException, so the manager must not be used again after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            this.createProgrammingProject = null;
            this.exportTreeNodeInProjectTree = null;
        }
    }
}
