/*
 * Builds a purchasing list for each master node of the project. It shows one check button per
 * master node, a product tree and a fittings tree for the checked node, and an export of both to
 * an .xlsx sheet. The constructor makes a ViewController per master node: product rows are grouped
 * by name from the station's purchasing list, and fitting rows are totals taken from each
 * product's PartList. Checking a button binds that node's two lists to the trees, and the
 * part-setting button opens Form_Fitting and then rebuilds the fitting totals. PartList splits a
 * product's quantity between transistor and relay switches, and Switch checks per-part counts
 * against their totals.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Station;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
//209 using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using HWCONFIG.Project;
//209 using HWCONFIG.View.ToolBar.BOMList;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HWCONFIG.Properties;

namespace HWCONFIG.View.ToolBar.PurchasingList
{
    internal sealed partial class Form_PurchasingList : MyRestoreXtraForm
    {
        #region --- 欄位 ---

        /// <summary>
        /// Node whose button is checked first when the form opens. Null means the first button
        /// enumerated from _actionDictionary is checked instead.
        /// </summary>
        private readonly Guid? _nodeId;
        /// <summary>
        /// Maps each node button to that node's controller. Button_Click and export look up the
        /// controller by the button instance, so keys compare by reference.
        /// </summary>
        private readonly Dictionary<CheckButton, ViewController> _actionDictionary;
        /// <summary>
        /// Button of the node now shown in the trees. It stays null if no button was checked, and
        /// export then does nothing.
        /// </summary>
        private CheckButton _focusButton;
        /// <summary>
        /// Set when the part-setting dialog is opened and cleared when export starts. FormClosing
        /// asks for confirmation only while it is true.
        /// </summary>
        private bool _isEdited;

        #endregion

        #region --- 建構函式 ---

        public Form_PurchasingList(Guid? nodeId)
        {
            // Controls must exist before the icon, the tree options and the node buttons below are
            // set on them.
            this.InitializeComponent();

            // Builds the window icon from the bitmap resource's icon handle.
            Icon = Icon.FromHandle(Resources.buy_32x32.GetHicon());

            // Finishes the DevExpress tree initialization before InitializeControl changes options
            // and a button check binds data to the trees.
            this.treeListProduct.ForceInitialize();
            this.treeListFitting.ForceInitialize();

            _actionDictionary = new Dictionary<CheckButton, ViewController>();

            _nodeId = nodeId;
            // The timestamp uses a 12-hour clock with an AM/PM designator, for example "2024/03/05
            // 02:07:09 PM". It is taken once here and later written to cell A2 on export.
            this.textEditDate.Text = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss tt");
            // Fills _actionDictionary with one button and controller per master node. The
            // selection logic below needs those entries.
            this.InitializeControl();

            // With no master nodes there are no buttons, so nothing is checked and both trees stay
            // unbound.
            if (this._actionDictionary.Any())
            {
                if (!nodeId.HasValue)
                {
                    // Checking fires CheckedChanged, which runs Button_Click and binds this node's
                    // lists to the trees.
                    this._actionDictionary.First().Key.Checked = true;
                    this._focusButton = this._actionDictionary.First().Key;
                }
                else
                {
                    // Finds the button whose Tag holds the requested node id. If none matches, no
                    // button is checked and _focusButton stays null.
                    foreach (var button in this._actionDictionary)
                    {
                        // AddNodeButton always stores the node's Guid in Tag, so this unboxing
                        // cast matches what it set.
                        Guid key = (Guid)button.Key.Tag;

                        // Nullable Equals compares the wrapped Guid with the boxed key, so a null
                        // nodeId never reaches this branch.
                        if (nodeId.Equals(key))
                        {
                            button.Key.Checked = true;
                            this._focusButton = button.Key;

                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region # 方法 #

        /// <summary>
        /// Enables editing on both trees so the custom cell editors can receive clicks. It then
        /// builds a button and a controller for every master node that the station reports.
        /// </summary>
        private void InitializeControl()
        {
            this.treeListProduct.OptionsBehavior.Editable = true;
            this.treeListProduct.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeListProduct.OptionsView.ShowIndicator = false;

            this.treeListFitting.OptionsBehavior.Editable = true;
            this.treeListFitting.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeListFitting.OptionsView.ShowIndicator = false;

            // Ids come from the station; each id is checked again against its own node below.
            var nodeids = UserProject.Station.GetAllMasterNodeId();

            foreach (Guid nodeId in nodeids)
            {
                var nodeOperator = UserProject.Node.GetNodeOperator(nodeId);
                var moduleBase = nodeOperator.GetMainModuleBase();

                // Only nodes whose Node reports itself as master get a button, even though the ids
                // came from the master list.
                if (nodeOperator.Node.IsMasterNode())
                {
                    this.InitializeActionDictionary(moduleBase, nodeId);
                }
            }
        }

        /// <summary>
        /// Pairs a new ViewController with a new button for the node. The controller's constructor
        /// already computes the product and fitting lists at this point.
        /// </summary>
        private void InitializeActionDictionary(ModuleBase moduleBase, Guid nodeId)
        {
            // Building the controller here reads the station's purchasing list, so every master
            // node's lists are computed when the form opens, not when its button is clicked.
            ViewController viewController = new ViewController(nodeId);
            CheckButton checkButton = this.AddNodeButton(moduleBase, nodeId);

            this._actionDictionary.Add(checkButton, viewController);
        }

        /// <summary>
        /// Creates the node's check button, labelled with the name of the station that holds the
        /// node, and adds it to the scrollable panel.
        /// </summary>
        private CheckButton AddNodeButton(ModuleBase mainModuleBase, Guid nodeId)
        {
            var nodeOperator = UserProject.Node.GetNodeOperator(nodeId);
            string name = nodeOperator.Node.NodeName;
            string productType = nodeOperator.Node.NodeProductType;

            // Each call takes a new button from NodeCheckButton.GetButton.
            var checkButton = SolsaVel.Common.CustomUI.NodeCheckButton.GetButton();

            checkButton.Name = nodeOperator.Node.NodeName;

            Guid stationId = UserProject.Station.GetStationIdOfNode(nodeId);
            checkButton.Text = UserProject.Station.GetStationName(stationId);
            // The constructor later compares this Tag with its nodeId argument to choose the first
            // checked button.
            checkButton.Tag = nodeId;
            // All node buttons share group 0, so checking one unchecks the others in the
            // DevExpress check-button group.
            checkButton.GroupIndex = 0;
            // The handler is hooked to CheckedChanged, so it also runs when the constructor sets
            // Checked in code.
            checkButton.CheckedChanged += this.Button_Click;

            this.scrollableControlTarget.Controls.Add(checkButton);
            // Moves the new button to index 0 of the panel's controls, ahead of the buttons added
            // before it.
            this.scrollableControlTarget.Controls.SetChildIndex(checkButton, 0);

            return checkButton;
        }

        /// <summary>
        /// Rebinds both trees to the sender's controller lists and records the sender as the
        /// focused button, which export and the part-setting button later read.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            // Both trees are suspended before their data sources are swapped, so each redraws only
            // once, at its EndUpdate.
            this.treeListProduct.BeginUpdate();
            this.treeListFitting.BeginUpdate();

            var button = (sender as CheckButton);
            this._focusButton = button;
            ViewController viewController = this._actionDictionary[this._focusButton];

            this.treeListProduct.DataSource = viewController.ProductViewModelList;
            this.treeListProduct.EndUpdate();
            // Expanding after EndUpdate lets all nodes of the new source be expanded; the product
            // tree's BeforeCollapse handler keeps them expanded.
            this.treeListProduct.ExpandAll();
            // Row height is 28 logical units converted by DPI.LogicalToDeviceUnits, plus 2.
            this.treeListProduct.RowHeight = DPI.LogicalToDeviceUnits(28) + 2;

            this.treeListFitting.DataSource = viewController.FittingViewModelList;
            this.treeListFitting.EndUpdate();
            this.treeListFitting.ExpandAll();
            this.treeListFitting.RowHeight = DPI.LogicalToDeviceUnits(28) + 2;
        }

        /// <summary>
        /// Gives each product cell its editor. Name and Description get read-only memo editors,
        /// Quantity gets a read-only text editor, and Fitting gets a button that is enabled only
        /// when the product has transistor or relay parts.
        /// </summary>
        private void TreeListProduct_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var item = treeListProduct.GetDataRecordByNode(e.Node) as VM_PurchasingList;
            var fieldName = e.Column.FieldName;

            // nameof is resolved at compile time, so these comparisons do not read item even if it
            // is null.
            if (fieldName is nameof(item.Name) || fieldName is nameof(item.Description))
            {
                // A new editor is made on every call, and NullText of a space shows empty cells as
                // blank.
                e.RepositoryItem = new RepositoryItemMemoEdit()
                {
                    NullText = " ",
                    ReadOnly = true
                };
            }
            else if (fieldName is nameof(item.Quantity))
            {
                e.RepositoryItem = new RepositoryItemTextEdit()
                {
                    NullText = " ",
                    ReadOnly = true
                };
            }
            else if (fieldName is nameof(item.Fitting))
            {
                // A product that lists at least one cable or board item for either switch kind
                // gets an enabled button. The non-short-circuit | evaluates both checks.
                bool isSupport = item.PartList.IsSupportSwitch(FittingType.Transistor) | item.PartList.IsSupportSwitch(FittingType.Relay);

                // Hiding the text editor leaves only the button visible in the cell.
                RepositoryItemButtonEdit repositoryItemButtonEdit = new RepositoryItemButtonEdit()
                {
                    TextEditStyle = TextEditStyles.HideTextEditor,
                };

                if (isSupport)
                {
                    // Only enabled buttons get the click handler that opens the fitting dialog.
                    repositoryItemButtonEdit.Click += this.ButtonFitting_Click;
                }
                else
                {
                    repositoryItemButtonEdit.Buttons[0].Enabled = false;
                }

                repositoryItemButtonEdit.Buttons[0].Kind = ButtonPredefines.Glyph;
                repositoryItemButtonEdit.Buttons[0].Caption = UserInterface.PartSetting;
                e.RepositoryItem = repositoryItemButtonEdit;
            }
        }

        /// <summary>
        /// Opens the fitting dialog for the product row focused in the product tree. It then
        /// rebuilds the focused node's fitting totals so the fittings tree shows the new switch
        /// split.
        /// </summary>
        private void ButtonFitting_Click(object sender, EventArgs e)
        {
            // Set before the dialog opens, so closing the form will ask for confirmation even if
            // the dialog makes no change.
            this._isEdited = true;
            var productViewModel = this.treeListProduct.GetDataRecordByNode(this.treeListProduct.FocusedNode) as VM_PurchasingList;
            Form_Fitting form = new Form_Fitting(productViewModel);
            // Modal, so the lines below run only after the dialog closes.
            form.ShowDialog(this);

            // Fitting totals are derived data, so they are rebuilt from every product's PartList
            // rather than patched.
            this._actionDictionary[this._focusButton].InitialPurchaseViewModel();
            // The BindingList was cleared and refilled in place, so a refresh is enough and the
            // data source stays bound.
            this.treeListFitting.RefreshDataSource();
        }

        /// <summary>
        /// Hooked only to the product tree, which keeps every product node expanded.
        /// </summary>
        private void TreeListPurchasingList_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {
            e.CanCollapse = false;
        }

        private void SimpleButtonFinish_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes the focused node's product and fitting rows to a new .xlsx file chosen by the
        /// user, then opens Explorer with the file selected.
        /// </summary>
        private void SimpleButtonExport_Click(object sender, EventArgs e)
        {
            if (this._focusButton == null)
            {
                return;
            }

            // The edit flag is cleared here, before the save dialog, whether or not a file is
            // written.
            this._isEdited = false;
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "Purchasing List|*.xlsx",
                Title = UserInterface.Export
            };

            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                FileInfo newFile = new FileInfo(saveFileDialog.FileName);

                try
                {
                    // Deleting an existing file first makes the ExcelPackage start an empty
                    // workbook instead of opening the old one.
                    if (File.Exists(saveFileDialog.FileName))
                    {
                        File.Delete(saveFileDialog.FileName);
                    }

                    using (var package = new OfficeOpenXml.ExcelPackage(newFile))
                    {
                        ViewController viewController = this._actionDictionary[this._focusButton];
                        var moduleBase = UserProject.Node.GetNodeOperator(viewController.NodeId).GetMainModuleBase();
                        // The sheet, and cell A1, take the name of the node's main module product.
                        string sheetName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                        package.Workbook.Worksheets.Add(sheetName);
                        var worksheet = package.Workbook.Worksheets[sheetName];

                        worksheet.Cells["A1"].Value = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                        worksheet.Cells["A2"].Value = this.textEditDate.Text;
                        worksheet.Cells["A3"].Value = this.treeListColumnName.Caption;
                        worksheet.Cells["B3"].Value = this.treeListColumnDescription.Caption;
                        worksheet.Cells["C3"].Value = this.treeListColumnQuantity.Caption;
                        // Row 3 holds the headers: the tree's Name, Description and Quantity
                        // captions, and a Remark header in column D that gets no values below it.
                        worksheet.Cells["D3"].Value = UserInterface.Remark;

                        // Data rows start under the header row. For example, two products and
                        // three fittings fill rows 4–5 and then 6–8.
                        int rowIndex = 4;

                        foreach (VM_PurchasingList productViewModel in this._actionDictionary[this._focusButton].ProductViewModelList)
                        {
                            worksheet.Cells[rowIndex, 1].Value = productViewModel.Name;
                            worksheet.Cells[rowIndex, 2].Value = productViewModel.Description;
                            worksheet.Cells[rowIndex, 3].Value = productViewModel.Quantity;
                            rowIndex++;
                        }

                        // Fitting rows follow the product rows directly, with no separator row.
                        foreach (VM_PurchasingPartList fittingViewModel in this._actionDictionary[this._focusButton].FittingViewModelList)
                        {
                            worksheet.Cells[rowIndex, 1].Value = fittingViewModel.Name;
                            worksheet.Cells[rowIndex, 2].Value = fittingViewModel.Description;
                            worksheet.Cells[rowIndex, 3].Value = fittingViewModel.Quantity;
                            rowIndex++;
                        }

                        package.Save();
                        // Explorer's /select switch opens the folder with the saved file
                        // highlighted. The path is quoted so spaces in it survive.
                        var direct = "/select, \"" + saveFileDialog.FileName + "\"";

                        // The using block disposes the returned Process handle at once; Explorer
                        // keeps running.
                        using (System.Diagnostics.Process.Start("explorer.exe", direct)) { }
                    }
                }
                catch (IOException error)
                {
                    // Only IOException is caught, for example when the target file is open
                    // elsewhere and cannot be deleted or written.
                    MyRestrictMessageBox.ShowDialog(error.Message, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// If the part-setting dialog was opened since the last export, asks before closing, and a
        /// No answer cancels the close.
        /// </summary>
        private void Form_PurchasingList_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this._isEdited)
            {
                if (MyRestrictMessageBox.ShowDialog(Message.CheckClosePurchasingList, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Gives the fittings tree read-only memo editors for Name and Description. Quantity keeps
        /// its default editor.
        /// </summary>
        private void TreeListFitting_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            object data = this.treeListFitting.GetDataRecordByNode(e.Node);

            var item = data as VM_PurchasingPartList;
            var fieldName = e.Column.FieldName;

            if (fieldName is nameof(item.Name) || fieldName is nameof(item.Description))
            {
                e.RepositoryItem = new RepositoryItemMemoEdit()
                {
                    NullText = " ",
                    ReadOnly = true
                };
            }
        }

        #endregion

        #region # 類別 #

        #region # ViewController #

        /// <summary>
        /// Holds one master node's purchasing data: product rows grouped by name from the station's
        /// purchasing list, and fitting rows totalled from those products. The lists are
        /// BindingLists so the bound trees follow Clear and Add.
        /// </summary>
        internal sealed class ViewController : PropertyObservable
        {
            #region # 建構函式 #   

            public ViewController(Guid nodeId)
            {
                NodeId = nodeId;
                ProductViewModelList = new BindingList<VM_PurchasingList>();
                FittingViewModelList = new BindingList<VM_PurchasingPartList>();

                // Products must be built first, because the fitting totals are computed from each
                // product's PartList and PurchaseList.
                this.InitialProductViewModel();
                this.InitialPurchaseViewModel();
            }

            #endregion

            #region # 屬性 #

            public BindingList<VM_PurchasingList> ProductViewModelList { get; set; }
            public BindingList<VM_PurchasingPartList> FittingViewModelList { get; set; }

            /// <summary>
            /// The export reads this id to find the node's main module and name the sheet after it.
            /// </summary>
            public Guid NodeId { get; }

            #endregion

            #region # 方法 #

            /// <summary>
            /// Clears and rebuilds the fitting totals. For every product with a purchase list it
            /// adds the transistor and relay part counts, then the necessary items scaled by the
            /// product quantity. Rows are merged by Name, so equal names from different products
            /// add into one row.
            /// </summary>
            public void InitialPurchaseViewModel()
            {
                this.FittingViewModelList.Clear();

                foreach (var productViewModel in this.ProductViewModelList)
                {
                    // Products without a purchase list add nothing to the fitting totals.
                    if (productViewModel.PurchaseList != null)
                    {
                        InitialPartList(productViewModel.PartList.Transistor, productViewModel.PurchaseList.Transistor);
                        InitialPartList(productViewModel.PartList.Relay, productViewModel.PurchaseList.Relay);
                        InitialNecessaryItemsList(productViewModel.PurchaseList.NecessaryItems, productViewModel.Quantity);
                    }
                }

                // Adds each nonzero per-id cable and board count of one switch to the fitting row
                // named after the matching purchase item, creating that row with quantity 0 if it
                // is missing.
                void InitialPartList(Switch switchDevice, IPurchase purchase)
                {
                    foreach (var cable in switchDevice.CableCountList)
                    {
                        // Zero counts are skipped, so parts with no count never get a row.
                        if (cable.Value != 0)
                        {
                            // The switch map is keyed by purchase item Id, so the id is looked up
                            // to get the item's name and detail name.
                            IPurchaseItem ddfCable = purchase.Cable.PurchaseItemList.FirstOrDefault(x => x.Id == cable.Key);

                            var fittingViewModel = this.FittingViewModelList.FirstOrDefault(x => x.Name == ddfCable.Name);

                            if (fittingViewModel == null)
                            {
                                fittingViewModel = new VM_PurchasingPartList(ddfCable.Name, ddfCable.DetailName);
                                this.FittingViewModelList.Add(fittingViewModel);
                            }

                            fittingViewModel.Quantity += cable.Value;
                        }
                    }

                    foreach (var board in switchDevice.BoardCountList)
                    {
                        if (board.Value != 0)
                        {
                            IPurchaseItem ddfBoard = purchase.Board.PurchaseItemList.FirstOrDefault(x => x.Id == board.Key);
                            var fittingViewModel = this.FittingViewModelList.FirstOrDefault(x => x.Name == ddfBoard.Name);

                            if (fittingViewModel == null)
                            {
                                fittingViewModel = new VM_PurchasingPartList(ddfBoard.Name, ddfBoard.DetailName);
                                this.FittingViewModelList.Add(fittingViewModel);
                            }

                            fittingViewModel.Quantity += board.Value;
                        }
                    }
                }

                // Adds the first cable item and the first board item of the necessary items. Each
                // is scaled by its per-unit Count times the product quantity.
                void InitialNecessaryItemsList(IPurchase purchase, uint count)
                {
                    IPurchaseItem ddfCable = purchase.Cable.PurchaseItemList.FirstOrDefault();

                    if (ddfCable != null)
                    {
                        var fittingViewModel = this.FittingViewModelList.FirstOrDefault(x => x.Name == ddfCable.Name);

                        if (fittingViewModel == null)
                        {
                            fittingViewModel = new VM_PurchasingPartList(ddfCable.Name, ddfCable.DetailName);
                            this.FittingViewModelList.Add(fittingViewModel);
                        }

                        // For example, two products that both need cable "X" with Count 1, at
                        // quantities 3 and 2, give an "X" row of 3 + 2 = 5.
                        fittingViewModel.Quantity += purchase.Cable.Count * count;
                    }

                    IPurchaseItem ddfBoard = purchase.Board.PurchaseItemList.FirstOrDefault();

                    if (ddfBoard != null)
                    {
                        var fittingViewModel = this.FittingViewModelList.FirstOrDefault(x => x.Name == ddfBoard.Name);

                        if (fittingViewModel == null)
                        {
                            fittingViewModel = new VM_PurchasingPartList(ddfBoard.Name, ddfBoard.DetailName);
                            this.FittingViewModelList.Add(fittingViewModel);
                        }

                        fittingViewModel.Quantity += purchase.Board.Count * count;
                    }
                }
            }

            /// <summary>
            /// Reads the station's purchasing list for this node and turns it into one row per
            /// distinct name. A repeated name adds 1 to the first row's quantity.
            /// </summary>
            private void InitialProductViewModel()
            {
                void AddPurchasingItem(string name, string description, IPurchaseList purchaseList)
                {
                    // Products are grouped by Name only; a later entry with the same name keeps
                    // the first entry's description and purchase list.
                    var productViewModel = this.ProductViewModelList.FirstOrDefault(x => x.Name == name);

                    if (productViewModel == null)
                    {
                        VM_PurchasingList purchaseProduct = new VM_PurchasingList(name, description, purchaseList);
                        this.ProductViewModelList.Add(purchaseProduct);
                    }
                    else
                    {
                        // Setting Quantity resets that product's PartList to its default split for
                        // the new module count.
                        productViewModel.Quantity++;
                    }
                }

                Guid stationId = UserProject.Station.GetStationIdOfNode(this.NodeId);
                var purchasingList = UserProject.GetPurchasingList(stationId);

                foreach (var purchasingItem in purchasingList.GetPurchasingList())
                {
                    AddPurchasingItem(purchasingItem.Name, purchasingItem.Description, purchasingItem.PurchaseList);
                }
            }

            #endregion
        }

        #endregion

        #region #PartList #

        /// <summary>
        /// Splits a product's module count between transistor and relay switches. It also keeps
        /// per-part cable and board counts for each switch, derived from the per-unit counts in
        /// SwitchList.
        /// </summary>
        internal class PartList : PropertyObservable
        {
            #region # 欄位 #

            /// <summary>
            /// Copy taken by BeginEdit. CancelEdit reads it, so BeginEdit must run first.
            /// </summary>
            private PartList _backup;

            #endregion

            #region # 建構函式 #

            public PartList(uint modulesCount, IPurchaseList switchList)
            {
                // ModuleCount and SwitchList must be set before SetDefault, which reads both.
                this.ModuleCount = modulesCount;
                this.SwitchList = switchList;

                Transistor = new Switch();
                Relay = new Switch();

                // With a null SwitchList, SetDefault returns at once and all counts stay 0.
                this.SetDefault();
            }

            /// <summary>
            /// Copy constructor used only by Clone. SwitchList is shared, not copied. The deep-cloned
            /// switches carry the counts with the cable and board maps as they are.
            /// </summary>
            private PartList(PartList partList)
            {
                SwitchList = partList.SwitchList;
                ModuleCount = partList.ModuleCount;
                Relay = partList.Relay.DeepClone();
                Transistor = partList.Transistor.DeepClone();
            }

            #endregion

            #region # 屬性 #

            /// <summary>
            /// Number of modules using a transistor switch. The setter also recomputes the
            /// transistor cable and board counts and gives the rest of the modules to the relay.
            /// </summary>
            public uint TransistorCount
            {
                get
                {
                    // An unsupported kind always reads as 0, and its setter ignores writes.
                    if (!IsSupportSwitch(FittingType.Transistor))
                    {
                        return 0;
                    }

                    return Transistor.Count;
                }
                set
                {
                    if (!IsSupportSwitch(FittingType.Transistor))
                    {
                        return;
                    }

                    uint tempCount = Transistor.Count;

                    // A value above ModuleCount is not clamped down; it resets the count to 0. For
                    // example, with 4 modules, setting 5 gives 0 transistors and then 4 relays.
                    if (value > this.ModuleCount)
                    {
                        Transistor.Count = 0;
                    }
                    else
                    {
                        Transistor.Count = value;
                    }

                    if (SwitchList.Transistor.Cable.PurchaseItemList.Any())
                    {
                        uint cableId = 0;

                        // The cable with Id 0 is preferred. Without one, the first listed cable
                        // takes all of the count.
                        IPurchaseItem ddfCableItem = SwitchList.Transistor.Cable.PurchaseItemList.Where(x => x.Id == 0).FirstOrDefault();

                        if (ddfCableItem == null)
                        {
                            cableId = SwitchList.Transistor.Cable.PurchaseItemList.First().Id;
                        }
                        else
                        {
                            cableId = ddfCableItem.Id;
                        }

                        // For example, a per-unit cable Count of 2 with 3 transistors gives 6
                        // cables.
                        uint cableCount = SwitchList.Transistor.Cable.Count * Transistor.Count;

                        // Every known cable id is reset to 0 first, so only the chosen id carries
                        // the count and the map sums to TotalCableCount.
                        this.InitialCableCount(Transistor, SwitchList.Transistor);
                        Transistor.CableCountList[cableId] = cableCount;
                        Transistor.TotalCableCount = cableCount;
                    }

                    if (SwitchList.Transistor.Board.PurchaseItemList.Any())
                    {
                        // Boards always go to the first listed board item.
                        uint boardId = SwitchList.Transistor.Board.PurchaseItemList.First().Id;
                        uint boardCount = SwitchList.Transistor.Board.Count * Transistor.Count;

                        this.InitialBoardCount(Transistor, SwitchList.Transistor);
                        Transistor.BoardCountList[boardId] = boardCount;
                        Transistor.TotalBoardCount = boardCount;
                    }

                    // The relay gets the rest only when the requested value differs from the old
                    // count. This stops the mutual updates. For example, with 4 modules, 4 → 3
                    // transistors sets relay 1; the relay setter then sets transistor 4 − 1 = 3,
                    // which equals its old count, so it stops.
                    if (tempCount != value)
                    {
                        RelayCount = this.ModuleCount - Transistor.Count;
                    }

                    this.OnPropertyChanged(nameof(this.TransistorCount));
                }
            }

            /// <summary>
            /// Mirror of TransistorCount for relay switches. When a write changes the count, the
            /// rest of the modules go to the transistor.
            /// </summary>
            public uint RelayCount
            {
                get
                {
                    if (!IsSupportSwitch(FittingType.Relay))
                    {
                        return 0;
                    }

                    return Relay.Count;
                }
                set
                {
                    if (!IsSupportSwitch(FittingType.Relay))
                    {
                        return;
                    }

                    uint tempCount = Relay.Count;

                    // As with transistors, a value above ModuleCount resets the count to 0 instead
                    // of clamping it.
                    if (value > this.ModuleCount)
                    {
                        Relay.Count = 0;
                    }
                    else
                    {
                        Relay.Count = value;
                    }

                    if (SwitchList.Relay.Cable.PurchaseItemList.Any())
                    {
                        uint cableId = 0;

                        // The cable with Id 0 is preferred. Without one, the first listed cable
                        // gets the whole relay cable count.
                        IPurchaseItem ddfCableItem = SwitchList.Relay.Cable.PurchaseItemList.Where(x => x.Id == 0).FirstOrDefault();

                        if (ddfCableItem == null)
                        {
                            cableId = SwitchList.Relay.Cable.PurchaseItemList.First().Id;
                        }
                        else
                        {
                            cableId = ddfCableItem.Id;
                        }

                        // Per-unit cable count times relay modules; for example, 1 × 4 relays
                        // gives 4.
                        uint cableCount = SwitchList.Relay.Cable.Count * Relay.Count;

                        // Resetting every cable id to 0 keeps old counts from staying under other
                        // ids.
                        this.InitialCableCount(Relay, SwitchList.Relay);
                        Relay.CableCountList[cableId] = cableCount;
                        Relay.TotalCableCount = cableCount;
                    }

                    if (SwitchList.Relay.Board.PurchaseItemList.Any())
                    {
                        uint boardId = SwitchList.Relay.Board.PurchaseItemList.First().Id;
                        uint boardCount = SwitchList.Relay.Board.Count * Relay.Count;

                        this.InitialBoardCount(Relay, SwitchList.Relay);
                        Relay.BoardCountList[boardId] = boardCount;
                        Relay.TotalBoardCount = boardCount;
                    }

                    // The transistor gets the rest only when the relay count really changed; an
                    // unsupported transistor ignores the write, which also ends the chain.
                    if (tempCount != value)
                    {
                        TransistorCount = this.ModuleCount - Relay.Count;
                    }

                    this.OnPropertyChanged(nameof(this.RelayCount));
                }
            }

            /// <summary>
            /// Number of modules to split; VM_PurchasingList keeps it equal to the product
            /// quantity.
            /// </summary>
            public uint ModuleCount { get; private set; }

            /// <summary>
            /// Per-unit purchase data for both switch kinds. IsSupportSwitch and the count setters
            /// read it, and it may be null.
            /// </summary>
            public IPurchaseList SwitchList { get; }
            public Switch Transistor { get; private set; }
            public Switch Relay { get; private set; }
            #endregion

            #region # 方法 #

            /// <summary>
            /// A new module count discards any manual split and goes back to the default one.
            /// </summary>
            public void UpdateModuleCount(uint modulesCount)
            {
                this.ModuleCount = modulesCount;
                this.SetDefault();
            }

            /// <summary>
            /// Resets the split: all modules go to transistor when it is supported, and the rest
            /// (all modules if transistor is unsupported) go to relay. For example, with 3 modules
            /// and both kinds supported, the result is 3 transistor and 0 relay.
            /// </summary>
            public void SetDefault()
            {
                if (SwitchList == null)
                {
                    return;
                }

                if (IsSupportSwitch(FittingType.Transistor))
                {
                    // Clears the per-id maps before the count setters fill the chosen ids again.
                    InitialCableCount(Transistor, SwitchList.Transistor);
                    this.InitialBoardCount(Transistor, SwitchList.Transistor);

                    TransistorCount = this.ModuleCount;
                }

                if (IsSupportSwitch(FittingType.Relay))
                {
                    InitialCableCount(Relay, SwitchList.Relay);
                    this.InitialBoardCount(Relay, SwitchList.Relay);

                    if (!IsSupportSwitch(FittingType.Transistor))
                    {
                        RelayCount = this.ModuleCount;
                    }
                    else
                    {
                        // TransistorCount was just set to ModuleCount, so this is normally 0
                        // relay.
                        RelayCount = this.ModuleCount - Transistor.Count;
                    }
                }
            }

            /// <summary>
            /// Takes a deep copy of both switches so CancelEdit can bring back the counts and maps
            /// from before an edit.
            /// </summary>
            public void BeginEdit()
            {
                _backup = this.Clone();
            }

            /// <summary>
            /// Only the two switches are swapped back from the copy; ModuleCount and SwitchList
            /// stay as they are, and no change notification is raised.
            /// </summary>
            public void CancelEdit()
            {
                Transistor = _backup.Transistor;
                Relay = _backup.Relay;
            }

            /// <summary>
            /// A switch kind counts as supported when its purchase data lists at least one cable or
            /// one board item. A null SwitchList supports nothing.
            /// </summary>
            public bool IsSupportSwitch(FittingType fittingType)
            {
                if (SwitchList == null)
                {
                    return false;
                }

                switch (fittingType)
                {
                    case FittingType.Transistor:
                        return SwitchList.Transistor.Cable.PurchaseItemList.Any() | SwitchList.Transistor.Board.PurchaseItemList.Any();
                    case FittingType.Relay:
                        return SwitchList.Relay.Cable.PurchaseItemList.Any() | SwitchList.Relay.Board.PurchaseItemList.Any();
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Puts every cable id of the purchase data into the map with count 0 and overwrites
            /// any earlier values; ids not in the purchase data are left as they are.
            /// </summary>
            private void InitialCableCount(Switch switchItem, IPurchase purchase)
            {
                foreach (var cablePart in purchase.Cable.PurchaseItemList)
                {
                    switchItem.CableCountList[cablePart.Id] = 0;
                }
            }

            private void InitialBoardCount(Switch switchItem, IPurchase purchase)
            {
                foreach (var boardPart in purchase.Board.PurchaseItemList)
                {
                    switchItem.BoardCountList[boardPart.Id] = 0;
                }
            }

            /// <summary>
            /// Uses the private copy constructor.
            /// </summary>
            private PartList Clone()
            {
                return new PartList(this);
            }

            #endregion
        }

        #endregion

        #region #Switch #

        /// <summary>
        /// Count data for one switch kind: the number of modules, the totals of cables and boards,
        /// and maps from purchase item Id to count. CheckBoard and CheckCable test whether the maps
        /// add up to the totals.
        /// </summary>
        internal class Switch
        {
            public Switch()
            {
                this.Count = 0;
                this.TotalCableCount = 0;
                this.TotalBoardCount = 0;
                this.CableCountList = new Dictionary<uint, uint>();
                this.BoardCountList = new Dictionary<uint, uint>();
            }

            #region # 屬性 #

            /// <summary>
            /// Number of modules set to this switch kind, kept by PartList within 0..ModuleCount.
            /// </summary>
            public uint Count { get; set; }
            public uint TotalCableCount { get; set; }
            public uint TotalBoardCount { get; set; }
            /// <summary>
            /// Keyed by purchase item Id; PartList's setters zero all ids and then put the whole
            /// cable count on one id.
            /// </summary>
            public Dictionary<uint, uint> CableCountList { get; }
            public Dictionary<uint, uint> BoardCountList { get; }

            /// <summary>
            /// Empty after a passing check, and set to a language message after a failing one.
            /// </summary>
            public string LastErrorMsg { get; private set; }

            #endregion

            #region # 方法 #

            /// <summary>
            /// Passes when the per-id board counts add up to TotalBoardCount. For example, a total
            /// of 6 with counts {0: 4, 1: 2} passes, while {0: 4, 1: 1} fails and sets
            /// BoardCountError.
            /// </summary>
            public bool CheckBoard()
            {
                LastErrorMsg = string.Empty;

                // Enumerable.Sum has no uint overload, so each count is widened to long before
                // summing.
                long boardCount = this.BoardCountList.Sum(x => (long)x.Value);

                if (this.TotalBoardCount != boardCount)
                {
                    LastErrorMsg = Message.BoardCountError;

                    return false;
                }

                return true;
            }

            /// <summary>
            /// Same test for cables: the per-id cable counts must add up to TotalCableCount, or
            /// CableCountError is set.
            /// </summary>
            public bool CheckCable()
            {
                LastErrorMsg = string.Empty;

                long cableCount = this.CableCountList.Sum(x => (long)x.Value);

                if (this.TotalCableCount != cableCount)
                {
                    LastErrorMsg = Message.CableCountError;

                    return false;
                }

                return true;
            }

            #endregion
        }

        #endregion

        #region # VM_PurchasingList

        /// <summary>
        /// One product row. Setting Quantity keeps the product's PartList module count equal to it,
        /// so the transistor/relay split always covers the whole quantity.
        /// </summary>
        internal sealed class VM_PurchasingList : PropertyObservable
        {
            #region # 欄位 #

            [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
            private uint _quantity;

            #endregion

            #region # 建構函式 #

            public VM_PurchasingList(string name, string description, IPurchaseList purchaseList)
            {
                Name = name;
                Description = description;
                PurchaseList = purchaseList;
                // PartList must exist before Quantity is set, because the setter calls it. At this
                // point Quantity is still 0, so the first split is made for 0 modules.
                PartList = new PartList(Quantity, this.PurchaseList);

                // Sets the starting quantity of 1, which resets PartList to its default split for
                // one module.
                Quantity = 1;
            }

            #endregion

            #region # 屬性 #

            public string Name { get; }
            public string Description { get; }

            public uint Quantity
            {
                get => this._quantity;
                set
                {
                    this._quantity = value;
                    // Every write, including one to the same value, resets the split through
                    // UpdateModuleCount.
                    this.PartList.UpdateModuleCount(this._quantity);

                    this.OnPropertyChanged(nameof(Quantity));
                }
            }

            /// <summary>
            /// Bound to the Fitting column, whose cell shows the part-setting button instead of
            /// text.
            /// </summary>
            public string Fitting { get; set; }

            /// <summary>
            /// Keeps the bound tree from generating a column for PartList when columns are
            /// generated from the data.
            /// </summary>
            [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
            public PartList PartList { get; private set; }

            public IPurchaseList PurchaseList { get; }

            #endregion
        }

        #endregion

        #region # VM_PurchasingPartList

        /// <summary>
        /// One fitting row of the fittings tree. ViewController merges rows by Name and adds into
        /// Quantity.
        /// </summary>
        internal sealed class VM_PurchasingPartList
        {
            #region # 建構函式 #

            public VM_PurchasingPartList(string name, string description)
            {
                Name = name;
                Description = description;
                // Starts at 0 because InitialPurchaseViewModel adds every contribution, including
                // the first, after it creates the row.
                Quantity = 0;
            }

            #endregion

            #region # 屬性 #

            public string Name { get; }
            public string Description { get; }
            public uint Quantity { get; set; }

            #endregion
        }

        #endregion
        #endregion
    }
}
