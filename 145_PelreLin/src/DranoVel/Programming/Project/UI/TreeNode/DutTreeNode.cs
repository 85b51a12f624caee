/*
 * Shows one user data type (structure, enumeration, union or other type) as a node in the
 * programming project tree. The node keeps its label, icon, comment text and edit permissions in
 * step with the underlying DataType by following that object's PropertyChanged events. A node is
 * either built around existing data, or built from a name alone and given its data later through
 * DutDataSetting, which does the same wiring once. Renaming goes through EditName, which checks
 * the new name with the injected callbacks and then rewrites references to the type in code. Drag
 * and drop reorders other type nodes and folders beside this node within the same device branch,
 * and imports library type items into the project.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class DutTreeNode : ProgramBaseTreeNode, IGetDut
    {
        #region PrivateField
        /// <summary>
        /// The data type shown by this node; it is null for a node built from a name until
        /// DutDataSetting supplies it.
        /// </summary>
        private DataType dutData;
        /// <summary>
        /// Optional callback; when it is set and returns true, CanDrop and Drop refuse every drop.
        /// </summary>
        private Func<bool> CanNotEdit;
        /// <summary>
        /// Returns true when a name is already in use; EditName checks it before
        /// isValideObjectName.
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated;
        private Func<string, bool> isValideObjectName;
        /// <summary>
        /// When true and Key is empty, the display name gets the type kind suffix built by getKey.
        /// </summary>
        private bool isLibraryBase;
        /// <summary>
        /// When true, CanDrop skips all per-item checks and only consults CanNotEdit.
        /// </summary>
        private bool isFolderAny;
        protected DeviceInfoObject deviceInfoObject;
        protected ProgrammingProjectFunction programmingProjectFunction;
        protected IGlobalVarAndDutImport globalVarAndDutImport;
        #endregion PrivateField

        /// <summary>
        /// Wires the node to existing data: the icon and edit permissions come from it,
        /// double-click raises OpenEditor, the comment becomes the display content, and data
        /// changes are followed through DataPropertyChanged. SetIcon runs here synchronously on the
        /// UI dispatcher.
        /// </summary>
        public DutTreeNode(ProgrammingProjectFunction programmingProjectFunction, DataType dutData, ProgrammingLibrary libPrjLibrary, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName,
            Func<string, bool> checkIsNameDuplicated, bool IsLibraryBase = false, bool isFolderAny = false)
        {
            initName = string.Empty;
            this.programmingProjectFunction = programmingProjectFunction;
            this.deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            this.GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            this.dutData = dutData;

            this.libProjectLibrary = libPrjLibrary;
            this.ContentId = dutData.GlobalId;
            this.SetIcon();
            this.EditableSetting();

            this.IsEnabled = true;
            this.DoubleClick += () =>
            {
                OpenEditor?.Invoke(this.dutData);
            };

            this.DisplayContent = new TextBlock() {Text = dutData.Comment};

            this.dutData.PropertyChanged += DataPropertyChanged;

            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            this.isLibraryBase = IsLibraryBase;
            this.CanNotEdit = CanNotEdit;
            this.isFolderAny = isFolderAny;
        }

        /// <summary>
        /// Name returned by EditName while no data is attached.
        /// </summary>
        private string initName = string.Empty;

        /// <summary>
        /// Builds a placeholder node from a name only; icon, events, content and ContentId stay
        /// unset until DutDataSetting is called with the data.
        /// </summary>
        public DutTreeNode(ProgrammingProjectFunction programmingProjectFunction, string InitName, ProgrammingLibrary libPrjLibrary, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName,
            Func<string, bool> checkIsNameDuplicated, bool IsLibraryBase = false, bool isFolderAny = false)
        {
            this.programmingProjectFunction = programmingProjectFunction;
            this.deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            this.GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            this.initName = InitName;

            this.libProjectLibrary = libPrjLibrary;
            this.IsEnabled = true;

            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;
            this.isLibraryBase = IsLibraryBase;
            this.CanNotEdit = CanNotEdit;
            this.isFolderAny = isFolderAny;
        }

        #region IGetDut
        /// <summary>
        /// Raised with the node's data on double-click, and by runRc_Open and runRc_AddToProject.
        /// </summary>
        public event Action<DataType> OpenEditor;

        public ProgrammingLibrary libProjectLibrary { get; set; }

        public IGlobalVarAndDutImport GlobalVarAndDutImport
        {
            get => globalVarAndDutImport;
            set => globalVarAndDutImport = value;
        }

        public DataType GetDut => dutData;

        /// <summary>
        /// The setter only replaces the field; unlike DutDataSetting, it does not update the icon,
        /// content or permissions, and it does not subscribe to the new object's changes.
        /// </summary>
        public DataType DutData
        {
            get => dutData;
            set => dutData = value;
        }

        public override string EditName
        {
            get
            {
                if (dutData == null)
                {
                    return initName;
                }
                return dutData.Name;
            }
            set
            {
                // A name that differs from the current one by more than letter case must pass, in
                // order, the identifier and length checks, the duplicate check and
                // isValideObjectName. The first failure shows a warning and leaves the name
                // unchanged.
                if (!dutData.Name.EqualsIgnoreCase(value))
                {
                    if (value.IsValidMultiLangIdentifier() && value.IsLengthUnderLimit())
                    {
                        if (checkIsNameDuplicated(value))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            if (isValideObjectName(value))
                            {
                                dutData.Name = value;

                                // After the rename, references to the type in code are rewritten
                                // to the new name before the label is refreshed.
                                new DutNameRewriter().ReplaceDutNameInCode(dutData);

                                RaisePropertyChanged("DisplayName");
                            }
                            else
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    // Names equal ignoring case reach here. A change of letter case only, such as
                    // "motor" to "Motor", is applied without validation or the duplicate check,
                    // and identical text does nothing.
                    if (dutData.Name != value)
                    {
                        dutData.Name = value;

                        new DutNameRewriter().ReplaceDutNameInCode(dutData);

                        RaisePropertyChanged("DisplayName");
                    }
                }
            }
        }

        public string InitialName
        {
            get => initName;
        }

        /// <summary>
        /// With an empty Key, the label is the name alone, or for a library-based node the name
        /// followed by the kind suffix; otherwise the base class builds it.
        /// </summary>
        protected override void ReloadDisplayName()
        {
            if (string.IsNullOrEmpty(this.Key))
            {
                if (isLibraryBase)
                {
                    DisplayName = $"{EditName}{getKey()}";
                }
                else
                {
                    DisplayName = EditName;
                }
            }
            else
            {
                base.ReloadDisplayName();
            }
        }

        /// <summary>
        /// Builds the suffix " (kind)" from the localized label for the base type. Any base type
        /// other than structure, enumeration or union falls back to the general type label. " ,
        /// EXT" is added when the type is externally implemented, so an external enumeration gives
        /// " (" + enumeration label + " , EXT)". Returns an empty string when no data is attached.
        /// </summary>
        private string getKey()
        {
            if (this.dutData != null)
            {
                string key = " (";
                if (this.dutData.BaseType is StructType)
                {
                    key += UIFrameworkManager.LanguageManager.GetString("PRG_DUT_STRUCTURE");
                }
                else if (this.dutData.BaseType is EnumType)
                {
                    key += UIFrameworkManager.LanguageManager.GetString("PRG_DUT_ENUM");
                }
                else if (this.dutData.BaseType is UnionType)
                {
                    key += UIFrameworkManager.LanguageManager.GetString("PRG_DUT_UNION");
                }
                else
                {
                    key += UIFrameworkManager.LanguageManager.GetString("PRG_DUT_TYPE");
                }

                if (this.dutData.ExternalImplement)
                {
                    key += " , EXT";
                }
                key += ")";
                return key;
            }
            return "";
        }

        /// <summary>
        /// Completes a node built from a name by doing the same wiring as the data constructor, but
        /// only the first time; when data is already attached, the call is ignored.
        /// </summary>
        public void DutDataSetting(DataType dutData)
        {
            if (this.dutData == null)
            {
                this.dutData = dutData;

                this.ContentId = dutData.GlobalId;
                this.SetIcon();
                this.EditableSetting();

                this.DoubleClick += () =>
                {
                    OpenEditor?.Invoke(this.dutData);
                };

                this.DisplayContent = new TextBlock() { Text = dutData.Comment };

                this.dutData.PropertyChanged += DataPropertyChanged;
            }

        }
        #endregion IGetDut

        #region PrivateMethod
        /// <summary>
        /// A new comment replaces the display content, changes that affect the label raise
        /// DisplayName, and a new base type reloads the icon.
        /// </summary>
        private void DataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Comment")
            {
                this.DisplayContent = new TextBlock() { Text = dutData.Comment };
            }
            if (e.PropertyName == "Name" || e.PropertyName == "ExternalImplement" || e.PropertyName == "AccessSpecifier")
            {
                RaisePropertyChanged("DisplayName");
            }
            if (e.PropertyName == "BaseType")
            {
                this.SetIcon();
            }
        }

        /// <summary>
        /// Runs through the application dispatcher so the image is created on the UI thread even
        /// when called from another thread. Base types other than structure, enumeration or union
        /// leave the current glyph unchanged.
        /// </summary>
        private void SetIcon()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (this.dutData.BaseType is StructType)
                {
                    Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_DUT.ico", UriKind.RelativeOrAbsolute));
                }
                else if (this.dutData.BaseType is EnumType)
                {
                    Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Enumeration.ico", UriKind.RelativeOrAbsolute));
                }
                else if (this.dutData.BaseType is UnionType)
                {
                    Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Union.ico", UriKind.RelativeOrAbsolute));
                }
            });
        }

        /// <summary>
        /// System default types cannot be copied, cut, deleted or renamed; all other types allow
        /// all four.
        /// </summary>
        private void EditableSetting()
        {
            if (this.dutData.IsSystemDefault)
            {
                this.EnableCopy = false;
                this.EnableCut = false;
                this.EnableDelete = false;
                IsEnableRename = false;

            }
            else
            {
                this.IsEnableRename = true;
                EnableCopy = true;
                EnableCut = true;
                EnableDelete = true;
            }
        }

        /// <summary>
        /// Two nodes belong to the same device when the first two segments of their dot-separated
        /// NodePath match. For example, "A.B.Types" and "A.B.Folder.X" match, while "A.C.X" does
        /// not. Null nodes, or paths with fewer than two segments, never match.
        /// </summary>
        private bool isTheSameDevice(TreeNodeItem nodeA, TreeNodeItem nodeB)
        {
            if (nodeA == null || nodeB == null)
            {
                return false;
            }
            string[] arrayNodeA = nodeA.NodePath.Split('.');
            string[] arrayNodeB = nodeB.NodePath.Split('.');
            if (arrayNodeA.Length < 2 || arrayNodeB.Length < 2)
            {
                return false;
            }
            if (arrayNodeA[0] == arrayNodeB[0] && arrayNodeA[1] == arrayNodeB[1])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks up from target through its ancestors and reports whether dragOver is one of them;
        /// target itself is not compared. CanDrop uses it to reject a folder dropped beside a node
        /// that lies inside that same folder.
        /// </summary>
        private bool isUpLevelNode(ITreeNodeItem dragOver, ITreeNodeItem target)
        {
            ITreeNodeItem parentNode = null;
            while ((parentNode = target.ParentNode) != null)
            {
                if (parentNode == dragOver)
                {
                    return true;
                }
                else
                {
                    target = target.ParentNode;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns as soon as one item decides the result; an empty drag list is accepted.
        /// </summary>
        public override bool CanDrop(DragInfo dragOverInfo)
        {
            if (isFolderAny)
            {
                if (this.CanNotEdit != null)
                {
                    if (this.CanNotEdit())
                    {
                        return false;
                    }
                }
                return true;
            }
            if (this.CanNotEdit != null)
            {
                if (this.CanNotEdit())
                {
                    return false;
                }
            }
            // A compatible library type item accepts the whole drop at once, without checking the
            // remaining items. A library item of an incompatible series rejects it.
            foreach (var item in dragOverInfo.DragItems)
            {
                if (item.Node is TreeNodeItem)
                {
                    IDIATreeNodeItem libNode = (item.Node as TreeNodeItem).libNode;
                    if (libNode is ILibraryNodeItem)
                    {
                        if (!DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries, (libNode as ILibraryNodeItem).Series))
                        {
                            return false;
                        }
                        if (libNode is ProgrammingSyvoNiaDutItem || libNode is ProgrammingUserDefinedLibraryDutItem)
                        {
                            return true;
                        }
                    }
                }
                // Project items must come from the same device branch and be type nodes or
                // folders. A drag node that is not a TreeNodeItem becomes null here and is
                // rejected.
                if (!isTheSameDevice(this, item.Node as TreeNodeItem))
                {
                    return false;
                }
                if (!(item.Node is DutTreeNode) && !(item.Node is FolderTreeNode))
                {
                    return false;
                }
                if (item.Node is FolderTreeNode && isUpLevelNode(item.Node, this))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes the insertion index among this node's siblings. Before or into uses this node's
        /// index; after uses the next one. When the item already sits earlier in the same list, its
        /// removal shifts later entries down, so one is subtracted. With siblings [X, D, T] and X
        /// dropped after T, the index is 3, minus 1 for X, giving 2. An item from another parent is
        /// not found (-1) and needs no adjustment, and the result is never below 0.
        /// </summary>
        private int getNewPouPosByDrop(DragItem item, DropTargetType dropPosition)
        {
            int newPouPostion = 0;
            int currentPouPosition = this.ParentNode.Nodes.IndexOf(item.Node);
            if (dropPosition == DropTargetType.InsertRowsBefore || dropPosition == DropTargetType.InsertRowsIntoNode)
            {
                newPouPostion = this.ParentNode.Nodes.IndexOf(this);
            } else
            {
                newPouPostion = this.ParentNode.Nodes.IndexOf(this) + 1;
            }
            if (currentPouPosition != -1 && currentPouPosition < newPouPostion)
            {
                newPouPostion = newPouPostion - 1;
            }
            return Math.Max(0, newPouPostion);
        }

        /// <summary>
        /// Selects this node in the tree, then passes the DeepCopy result of the library item's
        /// type to the import service and calls SetApplyToFollowing(false). Returns true only when
        /// the item is one of the two library type items and an import service is present.
        /// </summary>
        protected virtual bool DropOnDutNodeFromLib(IDIATreeNodeItem libNode)
        {
            IoC.Get<ITreeViewManager>().SelectedItem = this;
            if (libNode is ProgrammingSyvoNiaDutItem)
            {
                ProgrammingSyvoNiaDutItem dutItem = (libNode as ProgrammingSyvoNiaDutItem);
                if (GlobalVarAndDutImport != null)
                {
                    GlobalVarAndDutImport.AddDutToProjectTree(dutItem.Dut.DeepCopy());
                    GlobalVarAndDutImport.SetApplyToFollowing(false);
                    return true;
                }
            }
            else if (libNode is ProgrammingUserDefinedLibraryDutItem)
            {
                ProgrammingUserDefinedLibraryDutItem dutItem = (libNode as ProgrammingUserDefinedLibraryDutItem);
                if (GlobalVarAndDutImport != null)
                {
                    GlobalVarAndDutImport.AddDutToProjectTree(dutItem.Dut.DeepCopy());
                    GlobalVarAndDutImport.SetApplyToFollowing(false);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first drag item that carries a library node is used for a library drop;
        /// otherwise every project item is moved beside this node. IsMoving stays true while the
        /// move runs.
        /// </summary>
        public override void Drop(DragInfo dropInfo)
        {
            if (this.CanNotEdit != null)
            {
                if (this.CanNotEdit())
                {
                    return;
                }
            }
            this.IsMoving = true;
            int newPouPosition = 0;
            TreeNodeItem draggedItem = null;
            bool isLibItem = false;

            IDIATreeNodeItem libitem = null;
            foreach (var item in dropInfo.DragItems)
            {
                if (item.Node is TreeNodeItem && (item.Node as TreeNodeItem).libNode != null)
                {
                    libitem = (item.Node as TreeNodeItem).libNode;
                    isLibItem = true;
                    break;
                }
            }
            if (isLibItem)
            {
                if (libitem is ProgrammingSyvoNiaDutItem || libitem is ProgrammingUserDefinedLibraryDutItem)
                {
                    this.DropOnDutNodeFromLib(libitem);
                }
                // After a library drop, this node stays selected.
                draggedItem = this;
            }
            else
            {
                foreach (var item in dropInfo.DragItems)
                {
                    // Type nodes are re-parented at the computed index, while folders are attached
                    // to this node's parent by assignment. The last dragged item ends up as the
                    // selection.
                    draggedItem = item.Node as TreeNodeItem;
                    if (item.Node is DutTreeNode)
                    {
                        newPouPosition = getNewPouPosByDrop(item, dropInfo.DropPosition);
                        draggedItem.SetParentNode(this.ParentNode, newPouPosition);
                    }
                    else if (item.Node is FolderTreeNode)
                    {
                        item.Node.ParentNode = this.ParentNode;
                    }
                }
            }
            // The parent is expanded and the selection moves to the kept or last moved node.
            ParentNode.IsExpanded = true;
            IoC.Get<ITreeViewManager>().SelectedItem = draggedItem;
            this.IsMoving = false;
        }

        /// <summary>
        /// Both raise OpenEditor with the current data, the same as a double-click.
        /// </summary>
        private void runRc_AddToProject()
        {
            OpenEditor?.Invoke(dutData);
        }

        private void runRc_Open()
        {
            OpenEditor?.Invoke(dutData);
        }
        #endregion PrivateMethod
    }
}
