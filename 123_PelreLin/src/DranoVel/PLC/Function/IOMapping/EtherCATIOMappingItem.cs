/*
 * Builds one node of the EtherCAT part of an IO mapping tree as a view model with change
 * notification. A node is one of three kinds: a device root, a PDO entry, or a module node that
 * groups the entries of one PDO in one nonzero slot. Creating an entry attaches it to its parent.
 * For a nonzero slot it goes instead under a module node, which is found or created beneath that
 * parent, and the siblings are then reordered. AddSubIOMappingItem places each new child by slot
 * and IOType, and the two sort methods restore that order on the parent afterwards. Dispose drops
 * the node's references to its parent, children and variables.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.Plc.Function.IOMapping
{
    public class EtherCATIOMappingItem : ViewModelBase, IIOMappingItem, IDisposable
    {
        public IIOMappingItem ParentIOMappingItem { get; private set; }

        public bool IsDevice { get; private set; }

        public string DeviceID { get; private set; }

        /// <summary>
        /// Set only by the private module constructor, so it is non-null exactly on module nodes;
        /// the ordering code uses this to tell modules from entries.
        /// </summary>
        public uint? ModuleSlot { get; private set; }

        /// <summary>
        /// False for root and module nodes and true for entries, as the constructors set it.
        /// </summary>
        public bool CanModifyAddress { get => GetProperty(() => CanModifyAddress); private set => SetProperty(() => CanModifyAddress, value); }

        public IOType IOType { get; private set; }

        public string Description { get; private set; }

        public PelreLin.DranoVel.EtherCATComponentAdapter.PdoEntryChangedArgs PdoModel { get; private set; }

        public string BitLength
        {
            get
            {
                // Only the entry constructor assigns bitLength, so root and module nodes show an
                // empty string; an entry with BitLen 8 shows "8".
                if (bitLength > 0)
                    return bitLength.ToString();
                return string.Empty;
            }
        }

        public bool IsArrayType
        {
            get { return isArrayType; }
        }

        public int ArrayCount
        {
            get { return arrayCount; }
        }

        public string DataType { get; private set; }

        public string BasicDataType { get; private set; }

        public string Address { get => GetProperty(() => Address); private set => SetProperty(() => Address, value); }

        public string OrignalAddress { get => GetProperty(() => OrignalAddress); private set => SetProperty(() => OrignalAddress, value); }

        public Variable AllocateAddressVariable { get => GetProperty(() => AllocateAddressVariable); private set => SetProperty(() => AllocateAddressVariable, value); }

        public event Func<IIOMappingItem, bool, bool> IsMappingExistingVariablePropertyChanging;

        public System.Collections.ObjectModel.ObservableCollection<IIOMappingItem> SubIOMapItemList { get { return subIOMapItemList; } }

        /// <summary>
        /// The value is stored only when a handler of IsMappingExistingVariablePropertyChanging
        /// returns true. With no handler, the "?? false" leaves the property unchanged. With
        /// several handlers, the last one's result decides, as with any multicast Func.
        /// </summary>
        public bool IsMappingExistingVariable { get => GetProperty(() => IsMappingExistingVariable); set { if (IsMappingExistingVariablePropertyChanging?.Invoke(this, value) ?? false) SetProperty(() => IsMappingExistingVariable, value); } }

        public GlobalVarWorkSheet AssignedVarWorkSheet { get => GetProperty(() => AssignedVarWorkSheet); set => SetProperty(() => AssignedVarWorkSheet, value); }

        public Variable AssignedVariable { get => GetProperty(() => AssignedVariable); set => SetProperty(() => AssignedVariable, value); }

        public EnumToMultiLanguage<DisplayFormat> SelectedDisplayFormat { get => GetProperty(() => SelectedDisplayFormat); set => SetProperty(() => SelectedDisplayFormat, value); }

        public string ActualValue { get; private set; }

        public string SetValue { get; set; }

        /// <summary>
        /// Always false for this node type, whatever Address holds.
        /// </summary>
        public bool ShowAddress { get { return false; } }

        public IEnumerable<EnumToMultiLanguage<DisplayFormat>> DisplayFormatList => displayFormatList;

        /// <summary>
        /// Root device node: it has no parent, its IOType is UNKNOWN, its address is not editable
        /// and ModuleSlot stays null.
        /// </summary>
        public EtherCATIOMappingItem(string descr, PdoEntryChangedArgs pdoModel)
        {
            this.Description = descr;
            this.PdoModel = pdoModel;
            this.DeviceID = pdoModel.Id.ToString();
            this.IsDevice = true;
            this.ParentIOMappingItem = null;
            this.DeviceID = pdoModel.Id.ToString();
            this.IOType = IOType.UNKNOWN;
            this.CanModifyAddress = false;
        }

        public EtherCATIOMappingItem(IIOMappingItem parentItem, PdoEntryChangedArgs pdoModel)
        {
            this.PdoModel = pdoModel;

            // Slot-0 entries sit directly under the device, so the PDO name is prefixed; under a
            // module node, which already shows the PDO name, only the entry name is used.
            if (pdoModel.Slot == 0)
            {
                this.Description = pdoModel.PdoName + " " + pdoModel.PdoEntryName;
            }
            else
            {
                this.Description = pdoModel.PdoEntryName;
            }
            this.IsDevice = false;
            this.DeviceID = pdoModel.Id.ToString();
            this.DataType = PlcEtherCAT.EtherCATTagTypeTransfer(pdoModel.Datatype);
            this.bitLength = pdoModel.BitLen;
            this.CanModifyAddress = true;
            // Entries start with an empty address until SetAddress is called.
            SetAddress(string.Empty);

            // TxPdo becomes Input; every other mapping type becomes Output.
            if (pdoModel.PdoMappingType == PdoMappingType.TxPdo)
            {
                this.IOType = IOType.Input;
            }
            else
            {
                this.IOType = IOType.Output;
            }

            if (pdoModel.Slot > 0)
            {   //Create Module
                // Looks only at the parent's direct children for a module node with the same slot
                // and the same PdoIndex. Entries of one PDO in one slot therefore share a module
                // node, while another PDO in the same slot gets its own.
                var subModulecItem = parentItem.SubIOMapItemList.FirstOrDefault(x => { var item = x as EtherCATIOMappingItem; return item != null && item.ModuleSlot == pdoModel.Slot && item.PdoModel.PdoIndex == pdoModel.PdoIndex; }) as EtherCATIOMappingItem;
                if (subModulecItem == null)
                {
                    // The private constructor attaches the new module to parentItem itself, and
                    // the module takes the IOType of this first entry.
                    subModulecItem = new EtherCATIOMappingItem(parentItem, pdoModel, this.IOType);
                }
                this.ParentIOMappingItem = subModulecItem;
                subModulecItem.AddSubIOMappingItem(this);

                // The grandparent is ordered by IOType first and then by slot. The slot pass only
                // swaps on a strictly greater slot, so modules that share a slot keep the IOType
                // order from the first pass.
                if (subModulecItem.ParentIOMappingItem is EtherCATIOMappingItem etherCATIOModule)
                {
                    etherCATIOModule.SortSubItemListByIOType();
                    etherCATIOModule.SortSubItemListByModuleSlot();
                }
            }
            else
            {
                this.ParentIOMappingItem = parentItem;
                this.ParentIOMappingItem.AddSubIOMappingItem(this);
                // Only EtherCAT parents are reordered; any other parent type keeps the order its
                // own AddSubIOMappingItem gives.
                if (this.ParentIOMappingItem is EtherCATIOMappingItem parentIOMapItem)
                {
                    parentIOMapItem.SortSubItemListByIOType();
                }
            }
        }

        /// <summary>
        /// Module node: IsDevice is true here as well, so SetEntryName ignores it and
        /// SortSubItemListByIOType may reorder its children.
        /// </summary>
        private EtherCATIOMappingItem(IIOMappingItem parentItem, PdoEntryChangedArgs pdoModel, IOType ioType)
        {
            this.ParentIOMappingItem = parentItem;
            this.PdoModel = pdoModel;
            this.DeviceID = pdoModel.Id.ToString();
            this.IOType = ioType;
            this.IsDevice = true;
            this.ModuleSlot = pdoModel.Slot;
            // PdoIndex is written as four hex digits with a 16# prefix; for example, index 0x1A00
            // gives "Name (16#1A00)".
            this.Description = string.Format("{0} (16#{1:X4})", pdoModel.PdoName, pdoModel.PdoIndex);
            this.CanModifyAddress = false;
            // With a null parent the module is created but attached nowhere.
            this.ParentIOMappingItem?.AddSubIOMappingItem(this);
        }

        public void SetAddress(string address)
        {
            this.Address = address;
        }

        public void SetEntryName(string entryName)
        {
            // Root and module nodes have no entry name of their own.
            if (this.IsDevice == true)
                return;

            // Changes the name on the PdoModel object this item holds, which the module node
            // created from this entry may also reference.
            this.PdoModel.PdoEntryName = entryName;

            if (this.PdoModel.Slot == 0)
            {
                this.SetDescription(this.PdoModel.PdoName + " " + this.PdoModel.PdoEntryName);
            }
            else
            {
                // Uses the same naming rule as the entry constructor: entry name alone under a
                // module, and PDO name plus entry name at slot 0.
                this.SetDescription(this.Description = this.PdoModel.PdoEntryName);
            }
        }

        public void SetDescription(string descr)
        {
            this.Description = descr;
            // Description is a plain auto-property, so the view learns of the change only through
            // this explicit notification.
            RaisePropertyChanged("Description");
        }

        public void SetActualValue(string value)
        {
            // Unlike Address, ActualValue raises no change notification.
            this.ActualValue = value;
        }

        /// <summary>
        /// A child already in the list is ignored. While the list exists, only
        /// EtherCATIOMappingItem instances are inserted, at a position chosen by slot and IOType.
        /// </summary>
        public void  AddSubIOMappingItem(IIOMappingItem ioMapItem)
        {
            if (subIOMapItemList != null)
            {
                if (!subIOMapItemList.Contains(ioMapItem))
                {
                    if (ioMapItem is EtherCATIOMappingItem etherCATItem)
                    {
                        // Indexes in the loops below refer to this EtherCAT-only snapshot and are
                        // translated back through IndexOf, because the full list may hold other
                        // item types.
                        List<EtherCATIOMappingItem> etherCATIOMapItems = subIOMapItemList.OfType<EtherCATIOMappingItem>().ToList();
                        if (etherCATItem.ModuleSlot != null)
                        {
                            if (etherCATIOMapItems.Any())
                            {
                                int index = -1;
                                int moduleIndex = 0;
                                // Items without a slot, or with a smaller slot, and same-slot
                                // items whose IOType is not greater, move the insertion point past
                                // them. Example: with children [entry, slot 1, slot 3], a new slot
                                // 2 module sees the entry (moduleIndex 0), then slot 1
                                // (moduleIndex 1), and stops at slot 3 (index 2).
                                foreach (var item in etherCATIOMapItems.Select((v, i) => (i, v)))
                                {
                                    if (item.v.ModuleSlot == null || item.v.ModuleSlot < etherCATItem.ModuleSlot)
                                    {
                                        moduleIndex = item.i;
                                        continue;
                                    }
                                    else if (item.v.ModuleSlot != null && item.v.ModuleSlot == etherCATItem.ModuleSlot)
                                    {
                                        // A strict comparison keeps items of equal slot and IOType
                                        // in arrival order, with the newcomer placed after them.
                                        if (item.v.IOType > etherCATItem.IOType)
                                        {
                                            index = item.i;
                                            break;
                                        }
                                        else
                                        {
                                            moduleIndex = item.i;
                                            continue;
                                        }
                                    }
                                    // Reached only for a larger slot, so the new module goes in
                                    // front of the first module with a higher slot.
                                    index = item.i;
                                    break;
                                }

                                if (index != -1)
                                {
                                    subIOMapItemList.Insert(subIOMapItemList.IndexOf(etherCATIOMapItems[index]), etherCATItem);
                                }
                                else
                                {
                                    // No larger slot was found, so the new item goes right after
                                    // the last item it passed, or after the first item if it
                                    // passed none.
                                    subIOMapItemList.Insert(subIOMapItemList.IndexOf(etherCATIOMapItems[moduleIndex]) + 1, etherCATItem);
                                }

                            }
                            else
                            {
                                // The first EtherCAT child needs no position search.
                                subIOMapItemList.Add(etherCATItem);
                            }
                        }
                        else
                        {
                            if (!etherCATIOMapItems.Any())
                            {
                                subIOMapItemList.Add(etherCATItem);
                            }
                            else
                            {
                                int index = -1;
                                int etherCATIndex = 0;
                                // A slotless entry goes after existing entries whose IOType is not
                                // greater, and before the first entry with a greater one. It never
                                // goes after a module node, so entries always precede modules.
                                foreach (var item in etherCATIOMapItems.Select((v, i) => (i, v)))
                                {
                                    if (item.v.ModuleSlot is null)
                                    {
                                        if(item.v.IOType > etherCATItem.IOType)
                                        {
                                            index = item.i;
                                            break;
                                        }
                                        else
                                        {
                                            etherCATIndex = item.i;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        index = item.i;
                                        break;
                                    }
                                }
                                if (index != -1)
                                {
                                    subIOMapItemList.Insert(subIOMapItemList.IndexOf(etherCATIOMapItems[index]), etherCATItem);
                                }
                                else
                                {
                                    subIOMapItemList.Insert(subIOMapItemList.IndexOf(etherCATIOMapItems[etherCATIndex]) + 1, etherCATItem);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached only after Dispose has nulled the list; it is rebuilt holding this one
                // item, of any type.
                subIOMapItemList = new ObservableCollection<IIOMappingItem> { ioMapItem };
            }
        }

        public void SetAllocateAddressVariable(Variable variable)
        {
            // Ignored when there is no PdoModel.
            if (this.PdoModel != null)
            {
                this.AllocateAddressVariable = variable;
            }
        }

        public void SetItemData(GlobalVarWorkSheet varSheet, Variable variable, string address, string comment)
        {

        }

        public void SortSubItemListByModuleSlot()
        {
            var etherCATItem = subIOMapItemList.OfType<EtherCATIOMappingItem>();
            // OrderBy on the nullable slot puts slotless entries first, so an already sorted list
            // returns early without any swaps.
            if (etherCATItem.SequenceEqual(etherCATItem.OrderBy(x => x.ModuleSlot)))
                return;

            if (!string.IsNullOrEmpty(this.DeviceID))
            {
                // Sorting starts at the first module node, which leaves the entries in front of it
                // untouched.
                EtherCATIOMappingItem etherCATIOMappingItem = etherCATItem.FirstOrDefault(x => x.ModuleSlot != null);
                int slotIdxCount = 0;

                if (etherCATIOMappingItem == null)
                    return;
                else
                    slotIdxCount = subIOMapItemList.IndexOf(etherCATIOMappingItem);

                // This is a bubble sort over the tail of the list. Each pass i shortens the inner
                // range by i - slotIdxCount, because the largest remaining slot has settled at the
                // end.
                for (int i = slotIdxCount; i < subIOMapItemList.Count; i++)
                {
                    for (int j = slotIdxCount; j < subIOMapItemList.Count - (i - slotIdxCount) - 1; j++)
                    {
                        if (subIOMapItemList[j] is EtherCATIOMappingItem etherCATIOMapItem0)
                        {
                            if (subIOMapItemList[j + 1] is EtherCATIOMappingItem etherCATIOMapItem1)
                            {

                                // A lifted comparison is false when either slot is null, and pairs
                                // with a non-EtherCAT neighbour are skipped, so only adjacent
                                // modules are swapped.
                                if (etherCATIOMapItem0.ModuleSlot > etherCATIOMapItem1.ModuleSlot)
                                {
                                    subIOMapItemList[j] = etherCATIOMapItem1;
                                    subIOMapItemList[j + 1] = etherCATIOMapItem0;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SortSubItemListByIOType()
        {
            if (this.IsDevice is true)
            {
                List<EtherCATIOMappingItem> etherCATItems = subIOMapItemList.OfType<EtherCATIOMappingItem>().ToList();

                // Casting to long and mapping a null slot to -1 orders entries before modules
                // within each IOType. A list already in this order returns at once.
                if (etherCATItems.SequenceEqual(etherCATItems.OrderBy(x => x.IOType).ThenBy(x => (long?)x.ModuleSlot ?? -1)))
                    return;

                for (int inputCount = 0; inputCount < subIOMapItemList.Count; inputCount++)
                {
                    // Each pass restarts tracking at the first child; the tracked item is the left
                    // neighbour compared with element j + 1.
                    EtherCATIOMappingItem etherCATIOModule = subIOMapItemList[0] as EtherCATIOMappingItem;
                    for (int j = 0; j < subIOMapItemList.Count - inputCount - 1; j++)
                    {
                        if (subIOMapItemList[j + 1] is EtherCATIOMappingItem etherCATIOModule1)
                        {
                            if(etherCATIOModule != null && etherCATIOModule.IOType > etherCATIOModule1.IOType)
                            subIOMapItemList.Move(j, j+1);
                            etherCATIOModule = etherCATIOModule1;
                        }
                        else
                        {
                            // A non-EtherCAT child clears the tracked item, so nothing is moved
                            // past it on the next step.
                            etherCATIOModule = null;
                        }
                    }
                }
            }
        } 
        
        #region IDisposable
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue guard makes repeat calls no-ops.
            if (!disposedValue)
            {
                this.ParentIOMappingItem = null;
                // Children are removed from this list but not disposed here.
                this.subIOMapItemList?.Clear();
                this.subIOMapItemList = null;
                this.AssignedVarWorkSheet = null;
                this.AssignedVariable = null;
                this.AllocateAddressVariable = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Starts empty. Dispose sets it to null, and AddSubIOMappingItem then builds a new one.
        /// </summary>
        private ObservableCollection<IIOMappingItem> subIOMapItemList = new ObservableCollection<IIOMappingItem>();
        private bool isArrayType;
        private int arrayCount;
        /// <summary>
        /// Set only by the entry constructor, from pdoModel.BitLen.
        /// </summary>
        private int bitLength;
        private List<EnumToMultiLanguage<DisplayFormat>> displayFormatList = new List<EnumToMultiLanguage<DisplayFormat>> { };
    }
}
