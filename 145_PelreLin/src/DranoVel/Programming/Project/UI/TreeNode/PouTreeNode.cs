/*
 * Represents one POU (program, function block, function or interface) as a node in the project
 * tree and keeps the node's icon, name color, comment text and display name in step with the POU
 * object. The node subscribes to the POU's PropertyChanged, so later edits to its comment, name,
 * access specifier, external flag or active state refresh what the tree shows. Callbacks passed to
 * the constructor decide whether editing is blocked, whether a new name is valid or duplicated,
 * and whether a POU counts as assigned; these drive renaming, drag-and-drop and the icon choice. A
 * drop either imports a POU from a library node through the shared GlobalVarAndDutImport, or moves
 * sibling POU and folder nodes under this node's parent and then re-places the POU children behind
 * the folders. Double-click opens the editor, or, for a function block on an online device outside
 * online edit mode, first offers a list of its instances.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Pou;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    /// <summary>
    /// POU tree node
    /// </summary>
    public class PouTreeNode : ProgramBaseTreeNode, IGetPou
    {
        #region Fields
        /// <summary>
        /// pou data
        /// </summary>
        private POU pouData = null;

        /// <summary>
        /// security data
        /// </summary>
        private Security.Models.PlcSecurityData securityData = null;
        /// <summary>
        /// Edit-lock callback: when it returns true, CanDrag, CanDrop and Drop all refuse; a null
        /// callback is treated as never locked because each caller checks for null first.
        /// </summary>
        private Func<bool> CanNotEdit;
        /// <summary>
        /// Rename check used by the EditName setter: a true result rejects the new name with the
        /// duplicated-name warning and leaves the POU unchanged.
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated;
        /// <summary>
        /// Rename check used by the EditName setter after the identifier pattern and length tests
        /// pass; a false result shows the invalid-name warning.
        /// </summary>
        private Func<string, bool> isValideObjectName;
        /// <summary>
        /// Called by UpdateGlyph with the current EditName; a false result gives PROGRAM POUs the
        /// crossed icon variant. It is invoked without a null check, so it must be supplied before
        /// UpdateGlyph runs for any non-interface POU.
        /// </summary>
        private Func<string, bool> isAssignedPOU;
        /// <summary>
        /// When true, ReloadDisplayName appends the getKey suffix (POU kind, access specifier, EXT
        /// flag) to the name.
        /// </summary>
        private bool isLibraryBase;
        private bool isFolderAny;

        #endregion

        #region ctor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="programmingProjectFunction">programmingProjectFunction</param>
        /// <param name="deviceInfoObject">deviceInfoObject</param>
        /// <param name="pouData">pouData</param>
        /// <param name="securityData">securityData</param>
        /// <param name="CanNotEdit">是否可被編輯</param>
        public PouTreeNode(ProgrammingProjectFunction programmingProjectFunction, DeviceInfoObject deviceInfoObject, POU pouData, Security.Models.PlcSecurityData securityData, ProgrammingLibrary libPrjLibrary, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated, Func<string, bool> isAssignedPOU,bool IsLibraryBase = false,bool isFolderAny = false)
        {
            // The data-backed node never uses InitialName, because EditName reads the name from
            // pouData once it is set.
            initName = string.Empty;
            this.programmingProjectFunction = programmingProjectFunction;
            this.GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            this.deviceInfoObject = deviceInfoObject;
            this.libProjectLibrary = libPrjLibrary;
            this.pouData = pouData;
            this.securityData = securityData;
            // pouData is dereferenced here without a null check, so this constructor requires a
            // non-null POU.
            ContentId = pouData.GlobalId;
            // Runs before the callbacks are stored; EditableSetting only reads
            // pouData.IsSystemDefault, so this order is harmless.
            EditableSetting();

            this.IsEnabled = true;
            this.DoubleClick = this.OnDoubleClick;

            this.DisplayContent = new System.Windows.Controls.TextBlock() { Text = pouData.Comment };
            // From here on, POU property edits flow into DataPropertyChanged to refresh the
            // display.
            this.pouData.PropertyChanged += this.DataPropertyChanged;
            this.CanNotEdit = CanNotEdit;
            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            // isAssignedPOU must be stored before UpdateGlyph runs below, since UpdateGlyph calls
            // it for non-interface POUs.
            this.isAssignedPOU = isAssignedPOU;
            isLibraryBase = IsLibraryBase;
            this.isFolderAny = isFolderAny;
            // Only function blocks, functions and interfaces may have their content dragged;
            // programs may not.
            IsContentDragDrop = (pouData?.PouType == PouType.FUNCTION_BLOCK || pouData?.PouType == PouType.FUNCTION || pouData?.PouType == PouType.INTERFACE);
            this.UpdateGlyph();
            this.UpdateNameColor();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="programmingProjectFunction">programmingProjectFunction</param>
        /// <param name="deviceInfoObject">deviceInfoObject</param>
        /// <param name="InitName">InitName</param>
        /// <param name="securityData">securityData</param>
        /// <param name="CanNotEdit">CanNotEdit</param>
        public PouTreeNode(ProgrammingProjectFunction programmingProjectFunction, DeviceInfoObject deviceInfoObject, string InitName, ProgrammingLibrary libPrjLibrary, Security.Models.PlcSecurityData securityData, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated, Func<string, bool> isAssignedPOU,bool IsLibraryBase = false, bool isFolderAny = false)
        {
            // Builds a placeholder node with only a name and no POU: no ContentId, comment,
            // subscription, glyph or name color is set until PouDataSetting supplies the data.
            initName = string.Empty;
            this.programmingProjectFunction = programmingProjectFunction;
            this.GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            this.deviceInfoObject = deviceInfoObject;
            this.libProjectLibrary = libPrjLibrary;
            // Overwrites the empty value set above; EditName returns this name while pouData is
            // still null.
            initName = InitName;
            this.securityData = securityData;
            this.IsEnabled = true;
            this.DoubleClick = this.OnDoubleClick;
            this.CanNotEdit = CanNotEdit;
            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            this.isAssignedPOU = isAssignedPOU;
            isLibraryBase = IsLibraryBase;
            this.isFolderAny = isFolderAny;
        }
        #endregion ctor
        #region actions

        /// <summary>
        /// Open editor action
        /// </summary>
        public event Action<POU> OpenEditor;

        #endregion
        #region Properties
        /// <summary>
        /// Supplies the product type and series for the library compatibility test in CanDrop and
        /// the online state checked on double-click.
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// programmingProjectFunction
        /// </summary>
        protected ProgrammingProjectFunction programmingProjectFunction;

        /// <summary>
        /// Taken from the PouTreeNodeManager in both constructors; DropOnFBNodeFromLib uses it to
        /// add imported library POUs to the project tree.
        /// </summary>
        protected IGlobalVarAndDutImport globalVarAndDutImport;
        /// <summary>
        /// GlobalVarAndDutImport
        /// </summary>
        public IGlobalVarAndDutImport GlobalVarAndDutImport
        {
            get
            {
                return this.globalVarAndDutImport;
            }
            set
            {
                globalVarAndDutImport = value;
            }
        }


        /// <summary>
        /// Same object as PouData, exposed through IGetPou.
        /// </summary>
        public POU GetPou
        {
            get { return this.pouData; }
        }

        /// <summary>
        /// current library info
        /// </summary>
        public ProgrammingLibrary libProjectLibrary { get; set; }

        /// <summary>
        /// DataProject POU
        /// </summary>
        public POU PouData
        {
            get
            {
                return this.pouData;
            }
            // Only assigns the field; unlike PouDataSetting it neither subscribes to
            // PropertyChanged nor refreshes glyph, color or content.
            set
            {
                this.pouData = value;
            }
        }

        /// <summary>
        /// Completes a placeholder node made by the name-only constructor, repeating the
        /// data-backed constructor's setup. It acts only while no POU is set, so later calls are
        /// ignored and the handler is never subscribed twice.
        /// </summary>
        public void PouDataSetting(POU pouData)
        {
            if (this.pouData == null) {
                this.pouData = pouData;
                ContentId = pouData?.GlobalId;
                EditableSetting();
                this.DisplayContent = new System.Windows.Controls.TextBlock() { Text = pouData?.Comment };
                // pouData is dereferenced here, so a null argument would fail at this point
                // despite the null-conditional operators above.
                this.pouData.PropertyChanged += this.DataPropertyChanged;
                IsContentDragDrop = (pouData?.PouType == PouType.FUNCTION_BLOCK || pouData?.PouType == PouType.FUNCTION || pouData?.PouType == PouType.INTERFACE);
                this.UpdateGlyph();
                this.UpdateNameColor();
            }
        }

        /// <summary>
        /// Gets or sets edit name, trigger Rename
        /// </summary>
        public override string EditName
        {
            get
            {
                // A placeholder node without data reports the name it was built with.
                if (pouData == null)
                {
                    return InitialName;
                }
                return this.pouData.Name;
            }

            set
            {
                // Names that differ beyond letter case go through full validation; a case-only
                // change such as "Main" to "MAIN" takes the else branch and is applied without any
                // checks.
                if (!pouData.Name.EqualsIgnoreCase(value))
                {
                    // Checks run in order: identifier pattern and length limit, then the
                    // isValideObjectName callback, then the duplicate check. The first failure
                    // shows a warning and leaves the name unchanged.
                    if (IdentifierPattern.IsValidMultiLangIdentifier(value) && IdentifierPattern.IsLengthUnderLimit(value))
                    {
                        if (!isValideObjectName(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, ButtonType.OK);
                        }
                        else
                        {
                            if (checkIsNameDuplicated(value))
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, ButtonType.OK);
                            }
                            else
                            {
                                this.pouData.Name = value;
                                // Notifies the tree so the displayed label picks up the new name.
                                this.RaisePropertyChanged("DisplayName");
                            }
                        }
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, ButtonType.OK);
                    }
                }
                else
                {
                    // Reached only for case-only differences; an identical string changes nothing
                    // and raises nothing.
                    if (this.pouData.Name != value)
                    {
                        this.pouData.Name = value;
                        this.RaisePropertyChanged("DisplayName");
                    }
                }
            }
        }

        /// <summary>
        /// Gets initial name
        /// </summary>
        public string InitialName
        {
            get { return this.initName; }
        }
        private string initName;
        #endregion Properties

        #region methods
        /// <summary>
        /// 更新顯示Icon的動作
        /// </summary>
        public void UpdateGlyph()
        {
            System.Windows.Media.Imaging.BitmapImage glyphImage = null;
            // Interfaces get the interface icon regardless of language or assignment, and return
            // early.
            if (pouData?.PouType == PouType.INTERFACE)
            {
                glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Interface.ico");
                this.Glyph = glyphImage;
                return;
            }
            // Unassigned PROGRAM POUs get the "_cross" icon variants; all other unassigned POUs
            // and every assigned POU get the plain icons. A language outside the five listed cases
            // leaves glyphImage null, so Glyph is cleared.
            if (!isAssignedPOU(this.EditName))
            {

                // 針對pou語言部分抽出
                if (pouData.PouType == PouType.PROGRAM)
                {
                    switch (this.pouData.CodeLanguage)
                    {
                        case ProgrammingLanguage.LD:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeLD_cross.ico");
                            break;
                        case ProgrammingLanguage.ST:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeST_cross.ico");
                            break;
                        case ProgrammingLanguage.CFC:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCFC_cross.png");
                            break;
                        case ProgrammingLanguage.SFC:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeSFC.cross.ico");
                            break;
                        case ProgrammingLanguage.C:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCCode_cross.ico");
                            break;
                    }
                }
                else
                {
                    switch (this.pouData.CodeLanguage)
                    {
                        case ProgrammingLanguage.LD:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeLD.ico");
                            break;
                        case ProgrammingLanguage.ST:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeST.ico");
                            break;
                        case ProgrammingLanguage.CFC:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCFC.ico");
                            break;
                        case ProgrammingLanguage.SFC:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeSFC.ico");
                            break;
                        case ProgrammingLanguage.C:
                            glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCCode.ico");
                            break;
                    }
                }
                

            }
            else
            {
                // Assigned POUs use the same plain icons as the unassigned non-program branch.
                switch (this.pouData.CodeLanguage)
                {
                    case ProgrammingLanguage.LD:
                        glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeLD.ico");
                        break;
                    case ProgrammingLanguage.ST:
                        glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeST.ico");
                        break;
                    case ProgrammingLanguage.CFC:
                        glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCFC.ico");
                        break;
                    case ProgrammingLanguage.SFC:
                        glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeSFC.ico");
                        break;
                    case ProgrammingLanguage.C:
                        glyphImage = ImageHelper.GetBitmapImage("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCCode.ico");
                        break;
                }
            }

            // Assigned even when null, so an unmatched language removes any previous icon.
            this.Glyph = glyphImage;
        }

        /// <summary>
        /// Gets PlcSecurityData
        /// </summary>
        public Security.Models.PlcSecurityData PlcSecurityData
        {
            get { return this.securityData; }
        }

        /// <summary>
        /// 更新名稱顏色的動作
        /// </summary>
        public void UpdateNameColor()
        {
            // Style keys picked by the POU's Active flag; pouData must be non-null here.
            this.NameColor = pouData.Active ? "Normal" : "PouUnActive";
        }

        /// <summary>
        /// Comment changes rebuild the content TextBlock; Name, ExternalImplement and
        /// AccessSpecifier changes refresh DisplayName because getKey includes the access specifier
        /// and the EXT flag; Active changes refresh both icon and name color. Other properties are
        /// ignored.
        /// </summary>
        private void DataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Comment")
            {
                this.DisplayContent = new System.Windows.Controls.TextBlock() { Text = pouData.Comment };
            }
            else if (e.PropertyName == "Name" || e.PropertyName == "ExternalImplement" || e.PropertyName == "AccessSpecifier")
            {
                this.RaisePropertyChanged("DisplayName");
            }
            else if (e.PropertyName == "Active")
            {
                this.UpdateGlyph();
                this.UpdateNameColor();
            }
        }

        /// <summary>
        /// Climbs ancestors starting at the parent (the target itself is not tested) and returns
        /// the category of the first node keyed "PRG_Program", "PRG_FunctionBlock" or
        /// "PRG_Function". For a POU inside a folder under "PRG_FunctionBlock" the result is
        /// FUNCTION_BLOCK; a null target or no matching ancestor gives null.
        /// </summary>
        public PouType? GetRootType(ITreeNodeItem target)
        {
            if (target == null) { return null; }
            ITreeNodeItem parent = target.ParentNode;
            while (parent != null)
            {
                if (parent.Key == "PRG_Program")
                {
                    return PouType.PROGRAM;
                }
                else if (parent.Key == "PRG_FunctionBlock")
                {
                    return PouType.FUNCTION_BLOCK;
                }
                else if (parent.Key == "PRG_Function")
                {
                    return PouType.FUNCTION;
                }
                parent = parent.ParentNode;
            }
            return null;
        }

        /// <summary>
        /// Returns true when dragOver is an ancestor of target, climbing one level per loop pass;
        /// CanDrop uses it to refuse dropping a folder onto a node inside itself.
        /// </summary>
        private bool isUpLevelNode(ITreeNodeItem dragOver, ITreeNodeItem target)
        {
            ITreeNodeItem p = null;
            while ((p = target.ParentNode) != null)
            {
                if (p == dragOver) { return true; }
                target = target.ParentNode;
            }
            return false;
        }

        /// <summary>
        /// Acts only when the given node has at least one folder child. POU children are first
        /// copied into a separate list so that re-parenting does not disturb the loop over
        /// root.Nodes; each is then handed to SetParentNode with index Count - 1, the last
        /// position.
        /// </summary>
        private void movePouNodeAfterFolder(ITreeNodeItem root)
        {
            IEnumerable<ITreeNodeItem> folders = from node in root.Nodes where node is FolderTreeNode select node;
            if (folders.Count() > 0)
            {
                int loc = root.Nodes.IndexOf(folders.First());
                ObservableCollection<TreeNodeItem> ll = new ObservableCollection<TreeNodeItem>();
                for (int i = 0; i < root.Nodes.Count; i++)
                {
                    if (root.Nodes[i] is PouTreeNode)
                    {
                        ll.Add(root.Nodes[i] as TreeNodeItem);
                    }
                }
                for (int i = 0; i < ll.Count; i++)
                {
                    ll[i].SetParentNode(root, root.Nodes.Count() - 1);
                }
            }
        }

        /// <inheritdoc/>
        public override bool CanDrag(DragInfo dragOverInfo)
        {
            if (CanNotEdit != null && CanNotEdit())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the first two dot-separated segments of each NodePath: "A.B.X" and "A.B.Y"
        /// match, "A.C.X" does not. A null node or a path with fewer than two segments gives false.
        /// </summary>
        private bool isTheSameDevice(TreeNodeItem nodeA, TreeNodeItem nodeB)
        {
            if (nodeA == null || nodeB == null)
            {
                return false;
            }
            string[] pathA = nodeA.NodePath.Split('.');
            string[] pathB = nodeB.NodePath.Split('.');
            if (pathA.Length < 2 || pathB.Length < 2) { return false; }
            if (pathA[0] == pathB[0] && pathA[1] == pathB[1]) { return true; }
            return false;
        }

        /// <inheritdoc/>
        public override bool CanDrop(DragInfo dragOverInfo)
        {
            // The category is computed once from this node's ancestors and is used for every
            // dragged item.
            PouType? rootType = GetRootType(this);
            if (CanNotEdit != null && CanNotEdit())
            {
                return false;
            }

            // The first item that fails any check rejects the whole drop. A compatible library POU
            // item dropped under the function block category accepts the drop at once, skipping
            // the checks on any remaining items.
            foreach (DragItem item in dragOverInfo.DragItems)
            {
                if (item.Node is TreeNodeItem)
                {
                    IDIATreeNodeItem libNode = (item.Node as TreeNodeItem).libNode;
                    if (libNode is ILibraryNodeItem)
                    {
                        // Library items are rejected when their series does not fit this device's
                        // product type and series.
                        if (!DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries, (libNode as ILibraryNodeItem).Series))
                        {
                            return false;
                        }
                        if (rootType == PouType.FUNCTION_BLOCK && ((libNode is ProgrammingSyvoNiaPouItem) || (libNode is ProgrammingUserDefinedLibraryPouItem)))
                        {
                            return true;
                        }
                    }
                }
                // Non-library items, and library items that did not return above, must come from
                // the same device path as this node.
                if (!isTheSameDevice(this, item.Node as TreeNodeItem))
                {
                    return false;
                }
                if (item.Node is PouTreeNode)
                {
                    // POU nodes may only be dropped onto a POU of the same type.
                    if ((item.Node as PouTreeNode).GetPou.PouType != this.GetPou.PouType)
                    {
                        return false;
                    }
                }
                else if (item.Node is FolderTreeNode)
                {
                    // A dragged folder must come from the same category root as this POU's type,
                    // must not share a name (ignoring case) with a folder already under this
                    // node's parent, and must not be an ancestor of this node.
                    if (GetRootType(item.Node) != this.GetPou.PouType)
                    {
                        return false;
                    }
                    else if (base.ParentNode.Nodes.Where(x => x.EditName.EqualsIgnoreCase(item.Node.EditName) && x is FolderTreeNode).Any())
                    {
                        return false;
                    }
                    else if (item.Node is FolderTreeNode && isUpLevelNode(item.Node, this))
                    {
                        return false;
                    }
                }
                else
                {
                    // Any other kind of node is rejected.
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Computes the index among this node's siblings where a dragged POU should land: this
        /// node's index for "before" or "into", one past it otherwise. If the dragged node already
        /// sits earlier under the same parent, the index drops by one. Example: siblings [A, B, C,
        /// D], dragging A after C gives 2 + 1 = 3, then 3 - 1 = 2 because A is at 0. Negative
        /// results are clamped to 0.
        /// </summary>
        private int getNewPouPosByDrop(DragItem item, DropTargetType dropPosition)
        {
            int newPos = 0;
            int nowPos = base.ParentNode.Nodes.IndexOf(item.Node);
            if (dropPosition == DropTargetType.InsertRowsBefore || dropPosition == DropTargetType.InsertRowsIntoNode)
            {
                newPos = base.ParentNode.Nodes.IndexOf(this);
            }
            else
            {
                newPos = base.ParentNode.Nodes.IndexOf(this) + 1;
            }
            if (nowPos != -1 && nowPos < newPos)
            {
                newPos--;
            }
            return Math.Max(0, newPos);
        }

        public void PopupWarningMsgBox(string msg)
        {
            // msg is used as a language key and looked up before display.
            var cnt = UIFrameworkManager.LanguageManager.GetString(msg);
            var caption = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
            MessageBoxService.Show(cnt, caption, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, ButtonType.OK);
        }

        /// <summary>
        /// Drop fb node from fblib
        /// </summary>
        /// <param name="libNode">拖拉來源libNode資訊</param>
        protected virtual bool DropOnFBNodeFromLib(IDIATreeNodeItem libNode)
        {
            POU pou = null;
            // Makes this node the tree's selected item before importing.
            IoC.Get<ITreeViewManager>().SelectedItem = (TreeNodeItem)this;
            if (libNode is ProgrammingSyvoNiaPouItem)
            {
                // The POU is rebuilt from the library item's XML element, so the project receives
                // its own POU object rather than the library's.
                pou = programmingProjectFunction.ProgrammingProjectFileReader.PouReader.ReadPouElement((libNode as ProgrammingSyvoNiaPouItem).Pou.GetXmlElement());
                POU fbPou;
                // Import is refused with a warning when the project already has a function block
                // of that name flagged IsDeltaLib; the method then returns false without adding
                // anything.
                if (programmingProjectFunction.ProgrammingProject.TryGetFbPouByName(pou.Name, out fbPou) && fbPou.IsDeltaLib)
                {
                    string message= UIFrameworkManager.LanguageManager.GetString("PRG_TITLE_LIBRARY") + ": " + fbPou.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_PlcLibraryApiExisted");
                    this.PopupWarningMsgBox(message);
                    return false;
                }

                // Adds the rebuilt POU to the project tree, then calls SetApplyToFollowing(false)
                // on the same import object.
                globalVarAndDutImport.AddPouToProjectTree(null, pou, true);
                globalVarAndDutImport.SetApplyToFollowing(false);
            }
            else if (libNode is ProgrammingUserDefinedLibraryPouItem)
            {
                pou = programmingProjectFunction.ProgrammingProjectFileReader.PouReader.ReadPouElement((libNode as ProgrammingUserDefinedLibraryPouItem).Pou.GetXmlElement());
                globalVarAndDutImport.AddPouToProjectTree(null, pou, true);
                globalVarAndDutImport.SetApplyToFollowing(false);
            }
            // Also returns true when libNode is neither library kind and nothing was imported.
            return true;
        }

        /// <inheritdoc/>
        public override void Drop(DragInfo dropInfo)
        {
            if (CanNotEdit != null && CanNotEdit())
            {
                return;
            }
            // IsMoving stays true for the whole drop and is reset at the end.
            IsMoving = true;
            int pos = 0;
            TreeNodeItem first = null;
            bool isFromLib = false;
            IDIATreeNodeItem libNode = null;
            
            // If any dragged item carries a library node, the drop is treated as a library import
            // using the first such node, and the other items are ignored.
            foreach (DragItem item in dropInfo.DragItems)
            {
                if (item.Node is TreeNodeItem && (item.Node as TreeNodeItem).libNode != null)
                {
                    libNode = (item.Node as TreeNodeItem).libNode;
                    isFromLib = true;
                    break;
                }
            }
            if (isFromLib)
            {
                if ((libNode is ProgrammingSyvoNiaPouItem) || (libNode is ProgrammingUserDefinedLibraryPouItem))
                {
                    DropOnFBNodeFromLib(libNode);
                }
                // After a library drop, this node becomes the selected item.
                first = this;

            }
            else
            {
                // Moved POU nodes are inserted at the index from getNewPouPosByDrop; folders are
                // re-parented by assigning ParentNode with no index. first ends up as the last
                // dragged item and is selected afterwards.
                foreach (DragItem item in dropInfo.DragItems)
                {
                    first = item.Node as TreeNodeItem;
                    if (item.Node is PouTreeNode)
                    {
                        pos = getNewPouPosByDrop(item, dropInfo.DropPosition);
                        first.SetParentNode(base.ParentNode, pos);
                    }
                    else if (item.Node is FolderTreeNode)
                    {
                        item.Node.ParentNode = base.ParentNode;
                    }
                }
            }
            
            // Runs after both kinds of drop: POU children are re-placed after folders and the
            // parent is expanded so the result is visible.
            movePouNodeAfterFolder(base.ParentNode);
            base.ParentNode.IsExpanded = true;
            IoC.Get<ITreeViewManager>().SelectedItem = first;
            IsMoving = false;
        }
        #endregion methods

        /// <summary>
        /// System-default POUs cannot be copied, cut, deleted or renamed; every other POU allows
        /// all four.
        /// </summary>
        private void EditableSetting()
        {
            if (pouData.IsSystemDefault)
            {
                EnableCopy = false;
                EnableCut = false;
                EnableDelete = false;
                IsEnableRename = false;
            }
            else
            {
                IsEnableRename = true;
                EnableCopy = true;
                EnableCut = true;
                EnableDelete = true;
            }
        }

        private void OnDoubleClick()
        {
            // On an online device outside online edit mode, double-clicking a function block shows
            // its instance list instead of going straight to the editor.
            if (deviceInfoObject.IsOnline && !deviceInfoObject.IsOnlineEditMode)
            {
                if (this.pouData?.PouType == PouType.FUNCTION_BLOCK)
                {
                    showOnlineFBInstanceList();
                    return;
                }
            }

            // Interfaces never open an editor; every other type raises OpenEditor with the POU.
            if (this.pouData?.PouType != PouType.INTERFACE)
            {
                OpenEditor?.Invoke(pouData);
            }
        }
        /// <summary>
        /// 顯示Online FB實例列表
        /// </summary>
        private void showOnlineFBInstanceList()
        {
            // Collects the project's FB instances whose FbType equals this POU's name; with none,
            // the editor opens directly and no window is shown.
            OnlineFBInstanceListView view = new OnlineFBInstanceListView();
            OnlineFBInstanceListViewModel viewModel = new OnlineFBInstanceListViewModel();
            viewModel.FBInstanceList = new ObservableCollection<FbInstance>();
            List<FbInstance> instances = programmingProjectFunction.ProgrammingProject.FbInstanceManager.FbInstanceList.Where(x => x.FbType == this.pouData.Name).ToList();
            if (instances.Count == 0)
            {
                OpenEditor?.Invoke(pouData);
                return;
            }
            instances.ForEach(x => viewModel.FBInstanceList.Add(x));
            view.DataContext = viewModel;

            //包成一個Window物件
            PopupWindowView win = new PopupWindowView();
            // The modal window is owned by the application's main window and is centered on it,
            // with width bounded between 250 and 400.
            win.Title = UIFrameworkManager.LanguageManager.GetString("PRG_OnlineFBInstanceList") + " - " + programmingProjectFunction.DeviceInfoObject.Name + " " + pouData.Name;
            win.CustomContent = view;
            win.ResizeMode = System.Windows.ResizeMode.CanResize;
            win.Height = 300;
            win.Width = 400;
            win.MaxWidth = 400;
            win.MinWidth = 250;
            win.MinHeight = 250;
            win.Owner = System.Windows.Application.Current.MainWindow; //parent Window
            win.WindowStyle = System.Windows.WindowStyle.ToolWindow;
            win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            win.ShowIcon = false;

            // OK either opens the POU editor, when the view model reports IsImplement, or opens
            // the selected instance at a location naming its FB POU with an empty second field, 0
            // and Guid.Empty; the window closes in both cases.
            viewModel.OK_event += (s, e) =>
            {
                OnlineFBInstanceListViewModel vm = s as OnlineFBInstanceListViewModel;
                if (vm.IsImplement)
                {
                    OpenEditor?.Invoke(pouData);
                }
                else
                {
                    ProgramLocation loc = new ProgramLocation(vm.SelectedFB.FbPou.Name, string.Empty, 0, Guid.Empty);
                    programmingProjectFunction.FbInstanceViewManager.OpenEditorAtProgramLocation(vm.SelectedFB, loc);
                }
                win.Close();
            };
            viewModel.Cancel_event += (s, e) =>
            {
                win.Close();
            };

            // Blocks until OK or Cancel closes the window.
            win.ShowDialog();
        }

        /// <summary>
        /// Builds the display suffix: function blocks get " (&lt;function block label&gt; ,
        /// &lt;access specifier&gt;", every other type gets " (&lt;function label&gt;", then " ,
        /// EXT" is added for external implementations and ")" closes it. For example, an external
        /// function gives " (&lt;function label&gt; , EXT)". Returns "" when there is no POU.
        /// </summary>
        private string getKey()
        {
            if (pouData != null)
            {
                string key;
                if (pouData.PouType == PouType.FUNCTION_BLOCK)
                {
                    key = " (" + UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock") + " , " + pouData.AccessSpecifier.ToString();
                }
                else
                {
                    key = " (" + UIFrameworkManager.LanguageManager.GetString("PRG_Function");
                }

                if (pouData.ExternalImplement)
                {
                    key = key + " , EXT";
                }

                key = key + ")";
                return key;
            }
            return "";
        }

        protected override void ReloadDisplayName()
        {
            // Only nodes without a Key show the POU name; library-based nodes add the getKey
            // suffix, and keyed nodes fall back to the base behaviour.
            if (string.IsNullOrEmpty(this.Key))
            {
                if (isLibraryBase)
                {
                    this.DisplayName = this.EditName + getKey();                
                }
                else
                {
                    this.DisplayName = this.EditName;
                }
            }
            else
            {
                base.ReloadDisplayName();
            }
        }
    }
}
