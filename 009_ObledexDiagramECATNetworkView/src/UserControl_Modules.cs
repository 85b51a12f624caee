/*
 * Lets the user fill the slots of one device with modules, using two tree lists: slots on the
 * left, and on the right the modules that may be inserted into the selected slot, grouped under
 * group rows. UpdateFocus finds the device node for a building block and builds a ViewController
 * over its Slots. The ViewController mirrors each SlotInfo as a ViewModelSlot row and keeps image
 * collections keyed by row ID. The add and remove actions only call the device node. Slot rows and
 * images change when Slots.SlotHasModuleList raises CollectionChanged, which the ViewController
 * handles. Before the handle exists UpdateFocus only stores the block, so Load calls it again.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using Obledex.Diagram.ECAT.NetworkView.Properties;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using DevExpress.XtraTreeList.Columns;
using System.Collections.Specialized;
using DevExpress.Utils;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.ECAT.NetworkView
{
    internal sealed class UserControl_Modules : DevExpress.XtraEditors.XtraUserControl, ICaption
    {
        #region Nested member

        /// <summary>
        /// Adapter between one Slots object and the two tree lists. It subscribes to
        /// SlotHasModuleList in its constructor and unsubscribes in Dispose, so each instance must
        /// be disposed before it is replaced or dropped.
        /// </summary>
        private sealed class ViewController : PropertyObservable, IDisposable
        {
            public ViewController(Slots modules)
            {
                _modules = modules;
                // This subscription is the only path by which a module change reaches the slot
                // rows and their images.
                _modules.SlotHasModuleList.CollectionChanged += SlotChangedNotify;
                ViewModelSlotList = new BindingList<ViewModelSlot>();
                SlotImageCollection = new DevExpress.Utils.ImageCollection();
                ModuleImageCollection = new DevExpress.Utils.ImageCollection();

                InitializeViewModelList();
            }

            public BindingList<ViewModelSlot> ViewModelSlotList { get; private set; }

            /// <summary>
            /// Images are stored under the slot row's Guid string, and TreeListSlots_GetStateImage
            /// finds them by that key.
            /// </summary>
            public DevExpress.Utils.ImageCollection SlotImageCollection { get; private set; }

            /// <summary>
            /// Rebuilt on every GetCanInsertModuleList call and keyed by the module row's numeric
            /// ID as a string.
            /// </summary>
            public DevExpress.Utils.ImageCollection ModuleImageCollection { get; private set; }

            /// <summary>
            /// Builds a flat list in which each module row's ParentID is the ID of its group row,
            /// matching the tree list's default ID and ParentID field names. The shared image
            /// collection is cleared first, so keys from a previous list no longer resolve.
            /// </summary>
            public BindingList<ViewModelModule> GetCanInsertModuleList(uint index)
            {
                ModuleImageCollection.Clear();

                IReadOnlyList<EsiGroupModuleInfo> groupModuleList = _modules.GetCanInsertModuleList(index);
                BindingList<ViewModelModule> canInsertModuleList = new BindingList<ViewModelModule>();
                foreach (EsiGroupModuleInfo groupModule in groupModuleList)
                {
                    // Groups with no modules produce no row, so the tree never shows an empty
                    // group.
                    if (!groupModule.ModuleInfoList.Any())
                        continue;

                    // A group without its own image falls back to the unknown-device resource.
                    Image image = groupModule.GroupImage ?? Resources.ecat_unknown;
                    ViewModelModule rootNode = new ViewModelModule(groupModule.GroupClass, image);

                    ModuleImageCollection.Images.Add(rootNode.Image, rootNode.ID.ToString());
                    foreach (EsiModuleInfo moduleInfo in groupModule.ModuleInfoList)
                    {
                        // The ident is written as "#x" followed by eight upper-case hex digits,
                        // e.g. ident 0x1A2B gives "#x00001A2B". AddModuleToSlot parses this string
                        // back into a number.
                        string hexString = $"#x{moduleInfo.ModuleIdent:X8}";

                        // A module without its own image shows its group's image instead.
                        if (moduleInfo.ModuleImage == null)
                            image = rootNode.Image ?? Resources.ecat_unknown;
                        else
                            image = moduleInfo.ModuleImage;

                        ViewModelModule viewModelModule = new ViewModelModule(
                            name: moduleInfo.ModuleName,
                            image: image,
                            moduleClass: moduleInfo.ModuleClass,
                            ident: hexString,
                            description: moduleInfo.Description,
                            parentID: rootNode.ID);

                        ModuleImageCollection.Images.Add(viewModelModule.Image, viewModelModule.ID.ToString());
                        canInsertModuleList.Add(viewModelModule);
                    }

                    // The group row is appended after its children. Rows link through ParentID, so
                    // their position in the list does not decide the hierarchy.
                    canInsertModuleList.Add(rootNode);
                }

                return canInsertModuleList;
            }

            public bool IsNeedToUpdateModuleList(uint oldIndex, uint newIndex)
            {
                return _modules.IsNeedToUpdateModuleList(oldIndex, newIndex);
            }

            public void Dispose()
            {
                if (_modules != null)
                {
                    _modules.SlotHasModuleList.CollectionChanged -= SlotChangedNotify;
                }
            }

            /// <summary>
            /// Creates one row per SlotInfo, keeping the Slots order, and registers each row's
            /// image under its Guid so the image can be replaced in place later.
            /// </summary>
            private void InitializeViewModelList()
            {
                ViewModelSlotList.Clear();
                SlotImageCollection.Clear();
                foreach (SlotInfo slotInfo in _modules.SlotInfoList)
                {
                    // UI 使用的，對應 SlotInfoList 資料
                    ViewModelSlot viewModelSlot = new ViewModelSlot(slotInfo, _modules.GetSlotImage(slotInfo.Index));
                    // MinInstances is copied here because the ViewModelSlot constructor does not
                    // set it.
                    viewModelSlot.MinInstances = slotInfo.MinInstances;
                    SlotImageCollection.Images.Add(viewModelSlot.Image, viewModelSlot.ID.ToString());
                    ViewModelSlotList.Add(viewModelSlot);
                }
            }

            /// <summary>
            /// Rows are matched to changed SlotInfo items by Index. Items without a matching row
            /// are skipped.
            /// </summary>
            private void SlotChangedNotify(object sender, NotifyCollectionChangedEventArgs e)
            {
                // 當物件變化時候觸發
                // 這時候將模組指定到 UI (ViewModelSlotList)
                switch (e.Action)
                {
                    // Add and Replace are handled the same way: the row takes the new module, and
                    // its image is overwritten at the existing key's position.
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Replace:
                        foreach (SlotInfo rtuSlotInfo in e.NewItems)
                        {
                            // UI 使用的 ViewModelSlotList
                            ViewModelSlot ecatSlotUI = ViewModelSlotList.FirstOrDefault(x => x.Index == rtuSlotInfo.Index);
                            if (ecatSlotUI == null)
                                continue;

                            Module ecatModule = rtuSlotInfo.Module;
                            if (ecatModule == null)
                                return;

                            ecatSlotUI.AddModule(ecatModule);
                            // Replacing by index keeps the key list unchanged, so lookups in
                            // GetStateImage stay valid.
                            int imageIndex = SlotImageCollection.Images.Keys.IndexOf(ecatSlotUI.ID.ToString());
                            SlotImageCollection.Images[imageIndex] = ecatSlotUI.Image;
                        }
                        break;

                    // Remove clears the row's module, which resets its image to the slot's own
                    // image.
                    case NotifyCollectionChangedAction.Remove:
                        foreach (SlotInfo rtuSlotInfo in e.OldItems)
                        {
                            ViewModelSlot ecatSlotUI = ViewModelSlotList.FirstOrDefault(x => x.Index == rtuSlotInfo.Index);
                            if (ecatSlotUI == null)
                                continue;

                            ecatSlotUI.RemoveModule();
                            int imageIndex = SlotImageCollection.Images.Keys.IndexOf(ecatSlotUI.ID.ToString());
                            SlotImageCollection.Images[imageIndex] = ecatSlotUI.Image;
                        }
                        break;
                }
            }

            private readonly Slots _modules;
        }

        // 用於 UserInterface 滙入的資料
        internal class ViewModelModule : PropertyObservable, IDisposable
        {
            public ViewModelModule(string name, Image image, string moduleClass = "", string ident = "",
                string description = "", uint parentID = 0)
            {
                ParentID = parentID;
                ID = _autoID++;

                Name = name;
                Image = image;
                ModuleClass = moduleClass;
                ModuleIdent = ident;
                Description = description;
            }

            public uint ID { get; }

            public uint ParentID { get; }

            /// <summary>
            /// The only displayed property, bound to treeListColumn2's "Modules" field. For a
            /// module named "A" with ident "#x00000010" and description "B" it shows "A
            /// (#x00000010) - B". A root row shows only its name.
            /// </summary>
            public string Modules
            {
                get
                {
                    if (IsRoot)
                        return Name;

                    return $"{Name} ({ModuleIdent}) - {Description}";
                }
            }


            /// <summary>
            /// All properties marked with AutoGenerateField false stay out of the automatically
            /// created columns.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public string Name { get; }

            [Display(AutoGenerateField = false)]
            public Image Image { get; }

            [Display(AutoGenerateField = false)]
            public string ModuleIdent { get; }

            [Display(AutoGenerateField = false)]
            public string Description { get; }

            [Display(AutoGenerateField = false)]
            public string ModuleClass { get; }

            [Display(AutoGenerateField = false)]
            public bool IsRoot => ParentID == 0;

            public void Dispose()
            {
            }

            /// <summary>
            /// Shared by every instance and never reset, so IDs keep growing across list rebuilds
            /// and stay unique within one list.
            /// </summary>
            private static uint _autoID = 1;
        }

        // 用於 UserInterface 滙入的資料
        internal sealed class ViewModelSlot : PropertyObservable, IDisposable
        {
            /// <summary>
            /// The slot's own picture. It is shown while the slot is empty, or when the inserted
            /// module has no image.
            /// </summary>
            private Image _slotImage = Resources.ecat_unknown;

            /// <summary>
            /// The state is taken from the SlotInfo's current module. A new Guid becomes the image
            /// key for this row.
            /// </summary>
            public ViewModelSlot(SlotInfo slotInfo, Image slotImage = null)
            {
                Index = slotInfo.Index;
                Name = slotInfo.Name;
                _slotImage = slotImage ?? _slotImage;
                ID = Guid.NewGuid();

                if (slotInfo.Module != null)
                    SetModule(slotInfo.Module);
                else
                    UnsetModule();
            }

            /// <summary>
            /// Bound to treeListColumn1's "Slots" field. Slot 5 named "S" holding module "M" with
            /// ident "#x00000010" shows "005 S [M (#x00000010)]", and when empty it shows "005 S
            /// [--]".
            /// </summary>
            public string Slots
            {
                get
                {
                    string moduleInfo = Index.ToString("d3") + " " + Name;
                    if (HasModule)
                        moduleInfo += $" [{ModuleName} ({ModuleIdent})]";
                    else
                        moduleInfo += " [--]";

                    return moduleInfo;
                }
            }

            [Display(AutoGenerateField = false)]
            public string Name { get; }

            [Display(AutoGenerateField = false)] 
            public Guid ID { get; set; }

            [Display(AutoGenerateField = false)]
            public uint Index { get; }

            [Display(AutoGenerateField = false)]
            public Image Image { get; set; }

            [Display(AutoGenerateField = false)]
            public string ModuleName { get; private set; }

            [Display(AutoGenerateField = false)]
            public string ModuleIdent { get; private set; }

            /// <summary>
            /// A module counts only when both name and ident are non-empty. UnsetModule clears
            /// both.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public bool HasModule => !string.IsNullOrEmpty(ModuleName) && !string.IsNullOrEmpty(ModuleIdent);

            [Display(AutoGenerateField = false)]
            public uint MinInstances { get; set; }

            public void Dispose()
            {
            }

            /// <summary>
            /// Raises PropertyChanged for Slots so the bound row redraws its text. A null module
            /// leaves the row untouched.
            /// </summary>
            public void AddModule(Module module)
            {
                if (module == null)
                    return;

                SetModule(module);

                OnPropertyChanged(nameof(Slots));
            }

            public void RemoveModule()
            {
                UnsetModule();

                OnPropertyChanged(nameof(Slots));
            }

            /// <summary>
            /// Uses the same "#x" eight-digit format as the module list, so the replace dialog
            /// shows both idents alike.
            /// </summary>
            private void SetModule(Module module)
            {
                ModuleName = module.Name;
                ModuleIdent = $"#x{module.Ident:X8}";
                Image = module.Image ?? _slotImage;
            }

            private void UnsetModule()
            {
                ModuleName = string.Empty;
                ModuleIdent = string.Empty;
                Image = _slotImage;
            }
        }

        #endregion. Nested member

        /// <summary>
        /// Used only to find the device node whose Id matches the building block's NodeId.
        /// </summary>
        private readonly Network _network;
        private ViewController _viewController;
        private NodeInfo_ECAT_Device _deviceNode;
        /// <summary>
        /// Kept even when UpdateFocus returns early, so the Load handler can retry with it.
        /// </summary>
        private BuildingBlock _buildingBlock;

        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel4;
        private DevExpress.XtraEditors.SearchControl searchControl1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private MyRestrictTreeList treeListModules;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRemove;
        private DevExpress.XtraEditors.SimpleButton simpleButtonAdd;
        private MyRestrictTreeList treeListSlots;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.PopupMenu popupMenu1;

        /// <summary>
        /// ForceInitialize creates the designer columns now, so the header alignment reset below
        /// applies to them.
        /// </summary>
        public UserControl_Modules(Network network)
        {
            InitializeComponent();

            _network = network;

            // UI 設定
            treeListSlots.OptionsView.ShowIndicator = false;
            treeListSlots.OptionsView.ShowHorzLines = false;
            treeListSlots.OptionsView.ShowVertLines = false;
            treeListSlots.ForceInitialize();
            foreach (TreeListColumn column in treeListSlots.Columns)
            {
                column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
            }

            treeListModules.OptionsView.ShowIndicator = false;
            treeListModules.OptionsView.ShowHorzLines = false;
            treeListModules.OptionsView.ShowVertLines = false;
            treeListModules.ForceInitialize();
            foreach (TreeListColumn column in treeListModules.Columns)
            {
                column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
            }
        }

        public string Caption => UserInterface.ModuleTab;

        /// <summary>
        /// Stores the block first, then rebinds only when the handle exists and the node is an ECAT
        /// device. Any other node type leaves the previous binding in place.
        /// </summary>
        public void UpdateFocus(BuildingBlock buildingBlock)
        {
            _buildingBlock = buildingBlock;

            if (buildingBlock == null)
                return;

            if (!IsHandleCreated)
                return;

            IFieldBusNode node = _network.Nodes.FirstOrDefault(x => x.Id == _buildingBlock.NodeId);
            if (node is null)
                return;

            if (!(node is NodeInfo_ECAT_Device ecatDevice))
                return;

            _deviceNode = ecatDevice;
            // The old controller is disposed first so it stops listening to the previous device's
            // slots.
            _viewController?.Dispose();
            _viewController = new ViewController(_deviceNode.Slots);

            treeListSlots.DataSource = _viewController.ViewModelSlotList;
            treeListSlots.StateImageList = _viewController.SlotImageCollection;
            // The header alignment is reset again because assigning a data source can regenerate
            // columns.
            treeListSlots.Columns.ForEach(x => x.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default);
        }

        private void TreeListSlots_ShowingEditor(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// The Remove button follows the new slot's HasModule state. The module list is rebuilt
        /// only if the controller reports that the old and new index need different lists, so a
        /// module chosen in the list is not lost when moving between equivalent slots.
        /// </summary>
        private void TreeListSlots_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (treeListSlots.GetDataRecordByNode(e.Node) is ViewModelSlot viewModelSlot)
            {
                simpleButtonRemove.Enabled = viewModelSlot.HasModule;
                if (e.OldNode != null && treeListSlots.GetDataRecordByNode(e.OldNode) is ViewModelSlot oldVM)
                {
                    // 判斷 index 是否需要更新模組清單, 避免重設 List 導致選擇的模組不見
                    if (!_viewController.IsNeedToUpdateModuleList(oldVM.Index, viewModelSlot.Index))
                        return;
                }

                treeListModules.DataSource = _viewController.GetCanInsertModuleList(viewModelSlot.Index);
                // The tree is expanded before the image list is attached, so every group's
                // children are shown at once.
                treeListModules.ExpandAll();
                treeListModules.StateImageList = _viewController.ModuleImageCollection;

                treeListModules.Columns.ForEach(x => x.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default);
            }
            else
                simpleButtonRemove.Enabled = false;
        }

        private void TreeListSlots_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// The index is looked up by the row's Guid key. If the key is not found, IndexOf gives -1.
        /// </summary>
        private void TreeListSlots_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (treeListSlots.GetDataRecordByNode(e.Node) is ViewModelSlot rtuDbSlotView)
            {
                e.NodeImageIndex = _viewController.SlotImageCollection.Images.Keys.IndexOf(rtuDbSlotView.ID.ToString());
            }
        }

        private void TreeListModules_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (treeListModules.GetDataRecordByNode(e.Node) is ViewModelModule rtuDbModuleView)
            {
                e.NodeImageIndex = _viewController.ModuleImageCollection.Images.Keys.IndexOf(rtuDbModuleView.ID.ToString());
            }
        }

        /// <summary>
        /// The focus color is assigned after the selection color, so a focused row shows SELECTED
        /// even when it is also selected.
        /// </summary>
        private void TreeListModules_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        /// <summary>
        /// Cancelling every editor keeps both trees read-only.
        /// </summary>
        private void TreeListModules_ShowingEditor(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Adding is allowed only for module rows, never for group roots or empty focus.
        /// </summary>
        private void TreeListModules_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (treeListModules.GetDataRecordByNode(e.Node) is ViewModelModule moduleView)
            {
                simpleButtonAdd.Enabled = moduleView.IsRoot ? false : true;
            }
            else
                simpleButtonAdd.Enabled = false;
        }

        private void SimpleButtonAdd_Click(object sender, EventArgs e)
        {
            AddModuleToSlot();
        }

        /// <summary>
        /// Needs a non-root module and a slot row to be focused. The user confirms a replacement
        /// only if the slot is filled and prompts are enabled. The ident string is converted to a
        /// number before the device node is asked to insert the module.
        /// </summary>
        private void AddModuleToSlot()
        {
            if (!(treeListModules.GetDataRecordByNode(treeListModules.FocusedNode) is ViewModelModule node))
                return;

            if (node.IsRoot)
                return;

            if (!(treeListSlots.GetDataRecordByNode(treeListSlots.FocusedNode) is ViewModelSlot slot))
                return;

            if (slot.HasModule && EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                string current = $"[{slot.ModuleName} ({slot.ModuleIdent})]";
                string new_ = $"[{node.Name} ({node.ModuleIdent})]";
                var yesOrno = MyRestrictMessageBox.ShowDialog(string.Format(Message.ReplaceModuleConfrim, current, new_), Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (yesOrno == DialogResult.No)
                    return;
            }

            // Turns the "#x…" ident back into a number. A failed parse is logged as a warning and
            // nothing is inserted.
            var identDecimal = EsiReader.GetDecimalFromHexDec(node.ModuleIdent);
            if (!identDecimal.Result)
            {
                Log.Write(Level.Warning, identDecimal.ErrorMessage);
                return;
            }

            ulong ident = identDecimal.ReturnValue;
            // Narrowing through a string makes values above uint.MaxValue fail the parse and
            // return silently, instead of wrapping.
            if (!uint.TryParse(ident.ToString(), out uint identUint))
                return;

            MySplashScreenManager.ShowForm(UserInterface.AddingModule, "");
            // The slot row is not updated here. It changes only if the device's Slots then raise
            // SlotHasModuleList.CollectionChanged.
            MyResult result = _deviceNode.AddModuleToSlot(slot.Index, identUint);

            // The splash form is closed on both the failure and the success path.
            if (!result.Result)
            {
                MySplashScreenManager.CloseForm();
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            simpleButtonRemove.Enabled = slot.HasModule;
            MySplashScreenManager.CloseForm();
            // Moves focus to the next slot so several slots can be filled in a row.
            FocusNextNode();
        }

        private void TreeListModules_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            AddModuleToSlot();
        }

        private void SimpleButtonRemove_Click(object sender, EventArgs e)
        {
            RemoveModuleToSlot();
        }

        /// <summary>
        /// Needs a focused non-root module row and a focused slot that holds a module. Only the
        /// slot index is passed on. The confirmation dialog quotes the slot's display text.
        /// </summary>
        private void RemoveModuleToSlot()
        {
            if (!(treeListModules.GetDataRecordByNode(treeListModules.FocusedNode) is ViewModelModule node))
                return;

            if (node.IsRoot)
                return;

            if (!(treeListSlots.GetDataRecordByNode(treeListSlots.FocusedNode) is ViewModelSlot slot))
                return;

            if (!slot.HasModule)
                return;

            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                var yesOrno = MyRestrictMessageBox.ShowDialog(string.Format(Message.RemoveModule, slot.Slots), Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (yesOrno == DialogResult.No)
                    return;
            }

            MySplashScreenManager.ShowForm(UserInterface.RemovingTheModule, "");
            // As with adding, the slot row changes only through the controller's CollectionChanged
            // handler.
            _deviceNode.RemoveModuleToSlot(slot.Index);

            simpleButtonRemove.Enabled = slot.HasModule;
            MySplashScreenManager.CloseForm();
            FocusNextNode();
        }

        private void TreeListSlots_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            RemoveModuleToSlot();
        }

        /// <summary>
        /// At the last slot NextNode is null, and that null is what gets assigned to FocusedNode.
        /// </summary>
        private void FocusNextNode()
        {
            if (treeListSlots == null)
                return;
            if (treeListSlots.FocusedNode == null)
                return;

            treeListSlots.FocusedNode = treeListSlots.FocusedNode.NextNode;
        }

        /// <summary>
        /// Delete in the slot tree removes the module, with the same checks and prompt as the
        /// Remove button.
        /// </summary>
        private void TreeListSlots_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
                return;

            RemoveModuleToSlot();
        }

        /// <summary>
        /// Only a right click opens the expand/collapse menu, placed at the screen cursor position.
        /// </summary>
        private void TreeListModules_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            popupMenu1.ShowPopup(System.Windows.Forms.Cursor.Position);
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            treeListModules.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            treeListModules.CollapseAll();
        }

        /// <summary>
        /// Calls made before the handle existed only stored the block, so the stored block is
        /// applied here.
        /// </summary>
        private void UserControl_Modules_Load(object sender, EventArgs e)
        {
            UpdateFocus(_buildingBlock);
        }

        /// <summary>
        /// The controller is unsubscribed only when disposing with a designer container present,
        /// together with the container's components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                _viewController?.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Each tree has a single column bound by field name to the row property
        /// Slots or Modules. searchControl1 filters treeListModules, and the popup menu holds the
        /// collapse and expand items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Modules));
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel4 = new DevExpress.Utils.Layout.TablePanel();
            this.searchControl1 = new DevExpress.XtraEditors.SearchControl();
            this.treeListModules = new MyRestrictTreeList();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButtonRemove = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonAdd = new DevExpress.XtraEditors.SimpleButton();
            this.treeListSlots = new MyRestrictTreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).BeginInit();
            this.tablePanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListModules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListSlots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanel2
            // 
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            this.tablePanel2.Controls.Add(this.tablePanel4);
            this.tablePanel2.Controls.Add(this.tablePanel1);
            resources.ApplyResources(this.tablePanel2, "tablePanel2");
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 35F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            // 
            // tablePanel4
            // 
            this.tablePanel2.SetColumn(this.tablePanel4, 0);
            this.tablePanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 84.7F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15.3F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F)});
            this.tablePanel4.Controls.Add(this.searchControl1);
            this.tablePanel4.Controls.Add(this.labelControl1);
            resources.ApplyResources(this.tablePanel4, "tablePanel4");
            this.tablePanel4.Name = "tablePanel4";
            this.tablePanel2.SetRow(this.tablePanel4, 0);
            this.tablePanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // searchControl1
            // 
            this.searchControl1.Client = this.treeListModules;
            this.tablePanel4.SetColumn(this.searchControl1, 1);
            resources.ApplyResources(this.searchControl1, "searchControl1");
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Repository.ClearButton(),
                new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl1.Properties.Client = this.treeListModules;
            this.searchControl1.Properties.NullValuePrompt = resources.GetString("searchControl1.Properties.NullValuePrompt");
            this.tablePanel4.SetRow(this.searchControl1, 0);
            // 
            // treeListModules
            // 
            this.treeListModules.AlwaysExpanded = false;
            this.tablePanel1.SetColumn(this.treeListModules, 3);
            this.treeListModules.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                this.treeListColumn2});
            resources.ApplyResources(this.treeListModules, "treeListModules");
            this.treeListModules.Name = "treeListModules";
            this.treeListModules.OptionsBehavior.SmartMouseHover = false;
            this.treeListModules.OptionsCustomization.AllowColumnMoving = false;
            this.treeListModules.OptionsCustomization.AllowFilter = false;
            this.treeListModules.OptionsCustomization.AllowSort = false;
            this.treeListModules.OptionsMenu.EnableColumnMenu = false;
            this.treeListModules.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListModules.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListModules.OptionsSelection.SelectNodesOnRightClick = true;
            this.tablePanel1.SetRow(this.treeListModules, 0);
            this.treeListModules.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListModules.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.TreeListModules_GetStateImage);
            this.treeListModules.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListModules_NodeCellStyle);
            this.treeListModules.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListModules_FocusedNodeChanged);
            this.treeListModules.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListModules_ShowingEditor);
            this.treeListModules.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListModules_MouseClick);
            this.treeListModules.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeListModules_MouseDoubleClick);
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "Modules";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.tablePanel4.SetColumn(this.labelControl1, 0);
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            this.tablePanel4.SetRow(this.labelControl1, 0);
            // 
            // tablePanel1
            // 
            this.tablePanel2.SetColumn(this.tablePanel1, 0);
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F)});
            this.tablePanel1.Controls.Add(this.tablePanel3);
            this.tablePanel1.Controls.Add(this.treeListModules);
            this.tablePanel1.Controls.Add(this.treeListSlots);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel2.SetRow(this.tablePanel1, 1);
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            // 
            // tablePanel3
            // 
            this.tablePanel1.SetColumn(this.tablePanel3, 2);
            this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            this.tablePanel3.Controls.Add(this.simpleButtonRemove);
            this.tablePanel3.Controls.Add(this.simpleButtonAdd);
            resources.ApplyResources(this.tablePanel3, "tablePanel3");
            this.tablePanel3.Name = "tablePanel3";
            this.tablePanel1.SetRow(this.tablePanel3, 0);
            this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 10F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 90F)});
            // 
            // simpleButtonRemove
            // 
            this.tablePanel3.SetColumn(this.simpleButtonRemove, 0);
            resources.ApplyResources(this.simpleButtonRemove, "simpleButtonRemove");
            this.simpleButtonRemove.ImageOptions.Image = Resources.cancel_32x32;
            this.simpleButtonRemove.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.simpleButtonRemove.Name = "simpleButtonRemove";
            this.tablePanel3.SetRow(this.simpleButtonRemove, 2);
            this.simpleButtonRemove.Click += new System.EventHandler(this.SimpleButtonRemove_Click);
            // 
            // simpleButtonAdd
            // 
            resources.ApplyResources(this.simpleButtonAdd, "simpleButtonAdd");
            this.tablePanel3.SetColumn(this.simpleButtonAdd, 0);
            this.simpleButtonAdd.ImageOptions.Image = Resources.prev_32x32;
            this.simpleButtonAdd.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.simpleButtonAdd.Name = "simpleButtonAdd";
            this.tablePanel3.SetRow(this.simpleButtonAdd, 1);
            this.simpleButtonAdd.Click += new System.EventHandler(this.SimpleButtonAdd_Click);
            // 
            // treeListSlots
            // 
            this.treeListSlots.AlwaysExpanded = false;
            this.tablePanel1.SetColumn(this.treeListSlots, 1);
            this.treeListSlots.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                this.treeListColumn1});
            resources.ApplyResources(this.treeListSlots, "treeListSlots");
            this.treeListSlots.Name = "treeListSlots";
            this.treeListSlots.OptionsBehavior.SmartMouseHover = false;
            this.treeListSlots.OptionsCustomization.AllowColumnMoving = false;
            this.treeListSlots.OptionsCustomization.AllowFilter = false;
            this.treeListSlots.OptionsCustomization.AllowSort = false;
            this.treeListSlots.OptionsMenu.EnableColumnMenu = false;
            this.treeListSlots.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListSlots.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListSlots.OptionsSelection.SelectNodesOnRightClick = true;
            this.tablePanel1.SetRow(this.treeListSlots, 0);
            this.treeListSlots.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListSlots.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.TreeListSlots_GetStateImage);
            this.treeListSlots.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListSlots_NodeCellStyle);
            this.treeListSlots.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListSlots_FocusedNodeChanged);
            this.treeListSlots.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListSlots_ShowingEditor);
            this.treeListSlots.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeListSlots_KeyDown);
            this.treeListSlots.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeListSlots_MouseDoubleClick);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "Slots";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.DrawSizeGrip = true;
            this.bar1.OptionsBar.MinHeight = 40;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                this.barButtonItemCollapseAll,
                this.barButtonItemExpandAll});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 0;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // barButtonItemExpandAll
            // 
            resources.ApplyResources(this.barButtonItemExpandAll, "barButtonItemExpandAll");
            this.barButtonItemExpandAll.Id = 1;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // UserControl_Modules
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanel2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_Modules";
            this.Load += new System.EventHandler(this.UserControl_Modules_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).EndInit();
            this.tablePanel4.ResumeLayout(false);
            this.tablePanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListModules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListSlots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
