/*
 * Builds and maintains one node of an EtherCAT IO mapping tree for a view model. A node is a
 * device root, a module-slot group, a PDO entry, or a single BOOL bit under a multi-bit entry. The
 * public PDO constructor converts the entry's PDO data type to an IEC type and attaches the item
 * to its parent, creating a slot group when the entry has a slot. It then bubble-sorts the
 * parent's children and adds one BOOL child per bit when the type allows it. PropertyChanged
 * handlers then keep the comment in step with an assigned Variable and the description in step
 * with the PdoModel. Dispose unhooks those handlers and drops the references.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter;
using DataType = PelreLin.DranoVel.EtherCATComponentAdapter.DataType;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// IO Mapping List Item.
    /// </summary>
    public class EtherCATIOMappingItem : ViewModelBase, IIOMappingItem, IDisposable
    {
        #region Member Variables.

        /// <summary>
        /// Data type BOOL.
        /// </summary>
        private readonly string DATATYPE_BOOL = "BOOL";

        /// <summary>
        /// Sub IO mapping list instance.
        /// </summary>
        private ObservableCollection<IIOMappingItem> subIOMapItemList = new ObservableCollection<IIOMappingItem>();

        /// <summary>
        /// Comment.
        /// </summary>
        private string comment = string.Empty;

        /// <summary>
        /// Iec datatype is arrayType.
        /// </summary>
        private bool isArrayType = false;

        /// <summary>
        /// Array Count.
        /// </summary>
        private int arrayCount = 0;

        /// <summary>
        /// Bit length.
        /// </summary>
        private int bitLength = 0;

        /// <summary>
        /// Iec datatype bit length.
        /// </summary>
        private int iecTypeBitLength = 0;

        /// <summary>
        /// If the item can expande sub list.
        /// </summary>
        private bool canExpandSubList = false;

        /// <summary>
        /// The list of display format.
        /// </summary>
        private List<EnumToMultiLanguage<DisplayFormat>> displayFormatList = new List<EnumToMultiLanguage<DisplayFormat>>();

        /// <summary>
        /// The list of Auto Display Format.
        /// </summary>
        private List<DisplayFormat> displayFormatList_AUTO = new List<DisplayFormat>() { DisplayFormat.Auto };

        /// <summary>
        /// The list of Int Type (16 and 32bits) Display Format.
        /// </summary>
        private List<DisplayFormat> displayFormatList_INT_16_32Bits = new List<DisplayFormat>()
        {
            DisplayFormat.Binary,
            DisplayFormat.Hexadecimal,
            DisplayFormat.Decimal,
            DisplayFormat.UnsignDecimal,
            DisplayFormat.BCD,
            DisplayFormat.Auto
        };

        /// <summary>
        /// The list of Float Type (32 bits) Display Format.
        /// </summary>
        private List<DisplayFormat> displayFormatList_Float_32Bits = new List<DisplayFormat>()
        {
            DisplayFormat.Binary,
            DisplayFormat.Hexadecimal,
            DisplayFormat.Decimal,
            DisplayFormat.UnsignDecimal,
            DisplayFormat.SEEEEEEEEMMMMMMMMMMMMMMMMMMMMMMM_32BITS,
            DisplayFormat.XXEEEEEEEEXMMMMMMMMXXXXXXXXXXXXXXXX_32BITS,
            DisplayFormat.BCD,
            DisplayFormat.Auto
        };

        /// <summary>
        /// The list of REAL Type Display Format.
        /// </summary>
        private List<DisplayFormat> displayFormatList_REAL = new List<DisplayFormat>()
        {
            DisplayFormat.SEEEEEEEEMMMMMMMMMMMMMMMMMMMMMMM_32BITS,
            DisplayFormat.XXEEEEEEEEXMMMMMMMMXXXXXXXXXXXXXXXX_32BITS,
            DisplayFormat.Auto
        };

        #endregion

        #region Public Properties

        /// <summary>
        /// The Item Parent Model.
        /// </summary>
        public IIOMappingItem ParentIOMappingItem { get; private set; }

        /// <summary>
        /// Determine the item is device or not.
        /// </summary>
        public bool IsDevice { get; private set; }

        /// <summary>
        /// Get the device ID corresponds to IO Mapping List Item.
        /// </summary>
        public string DeviceID { get; private set; }

        /// <summary>
        /// Get the module slot corresponds to IO Mapping List Item.
        /// </summary>
        public uint? ModuleSlot { get; private set; }

        /// <summary>
        /// PdoModel.
        /// </summary>
        public PdoModel PdoModel { get; private set; }

        /// <summary>
        /// Canmodify mapping address.
        /// </summary>
        public bool CanModifyAddress
        {
            // Only a PDO entry item with no assigned variable ends up with true. Device, group and
            // bit items keep false, as AssignedVariableChanging shows.
            get { return GetProperty(() => CanModifyAddress); }
            private set { SetProperty(() => CanModifyAddress, value); }
        }

        /// <summary>
        /// Get or set the IO Type.
        /// </summary>
        public IOType IOType { get; private set; }

        /// <summary>
        /// Get the description info.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Get the bit length.
        /// </summary>
        public string BitLength
        {
            // Returns an empty string when the bit length is 0, which it stays for device and
            // group items, so no "0" is shown. A bit child shows "1".
            get
            {
                if (this.bitLength > 0)
                {
                    return this.bitLength.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get the iec datatype bit length.
        /// </summary>
        public int IECTypeBitLength
        {
            // Set only when SetPdoToIECDataType turns the entry into an array; a scalar entry
            // keeps 0 here.
            get { return this.iecTypeBitLength; }
            private set { this.iecTypeBitLength = value; }
        }

        /// <summary>
        /// If the iec datatype is array type.
        /// </summary>
        public bool IsArrayType
        {
            get { return this.isArrayType; }
        }

        /// <summary>
        /// Array count.
        /// </summary>
        public int ArrayCount
        {
            get { return this.arrayCount; }
        }

        /// <summary>
        /// Get the datatype info.
        /// </summary>
        public string DataType { get; private set; }

        /// <summary>
        /// Get the basic datatype info.
        /// </summary>
        public string BasicDataType { get; private set; }

        /// <summary>
        /// Address name.
        /// </summary>
        public string Address
        {
            // Written by AssignedVariableChanging whenever the assigned variable changes, and by
            // SetAddress, which also forwards the value to the PdoModel.
            get { return GetProperty(() => Address); }
            private set { SetProperty(() => Address, value); }
        }

        /// <summary>
        /// Orignal Address.
        /// </summary>
        public string OrignalAddress
        {
            get { return GetProperty(() => OrignalAddress); }
            private set { SetProperty(() => OrignalAddress, value); }
        }

        /// <summary>
        /// The Variable created when allocate address.
        /// </summary>
        public Variable AllocateAddressVariable
        {
            get
            {
                // Set only through SetAllocateAddressVariable, which ignores items without a
                // PdoModel. Its address is the fallback when the assigned variable is cleared.
                return GetProperty(() => AllocateAddressVariable);
            }

            private set
            {
                SetProperty(() => AllocateAddressVariable, value);
            }
        }

        /// <summary>
        /// Comment for mapping address.
        /// </summary>
        public string Comment
        {
            get { return comment; }

            set
            {
                // Stores the value first, then copies it onto the assigned variable only if that
                // differs. Variable_PropertyChanged copies in the other direction, and the
                // inequality checks on both sides stop the two from echoing each other without
                // end.
                SetProperty(ref comment, value, () => Comment);
                if (this.AssignedVariable != null)
                {
                    if (AssignedVariable?.Comment != value)
                    {
                        AssignedVariable.Comment = Comment;
                    }
                }
            }
        }

        /// <summary>
        /// List of sub IO Mapping Item.
        /// </summary>
        public ObservableCollection<IIOMappingItem> SubIOMapItemList
        {
            get { return this.subIOMapItemList; }
        }

        /// <summary>
        /// Determine to mapping existing variable or allocate address.
        /// </summary>
        public Func<EtherCATIOMappingItem, bool, bool> IsMappingExistingVariablePropertyChanging;

        /// <summary>
        /// Determine to mapping existing variable or allocate address.
        /// </summary>
        public bool IsMappingExistingVariable
        {
            get { return GetProperty(() => IsMappingExistingVariable); }

            set
            {
                // The new value is accepted only when the callback returns true. With no callback
                // the null-conditional call yields null, which is not true, so the value never
                // changes.
                if (IsMappingExistingVariablePropertyChanging?.Invoke(this, value) == true)
                {
                    SetProperty(() => IsMappingExistingVariable, value);
                }
            }
        }

        /// <summary>
        /// The variable work sheet.
        /// </summary>
        public GlobalVarWorkSheet AssignedVarWorkSheet
        {
            get { return GetProperty(() => AssignedVarWorkSheet); }

            set { SetProperty(() => AssignedVarWorkSheet, value); }
        }

        /// <summary>
        /// Assigned variable.
        /// </summary>
        public Variable AssignedVariable
        {
            get { return GetProperty(() => AssignedVariable); }

            set
            {
                // Runs before SetProperty so AssignedVariable still returns the old variable,
                // letting the helper unhook the old one and hook the new one.
                this.AssignedVariableChanging(this.AssignedVariable, value);
                SetProperty(() => AssignedVariable, value);
            }
        }

        /// <summary>
        /// Selected Display Format.
        /// </summary>
        public EnumToMultiLanguage<DisplayFormat> SelectedDisplayFormat
        {
            get { return GetProperty(() => SelectedDisplayFormat); }

            set { SetProperty(() => SelectedDisplayFormat, value); }
        }

        /// <summary>
        /// The list of display format.
        /// </summary>
        public System.Collections.Generic.IEnumerable<EnumToMultiLanguage<DisplayFormat>> DisplayFormatList
        {
            get
            {
                // The list is built once, lazily, on the first read for a non-device item. Later
                // reads find a non-empty list, or null for one-bit items, and skip the build. A
                // null DataType, a name whose upper-cased form contains "ARRAY[", a bit length of
                // 0 or one above 64 all leave the list empty.
                if (this.IsDevice == false && (this.displayFormatList != null && this.displayFormatList.Count() <= 0))
                {
                    if (this.DataType?.ToUpper()?.Contains("ARRAY[") == false)
                    {
                        if (this.bitLength == 1)
                        {// A BIT can't change DisplayFormat.
                            // Setting null rather than leaving the list empty makes the null check
                            // above fail on every later read, so a one-bit item never gets a list
                            // and its selection stays null.
                            this.displayFormatList = null;
                        }
                        else if (this.bitLength > 1 && this.bitLength <= 8)
                        {
                            foreach (DisplayFormat format in this.displayFormatList_AUTO)
                            {
                                this.displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(format));
                            }
                        }
                        else if (this.bitLength > 8 && this.bitLength <= 16)
                        {
                            foreach (DisplayFormat format in this.displayFormatList_INT_16_32Bits)
                            {
                                this.displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(format));
                            }
                        }
                        else if (this.bitLength > 16 && this.bitLength <= 32)
                        {
                            // Between 17 and 32 bits the choice goes by type name. For example, a
                            // 32-bit "REAL" gets the three REAL formats, a name containing "INT"
                            // such as "DINT" gets the six integer formats, and any other name such
                            // as "DWORD" gets the eight 32-bit formats.
                            if (this.DataType?.ToUpper() == "REAL")
                            {
                                foreach (DisplayFormat format in this.displayFormatList_REAL)
                                {
                                    this.displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(format));
                                }
                            }
                            else if (this.DataType?.ToUpper().Contains("INT") == true)
                            {
                                foreach (DisplayFormat format in this.displayFormatList_INT_16_32Bits)
                                {
                                    this.displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(format));
                                }
                            }
                            else
                            {
                                foreach (DisplayFormat format in this.displayFormatList_Float_32Bits)
                                {
                                    this.displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(format));
                                }
                            }
                        }
                        else if (this.bitLength > 32 && this.bitLength <= 64)
                        {
                            foreach (DisplayFormat format in this.displayFormatList_AUTO)
                            {
                                this.displayFormatList.Add(new EnumToMultiLanguage<DisplayFormat>(format));
                            }
                        }
                    }
                }

                // Each read also sets SelectedDisplayFormat to the first entry, or to null when
                // the list is null or empty.
                this.SelectedDisplayFormat = this.displayFormatList?.FirstOrDefault();
                return this.displayFormatList;
            }
        }

        /// <summary>
        /// ActualValue.
        /// </summary>
        public string ActualValue { get; private set; }

        /// <summary>
        /// SetValue.
        /// </summary>
        public string SetValue { get; set; }

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// For device, contructor with param deviceId and description
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="descr"></param>
        public EtherCATIOMappingItem(string deviceId, string descr)
        {
            // Root device item: it is the only kind with a DeviceID, which
            // SortSubItemListByModuleSlot requires. It has neither parent nor PdoModel.
            this.IsDevice = true;
            this.ParentIOMappingItem = null;
            this.DeviceID = deviceId;
            this.Description = descr;
            this.IOType = IOType.UNKNOWN;
            this.canExpandSubList = true;
            this.CanModifyAddress = false;
        }

        /// <summary>
        /// For IOMapping Item, constructor for the item created by PdoEntry.
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="pdoModel"></param>
        public EtherCATIOMappingItem(IIOMappingItem parentItem, PdoModel pdoModel)
        {
            this.PdoModel = pdoModel;
            this.Description = $"{pdoModel.PdoName}.{pdoModel.PdoEntryName}";
            // Must run before the bit-child step below, because that step reads the bitLength and
            // DataType set here.
            this.SetPdoToIECDataType(pdoModel.Datatype, pdoModel.BitLen);
            this.CanModifyAddress = true;
            // Removed again in Dispose. The handler renames this item and its bit children when
            // the entry name changes.
            this.PdoModel.PropertyChanged += this.PdoModel_PropertyChanged;
            // TxPdo entries become inputs; every other mapping type becomes an output.
            if (pdoModel.PdoMappingType == PdoMappingType.TxPdo)
            {
                this.IOType = IOType.Input;
            }
            else
            {
                this.IOType = IOType.Output;
            }

            // 1. 若PDO Entry 有指定Slot，表示會有唯一的Device，因此先找是否有已存在的指定Slot及名稱的Device.
            if (pdoModel?.Slot != 0)
            {
                // Looks under parentItem for a group with the same slot whose description equals
                // the PDO name, so entries of one PDO in one slot share one group. When none
                // exists, the group constructor creates it and adds it to parentItem.
                var parentDeviceItem = parentItem.SubIOMapItemList.FirstOrDefault(x => (x as EtherCATIOMappingItem).ModuleSlot == pdoModel?.Slot
                    && x.Description == pdoModel.PdoName) as EtherCATIOMappingItem;

                if (parentDeviceItem == null)
                {
                    parentDeviceItem = new EtherCATIOMappingItem(parentItem, pdoModel.PdoName, pdoModel.Slot, this.IOType);
                }

                this.ParentIOMappingItem = parentDeviceItem;
                parentDeviceItem.AddSubIOMappingItem(this);
                // The group's parent is reordered by IO type and then by slot. Both are bubble
                // sorts that swap only on a strictly greater key, so the slot sort keeps the
                // IO-type order among groups with equal slots.
                EtherCATIOMappingItem rootModuleItem = parentDeviceItem.ParentIOMappingItem as EtherCATIOMappingItem;
                rootModuleItem?.SortSubItemListByIOType();
                rootModuleItem?.SortSubItemListByModuleSlot();
            }
            else
            {
                // 2. 若已沒有有指定Slot的Device，則新增子Module項目.
                this.ParentIOMappingItem = parentItem;
                // Without a slot the entry hangs directly under parentItem, which is re-sorted by
                // IO type only. That sort does nothing unless parentItem is a device item.
                this.ParentIOMappingItem.AddSubIOMappingItem(this);
                EtherCATIOMappingItem dModuleItem = this.ParentIOMappingItem as EtherCATIOMappingItem;
                dModuleItem?.SortSubItemListByIOType();
            }

            // A multi-bit entry whose DataType parses as a DataType enum name gets one BOOL child
            // per bit. An array name written by SetPdoToIECDataType is not an enum name, so such
            // entries get none. For example, a parsable 16-bit entry described "Out.Word" gets
            // children "Out.Word[0]" through "Out.Word[15]".
            if (this.bitLength > 1)
            {
                DataType dataType;
                if (Enum.TryParse<DataType>(this.DataType, out dataType))
                {
                    this.canExpandSubList = true;
                    for (int i = 0; i < this.bitLength; i++)
                    {
                        string desc = this.Description + "[" + i + "]";
                        // The child adds itself to this item's SubIOMapItemList in its own
                        // constructor, so the returned reference is not kept.
                        new EtherCATIOMappingItem(this, desc, this.IOType);
                    }
                }
                else
                {
                    this.canExpandSubList = false;
                }
            }
            else
            {
                this.canExpandSubList = false;
            }
        }

        /// <summary>
        /// For IOMapping Item, constructor for the device item grouping PdoEntries of a module slot.
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="descr"></param>
        /// <param name="moduleSlot"></param>
        /// <param name="ioType"></param>
        private EtherCATIOMappingItem(IIOMappingItem parentItem, string descr, uint? moduleSlot, IOType ioType)
        {
            // Slot group item: it counts as a device, so SortSubItemListByIOType reorders its
            // entries. It has no DeviceID, so SortSubItemListByModuleSlot leaves it unchanged. It
            // adds itself to parentItem as its last step.
            this.IsDevice = true;
            this.ModuleSlot = moduleSlot;
            this.Description = descr;
            this.ParentIOMappingItem = parentItem;
            this.CanModifyAddress = false;
            this.canExpandSubList = true;
            this.IOType = ioType;
            this.ParentIOMappingItem?.AddSubIOMappingItem(this);
        }

        /// <summary>
        /// For IOMapping Item, constructor for the item created by item.Bitlength > 1
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="descrption"></param>
        /// <param name="ioType"></param>
        private EtherCATIOMappingItem(IIOMappingItem parentItem, string descrption, IOType ioType)
        {
            // Single-bit child with a fixed BOOL type, bit length 1 and no PdoModel. It never gets
            // a display-format list, SetAllocateAddressVariable ignores it, and CanModifyAddress
            // stays false whatever variable is assigned.
            this.ParentIOMappingItem = parentItem;
            this.Description = descrption;
            this.DataType = DATATYPE_BOOL;
            this.BasicDataType = this.DataType;
            this.bitLength = 1;
            this.IOType = ioType;
            this.CanModifyAddress = false;
            this.ParentIOMappingItem?.AddSubIOMappingItem(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Set the item description.
        /// </summary>
        /// <param name="descr"></param>
        public void SetDescription(string descr)
        {
            // Raises the notification by name because Description has a plain private auto setter,
            // which notifies nothing by itself.
            this.Description = descr;
            this.RaisePropertyChanged("Description");
        }

        /// <summary>
        /// Set mapping address.
        /// </summary>
        /// <param name="address">Address</param>
        public void SetAddress(string address)
        {
            this.Address = address;

            // Items without a PdoModel (devices, groups and bit children) only update their own
            // Address.
            if (this.PdoModel != null)
            {
                this.PdoModel?.SetPdoAddress(address);
            }
        }

        /// <summary>
        /// Set the value for temporary use.
        /// </summary>
        /// <param name="value">temp Value</param>
        public void SetActualValue(string value)
        {
            this.ActualValue = value;
        }

        /// <summary>
        /// Add sub IO mapping item into sub io mapping item list.
        /// </summary>
        /// <param name="ioMapItem">Sub io mapping list instance.</param>
        public void AddSubIOMappingItem(IIOMappingItem ioMapItem)
        {
            // Items that Contains already finds are ignored, so adding the same child twice lists
            // it once. A null list, as Dispose leaves it, is replaced by a new list holding the
            // item.
            if (this.subIOMapItemList != null)
            {
                if (this.subIOMapItemList?.Contains(ioMapItem) == false)
                {
                    this.subIOMapItemList.Add(ioMapItem);
                }
            }
            else
            {
                this.subIOMapItemList = new ObservableCollection<IIOMappingItem>
                        {
                            ioMapItem
                        };
            }
        }

        /// <summary>
        /// Set AllocateAddressVariable.
        /// </summary>
        /// <param name="variable"></param>
        public void SetAllocateAddressVariable(Variable variable)
        {
            // Only PDO entry items keep an allocated variable; calls on any other item do nothing.
            if (this.PdoModel != null)
            {
                this.AllocateAddressVariable = variable;
            }
        }

        /// <summary>
        /// Set item property: AssignedVarWorkSheet, AssignedVariable and Address and Comment.
        /// </summary>
        /// <param name="varSheet"></param>
        /// <param name="variable"></param>
        /// <param name="address"></param>
        /// <param name="comment"></param>
        public void SetItemData(GlobalVarWorkSheet varSheet, Variable variable, string address, string comment)
        {
            // Device and group items carry no variable data, so the call does nothing for them.
            // The order matters: the AssignedVariable setter first sets Address from the new
            // variable or the allocated one. The SetAddress call at the end then overwrites that
            // and forwards it to the PdoModel.
            if (IsDevice == false)
            {
                this.AssignedVarWorkSheet = varSheet;
                this.AssignedVariable = variable;
                this.Comment = comment;

                string addr = string.Empty;

                // A mapped variable supplies its own address and the address argument is ignored.
                // Otherwise the argument is used and is also written into the allocated variable
                // when there is one.
                if (variable != null)
                {
                    addr = variable.Address;
                }
                else
                {
                    addr = address;
                    if (this.AllocateAddressVariable != null)
                    {
                        this.AllocateAddressVariable.Address = addr;
                    }
                }

                this.SetAddress(addr);
            }
        }

        /// <summary>
        /// Sort sub item list by module slot.
        /// </summary>
        public void SortSubItemListByModuleSlot()
        {
            // Only an item with a DeviceID, built by the two-argument constructor, is sorted. A
            // null ModuleSlot compares false against anything, so such items are never swapped by
            // this test. Example: slots [3, 1, 2] become [1, 3, 2] and then [1, 2, 3] in the first
            // pass.
            if (string.IsNullOrEmpty(this.DeviceID) == false)
            {
                for (int i = 0; i < this.subIOMapItemList.Count; i++)
                {
                    for (int j = 0; j < this.subIOMapItemList.Count - i - 1; j++)
                    {
                        if (this.subIOMapItemList[j] is EtherCATIOMappingItem currentItem)
                        {
                            if (this.subIOMapItemList[j + 1] is EtherCATIOMappingItem nextItem)
                            {
                                if (currentItem.ModuleSlot > nextItem.ModuleSlot)
                                {
                                    // Swap two items
                                    this.subIOMapItemList[j] = nextItem;
                                    this.subIOMapItemList[j + 1] = currentItem;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sort sub item list by IO Type.
        /// </summary>
        public void SortSubItemListByIOType()
        {
            // Only device items, meaning roots and slot groups, are sorted. IOType values are
            // compared in enum order, and a pair is left unchanged when either neighbour is not an
            // EtherCATIOMappingItem.
            if(this.IsDevice == true)
            {
                for (int i = 0; i < this.subIOMapItemList.Count; i++)
                {
                    for (int j = 0; j < this.subIOMapItemList.Count - i - 1; j++)
                    {
                        if (this.subIOMapItemList[j] is EtherCATIOMappingItem currentItem)
                        {
                            if (this.subIOMapItemList[j + 1] is EtherCATIOMappingItem nextItem)
                            {
                                if (currentItem.IOType > nextItem.IOType)
                                {
                                    // Swap two items
                                    this.subIOMapItemList[j] = nextItem;
                                    this.subIOMapItemList[j + 1] = currentItem;
                                }
                            }
                        }
                    }
                }
            }

        }

        #endregion

        #region Private Method

        /// <summary>
        /// Set the datatype about IEC, include "DataType" and 
        /// "BasicDataType" and "bitLength"(DataType bit length) property value.
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="bitLen">The bit length.</param>
        /// <returns></returns>
        private bool SetPdoToIECDataType(string dataType, int bitLen)
        {
            // DataType and BasicDataType start equal. Only DataType is replaced when the entry
            // becomes an array, so BasicDataType keeps the PDO's own type name.
            this.DataType = dataType;
            this.BasicDataType = this.DataType;
            this.bitLength = bitLen;
            string strArrayType = "ARRAY [0.." as string;
            string strOfType = "] OF " as string;
            bool isTryParse = false;
            int stepValue = 0;
            int iecDataTypeBitLength = 0;
            string str = string.Empty;

            DataTypeBitLength iTB;
            // A name that is not a DataTypeBitLength member leaves DataType as given, makes no
            // array, leaves iecTypeBitLength at 0 and returns false.
            if (Enum.TryParse(dataType, out iTB))
            {
                // The member's description is the element type text used when an array name is
                // built below.
                str = EnumHelper.GetDescription(iTB);
                isTryParse = true;

                #region Set step value.

                // Taken before the switch below can remap iTB, this integer value is the divisor
                // used to split bitLen into elements.
                stepValue = (int)iTB;

                #endregion

                #region Set iec datatype bit length.

                // Remaps some names to the member whose integer value is then used as the IEC bit
                // length. BIT names map to BIT1, bit arrays to their full width, 24-bit integers
                // to BIT32 and 40- to 56-bit integers to BIT64. Other names keep their own member.
                switch (dataType)
                {
                    case "BIT":
                    case "BIT1":
                    case "BIT2":
                    case "BIT3":
                    case "BIT4":
                    case "BIT5":
                    case "BIT6":
                    case "BIT7":
                    case "BIT8":
                    case "BIT9":
                    case "BIT10":
                    case "BIT11":
                    case "BIT12":
                    case "BIT13":
                    case "BIT14":
                    case "BIT15":
                    case "BIT16":
                        iTB = DataTypeBitLength.BIT1;
                        break;
                    case "BITARR8":
                        iTB = DataTypeBitLength.BIT8;
                        break;
                    case "BITARR16":
                        iTB = DataTypeBitLength.BIT16;
                        break;
                    case "BITARR32":
                        iTB = DataTypeBitLength.BIT32;
                        break;
                    case "INT24":
                        iTB = DataTypeBitLength.BIT32;
                        break;
                    case "INT40":
                    case "INT48":
                    case "INT56":
                        iTB = DataTypeBitLength.BIT64;
                        break;
                    case "UINT24":
                        iTB = DataTypeBitLength.BIT32;
                        break;
                    case "UINT40":
                    case "UINT48":
                    case "UINT56":
                        iTB = DataTypeBitLength.BIT64;
                        break;
                }

                iecDataTypeBitLength = (int)iTB;

                #endregion

                // Only a PDO bit length larger than the IEC bit length turns the entry into an
                // array. If stepValue and the IEC length were both 8 and bitLen 20, result is 2
                // with remainder 4. DataType then becomes "ARRAY [0..2] OF " plus the description,
                // arrayCount 3 and iecTypeBitLength 24. With bitLen 16 it gives "ARRAY [0..1] OF "
                // and arrayCount 2.
                if (iecDataTypeBitLength != bitLen && iecDataTypeBitLength < bitLen)
                {
                    int result = bitLen / stepValue;
                    if ((bitLen % stepValue) == 0)
                    {
                        dataType = strArrayType + (result - 1).ToString() + strOfType + str;
                        this.arrayCount = result;
                    }
                    else
                    {
                        dataType = strArrayType + (result).ToString() + strOfType + str;
                        this.arrayCount = result + 1;
                    }

                    this.isArrayType = true;
                    this.DataType = dataType;

                    // CAL IEC Datatype Bit Length.
                    this.iecTypeBitLength = iecDataTypeBitLength * this.arrayCount;
                }

                isTryParse = true;
            }

            return isTryParse;
        }

        /// <summary>
        /// AssignedVariableChanging.
        /// </summary>
        /// <param name="oldVar"></param>
        /// <param name="newVar"></param>
        private void AssignedVariableChanging(Variable oldVar, Variable newVar)
        {
            // Moves the comment subscription from the old variable to the new one and gives the
            // new variable this item's comment, so the item's comment takes precedence when a
            // variable is assigned.
            if (oldVar != null)
            {
                oldVar.PropertyChanged -= this.Variable_PropertyChanged;
            }

            if (newVar != null)
            {
                newVar.Comment = this.Comment;
                newVar.PropertyChanged += this.Variable_PropertyChanged;
            }

            // CanModifyAddress becomes true only for a PDO entry left with no variable. Assigning
            // a variable, or any item without a PdoModel, makes it false.
            if (newVar == null && this.PdoModel != null)
            {
                this.CanModifyAddress = true;
            }
            else if (newVar != null || this.PdoModel == null)
            {
                this.CanModifyAddress = false;
            }

            // A new variable sets the address. Clearing the variable falls back to the allocated
            // variable's address, or to an empty string when there is none.
            if (newVar != null)
            {
                this.Address = newVar.Address;
            }
            else
            {
                this.Address = this.AllocateAddressVariable?.Address ?? string.Empty;
            }
        }

        /// <summary>
        /// Variable PropertyChanged.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Comment changes are copied back into the item. The inequality check avoids
            // re-entering the Comment setter when the value came from this item.
            var variable = sender as Variable;
            if (e.PropertyName == "Comment")
            {
                if (variable.Comment != this.Comment)
                {
                    this.Comment = variable?.Comment;
                }
            }
        }

        /// <summary>
        /// PdoModel PropertyChanged.
        /// When PdoEntry Name Change，SubList dwscription change too.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PdoModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On an entry rename the item's description becomes the new entry name alone, without
            // the PDO-name prefix the constructor used. Each child is renamed by its index, so a
            // renamed entry "Speed" gives children "Speed[0]", "Speed[1]" and so on.
            if (e.PropertyName == "PdoEntryName")
            {
                this.SetDescription(this.PdoModel.PdoEntryName);
                if (this.subIOMapItemList?.Count > 0)
                {
                    for (int i = 0; i < this.subIOMapItemList?.Count; i++)
                    {
                        string desc = this.PdoModel.PdoEntryName + "[" + i + "]";
                        this.subIOMapItemList[i].SetDescription(desc);
                    }
                }
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// DisposedValue.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// dispose object.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs once; later calls see disposedValue and return at once. The handlers are
            // removed before the references they use are cleared.
            if (!this.disposedValue)
            {
                if (this.AssignedVariable != null)
                {
                    this.AssignedVariable.PropertyChanged -= this.Variable_PropertyChanged;
                }

                if (this.PdoModel != null)
                {
                    this.PdoModel.PropertyChanged -= this.PdoModel_PropertyChanged;
                }

                this.ParentIOMappingItem = null;
                // Children are removed from the list but not disposed here.
                this.subIOMapItemList?.Clear();
                this.subIOMapItemList = null;
                this.AssignedVarWorkSheet = null;
                // This goes through the public setter, so AssignedVariableChanging runs once more
                // while PdoModel is still set. Removing the already-removed handler has no effect,
                // and Address and CanModifyAddress are recomputed as for a cleared variable.
                this.AssignedVariable = null;
                this.AllocateAddressVariable = null;
                this.displayFormatList?.Clear();
                this.displayFormatList = null;
                this.PdoModel = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            // Part of the standard dispose pattern; the parameterless Dispose always passes true.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
