/*
 * Lets the user pick variables from a tree of worksheets built from global variables and program
 * POUs, and can add registers generated from a typed start address and count. The host sets FbPous
 * before GlobalVariableManager and ProgramPous, whose setters each build a tree node with the
 * FbPous held at that moment. It also sets AddressManager before OK whenever InputRegister is not
 * empty. Choosing a worksheet loads its common variables into the list box, where buttons and
 * check boxes change IsSelected. OK walks the whole tree, splits checked items by data type
 * support, appends generated registers and raises ClickedOk.
 */
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// PlcSelectVariableView.xaml
    /// </summary>
    public partial class PlcSelectVariableView : UserControl, INotifyPropertyChanged
    {
        private SelectVariableItemType selectVariableItemType;

        /// <summary>
        /// Result of the last OK click: checked supported variables followed by generated
        /// registers; empty until then.
        /// </summary>
        private IEnumerable<VariableItem> selectedVariables;

        /// <summary>
        /// Checked variables whose data type GetSelectedVariableItems rejects; replaced on each OK
        /// click through the out argument.
        /// </summary>
        private List<VariableItem> notSupportedItems;

        /// <summary>
        /// Copy of the worksheet variables shown in the list box; null until a worksheet or
        /// Variables is set, which the select buttons check for.
        /// </summary>
        private List<VariableItem> variables;

        private GlobalVarManager globalVariableManager;

        private IEnumerable<POU> programPous;

        private AddressManager addressManager;

        /// <summary>
        /// Tree roots. Before a setter appends a new node, the Global and Program node builders
        /// first remove any node whose Type is "Global" or "Program" respectively.
        /// </summary>
        private List<WorkSheetTreeNodeItem> workSheetTreeNodeItems;

        private WorkSheetTreeNodeItem selectedWorkSheet;

        private IEnumerable<POU> fbPous;

        /// <summary>
        /// In Single mode, the variable whose box is currently checked, or null.
        /// </summary>
        private VariableItem singleVariableItem;

        /// <summary>
        /// Start address typed by the user; empty means no registers are generated.
        /// </summary>
        private string inputRegister = "";

        /// <summary>
        /// Number of consecutive addresses generated from InputRegister.
        /// </summary>
        private int addressCount = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler ClickedOk;

        public event EventHandler ClickedCancel;

        public SelectVariableItemType SelectVariableItemType
        {
            get
            {
                return this.selectVariableItemType;
            }
            set
            {
                if (this.selectVariableItemType != value)
                {
                    this.selectVariableItemType = value;
                    // Single mode lets the list box select one row; CheckBox_Checked keeps only
                    // one box checked in that mode.
                    if (this.SelectVariableItemType == SelectVariableItemType.Single)
                    {
                        this.listBox.SelectionMode = SelectionMode.Single;
                    }
                    else
                    {
                        this.listBox.SelectionMode = SelectionMode.Extended;
                    }

                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectVariableItemType"));
                }
            }
        }

        public IEnumerable<VariableItem> Variables
        {
            get
            {
                return this.variables;
            }
            set
            {
                if (this.variables != value)
                {
                    // Stores a list copy of the sequence. The VariableItem references are shared,
                    // so IsSelected changes made through this list are seen by every holder of
                    // those items. A null value throws from ToList.
                    this.variables = value.ToList();
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Variables"));
                }
            }
        }

        public IEnumerable<VariableItem> SelectedVariables
        {
            get
            {
                return this.selectedVariables;
            }
        }

        public List<VariableItem> NotSupportedItems
        {
            get
            {
                return this.notSupportedItems;
            }
        }

        public WorkSheetTreeNodeItem SelectedWorkSheet
        {
            get
            {
                return this.selectedWorkSheet;
            }
            set
            {
                // Loads the chosen worksheet's common variables into the list; the worksheet must
                // not be null.
                this.selectedWorkSheet = value;
                this.Variables = this.selectedWorkSheet.CommonVariables;
            }
        }

        public string InputRegister
        {
            get
            {
                return this.inputRegister;
            }

            set
            {
                this.inputRegister = value;
            }
        }

        public int AddressCount
        {
            get
            {
                return this.addressCount;
            }

            set
            {
                this.addressCount = value;
            }
        }

        public IEnumerable<WorkSheetTreeNodeItem> WorkSheetTreeNodeItems
        {
            get
            {
                return this.workSheetTreeNodeItems;
            }
        }

        /// <summary>
        /// Copied on set. Set this before GlobalVariableManager and ProgramPous, because their
        /// setters pass the POUs held at that moment to the new tree node.
        /// </summary>
        public IEnumerable<POU> FbPous
        {
            get
            {
                return this.fbPous;
            }

            set
            {
                this.fbPous = value.ToList();
            }
        }

        public AddressManager AddressManager
        {
            get
            {
                return this.addressManager;
            }

            set
            {
                this.addressManager = value;
            }
        }

        public GlobalVarManager GlobalVariableManager
        {
            get
            {
                return this.globalVariableManager;
            }

            // Each assignment rebuilds the global node and appends it to the tree.
            set
            {
                this.globalVariableManager = value;
                this.workSheetTreeNodeItems.Add(this.GetGlobalWorkSheetTreeNodes());
            }
        }

        public IEnumerable<POU> ProgramPous
        {
            get
            {
                return this.programPous;
            }

            set
            {
                // Kept as given, unlike FbPous; each assignment rebuilds the program node and
                // appends it.
                this.programPous = value;
                this.workSheetTreeNodeItems.Add(this.GetProgWorkSheetTreeNodes());
            }
        }

        public PlcSelectVariableView()
        {
            // InitializeComponent must run first, because the SelectVariableItemType setter
            // touches listBox.
            this.InitializeComponent();
            this.SelectVariableItemType = SelectVariableItemType.Multiple;
            this.workSheetTreeNodeItems = new List<WorkSheetTreeNodeItem>();
            this.selectedVariables = new List<VariableItem>();
            this.notSupportedItems = new List<VariableItem>();
        }

        private WorkSheetTreeNodeItem GetGlobalWorkSheetTreeNodes()
        {
            // Iterates a copy so nodes can be removed from the list while looping.
            foreach (var item in this.workSheetTreeNodeItems.ToList())
            {
                if (item.Type == "Global")
                {
                    this.workSheetTreeNodeItems.Remove(item);
                }
            }

            return new WorkSheetTreeNodeItem(UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_GlobalVariables"), this.globalVariableManager, this.fbPous);
        }

        private WorkSheetTreeNodeItem GetProgWorkSheetTreeNodes()
        {
            foreach (var item in this.workSheetTreeNodeItems.ToList())
            {
                if (item.Type == "Program")
                {
                    this.workSheetTreeNodeItems.Remove(item);
                }
            }

            return new WorkSheetTreeNodeItem(UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_Programs"), this.programPous, this.fbPous);
        }

        /// <summary>
        /// Walks the tree depth first. For each node, its checked common variables are split into
        /// supported and not supported lists. Its sub-worksheets are then searched recursively, and
        /// their results are appended after the node's own.
        /// </summary>
        private List<VariableItem> GetSelectedVariableItems(IEnumerable<WorkSheetTreeNodeItem> workSheetTreeNodeItems, out List<VariableItem> notSupportedItems)
        {
            var selectedVariableItems = new List<VariableItem>();
            notSupportedItems = new List<VariableItem>();

            foreach (var item in workSheetTreeNodeItems)
            {
                foreach (var varItem in item.CommonVariables)
                {
                    if (varItem.IsSelected)
                    {
                        // Derived, array, enum, string, struct and union types are rejected; any
                        // other data type is accepted.
                        if (varItem.DataType is DerivedType || varItem.DataType is ArrayType
                            || varItem.DataType is EnumType || varItem.DataType is StringType
                            || varItem.DataType is StructType || varItem.DataType is UnionType)
                        {
                            notSupportedItems.Add(varItem);
                        }
                        else
                        {
                            selectedVariableItems.Add(varItem);
                        }
                    }
                }

                selectedVariableItems.AddRange(this.GetSelectedVariableItems(item.SubWorkSheets, out var tempNsItems));
                notSupportedItems.AddRange(tempNsItems);
            }

            return selectedVariableItems;
        }

        /// <summary>
        /// Builds AddressCount VariableItems for consecutive addresses starting at InputRegister.
        /// Empty input gives an empty list with no message, and an invalid address shows the
        /// InputIllegal warning. A format that fails ValidateAddressFormat gives an empty list
        /// silently. When a generated address fails, a warning is shown and generation stops,
        /// keeping the items already built.
        /// </summary>
        private List<VariableItem> getNewRegister()
        {
            var regList = new List<VariableItem>();

            if (this.InputRegister != string.Empty)
            {
                if (this.AddressManager.IsValidAddress(this.InputRegister))
                {
                    if (this.AddressManager.ValidateAddressFormat(this.InputRegister, out Addressing addressing))
                    {
                        // Without a dot, the address is a plain numbered one: Length gives the
                        // start number and each step adds one. Location L, Length 100 and
                        // AddressCount 3 give L100, L101 and L102.
                        if (this.InputRegister.IndexOf(".") == -1)
                        {
                            int startAddressLocation = Convert.ToInt32(addressing.Length);

                            for (int idx = 0; idx < this.AddressCount; idx++)
                            {
                                string newAddress = addressing.Location + (idx + startAddressLocation);

                                if (this.AddressManager.IsValidAddress(newAddress))
                                {
                                    AddressInfo addressInfo = new AddressInfo();
                                    // Info is looked up by Location, so every generated address in
                                    // the run gets the same info.
                                    this.AddressManager.TryGetAddressInfo(addressing.Location, out addressInfo);

                                    // An area not available to the user shows InputIllegal and
                                    // stops.
                                    if (addressInfo.UserAvailable == false)
                                    {
                                        string txt = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_InputIllegal");
                                        string txt2 = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                                        MessageBoxService.Show(txt, txt2, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                                        break;
                                    }

                                    VariableItem item = null;
                                    // The area's SizeUnit picks the item's data type and SizeUnit
                                    // text; any unit not matched below becomes an INT16 item with
                                    // unit W.
                                    if (addressInfo.SizeUnit == SizeUnit.X)
                                    {
                                        item = new VariableItem(string.Empty, new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_INPUT, true, MainWorkSheetType.LD);
                                        item.SizeUnit = "X";
                                        item.BitType = BitType.BOOL;
                                    }
                                    else if (addressInfo.SizeUnit == SizeUnit.W)
                                    {
                                        item = new VariableItem(string.Empty, new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_INPUT, true, MainWorkSheetType.LD);
                                        item.SizeUnit = "XW";
                                        item.BitWordType = BitWordType.BOOL;
                                    }
                                    else if (addressInfo.SizeUnit == SizeUnit.D)
                                    {
                                        item = new VariableItem(string.Empty, new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_INPUT, true, MainWorkSheetType.LD);
                                        item.SizeUnit = "XD";
                                        item.BitDwordType = BitDwordType.BOOL;
                                    }
                                    else
                                    {
                                        item = new VariableItem(string.Empty, new ElementaryType(ElementaryDataType.INT16), VarScope.VAR_INPUT, true, MainWorkSheetType.LD);
                                        item.SizeUnit = "W";
                                        item.WordType = WordType.WORD;
                                    }

                                    item.Address = newAddress;
                                    regList.Add(item);
                                }
                                else
                                {
                                    // An address outside the valid range shows OutOfRange and
                                    // stops; earlier items are kept.
                                    string txt = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_OutOfRange");
                                    string txt2 = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                                    MessageBoxService.Show(txt, txt2, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With a dot, Length is the number before it and DecimalPlaceValue the
                            // bit after it; bits run 0 to 15 and carry into the next number.
                            int startAddressLength = Convert.ToInt32(addressing.Length);
                            int startAddressDecimalPlace = Convert.ToInt32(addressing.DecimalPlaceValue);

                            for (int idx = 0; idx < this.AddressCount; idx++)
                            {
                                // Skipping idx 0 keeps a start at bit 0 from advancing the number.
                                // For example, Length 10, bit 14 and AddressCount 4 give L10.14,
                                // L10.15, L11.0 and L11.1.
                                if (idx != 0 && (idx + startAddressDecimalPlace) % 16 == 0)
                                {
                                    startAddressLength++;
                                }

                                string newAddress = addressing.Location + startAddressLength.ToString() + "." + ((idx + startAddressDecimalPlace) % 16).ToString();

                                if (this.AddressManager.IsValidAddress(newAddress))
                                {
                                    // Every bit address becomes a BOOL item with unit X.
                                    VariableItem item = new VariableItem(string.Empty, new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_INPUT, true, MainWorkSheetType.LD);
                                    item.Address = newAddress;
                                    item.SizeUnit = "X";
                                    item.BitType = BitType.BOOL;
                                    regList.Add(item);
                                }
                                else
                                {
                                    string txt = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_OutOfRange");
                                    string txt2 = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                                    MessageBoxService.Show(txt, txt2, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    string txt = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_InputIllegal");
                    string txt2 = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    MessageBoxService.Show(txt, txt2, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                }
            }

            return regList;
        }

        /// <summary>
        /// Recomputes both result lists from the whole tree, not just the shown worksheet, and
        /// appends generated registers after the tree selections. The results are set before
        /// ClickedOk is raised with null arguments, so handlers can read SelectedVariables and
        /// NotSupportedItems.
        /// </summary>
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            var selectedVariableItems = this.GetSelectedVariableItems(this.WorkSheetTreeNodeItems, out this.notSupportedItems);
            selectedVariableItems.AddRange(this.getNewRegister());

            this.selectedVariables = selectedVariableItems;
            this.ClickedOk?.Invoke(this, null);
        }

        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            this.ClickedCancel?.Invoke(this, null);
        }

        /// <summary>
        /// Acts only on the currently shown worksheet's variables; does nothing when none has been
        /// loaded.
        /// </summary>
        private void Button_SelectAllClick(object sender, RoutedEventArgs e)
        {
            if (this.Variables == null)
            {
                return;
            }

            foreach (var item in this.Variables)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Same scope as Button_SelectAllClick; flips each shown variable's IsSelected.
        /// </summary>
        private void Button_ReverseSelectClick(object sender, RoutedEventArgs e)
        {
            if (this.Variables == null)
            {
                return;
            }

            foreach (var item in this.Variables)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        /// <summary>
        /// Clears IsSelected on each shown variable only.
        /// </summary>
        private void Button_CancelAllClick(object sender, RoutedEventArgs e)
        {
            if (this.Variables == null)
            {
                return;
            }

            foreach (var item in this.Variables)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// In Single mode, keeps at most one variable checked: it remembers the last checked one
        /// and unchecks it when another is checked. Multiple mode does nothing here. Any failure,
        /// including a missing match, is shown as a warning with the exception text.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.SelectVariableItemType == SelectVariableItemType.Single)
                {
                    var checkbox = sender as CheckBox;
                    VariableItem item = null;
                    // Matches by Name against the check box content; with duplicate names the last
                    // match wins.
                    foreach (VariableItem i in this.variables)
                    {
                        if (i.Name == checkbox.Content.ToString())
                        {
                            item = i;
                        }
                    }

                    if (item == null)
                    {
                        throw new Exception("找不到對應的變數");
                    }

                    // If the handler runs for an item that is not selected, tracking is cleared
                    // instead of replaced.
                    if (this.singleVariableItem != null && item.IsSelected == false)
                    {
                        this.singleVariableItem = null;
                        return;
                    }

                    if (this.singleVariableItem == null)
                    {
                        this.singleVariableItem = item;
                        return;
                    }

                    // Unchecks the previous item before tracking the new one.
                    this.singleVariableItem.IsSelected = false;
                    this.singleVariableItem = item;
                }
            }
            catch (Exception ex)
            {
                string txt = ex.ToString();
                string txt2 = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(txt, txt2, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
            }
        }
    }
}
