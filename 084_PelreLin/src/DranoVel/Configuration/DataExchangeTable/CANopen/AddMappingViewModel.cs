/*
 * Builds a checkable tree of objects that can be mapped into one PDO, read from a CANopen EDS
 * file, and writes the chosen mapping back into the parent PDOItem. The constructor reads the
 * OptionalObjects and ManufacturerObjects sections through EDSManager.GetMultiKey. It keeps only
 * the entries that pass IsPDOMappingItemValid for the RxPDO or TxPDO mode, pre-checks the entries
 * already mapped in the parent, and sorts the top level by Index. The shared section, key and
 * value lists carry requests and results between successive GetMultiKey calls. On confirm, checked
 * leaves are collected and their lengths summed against a limit of 64; the parent's child list and
 * PDO mapping list are then rebuilt and Comfirm is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// Dialog model that edits the mapping list of a single parent PDOItem; Cancel is raised by the
    /// cancel command or the Escape key, and Comfirm only by a confirm that passes the length
    /// check.
    /// </summary>
    public class AddMappingViewModel : UIViewModelBase
    {
        private ICommand confirmCommand;
        private ICommand cancelCommand;
        private ICommand cancelAllCheck;
        private int count;
        private string edsFilePath;
        private PDOItem parentPDOItem;
        public event EventHandler Comfirm;
        public event EventHandler Cancel;

        /// <summary>
        /// Parallel request and result lists for EDSManager.GetMultiKey: entry n of section and key
        /// names one EDS lookup. The parsing below reads value by the same position, so the code
        /// relies on one value per section/key pair, in order. The lists are shared by both
        /// InitTreeList calls and cleared at the start of each call.
        /// </summary>
        private List<string> section = new List<string>();
        private List<string> key = new List<string>();
        private List<string> value = new List<string>();

        /// <summary>
        /// Top-level tree rows; rows for objects with sub-entries hold their selectable children in
        /// ChildMappingList. The constructor replaces this collection with a sorted copy before the
        /// property is read.
        /// </summary>
        private ObservableCollection<PDOMappingItem> pdoMappingList = new ObservableCollection<PDOMappingItem>();
        public ObservableCollection<PDOMappingItem> PDOMappingList
        {
            get
            {
                return pdoMappingList;
            }
        }

        public string Name
        {
            get
            {
                return GetProperty(() => Name);
            }
            set
            {
                SetProperty(() => Name, value);
            }
        }

        public string Index
        {
            get
            {
                return GetProperty(() => Index);
            }
            set
            {
                SetProperty(() => Index, value);
            }
        }

        public string SubIndex
        {
            get
            {
                return GetProperty(() => SubIndex);
            }
            set
            {
                SetProperty(() => SubIndex, value);
            }
        }

        public string Length
        {
            get
            {
                return GetProperty(() => Length);
            }
            set
            {
                SetProperty(() => Length, value);
            }
        }

        public string DataType
        {
            get
            {
                return GetProperty(() => DataType);
            }
            set
            {
                SetProperty(() => DataType, value);
            }
        }

        public bool TextIsEnable
        {
            get
            {
                return GetProperty(() => TextIsEnable);
            }
            set
            {
                SetProperty(() => TextIsEnable, value);
            }
        }

        public PDOMappingItem SelectedRow
        {
            get
            {
                return GetProperty(() => SelectedRow);
            }
            set
            {
                // Copies the selected row into the editable text fields. A child row shows its
                // parent's index as Index and its own sub-index as SubIndex. A top-level row has
                // no sub-index and is editable only when it has no children.
                SetProperty(() => SelectedRow, value);
                PDOMappingItem item = SelectedRow;
                if (item != null)
                {
                    if (item.ParentName != null)
                    {
                        Name = item.ObjectName;
                        Index = item.ParentName;
                        SubIndex = item.Index;
                        DataType = item.DataType;
                        Length = item.PDOMapping.Length.ToString();
                        TextIsEnable = true;
                    }
                    else
                    {
                        Name = item.ObjectName;
                        Index = item.Index;
                        SubIndex = string.Empty;
                        DataType = item.DataType;
                        Length = item.PDOMapping.Length.ToString();
                        // A top-level row with sub-entries is a grouping node, so its fields stay
                        // read-only.
                        TextIsEnable = (item.ChildMappingList.Count != 0) ? false : true;
                    }
                    
                }
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return confirmCommand ??
                       (confirmCommand = DelegateCommandFactory.Create(ConfirmExecute, () => { return true; }) as
                           ICommand);
            }
        }

        /// <summary>
        /// Collects the checked leaves from both tree levels and rejects the selection when the
        /// summed length exceeds 64. Otherwise it flattens child items and replaces the parent's
        /// mapping with them. Enter in OnKeyDown runs the same path.
        /// </summary>
        private void ConfirmExecute()
        {
            ObservableCollection<PDOMappingItem> mappingCollection = new ObservableCollection<PDOMappingItem>();
            foreach (PDOMappingItem item in pdoMappingList)
            {
                // A checked top-level row counts only when it has no children, because a checked
                // grouping node is not itself a mappable entry.
                if (item.IsChecked == true && item.ChildMappingList.Count == 0)
                {
                    mappingCollection.Add(item);
                }
                // Checked children are collected even when their parent row is unchecked.
                foreach (PDOMappingItem mappingMapping in item.ChildMappingList)
                {
                    if (mappingMapping.IsChecked == true)
                    {
                        mappingCollection.Add(mappingMapping);
                    }
                }
            }
            int totalLength = CountTotalLength(mappingCollection);
            // Example: three checked entries with lengths 32, 16 and 32 total 80, so the error box
            // is shown and nothing in the parent is changed.
            if (totalLength > 64)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CANOPEN_MSG_TOO_MUCH_MAPPING"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
            }
            else
            {
                foreach (PDOMappingItem item in mappingCollection)
                {
                    // Flattens a child in place: its Index becomes the parent object's index and
                    // ParentName is cleared, so the sub-index it held is overwritten. These are
                    // the same item objects that the tree shows.
                    if (item.ParentName != null)
                    {
                        string parentName = item.ParentName;
                        item.ParentName = null;
                        item.Index = parentName;
                    }
                }
                // The parent's mapping is rebuilt from scratch. Its Length string takes the full
                // sum, while PDO.Length is re-accumulated below only from the entries that are
                // added.
                parentPDOItem.Length = totalLength.ToString();
                parentPDOItem.ChildMappingList.Clear();
                parentPDOItem.PDO.PdoMappings.Clear();
                parentPDOItem.PDO.Length = 0;
                foreach (PDOMappingItem mapping in mappingCollection)
                {
                    // Only the first entry with a given ObjectName is added, so two checked
                    // entries with the same name produce one mapping.
                    if (!parentPDOItem.ChildMappingList.Where(o => o.ObjectName == mapping.ObjectName).Any())
                    {
                        parentPDOItem.ChildMappingList.Add(mapping);
                        parentPDOItem.PDO.PdoMappings.Add(mapping.PDOMapping);
                        parentPDOItem.PDO.Length += mapping.PDOMapping.Length;
                    }
                }

                Comfirm?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sums the entries' Length values with Convert.ToInt32; a value that is not a decimal
        /// integer makes Convert throw FormatException.
        /// </summary>
        private int CountTotalLength(ObservableCollection<PDOMappingItem> mappingCollection)
        {
            int totalLength = 0;
            foreach (PDOMappingItem item in mappingCollection)
            {
                totalLength += Convert.ToInt32(item.Length);
            }
            return totalLength;
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ??
                       (cancelCommand =
                           DelegateCommandFactory.Create(() => { Cancel?.Invoke(this, new EventArgs()); },
                               () => { return true; }) as ICommand);
            }
        }

        public ICommand CancelAllCheck
        {
            get
            {
                return cancelAllCheck
                       ??
                       (cancelAllCheck = DelegateCommandFactory.Create(CancelAllCheckNode, () => { return true; }) as
                           ICommand);
            }
        }

        /// <summary>
        /// Loads both EDS object sections in the order shown, marks the parent's current mappings
        /// as checked, and only then sorts the top level by Index. The check marks survive the sort
        /// because the sorted collection holds the same item objects.
        /// </summary>
        public AddMappingViewModel(string edsFilePath, PDOMode mode, PDOItem parentPDOItem)
        {
            this.edsFilePath = edsFilePath;
            this.parentPDOItem = parentPDOItem;
            InitTreeList(mode, "OptionalObjects");
            InitTreeList(mode, "ManufacturerObjects");
            SelectCheckedItem();
            // OrderBy uses the default string comparison on Index, so section names are ordered as
            // text rather than as numbers.
            pdoMappingList = new ObservableCollection<PDOMappingItem>(pdoMappingList.OrderBy(i => i.Index));
        }

        /// <summary>
        /// Matches the parent's existing mappings to tree rows by ObjectName alone, at both levels,
        /// so every row with a matching name is checked.
        /// </summary>
        private void SelectCheckedItem()
        {
            foreach (PDOMappingItem item in parentPDOItem.ChildMappingList)
            {
                foreach (PDOMappingItem selectItem in pdoMappingList)
                {
                    if (selectItem.ObjectName == item.ObjectName)
                    {
                        selectItem.IsChecked = true;
                    }
                    foreach (PDOMappingItem childItem in selectItem.ChildMappingList)
                    {
                        if (childItem.ObjectName == item.ObjectName)
                        {
                            childItem.IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks every row and every child; bound to the CancelAllCheck command.
        /// </summary>
        private void CancelAllCheckNode()
        {
            foreach (PDOMappingItem item in pdoMappingList)
            {
                item.IsChecked = false;
                foreach (PDOMappingItem child in item.ChildMappingList)
                {
                    child.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Reads one EDS object section in three passes. It first reads the SupportedObjects count,
        /// then the names of the objects listed under keys 1..count, and finally six attributes per
        /// object. Objects with sub-entries need further reads of their subN sections. Any
        /// exception, such as a failed hex parse or an index past the end of a list, is reported in
        /// a message box, and the items added before it stay in the list.
        /// </summary>
        private void InitTreeList(PDOMode mode, string type)
        {
            try
            {
                section.Clear();
                key.Clear();
                value.Clear();
                section.Add(type);
                key.Add("SupportedObjects");
                // First pass: a single lookup of SupportedObjects in the given section, whose
                // first value is the object count.
                EDSManager.GetMultiKey(edsFilePath, FieldbusType.CANopen, ref section, ref key, ref value);
                string objectCount = value.FirstOrDefault();
                section.Clear();
                key.Clear();
                value.Clear();
                // Second pass: lookups of keys "1".."count" return the section name of each listed
                // object; for a count of 3 this requests keys 1, 2 and 3.
                for (int i = 1; i <= TransFormToInt(objectCount); i++)
                {
                    section.Add(type);
                    key.Add(i.ToString());
                }
                EDSManager.GetMultiKey(edsFilePath, FieldbusType.CANopen, ref section, ref key, ref value);
                section.Clear();
                key.Clear();
                // Expands each object name into six section/key pairs. After this loop, section
                // and key hold 6 × count entries.
                for (int j = 0; j < TransFormToInt(objectCount); j++)
                {
                    Addselection(value[j], ref section, ref key);
                }

                value.Clear();
                // Third pass. For object n, value[6n] is SubNumber, +1 ObjectType, +2 DataType, +3
                // AccessType, +4 ParameterName and +5 PDOMapping, following the key order in
                // Addselection.
                EDSManager.GetMultiKey(edsFilePath, FieldbusType.CANopen, ref section, ref key, ref value);
                for (int i = 0; i < key.Count; i += 6)
                {
                    // An empty SubNumber marks a plain object that becomes one top-level row; a
                    // non-empty SubNumber marks an object with sub-entries, handled in the else
                    // branch.
                    if (value[i] == string.Empty)
                    {
                        int IntResult;
                        // ObjectType is decimal text here; for text such as "0x7" TryParse fails
                        // and the other branch parses it as hex through TransFormToInt.
                        if(int.TryParse(value[i + 1], out IntResult))
                        {
                            if (IsPDOMappingItemValid(mode, Convert.ToInt32(IntResult),
                                            TransFormToInt(value[i + 2]),
                                            value[i + 3], TransFormToInt(value[i + 5])))
                            {
                                pdoMappingList.Add(new PDOMappingItem(this.parentPDOItem)
                                {
                                    Index = section[i],
                                    ObjectName = value[i + 4],
                                    DataType = GetDataType(value[i + 2]),
                                    AccessType = value[i + 3],
                                });
                            }
                        }
                        else
                        {
                            string value1 = value[i + 1];
                            string value2 = value[i + 2];
                            string value3 = value[i + 3];
                            string value4 = value[i + 5];
                            // This path is taken only when ObjectType, DataType, AccessType and
                            // PDOMapping are all non-empty.
                            if ((value1 != "") && (value2 != "") && (value3 != "") && (value4 != ""))
                            {
                                if (IsPDOMappingItemValid(mode, TransFormToInt(value[i + 1]),
                                        TransFormToInt(value[i + 2]),
                                        value[i + 3], TransFormToInt(value[i + 5])))
                                {
                                    pdoMappingList.Add(new PDOMappingItem(this.parentPDOItem)
                                    {
                                        Index = section[i],
                                        ObjectName = value[i + 4],
                                        DataType = GetDataType(value[i + 2]),
                                        AccessType = value[i + 3],
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // The object's sub0 DefaultValue gives the number of sub-entries; for a
                        // section "1A00" the lookup reads section "1A00sub0".
                        List<string> sectionTemp = new List<string>() { section[i] + "sub0" };
                        List<string> keyTemp = new List<string>() { "DefaultValue" };
                        List<string> valueTemp = new List<string>();
                        PDOMappingItem item = new PDOMappingItem(this.parentPDOItem)
                        {
                            Index = section[i],
                            ObjectName = value[i + 4],
                        };
                        EDSManager.GetMultiKey(edsFilePath, FieldbusType.CANopen, ref sectionTemp, ref keyTemp, ref valueTemp);
                        // An unparsable count becomes 0 through TransFormToInt, so no children are
                        // read and the node is not added.
                        int subItemCount = TransFormToInt(valueTemp[0]);
                        sectionTemp.Clear();
                        keyTemp.Clear();
                        valueTemp.Clear();
                        for (int j = 1; j <= subItemCount; j++)
                        {
                            // Sub-entry sections use a lowercase hex suffix: j = 10 requests
                            // section "1A00suba", and each sub-entry again gets the six keys.
                            Addselection(section[i] + "sub" + j.ToString("x"), ref sectionTemp, ref keyTemp);

                        }
                        EDSManager.GetMultiKey(edsFilePath, FieldbusType.CANopen, ref sectionTemp, ref keyTemp, ref valueTemp);
                        // Walks the sub-entries in blocks of six, with the same offsets as the
                        // top-level pass.
                        for (int j = 0; j < subItemCount * 6; j += 6)
                        {
                            int accessType = TransFormToInt(valueTemp[j + 5]);
                            int IntResult;
                            if (int.TryParse(valueTemp[j + 1], out IntResult))
                            {
                                if (IsPDOMappingItemValid(mode, Convert.ToInt32(IntResult),
                                            TransFormToInt(valueTemp[j + 2]),
                                            valueTemp[j + 3], accessType))
                                {
                                    item.ChildMappingList.Add(new PDOMappingItem(this.parentPDOItem)
                                    {
                                        ParentName = section[i],
                                        Index = sectionTemp[j].Remove(0, sectionTemp[j].IndexOf("sub") + 3),
                                        ObjectName = valueTemp[j + 4],
                                        DataType = GetDataType(valueTemp[j + 2]),
                                        AccessType = valueTemp[j + 3],
                                    });
                                }
                            }
                            else
                            {
                                if (valueTemp[j + 1] != string.Empty)
                                {
                                    if (IsPDOMappingItemValid(mode, TransFormToInt(valueTemp[j + 1]),
                                            TransFormToInt(valueTemp[j + 2]),
                                            valueTemp[j + 3], accessType))
                                    {
                                        item.ChildMappingList.Add(new PDOMappingItem(this.parentPDOItem)
                                        {
                                            ParentName = section[i],
                                            Index = sectionTemp[j].Remove(0, sectionTemp[j].IndexOf("sub") + 3),
                                            ObjectName = valueTemp[j + 4],
                                            DataType = GetDataType(valueTemp[j + 2]),
                                            AccessType = valueTemp[j + 3],
                                        });
                                    }
                                }
                            }
                        }
                        // A grouping node is added only when at least one of its sub-entries
                        // passed validation.
                        if (item.AccessType != string.Empty && item.ChildMappingList.Count() > 0)
                        {
                            pdoMappingList.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from either section end only that section's parse, so the constructor
                // still goes on to the second section and the sorting.
                MessageBoxView.Show("EDS file format wrong : " + ex.Message);
            }
        }

        /// <summary>
        /// Accepts an entry only when all four tests pass: ObjectType must be 7, DataType must be
        /// one of the listed codes, a read-only ("ro") entry is refused in RxPDO mode only, and
        /// PDOMapping must be 1.
        /// </summary>
        private bool IsPDOMappingItemValid(PDOMode mode, int objectType, int dataType, string accessType, int isPDOMapping)
        {
            if (objectType != 7)
            {
                return false;
            }
            // Allowed codes, by GetDataType's table: 2 Int8, 3 Int16, 4 Int32, 5 Uint8, 6 Uint16,
            // 7 Uint32, 8 Real32, 17 Real64, 21 Int64 and 27 Uint64.
            if (dataType != 2 && dataType != 3 && dataType != 4 && dataType != 5 && dataType != 6 &&
                dataType != 7 && dataType != 8 && dataType != 17 && dataType != 21 && dataType != 27)
            {
                return false;
            }
            if (mode == PDOMode.RxPDO && accessType == "ro")
            {
                return false;
            }
            if (isPDOMapping != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends six section/key pairs for one EDS section; InitTreeList reads the results by
        /// these positions, so the key order must stay as it is.
        /// </summary>
        private void Addselection(string sectionString, ref List<string> section, ref List<string> key)
        {
            // The test looks for "0x" anywhere, but Remove(0, 2) always strips the first two
            // characters; "0x1A00" becomes "1A00".
            if (sectionString.Contains("0x"))
            {
                section.Add(sectionString.Remove(0, 2));
                key.Add("SubNumber");
                section.Add(sectionString.Remove(0, 2));
                key.Add("ObjectType");
                section.Add(sectionString.Remove(0, 2));
                key.Add("DataType");
                section.Add(sectionString.Remove(0, 2));
                key.Add("AccessType");
                section.Add(sectionString.Remove(0, 2));
                key.Add("ParameterName");
                section.Add(sectionString.Remove(0, 2));
                key.Add("PDOMapping");
            }
            else
            {
                section.Add(sectionString);
                key.Add("SubNumber");
                section.Add(sectionString);
                key.Add("ObjectType");
                section.Add(sectionString);
                key.Add("DataType");
                section.Add(sectionString);
                key.Add("AccessType");
                section.Add(sectionString);
                key.Add("ParameterName");
                section.Add(sectionString);
                key.Add("PDOMapping");
            }
        }

        /// <summary>
        /// Turns a numeric EDS data type code, decimal or 0x-prefixed, into a display name; codes
        /// outside the table, including 0 from an unparsable string, give "reserved".
        /// </summary>
        private string GetDataType(string a)
        {
            int temp = TransFormToInt(a);
            switch (temp)
            {
                case 0x01:
                    return "Boolean";
                case 0x02:
                    return "Int8";
                case 0x03:
                    return "Int16";
                case 0x04:
                    return "Int32";
                case 0x05:
                    return "Uint8";
                case 0x06:
                    return "Uint16";
                case 0x07:
                    return "Uint32";
                case 0x08:
                    return "Real32";
                case 0x09:
                    return "Visible String";
                case 0x0A:
                    return "Octet String";
                case 0x0B:
                    return "Unicode string";
                case 0x0C:
                    return "Time of Day";
                case 0x0D:
                    return "Time Difference";
                case 0x0F:
                    return "Domain";
                case 0x10:
                    return "Int24";
                case 0x11:
                    return "Real64";
                case 0x12:
                    return "Int40";
                case 0x13:
                    return "Int48";
                case 0x14:
                    return "Int56";
                case 0x15:
                    return "Int64";
                case 0x16:
                    return "Uint24";
                case 0x18:
                    return "Uint40";
                case 0x19:
                    return "Uint48";
                case 0x1A:
                    return "Uint56";
                case 0x1B:
                    return "Uint64";
            }
            return "reserved";
        }

        /// <summary>
        /// Parses EDS number text. A "0x" prefix is read as hex, and bad hex digits throw
        /// FormatException. Other text is read as decimal, and text that does not parse gives 0. A
        /// null argument throws at StartsWith.
        /// </summary>
        private int TransFormToInt(string defaultValue)
        {
            if (defaultValue.StartsWith("0x"))
            {
                defaultValue = defaultValue.Remove(0, 2);
                return int.Parse(defaultValue, NumberStyles.HexNumber);
            }
            else
            {
                int result;
                if (int.TryParse(defaultValue, out result))
                {
                    return result;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the dialog: Escape raises Cancel, and Return runs the same
        /// confirm logic as the Confirm button, including the length check.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                Cancel?.Invoke(this, new EventArgs());
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                ConfirmExecute();
            }
        }
    }
}
