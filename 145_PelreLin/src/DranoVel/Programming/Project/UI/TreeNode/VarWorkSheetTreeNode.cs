/*
 * Shows a global variable worksheet as a node in the project tree and keeps its label, comment
 * display and rename rights in step with the underlying GlobalVarWorkSheet through that
 * worksheet's PropertyChanged event. A node is either built around an existing worksheet, or built
 * with only an initial name and given its worksheet later through VarDataSetting, which repeats
 * the same wiring once. Renaming goes through the EditName setter. It checks the identifier format
 * and length, then asks the caller-supplied duplicate and naming-rule delegates, and shows a
 * warning box when a check fails. Drag and drop is split between CanDrop and Drop. CanDrop checks
 * each dragged item against device, library compatibility, system-default and folder-ancestry
 * rules. Drop either imports a library worksheet or moves sibling nodes under this node's parent.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    /// <summary>
    /// The CanNotEdit delegate, when set and returning true, blocks both CanDrop and Drop, and
    /// isFolderAny reduces CanDrop to that check alone.
    /// </summary>
    public class VarWorkSheetTreeNode : ProgramBaseTreeNode
    {
        /// <summary>
        /// 全域變數表
        /// </summary>
        private GlobalVarWorkSheet varWorkSheetData;

        /// <summary>
        /// 開啟編輯視窗的行為
        /// </summary>
        public event Action<GlobalVarWorkSheet> OpenEditor;

        /// <summary>
        /// 是否可編輯檢查
        /// </summary>
        private Func<bool> CanNotEdit;

        //初始名稱
        private string initName = string.Empty;

        /// <summary>
        /// 檢查是否名稱有重複
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated;

        /// <summary>
        /// 檢查是否為合法名稱
        /// </summary>
        private Func<string, bool> isValideObjectName;

        /// <summary>
        /// 是否為函式庫原始節點
        /// </summary>
        private bool isLibraryBase;

        /// <summary>
        /// 是否為資料夾下的節點
        /// </summary>
        private bool isFolderAny;

        /// <summary>
        /// 裝置相關資訊
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// Project import function
        /// </summary>
        protected ProgrammingProjectFunction programmingProjectFunction;

        /// <summary>
        /// global variable and dut import function
        /// </summary>
        protected IGlobalVarAndDutImport globalVarAndDutImport;

        #region constructor

        /// <summary>
        /// 初始化 <see cref="VarWorkSheetTreeNode"/> 類別的新執行個體。
        /// </summary>
        /// <param name="programmingProjectFunction">編輯者</param>
        /// <param name="varWorkSheetData">Global Var worksheet</param>
        /// <param name="CanNotEdit">是否允許編輯</param>
        /// <param name="checkIsNameDuplicated">檢查是否名稱有重複</param>
        /// <param name="isValideObjectName">檢查是否為合法名稱</param>
        /// <param name="isLibraryBase">是否為函式庫原始節點</param>
        /// <param name="isFolderAny">是否為資料夾下的節點</param>
        public VarWorkSheetTreeNode(ProgrammingProjectFunction programmingProjectFunction, GlobalVarWorkSheet varWorkSheetData, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated, bool IsLibraryBase, bool isFolderAny)
        {
            // Device information and the global variable/DUT importer are taken from the project
            // function once here; if that object later points to different instances, this node
            // keeps the ones taken now.
            this.programmingProjectFunction = programmingProjectFunction;
            deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            // Copied as a value at construction, so later changes to the option manager's setting
            // are not seen by this node.
            CanSupportVarSubCmt = programmingProjectFunction.VariableOptionManager.CanSupportVarSubCmt;

            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            isLibraryBase = IsLibraryBase;
            this.isFolderAny = isFolderAny;
            this.CanNotEdit = CanNotEdit;
            this.varWorkSheetData = varWorkSheetData;
            // ContentId takes the worksheet's GlobalId, tying the node's identity to the
            // worksheet's id.
            this.ContentId = this.varWorkSheetData.GlobalId;
            // EditableSetting must run after varWorkSheetData is assigned, because it reads
            // IsSystemDefault and IsEnableRename from it.
            this.EditableSetting();
            this.IsEnabled = true;
            //設定節點顯示值
            this.DoubleClick = () => { this.OpenEditor(this.varWorkSheetData); };
            // The visible content is the worksheet's Comment, not its Name; DataPropertyChanged
            // rebuilds this TextBlock whenever Comment changes.
            this.DisplayContent = new TextBlock() { Text = varWorkSheetData.Comment };
            //加入屬性改變的Notify委派
            this.varWorkSheetData.PropertyChanged += this.DataPropertyChanged;
        }


        /// <summary>
        /// 產生新增視窗時的初始化
        /// </summary>
        /// <param name="programmingProjectFunction">編輯者</param>
        /// <param name="InitName">初始名稱</param>
        /// <param name="CanNotEdit">是否允許編輯</param>
        /// <param name="checkIsNameDuplicated">檢查是否名稱有重複</param>
        /// <param name="isValideObjectName">檢查是否為合法名稱</param>
        public VarWorkSheetTreeNode(ProgrammingProjectFunction programmingProjectFunction, string InitName, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated, bool IsLibraryBase, bool isFolderAny)
        {
            // Unlike the first constructor, this one sets up no worksheet, ContentId, editable
            // flags, double-click action or change subscription; VarDataSetting completes those
            // once the worksheet exists.
            this.programmingProjectFunction = programmingProjectFunction;
            deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            CanSupportVarSubCmt = programmingProjectFunction.VariableOptionManager.CanSupportVarSubCmt;

            //記錄初始名稱
            this.initName = InitName;
            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            isLibraryBase = IsLibraryBase;
            this.isFolderAny = isFolderAny;
            this.CanNotEdit = CanNotEdit;
            this.IsEnabled = true;
        }

        #endregion

        #region Property
        /// <summary>
        /// property for global var and dut ref
        /// </summary>
        public IGlobalVarAndDutImport GlobalVarAndDutImport
        {
            get { return globalVarAndDutImport; }
            set { globalVarAndDutImport = value; }
        }
        /// <summary>
        /// 變數表資料
        /// </summary>
        public GlobalVarWorkSheet VarWorkSheetData
        {
            get { return varWorkSheetData; }
            // Replacing the worksheet here neither moves the PropertyChanged subscription nor
            // re-runs EditableSetting, so display updates still follow the worksheet wired
            // earlier.
            set { varWorkSheetData = value; }
        }

        /// <summary>
        /// 新增初始化名稱
        /// </summary>
        public string InitialName
        {
            // Set only by the second constructor; stays empty for nodes built around an existing
            // worksheet.
            get { return initName; }
        }

        /// <summary>
        /// 根據實際資料返回顯示名稱，如果刪除節點後會因無法取得資料則會回傳初始化名稱
        /// </summary>
        /// <value>實際資料名稱</value>
        public override string EditName
        {
            get
            {
                // Lets the tree show the initial name before VarDataSetting attaches a worksheet.
                if (varWorkSheetData == null)
                    return initName;
                return varWorkSheetData.Name;
            }
            // Both branches read varWorkSheetData.Name, so the setter expects a worksheet to be
            // attached already.
            set
            {
                //彈跳編輯框之後若直接回車而不修改，暫存交換名導致元件調用兩次的事件
                //在此使用IgnoreCase的交換以避免重新檢查(使用者亦可使用大小寫來區別兩POU)
                if (varWorkSheetData.Name.EqualsIgnoreCase(value) == false)
                {
                    //字串null檢查與空白檢查
                    if (IdentifierPattern.IsValidMultiLangIdentifier(value) && IdentifierPattern.IsLengthUnderLimit(value))
                    {
                        //重名確認
                        if (checkIsNameDuplicated(value) == true)
                        {
                            //發出名稱重複通知
                            MessageBoxService.Show(
                                UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"),
                                UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                                "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Normal);
                        }
                        //檢查是否符合命名規則
                        else if (isValideObjectName(value) == false)
                        {
                            //發出名稱不合法
                            MessageBoxService.Show(
                                UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                                UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                                "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Normal);
                        }
                        //重新檢驗皆通過之後修改名稱
                        else
                        {
                            // Reached only after format, length, duplicate and naming-rule checks
                            // all pass; any failed check leaves the name unchanged and only shows
                            // a warning.
                            varWorkSheetData.Name = value;
                            RaisePropertyChanged(nameof(DisplayName));
                        }
                    }
                    else
                    {
                        // Reached when IsValidMultiLangIdentifier or IsLengthUnderLimit rejects
                        // the value, and it shows the same invalid-name message as a naming-rule
                        // failure.
                        MessageBoxService.Show(
                            UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                            "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Normal);
                    }
                }
                else
                {
                    // This branch handles case-only changes. With current name "Main", the value
                    // "main" passes the ignore-case test and differs ordinally, so it is stored
                    // directly without duplicate or validity checks. The value "Main" changes
                    // nothing and raises no event.
                    if (varWorkSheetData.Name != value)
                    {
                        varWorkSheetData.Name = value;
                        RaisePropertyChanged(nameof(EditName));
                    }
                }
            }
        }

        /// <summary>
        /// 宣告是否是支援變數註解
        /// </summary>
        public bool CanSupportVarSubCmt { get; set; }
        #endregion

        #region Public Function
        /// <summary>
        /// 根據新增時UI的設定來設定傳入資料模型
        /// </summary>
        /// <param name="varWorkSheetData">環境設定</param>
        public void VarDataSetting(GlobalVarWorkSheet varWorkSheetData)
        {
            // Only the first call attaches a worksheet; once one is set, later calls are ignored,
            // so this method cannot swap worksheets.
            if (this.varWorkSheetData == null)
            {
                this.varWorkSheetData = varWorkSheetData;
                this.ContentId = varWorkSheetData.GlobalId;
                EditableSetting();
                // Added with += and invoked with ?.Invoke, so a double click with no OpenEditor
                // subscriber does nothing.
                this.DoubleClick += () => { this.OpenEditor?.Invoke(this.varWorkSheetData); };
                this.DisplayContent = new TextBlock() { Text = varWorkSheetData.Comment };
                //加入屬性改變的Notify委派
                this.varWorkSheetData.PropertyChanged += this.DataPropertyChanged;
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Var Worksheet 屬性改變
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void DataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each Comment change replaces DisplayContent with a new TextBlock, a Name change
            // raises DisplayName, and any other property name is ignored.
            if (e.PropertyName == nameof(varWorkSheetData.Comment))
                this.DisplayContent =
                    new TextBlock() { Text = varWorkSheetData.Comment };
            if (e.PropertyName == nameof(varWorkSheetData.Name))
                this.RaisePropertyChanged(nameof(DisplayName));
        }
        #endregion
        #region Private Function
        /// <summary>
        /// 設定節點是否能再編輯，複製，剪下，刪除
        /// </summary>
        private void EditableSetting()
        {
            // Three cases. A system-default worksheet that allows renaming can only be renamed. A
            // system-default worksheet that does not allow renaming allows nothing. Any other
            // worksheet allows rename, copy, cut and delete.
            if (varWorkSheetData.IsSystemDefault && varWorkSheetData.IsEnableRename)
            {
                this.EnableCopy = false;
                this.EnableCut = false;
                this.EnableDelete = false;
                this.IsEnableRename = true;
            }
            else if (varWorkSheetData.IsSystemDefault && varWorkSheetData.IsEnableRename == false)
            {
                this.EnableCopy = false;
                this.EnableCut = false;
                this.EnableDelete = false;
                this.IsEnableRename = false;
            }
            else
            {
                this.IsEnableRename = true;
                this.EnableCopy = true;
                this.EnableCut = true;
                this.EnableDelete = true;
            }
        }

        /// <summary>
        /// 判斷是否為同一個設備
        /// </summary>
        /// <param name="nodeA">樹狀節點清單</param>
        /// <param name="nodeB">欲拖動的節點</param>
        /// <returns>是否同一個設備</returns>
        private bool isTheSameDevice(TreeNodeItem nodeA, TreeNodeItem nodeB)
        {
            // A null on either side counts as a different device, including a dragged item that
            // the as-cast in CanDrop turned into null.
            if (nodeA == null || nodeB == null)
            {
                return false;
            }

            string[] stringSeparators = new string[] { "." };
            // Only the first two dot-separated segments of NodePath are compared: "A.B.Globals"
            // and "A.B.Folder.X" match, "A.C.Globals" does not, and a path without a dot yields
            // one segment and returns false.
            string[] splitString = nodeA.NodePath.Split(stringSeparators, StringSplitOptions.None);
            string[] dropSplitString = nodeB.NodePath.Split(stringSeparators, StringSplitOptions.None);
            if (splitString.Length < 2 || dropSplitString.Length < 2)
            {
                return false;
            }
            if (splitString[0] == dropSplitString[0] && splitString[1] == dropSplitString[1])
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判斷否拖曳到節點上面
        /// </summary>
        /// <param name="dragOver">樹狀節點清單</param>
        /// <param name="target">欲拖動的節點</param>
        /// <returns>是否</returns>
        private bool isUpLevelNode(ITreeNodeItem dragOver, ITreeNodeItem target)
        {
            ITreeNodeItem parenttmp = null;
            // Walks up from target through the ParentNode chain until a null parent and returns
            // true when dragOver is an ancestor; CanDrop uses this to reject dropping a folder
            // onto a node inside it.
            while ((parenttmp = target.ParentNode) != null)
            {
                if (parenttmp == dragOver)
                {
                    return true;
                }
                target = target.ParentNode;
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance [can drop] the specified drag over information.
        /// </summary>
        /// <param name="dragOverInfo">The drag over information.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can drop] the specified drag over information; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanDrop(DragInfo dragOverInfo)
        {
            // Under a folder only the edit lock is checked; none of the per-item device, library
            // or system-default rules below apply.
            if (isFolderAny)
            {
                if (CanNotEdit != null && CanNotEdit() == true)
                {
                    return false;
                }
                return true;
            }

            if (CanNotEdit != null && CanNotEdit() == true)
            {
                return false;
            }

            // Every dragged item must pass the checks, and the first failing item rejects the
            // whole drop.
            foreach (var dropItem in dragOverInfo.DragItems)
            {
                if (dropItem.Node is TreeNodeItem && ((dropItem.Node as TreeNodeItem).libNode is IDIATreeNodeItem))
                {
                    var tmpLibNode = ((dropItem.Node as TreeNodeItem).libNode as IDIATreeNodeItem);
                    if (tmpLibNode is ILibraryNodeItem)
                    {
                        // Library items whose series is not compatible with this device's product
                        // type and series reject the drop.
                        if (!DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries, (tmpLibNode as ILibraryNodeItem).Series))
                        {
                            return false;
                        }

                        if (tmpLibNode is ProgrammingSyvoNiaGlobalVarItem || tmpLibNode is ProgrammingUserDefinedLibraryGlobalVarItem)
                        {
                            // A compatible library global variable item returns true at once, so
                            // any items after it in the same drag are not checked.
                            return true; // 不檢查是否為同一MCU
                        }
                    }
                }

                // Non-library items, and library items of other kinds, must share the first two
                // NodePath segments with this node.
                if (!isTheSameDevice(this, dropItem.Node as TreeNodeItem))
                {
                    return false;
                }

                if (dropItem.Node as VarWorkSheetTreeNode != null)
                {
                    VarWorkSheetTreeNode tmpnode = dropItem.Node as VarWorkSheetTreeNode;
                    // A drag between two worksheet nodes is refused if either one is a
                    // system-default worksheet.
                    if ((varWorkSheetData as GlobalVarWorkSheet).IsSystemDefault
                        || (tmpnode.VarWorkSheetData as GlobalVarWorkSheet).IsSystemDefault) // 兩者其一為系統預設變數表不能作拖曳的動作
                    {
                        return false;
                    }
                }
                else if (dropItem.Node as FolderTreeNode == null)
                {
                    // Any item that is neither a worksheet node nor a folder node is refused here,
                    // including DUT and POU nodes.
                    return false;
                }

                // A folder that contains this node cannot be dropped onto it.
                if ((dropItem.Node as FolderTreeNode) != null && isUpLevelNode(dropItem.Node, this))
                {
                    return false;
                }

            } // foreach end

            return true;
        }

        /// <summary>
        /// 根據節點拖拉的位置，計算節點順序
        /// </summary>
        /// <param name="item">拖拉目標</param>
        /// <param name="dropPosition">拖拉位置</param>
        /// <returns>節點正確排序</returns>
        private int getNewPouPosByDrop(DragItem item, DropTargetType dropPosition)
        {
            // Example: with parent nodes [A, B, C] and this = C at index 2, dropping A after C
            // gives 3, then 2 after the adjustment below; dropping B before C gives 2, then 1.
            int insertedIndex = 0;
            int tmpDragNodeIndex = this.ParentNode.Nodes.IndexOf(item.Node);
            if (dropPosition == DropTargetType.InsertRowsBefore || dropPosition == DropTargetType.InsertRowsIntoNode)
            {
                insertedIndex = this.ParentNode.Nodes.IndexOf(this);
            }
            else
            {
                insertedIndex = this.ParentNode.Nodes.IndexOf(this) + 1;
            }

            // IndexOf gives -1 when the dragged node sits under another parent, and then no
            // adjustment is made; otherwise the index is counted as if the dragged node were
            // already out of the list.
            if ((tmpDragNodeIndex != -1) && (tmpDragNodeIndex < insertedIndex))
            {
                insertedIndex--;
            }

            return Math.Max(0, insertedIndex);
        }

        /// <summary>
        /// dorp on global var node from library
        /// </summary>
        /// <param name="libNode">lib node</param>
        /// <returns>true: 成功, false: 失敗</returns>
        protected virtual bool DropOnGlobalVarNodeFromLib(IDIATreeNodeItem libNode)
        {
            // Selects this node first, so the tree's selection is on the drop target while the
            // import runs.
            var treeViewManager = IoC.Get<ITreeViewManager>();
            treeViewManager.SelectedItem = this;

            if (libNode is ProgrammingSyvoNiaGlobalVarItem)
            {
                var tmpGlobalVarItem = libNode as ProgrammingSyvoNiaGlobalVarItem;
                if (GlobalVarAndDutImport != null)
                {
                   // A deep copy of the library worksheet is added, so the project receives its
                   // own worksheet instance; both apply-to-following flags are then set to false
                   // after the import.
                   GlobalVarAndDutImport.AddVarWorkSheetToProjectTree(tmpGlobalVarItem.VarWorkSheet.DeepCopy());
                   GlobalVarAndDutImport.SetApplyToFollowing(false);
                   GlobalVarAndDutImport.SetApplyToFollowingVariableName(false);
                    return true;
                }
            }
            else if (libNode is ProgrammingUserDefinedLibraryGlobalVarItem)
            {
                var tmpGlobalVarItem = libNode as ProgrammingUserDefinedLibraryGlobalVarItem;
                if (GlobalVarAndDutImport != null)
                {
                    GlobalVarAndDutImport.AddVarWorkSheetToProjectTree(tmpGlobalVarItem.VarWorkSheet.DeepCopy());
                    GlobalVarAndDutImport.SetApplyToFollowing(false);
                    GlobalVarAndDutImport.SetApplyToFollowingVariableName(false);
                    return true;
                }

                // The user-defined branch reports true whether or not an importer is set, the
                // other branch falls through to false without one, and any other library type
                // returns false.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drop behavior
        /// </summary>
        /// <param name="dropInfo">dropInfo</param>
        public override void Drop(DragInfo dropInfo)
        {
            // Uses the same edit lock as CanDrop; when the lock reports true, nothing moves and
            // IsMoving is left untouched.
            if (CanNotEdit != null && CanNotEdit() == true)
            {
                return;
            }

            // IsMoving stays true for the whole move and is cleared only at the end.
            this.IsMoving = true;
            int insertedIndex = 0;
            TreeNodeItem draggedNode = null;
            bool dropLibNode = false;
            IDIATreeNodeItem libNode = null;
            // Only the first dragged item carrying a libNode is used; once one is found, the whole
            // drop is treated as a library import and no nodes are reordered.
            foreach (var node in dropInfo.DragItems)
            {
                if (node.Node is TreeNodeItem && (node.Node as TreeNodeItem).libNode != null)
                {
                    libNode = (node.Node as TreeNodeItem).libNode;
                    dropLibNode = true;
                    break;
                }
            }

            if (dropLibNode) 
            {
                if (libNode is ProgrammingSyvoNiaGlobalVarItem || libNode is ProgrammingUserDefinedLibraryGlobalVarItem)
                {
                    // drop on global var table / dut table
                    DropOnGlobalVarNodeFromLib(libNode);
                }

                // After a library drop, the selection ends on this node.
                draggedNode = this;
            }
            else
            {
                foreach (var item in dropInfo.DragItems)
                {
                    // draggedNode is overwritten on each pass, so the node selected at the end is
                    // the last dragged item.
                    draggedNode = item.Node as TreeNodeItem;
                    if (item.Node is VarWorkSheetTreeNode || item.Node is DutTreeNode || item.Node is PouTreeNode)
                    {
                        // Worksheet, DUT and POU nodes become siblings of this node at the
                        // computed position.
                        insertedIndex = this.getNewPouPosByDrop(item, dropInfo.DropPosition);
                        draggedNode.SetParentNode(this.ParentNode, insertedIndex);
                    }
                    else if (item.Node is FolderTreeNode)
                    {
                        // Folders are moved under this node's parent without a computed index.
                        item.Node.ParentNode = this.ParentNode;
                    }
                }
            }

            // The parent is expanded so the moved or imported node is visible when it is selected.
            this.ParentNode.IsExpanded = true;
            var treeViewManager = IoC.Get<ITreeViewManager>();
            treeViewManager.SelectedItem = draggedNode;
            this.IsMoving = false;
        }
        #endregion
    }
}
