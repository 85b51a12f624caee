/*
 * Keeps the programming tree of a library project in step with the project's Program, Function
 * Block and Function POU lists. Collection-change handlers turn added POUs into tree nodes and
 * remove nodes for removed POUs. An added POU is first matched by name against existing nodes,
 * such as placeholders built from the saved folder layout. If one matches, the POU is bound to it;
 * otherwise a new node is placed under the selected folder or group. SaveVirtualFolderProcess
 * writes the tree back by reordering each POU list to tree order and storing each POU's folder
 * path. Much of the placement depends on the tree view's current selection, read through the IoC
 * container.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// for Programming Library Project
    /// </summary>
    public class LibProjPouTreeNodeManager : PouTreeNodeManager, IXMLObject
    {
        public LibProjPouTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction, PlcSecurityData securityData) : base(programmingProjectFunction, securityData) { }

        /// <summary>
        /// Builds the four grouping nodes (Program, Function Block, Function, Interface) and
        /// registers each in pouNodes by POU type. Each group's context menu AddPou is wired to the
        /// matching new-POU popup. The collection-change handlers read pouNodes, so it has to be
        /// filled before they run; the Program group is also the fallback parent for new programs.
        /// </summary>
        protected override void CreateMothoerNode()
        {
            //Program
            var programMotherNode = GeneralMotherNode.Create("Program", @"/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_POU.ico", dragAcceptCondition: ValidDragOnProgramPouMotherNode);
            programMotherNode.Key = "PRG_Program";
            pouNodes.Add(PouType.PROGRAM, programMotherNode);
            programMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(programMotherNode, deviceInfoObject, programmingProject, projectFileReader,this, programmingProjectFunction.PouOptionManager, PouType.PROGRAM);
            (programMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel).AddPou += pouViewManager.OnPopupNewProgView;
            pouNodes[PouType.PROGRAM] = programMotherNode;

            //FunctionBlock
            var fbMotherNode = GeneralMotherNode.Create("Function Block", @"/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FunctionBlock.ico", dragAcceptCondition: ValidDragOnFbPouMotherNode, dropAcceptCondition: ValidDropOnFbPouMotherNode, dropAction: DropOnFbAction);
            fbMotherNode.Key = "PRG_FunctionBlock";
            pouNodes.Add(PouType.FUNCTION_BLOCK, fbMotherNode);
            fbMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(fbMotherNode, deviceInfoObject, programmingProject, projectFileReader,this, programmingProjectFunction.PouOptionManager, PouType.FUNCTION_BLOCK);
            var fbMothergNodeVM = fbMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel;
            fbMothergNodeVM.AddPou += pouViewManager.OnPopupNewFbView;
            // Only the Function Block and Function groups forward their menu's OnAddFolder to
            // AddFolderEvent.
            fbMothergNodeVM.OnAddFolder += AddFolderEvent;
            pouNodes[PouType.FUNCTION_BLOCK] = fbMotherNode;

            //Function
            var funcMotherNode = GeneralMotherNode.Create("Function", @"/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_POU.ico", dragAcceptCondition: ValidDragOnFunctionPouMotherNode);
            funcMotherNode.Key = "PRG_Function";
            pouNodes.Add(PouType.FUNCTION, funcMotherNode);
            funcMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(funcMotherNode, deviceInfoObject, programmingProject, projectFileReader, this, programmingProjectFunction.PouOptionManager, PouType.FUNCTION);
            var funcMotherNodeVM = funcMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel;
            funcMotherNodeVM.AddPou += pouViewManager.OnPopupNewFuncView;
            funcMotherNodeVM.OnAddFolder += AddFolderEvent;
            pouNodes[PouType.FUNCTION] = funcMotherNode;

            //Interface
            var interfaceMotherNode = GeneralMotherNode.Create("Interface", @"/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Interface.ico", dragAcceptCondition: ValidDragOnInterfacePouMotherNode);
            interfaceMotherNode.Key = "PRG_Interface";
            pouNodes.Add(PouType.INTERFACE, interfaceMotherNode);
            interfaceMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(interfaceMotherNode, deviceInfoObject, programmingProject, projectFileReader,this, programmingProjectFunction.PouOptionManager, PouType.INTERFACE);
            (interfaceMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel).AddPou += pouViewManager.OnPopupNewInterfaceView;
            pouNodes[PouType.INTERFACE] = interfaceMotherNode;
        }

        /// <summary>
        /// Passed as a delegate to every node created in this class, so the edit lock is re-read on
        /// each call; with no device info object the tree counts as not editable.
        /// </summary>
        private bool CanNotEdit()
        {
            return deviceInfoObject == null || deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Mirrors changes to the program POU list in the tree; only Add and Remove are handled, so
        /// Move, Replace and Reset leave the tree as it is.
        /// </summary>
        protected override void ProgramPouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var programNodes = pouNodes[PouType.PROGRAM];

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU programPou in e.NewItems)
                {
                    var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
                    PouTreeNode pouView = null;
                    // The whole programming root is searched by name, so a node already present
                    // for this name, for example a placeholder from the folder layout, is reused
                    // instead of a second node being created.
                    bool isMatch = SearchPouTreeNode(rootNode.ProgrammingRootNode.Nodes, programPou.Name, out pouView);
                    if (isMatch)
                    {
                        // The reused node takes the POU's data; if it sits in a folder, that
                        // folder is also told about the POU through AddChild.
                        pouView.PouDataSetting(programPou);
                        if (pouView.ParentNode is FolderTreeNode)
                        {
                            (pouView.ParentNode as FolderTreeNode).AddChild(programPou);
                        }
                    }
                    else
                    {
                        // No node with this name exists yet, so a fresh node is built; because
                        // isMatch stays false, it is placed in the tree further down.
                        pouView = new PouTreeNode(programmingProjectFunction, deviceInfoObject, programPou, securityData, programmingProjectFunction.PouTreeNodeManager.libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU, true, true);
                    }
                    // Menu and editor events are wired for reused and new nodes alike, so a reused
                    // placeholder gains them here.
                    var pouViewContextMenuViewModel = new PouNodeMenuViewModel(pouView, deviceInfoObject, programmingProject, projectFileReader,programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager, PouType.PROGRAM);

                    // Deleting from the node's menu only removes the POU from the program list;
                    // this method's Remove branch takes nodes out of the tree by name.
                    pouViewContextMenuViewModel.DeletePou += pouIn => pouManager.GetProgramPouList().Remove(pouIn);
                    pouViewContextMenuViewModel.Properties += pouViewManager.OnPopupPouPropertiesView;
                    pouView.ContextMenuViewModel = pouViewContextMenuViewModel;
                    pouView.OpenEditor += pouViewManager.OnProgrammingEditor;
                    // The parent follows the current selection. If the selection lies outside the
                    // Program group, the group itself is used. If a POU node is selected, its
                    // nearest non-POU ancestor is used, so a program is never nested under another
                    // POU node.
                    var selectedItem = IoC.Get<ITreeViewManager>().SelectedItem;
                    if (GetRootType(selectedItem) != PouType.PROGRAM)
                    {
                        selectedItem = programNodes;
                    }
                    if (selectedItem is PouTreeNode)
                    {
                        selectedItem = GetVaildParentNode(selectedItem);
                    }
                    // Only newly created nodes are placed; a reused node keeps its existing
                    // position.
                    if (!isMatch && selectedItem != null)
                    {
                        if (selectedItem is FolderTreeNode)
                        {
                            // The folder branch also registers the POU with the folder through
                            // AddChild, which a group node does not get.
                            pouView?.SetParentNode(selectedItem, GetNewPouNodeIdx(selectedItem));
                            (selectedItem as FolderTreeNode).AddChild(programPou);
                            pouView.IsExpanded = true;
                        }
                        else
                        {
                            pouView?.SetParentNode(selectedItem, GetNewPouNodeIdx(selectedItem));
                            pouView.IsExpanded = true;
                        }
                    }
                    // SFC programs get extra node handling after placement that other languages
                    // skip.
                    if (programPou.CodeLanguage == ProgrammingLanguage.SFC)
                    {
                        this.HandleSfcPouTreeNode(pouView);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The node to remove is looked up by name across the programming root and the
                // Program group.
                var selectedItem = IoC.Get<ITreeViewManager>().SelectedItem;
                var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
                foreach (POU pou in e.OldItems)
                {
                    PouTreeNode treeNode = null;
                    if (SearchPouTreeNode(rootNode.ProgrammingRootNode.Nodes, pou.Name, out treeNode) || SearchPouTreeNode(programNodes.Nodes, pou.Name, out treeNode))
                    {
                        // The node is removed from whichever parent holds it, folder or group; a
                        // POU with no node of that name is skipped.
                        treeNode.ParentNode.Nodes.Remove(treeNode);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates each added or removed function block to AddFbTreeNode or RemoveFbTreeNode,
        /// with the whole programming root as the search scope. Only Add and Remove are handled,
        /// and the returned nodes are not used.
        /// </summary>
        protected override void FbPouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU nPou in e.NewItems)
                {
                    var nPouView = this.AddFbTreeNode(rootNode.ProgrammingRootNode, nPou);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU nPou in e.OldItems)
                {
                    var nPouView = this.RemoveFbTreeNode(rootNode.ProgrammingRootNode, nPou);
                }
            }
        }

        /// <summary>
        /// Picks the insert position for a new child of parentNode from the current selection.
        /// Example with children [A, B, C]: with B selected, IndexOf gives 1 and the result is
        /// min(2, 2) = 2, just after B. With C selected, the result is min(2, 3) = 2, because the
        /// cap holds it at Count − 1. With no selected child among them, the result is 3, the end.
        /// </summary>
        private int GetNewPouNodeIdx(ITreeNodeItem parentNode)
        {
            var SelectedNode = IoC.Get<ITreeViewManager>().SelectedItem;
            var selectedNodeList = parentNode.Nodes.Where(node => node == SelectedNode);
            var selectedNode = selectedNodeList.Count() > 0 ? selectedNodeList.First() : null;
            if (selectedNode != null)
            {
                return Math.Min(parentNode.Nodes.Count - 1, parentNode.Nodes.IndexOf(selectedNodeList.First()) + 1);
            }
            else
            {
                return parentNode.Nodes.Count(); //append to last
            }
        }

        /// <summary>
        /// Creates or reuses the tree node for one function block and wires its menu and editor
        /// events. A name match under fbMotherNode is rebound to the POU data. Any other node is
        /// placed under the selection's nearest folder or group. With nothing usable selected, it
        /// goes under the folder path stored in the POU.
        /// </summary>
        protected virtual ITreeNodeItem AddFbTreeNode(ITreeNodeItem fbMotherNode, POU fb)
        {
            bool isMatch = false;
            PouTreeNode fbView = null;
            var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
            if (this.SearchPouTreeNode(fbMotherNode.Nodes, fb.Name, out fbView)) //Open Project need to new instance one
            {
                //Rewrite BookMark
                var bookMarkManager = IoC.Get<IBookMarkManager>();
                // Before the reused node takes the new POU data, the first bookmark stored under
                // the node's ContentId is re-pointed to the POU's GlobalId. Other bookmarks under
                // that id are left as they are. Nothing happens unless the bookmark manager is the
                // framework's BookMarkManager.
                if ((bookMarkManager != null) && (bookMarkManager is PelreLin.DranoVel.UIFramework.Modules.BookMark.BookMarkManager))
                {
                    if (((IBookMarkManager)bookMarkManager).GetItemsByID(fbView.ContentId) != null)
                    {
                        if (((IBookMarkManager)bookMarkManager).GetItemsByID(fbView.ContentId).Any())
                        {
                            var bookMark = ((IBookMarkManager)bookMarkManager).GetItemsByID(fbView.ContentId).FirstOrDefault();
                            if (bookMark != null)
                            {
                                bookMark.ContentId = fb.GlobalId;
                            }
                        }
                    }
                }
                fbView.PouDataSetting(fb);
                if (fbView.ParentNode is FolderTreeNode)
                {
                    (fbView.ParentNode as FolderTreeNode).AddChild(fb);
                }
                isMatch = true;
            }
            else
            {
                fbView = new PouTreeNode(programmingProjectFunction, deviceInfoObject, fb, securityData, programmingProjectFunction.PouTreeNodeManager.libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU, true, true);
            }

            var fbViewContextMenuViewModel = new PouNodeMenuViewModel(fbView, deviceInfoObject, programmingProject, projectFileReader, programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager, PouType.FUNCTION_BLOCK);
            fbViewContextMenuViewModel.DeletePou += pouIn => pouManager.GetFbPouList().Remove(pouIn);
            fbViewContextMenuViewModel.Properties += pouViewManager.OnPopupFbPropertiesView;
            fbView.ContextMenuViewModel = fbViewContextMenuViewModel;
            fbView.OpenEditor += pouViewManager.OnProgrammingEditor;
            // Unlike programs, there is no fallback to the Function Block group and no check of
            // the selection's root type, so a function block lands under whatever folder or group
            // the selection resolves to.
            if (!isMatch)
            {
                var selectedItem = IoC.Get<ITreeViewManager>().SelectedItem;
                var obj = selectedItem;
                if (obj is PouTreeNode)
                {
                    obj = GetVaildParentNode(selectedItem);
                }
                if (obj != null)
                {
                    if (obj is FolderTreeNode)
                    {
                        fbView?.SetParentNode(obj, GetNewPouNodeIdx(obj));
                        (obj as FolderTreeNode).AddChild(fb);
                        // Rename permission is copied from the POU only for nodes placed here;
                        // reused nodes keep their own.
                        fbView.IsEnableRename = fb.IsEnableRename;
                        fbView.IsExpanded = true;
                    }
                    else
                    {
                        fbView?.SetParentNode(obj, GetNewPouNodeIdx(obj));
                        fbView.IsEnableRename = fb.IsEnableRename;
                        fbView.IsExpanded = true;
                    }
                }
                else
                {
                    // With no usable selection, the node is placed by its POU's VirtualFolder path
                    // instead.
                    this.CreateFolder(fbView);
                }
            }
            return fbView;
        }

        /// <summary>
        /// Removes the node whose name matches the POU from its parent and returns it, or returns
        /// null when no node matches.
        /// </summary>
        protected virtual ITreeNodeItem RemoveFbTreeNode(ITreeNodeItem fbMotherNode, POU fb)
        {
            PouTreeNode fbView = null;
            if (this.SearchPouTreeNode(fbMotherNode.Nodes, fb.Name, out fbView)) //Open Project need to new instance one
            {
                fbView.ParentNode.Nodes.Remove(fbView);
            }
            return fbView;
        }

        /// <summary>
        /// Follows the same pattern as AddFbTreeNode, written inline. A new node is appended to the
        /// end of the chosen parent's Nodes rather than inserted after the selection through
        /// SetParentNode.
        /// </summary>
        protected override void FunctionPouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
            var funcNodes = pouNodes[PouType.FUNCTION];
            var nMatch = false;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU nPou in e.NewItems)
                {
                    nMatch = false;
                    PouTreeNode nPouView = null;
                    if (SearchPouTreeNode(rootNode.ProgrammingRootNode.Nodes, nPou.Name, out nPouView))
                    {
                        //Rewrite BookMark
                        var bookMarkManager = IoC.Get<IBookMarkManager>();
                        // Same bookmark re-pointing as for function blocks: only the first
                        // bookmark under the node's ContentId moves to the POU's GlobalId.
                        if ((bookMarkManager != null) && (bookMarkManager is PelreLin.DranoVel.UIFramework.Modules.BookMark.BookMarkManager))
                        {
                            if (((IBookMarkManager)bookMarkManager).GetItemsByID(nPouView.ContentId) != null)
                            {
                                if (((IBookMarkManager)bookMarkManager).GetItemsByID(nPouView.ContentId).Any())
                                {
                                    var bookMark = ((IBookMarkManager)bookMarkManager).GetItemsByID(nPouView.ContentId).FirstOrDefault();
                                    if (bookMark != null)
                                    {
                                        bookMark.ContentId = nPou.GlobalId;
                                    }
                                }
                            }
                        }
                        nPouView.PouDataSetting(nPou);
                        if (nPouView.ParentNode is FolderTreeNode)
                        {
                            (nPouView.ParentNode as FolderTreeNode).AddChild(nPou);
                        }
                        nMatch = true;
                    }
                    else
                    {
                        nPouView = new PouTreeNode(programmingProjectFunction, deviceInfoObject, nPou, securityData, programmingProjectFunction.PouTreeNodeManager.libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU, true, true);
                    }

                    var fbViewContextMenuViewModel = new PouNodeMenuViewModel(nPouView, deviceInfoObject, programmingProject, projectFileReader,programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager, PouType.FUNCTION);
                    // Menu delete removes the POU from the function list; the Remove branch below
                    // then removes the node by name.
                    fbViewContextMenuViewModel.DeletePou += pouIn => pouManager.GetFunctionPouList().Remove(pouIn);
                    fbViewContextMenuViewModel.Properties += pouViewManager.OnPopupFbPropertiesView;
                    nPouView.ContextMenuViewModel = fbViewContextMenuViewModel;
                    nPouView.OpenEditor += pouViewManager.OnProgrammingEditor;
                    if (!nMatch)
                    {
                        // The parent comes from the selection, climbing out of POU nodes; without
                        // a selection, the POU's VirtualFolder path decides through CreateFolder.
                        var selectedItem = IoC.Get<ITreeViewManager>().SelectedItem;
                        if (selectedItem is PouTreeNode)
                        {
                            selectedItem = GetVaildParentNode(selectedItem);
                        }
                        if (selectedItem != null)
                        {
                            if (selectedItem is FolderTreeNode)
                            {
                                selectedItem.Nodes.Add(nPouView);
                                (selectedItem as FolderTreeNode).AddChild(nPou);
                                nPouView.IsEnableRename = nPou.IsEnableRename;
                                nPouView.IsExpanded = true;
                            }
                            else
                            {
                                selectedItem.Nodes.Add(nPouView);
                                nPouView.IsEnableRename = nPou.IsEnableRename;
                                nPouView.IsExpanded = true;
                            }
                        }
                        else
                        {
                            this.CreateFolder(nPouView);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var selectedItem = IoC.Get<ITreeViewManager>().SelectedItem;
                foreach (POU rPou in e.OldItems)
                {
                    PouTreeNode rPouView = null;
                    // Only nodes whose name matches the removed POU are taken out; a POU with no
                    // such node is skipped.
                    if (SearchPouTreeNode(rootNode.ProgrammingRootNode.Nodes, rPou.Name, out rPouView))
                    {
                        rPouView.ParentNode.Nodes.Remove(rPouView);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the saved folder layout under the programming root from the given XML. Folders
        /// and placeholder nodes are created there, and any embedded POU or data type content is
        /// pasted into the project.
        /// </summary>
        public override void InitialProgrammingTreeFolder(XElement data)
        {
            var programmingRootTreeNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
            this.PaserFolderLayoutXml(programmingRootTreeNode, programmingRootTreeNode.ProgrammingRootNode, data);
        }

        /// <summary>
        /// Walks the layout XML one level at a time and recurses into each folder element, with
        /// that folder as the new parent. When data has an FBNode child, that child's elements are
        /// read instead of data's own. Each POU and data type name is checked against the project
        /// and replaced by a non-duplicate name if already taken.
        /// </summary>
        public ITreeNodeItem PaserFolderLayoutXml(LibProjProgrammingRootNodeManager programmingRootTreeNode, ITreeNodeItem parentNode, XElement data, bool isPaste = false)
        {
            if (data.Element("FBNode") != null)
            {
                data = data.Element("FBNode");
            }
            ITreeNodeItem findItem = null;
            foreach (var item in data?.Elements())
            {
                if (item.Name.LocalName == "VirtualFolder")
                {
                    string folderName = item.Attribute(PLCopenXMLTag.Name).Value;
                    Guid folderId;
                    // A folder keeps its stored GlobalID unless this is a paste, the attribute is
                    // missing, or it is not a valid Guid. In those cases a new Guid is made, so a
                    // pasted copy does not take the id of the folder it came from.
                    if (isPaste || item.Attribute(PLCopenXMLTag.GlobalID) == null || !Guid.TryParse(item.Attribute(PLCopenXMLTag.GlobalID).Value, out folderId))
                    {
                        folderId = Guid.NewGuid();
                    }
                    FolderTreeNode folderItem = programmingRootTreeNode.AddFolderEvent(folderName, folderId);
                    folderItem.Folder.Comment = item.Attribute(PLCopenXMLTag.Comment)?.Value;
                    parentNode.Nodes.Add(folderItem);
                    if (item.HasElements)
                    {
                        // Only folder elements with children recurse; an empty folder element just
                        // yields the empty folder.
                        findItem = this.PaserFolderLayoutXml(programmingRootTreeNode, folderItem, item, isPaste);
                    }
                }
                else if (item.Name.LocalName == "VirtualPou")
                {
                    string pouName = item.Attribute(PLCopenXMLTag.Name).Value;
                    if (programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated(pouName))
                    {
                        pouName = programmingProjectFunction.ProgrammingProject.GetVaildNameWithoutDuplicate(pouName);
                    }
                    // The placeholder is built from the name alone, and its parent is set through
                    // ParentNode, as CreateFolder also does, rather than by adding it to
                    // parentNode.Nodes.
                    var virtualPou = new PouTreeNode(programmingProjectFunction, deviceInfoObject, pouName, programmingProjectFunction.PouTreeNodeManager.libProjectLibrary, securityData, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU, true, true)
                    {
                        ParentNode = parentNode,
                    };
                    if (item.FirstNode != null)
                    {
                        // Embedded POU content is re-parsed from the element's first child and
                        // pasted into the project.
                        projectFileReader.PouPasteOperation(programmingProject, XElement.Parse(item.FirstNode.ToString()), true, "", true);
                    }
                }
                else if (item.Name.LocalName == "VirtualDut")
                {
                    string dutName = item.Attribute(PLCopenXMLTag.Name).Value;
                    if (programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated(dutName))
                    {
                        dutName = programmingProjectFunction.ProgrammingProject.GetVaildNameWithoutDuplicate(dutName);
                    }
                    var virtualDut = new DutTreeNode(programmingProjectFunction, dutName, programmingProjectFunction.PouTreeNodeManager.libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, true, true)
                    {
                        ParentNode = parentNode,
                    };
                    if (item.FirstNode != null)
                    {
                        // The data type element is given the de-duplicated name before it is read,
                        // then passed through DutNameRewriter.ReplaceDutNameInCode before it joins
                        // the DUT list.
                        var dut = XElement.Parse(item.FirstNode.ToString());
                        dut.SetAttributeValue(PLCopenXMLTag.Name, dutName);
                        var dt = projectFileReader.DataTypeReader.ReadDataType(dut);
                        new DutNameRewriter().ReplaceDutNameInCode(dt);
                        programmingProject.DutManager.DataTypeList.Add(dt);
                    }
                }
                else
                {
                    // Any other element is treated as POU content to paste. Data types held on the
                    // clipboard in the "DataType" format are added to the DUT list first, each
                    // renamed if its name is taken, before the POU is pasted.
                    if (System.Windows.Clipboard.ContainsData("DataType"))
                    {
                        var dtArray = System.Xml.Linq.XDocument.Parse(System.Windows.Clipboard.GetData("DataType").ToString()).Root.Elements();
                        foreach (XElement dtItem in dtArray)
                        {
                            string dutName = dtItem.Attribute(PLCopenXMLTag.Name).Value;
                            if (programmingProject.CheckIsObjectNameDuplicated(dutName))
                            {
                                dutName = programmingProject.GetVaildNameWithoutDuplicate(dutName);
                            }
                            dtItem.SetAttributeValue(PLCopenXMLTag.Name, dutName);
                            var dt = projectFileReader.DataTypeReader.ReadDataType(dtItem);
                            new DutNameRewriter().ReplaceDutNameInCode(dt);
                            programmingProject.DutManager.DataTypeList.Add(dt);
                        }
                    }
                    projectFileReader.PouPasteOperation(programmingProject, item, true, "", true);
                }
            }
            return findItem;
        }

        /// <summary>
        /// Places a node by its POU's VirtualFolder path. An empty or null path puts it directly
        /// under the programming root. Otherwise IsFolderExist resolves the path, creating missing
        /// folders, and the node's ParentNode is set to the folder found.
        /// </summary>
        private void CreateFolder(PouTreeNode treeNode)
        {
            var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
            if (string.IsNullOrEmpty(treeNode.PouData.VirtualFolder))
            {
                rootNode.ProgrammingRootNode.Nodes.Add(treeNode);
                return;
            }
            ITreeNodeItem pRootNode = null;
            if (this.IsFolderExist(rootNode.ProgrammingRootNode, treeNode.PouData.VirtualFolder, out pRootNode))
            {
                treeNode.ParentNode = pRootNode;
            }
        }

        /// <summary>
        /// Resolves a slash-separated path such as "Motors/Axis" from treeNode downward. Each
        /// segment is looked up with SearchFolder, which searches the whole subtree under the
        /// current node, not only its direct children. A found segment becomes the current node; a
        /// missing one is created with AddFolderEvent under it. Example: with only Motors present,
        /// Axis is missing, so a folder is added under Motors and returned as parentNode with true.
        /// </summary>
        private bool IsFolderExist(ITreeNodeItem treeNode, string folderName, out ITreeNodeItem parentNode)
        {
            bool isMatch = false;
            ITreeNodeItem pRootNode = treeNode;
            ITreeNodeItem findItem = null;
            var rootNode = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;
            var splitFolderList = folderName.Split('/');
            foreach (var splitFolderItem in splitFolderList)
            {
                if (this.SearchFolder(pRootNode.Nodes, splitFolderItem, out findItem))
                {
                    if (splitFolderItem == splitFolderList.Last())
                    {
                        isMatch = true;
                    }
                    else
                    {
                        pRootNode = findItem;
                    }
                }
                else
                {
                    pRootNode = rootNode.AddFolderEvent(pRootNode);
                    if (splitFolderItem == splitFolderList.Last())
                    {
                        findItem = pRootNode;
                        isMatch = true;
                    }
                }
            }
            parentNode = findItem;
            return isMatch;
        }

        /// <summary>
        /// Depth-first search for a POU node by name; the folderName parameter holds the POU name.
        /// It descends into folders and group nodes but not into POU nodes, and stops at the first
        /// match. A node without POU data is compared by InitialName and one with data by EditName,
        /// so placeholders are found by the name they were created with.
        /// </summary>
        private bool SearchPouTreeNode(ObservableCollection<ITreeNodeItem> Nodes, string folderName, out PouTreeNode findItem)
        {
            bool isMatch = false;
            PouTreeNode pouNode = null;
            foreach (var node in Nodes)
            {
                if (node is FolderTreeNode || node is GeneralMotherNode)
                {
                    if (node.Nodes.Count > 0)
                    {
                        if (this.SearchPouTreeNode(node.Nodes, folderName, out pouNode))
                        {
                            isMatch = true;
                            break;
                        }
                    }
                }
                else if (node is PouTreeNode)
                {
                    if (((PouTreeNode)node).PouData == null)
                    {
                        if (((PouTreeNode)node).InitialName.Equals(folderName))
                        {
                            isMatch = true;
                            pouNode = node as PouTreeNode;
                            break;
                        }
                    }
                    else
                    {
                        if ((node as PouTreeNode).EditName.Equals(folderName))
                        {
                            isMatch = true;
                            pouNode = node as PouTreeNode;
                            break;
                        }
                    }
                }
            }
            findItem = pouNode;
            return isMatch;
        }

        /// <summary>
        /// Depth-first search for the first node of any kind whose EditName equals folderName,
        /// descending into every node that has children; a non-folder node with that name also
        /// counts as a match.
        /// </summary>
        private bool SearchFolder(ObservableCollection<ITreeNodeItem> Nodes, string folderName, out ITreeNodeItem parentNode)
        {
            bool isMatch = false;
            ITreeNodeItem pouFolder = null;
            foreach (var node in Nodes)
            {
                if (node.EditName == folderName)
                {
                    isMatch = true;
                    pouFolder = node;
                    break;
                }
                else if (node.Nodes.Count > 0)
                {
                    if (this.SearchFolder(node.Nodes, folderName, out pouFolder))
                    {
                        isMatch = true;
                        break;
                    }
                }
                else
                {
                    if (node.EditName.Equals(folderName))
                    {
                        isMatch = true;
                        pouFolder = node;
                        break;
                    }
                }
            }
            parentNode = pouFolder;
            return isMatch;
        }

        /// <summary>
        /// Climbs from a POU node through its parents to the first non-POU node; a folder or group
        /// is returned unchanged, and null comes back if a parent link is null first.
        /// </summary>
        private ITreeNodeItem GetVaildParentNode(ITreeNodeItem parentNode)
        {
            if (parentNode is PouTreeNode)
            {
                return GetVaildParentNode(parentNode.ParentNode);
            }
            return parentNode;
        }

        /// <summary>
        /// Writes the tree layout back into the POU data. Top-level items of the programming root
        /// are visited in order, folders recursively. Each POU is moved within its type's list to
        /// the index held by that type's running counter and given its folder path. Example: root
        /// [folder A [FB1, folder B [FB2]], FB3] leaves the FB list starting FB1, FB2, FB3, with
        /// VirtualFolder "A", "A/B" and "".
        /// </summary>
        public void SaveVirtualFolderProcess()
        {
            int ProgrammingPouCount = 0;
            int FunctionBlockPouCount = 0;
            int FunctionPouCount = 0;
            var programmingRoot = IoC.Get<ITreeViewManager>().TreeNodeItems.Where(node => node.Key == "PRG_Programming").First();
            foreach (var item in programmingRoot?.Nodes)
            {
                // An exception while handling one top-level item skips only that item; later items
                // are still ordered, and the counters continue from where they stopped.
                try
                {
                    if (item is FolderTreeNode)
                    {
                        // A top-level folder's own name starts the path; deeper folders append
                        // "/name" in SortPouFromFolderChild.
                        this.SortPouFromFolderChild(item as FolderTreeNode, item.EditName, ref ProgrammingPouCount, ref FunctionBlockPouCount, ref FunctionPouCount);
                    }
                    else if (item is PouTreeNode)
                    {
                        if((item as PouTreeNode).PouData.PouType == PouType.PROGRAM)
                        {
                            this.SortProgramPouList(item as PouTreeNode, string.Empty, ref ProgrammingPouCount);
                        }
                        else if ((item as PouTreeNode).PouData.PouType == PouType.FUNCTION_BLOCK)
                        {
                            this.SortFunctionBlockPouList(item as PouTreeNode, string.Empty, ref FunctionBlockPouCount);
                        }
                        else if ((item as PouTreeNode).PouData.PouType == PouType.FUNCTION)
                        {
                            this.SortFunctionPouList(item as PouTreeNode, string.Empty, ref FunctionPouCount);
                        }
                    }
                }
                catch (Exception ex)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// POUs directly in this folder get folderName as their path, and nested folders recurse
        /// with the path extended. The three counters are shared by ref across the whole walk, so
        /// positions keep rising across folders.
        /// </summary>
        private void SortPouFromFolderChild(FolderTreeNode folder, string folderName, ref int ProgrammingPouCount, ref int FunctionBlockPouCount, ref int FunctionPouCount)
        {
            var tmpFolderName = folderName;
            foreach (var item in folder.Nodes)
            {
                if (item is FolderTreeNode)
                {
                    this.SortPouFromFolderChild(item as FolderTreeNode, $"{folderName}/{item.EditName}", ref ProgrammingPouCount, ref FunctionBlockPouCount, ref FunctionPouCount);
                }
                else if (item is PouTreeNode)
                {
                    if ((item as PouTreeNode).PouData.PouType == PouType.PROGRAM)
                    {
                        this.SortProgramPouList(item as PouTreeNode, tmpFolderName, ref ProgrammingPouCount);
                    }
                    else if ((item as PouTreeNode).PouData.PouType == PouType.FUNCTION_BLOCK)
                    {
                        this.SortFunctionBlockPouList(item as PouTreeNode, tmpFolderName, ref FunctionBlockPouCount);
                    }
                    else if ((item as PouTreeNode).PouData.PouType == PouType.FUNCTION)
                    {
                        this.SortFunctionPouList(item as PouTreeNode, tmpFolderName, ref FunctionPouCount);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the program to index ProgrammingPouCount when it is not already there, records its
        /// folder path, then advances the counter. Since each earlier index was filled by an
        /// already visited POU, the front of the list ends up in tree order. Move raises a Move
        /// change, which this class's change handlers do not act on, so no nodes are rebuilt.
        /// </summary>
        private void SortProgramPouList(PouTreeNode node, string folderName, ref int ProgrammingPouCount)
        {
            var sourceIdx = programmingProject.PouManager.GetProgramPouList().IndexOf(node.PouData);
            if (sourceIdx != ProgrammingPouCount)
            {
                programmingProject.PouManager.GetProgramPouList().Move(sourceIdx, ProgrammingPouCount);
            }
            node.PouData.VirtualFolder = folderName;
            ProgrammingPouCount++;
        }

        /// <summary>
        /// Same steps as SortProgramPouList, applied to the function block list and its own
        /// counter.
        /// </summary>
        private void SortFunctionBlockPouList(PouTreeNode node, string folderName, ref int FunctionBlockPouCount)
        {
            var sourceIdx = programmingProject.PouManager.GetFbPouList().IndexOf(node.PouData);
            if (sourceIdx != FunctionBlockPouCount)
            {
                programmingProject.PouManager.GetFbPouList().Move(sourceIdx, FunctionBlockPouCount);
            }
            node.PouData.VirtualFolder = folderName;
            FunctionBlockPouCount++;
        }

        /// <summary>
        /// Same steps as SortProgramPouList, applied to the function list and its own counter.
        /// </summary>
        private void SortFunctionPouList(PouTreeNode node, string folderName, ref int FunctionPouCount)
        {
            var sourceIdx = programmingProject.PouManager.GetFunctionPouList().IndexOf(node.PouData);
            if (sourceIdx != FunctionPouCount)
            {
                programmingProject.PouManager.GetFunctionPouList().Move(sourceIdx, FunctionPouCount);
            }
            node.PouData.VirtualFolder = folderName;
            FunctionPouCount++;
        }

        public void AppendXml(XElement source)
        {
        }

        public void ParseXml(XElement source)
        {
        }
    }
}
