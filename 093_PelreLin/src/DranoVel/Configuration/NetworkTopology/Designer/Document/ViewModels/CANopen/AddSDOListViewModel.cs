/*
 * Reads an EDS file and offers its optional and manufacturer objects as SDO rows to pick from.
 * InitTreeList first asks SendSDORuleCheck which object sections apply, then reads each object's
 * fields through EDSManager. Objects without sub-entries become flat rows, and objects with
 * sub-entries become parent rows whose ChildTable holds the valid sub-entries. Selecting a row
 * copies its fields into the editor properties, while Data reads and writes the selected row's SDO
 * value directly. Only a leaf row can be confirmed. SDOItem stores index and sub-index as numbers,
 * shows them as hex, and parses data written in decimal or with a "16#" prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen
{
    public class AddSDOListViewModel : UIViewModelBase
    {
        public event Action<SDOItem> Confirm;
        public event EventHandler Cancel;
        private string fileName;

        /// <summary>
        /// section, key and value are parallel lists used as in/out buffers for SendSDORuleCheck
        /// and EDSManager. InitTreeList clears and refills them for each section type, so their
        /// contents only mean something during that call.
        /// </summary>
        private List<string> section = new List<string>();
        private List<string> key = new List<string>();
        private List<string> value = new List<string>();

        private ObservableCollection<SDOItem> sdoList = new ObservableCollection<SDOItem>();

        public ObservableCollection<SDOItem> SDOList => this.sdoList;

        public SDOItem SelectedRow
        {
            get
            {
                return this.GetProperty(() => this.SelectedRow);
            }
            set
            {
                this.SetProperty(() => this.SelectedRow, value);
                SDOItem selectSDO = this.SelectedRow;
                // When the selection is cleared, the editor fields keep showing the last row's
                // values.
                if (selectSDO == null)
                {
                    return;
                }
                this.Name = selectSDO.ObjectName;
                this.Index = selectSDO.Index;
                this.SubIndex = selectSDO.SubIndex;
                this.DataType = selectSDO.DataType;
                this.Length = selectSDO.SDO.Length.ToString();
                // Data's setter writes into SelectedRow, so this line re-parses the row's own
                // value back into it and mainly raises the Data change notification.
                this.Data = selectSDO.Data;
                // Length comes from the data type name. "0" means no width was recognised, and in
                // that case the data field is locked.
                this.IsDataEnabled = this.Length == "0" ? false : true;
            }
        }

        public string Name
        {
            get
            {
                return this.GetProperty(() => this.Name);
            }
            set
            {
                this.SetProperty(() => this.Name, value);
            }
        }

        public string Index
        {
            get
            {
                return this.GetProperty(() => this.Index);
            }
            set
            {
                this.SetProperty(() => this.Index, value);
            }
        }

        public string SubIndex
        {
            get
            {
                return this.GetProperty(() => this.SubIndex);
            }
            set
            {
                this.SetProperty(() => this.SubIndex, value);
            }
        }

        public string Length
        {
            get
            {
                return this.GetProperty(() => this.Length);
            }
            set
            {
                this.SetProperty(() => this.Length, value);
            }
        }

        public string DataType
        {
            get
            {
                return this.GetProperty(() => this.DataType);
            }
            set
            {
                this.SetProperty(() => this.DataType, value);
            }
        }

        public string Data
        {
            get
            {
                // Data has no storage of its own; it reads from and writes to the selected row's
                // SDO. The getter returns an empty string when nothing is selected.
                if (this.SelectedRow == null)
                {
                    return string.Empty;
                }

                return this.SelectedRow.SDO.Value.ToString();
            }
            set
            {
                this.SelectedRow.Data = value;
                this.RaisePropertyChanged(nameof(Data));
            }
        }

        public bool IsDataEnabled
        {
            get
            {
                return this.GetProperty(() => this.IsDataEnabled);
            }
            set
            {
                this.SetProperty(() => this.IsDataEnabled, value);
            }
        }

        private ICommand confirmCommand;
        private ICommand cancelCommand;
        public ICommand ConfirmCommand => confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(ConfirmExecute, () => true));
        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(() =>
         {
             this.Cancel?.Invoke(this, new EventArgs());

         }, () => true));
        public AddSDOListViewModel(int mode, string fileName)
        {
            this.fileName = fileName;
            // Mode 0 starts with the data field locked. Mode is also passed to IsSDOItemValid, so
            // it also decides which objects are listed. Optional objects are loaded before
            // manufacturer objects, and both go into the same list.
            this.IsDataEnabled = mode == 0 ? false : true;
            this.InitTreeList(mode, "OptionalObjects");
            this.InitTreeList(mode, "ManufacturerObjects");
        }

        private void InitTreeList(int mode, string type)
        {
            int index = 0;
            this.section.Clear();
            this.key.Clear();
            this.value.Clear();
            // GetValidIndexCount fills the buffers for the given type and returns how many entries
            // apply. The first index entries of value then become the section names, and
            // Addselection rebuilds section and key from them.
            index = SendSDORuleCheck.GetValidIndexCount(type, this.fileName, ref this.section, ref this.key, ref this.value);
            this.section.Clear();
            this.key.Clear();
            for (int i = 0; i < index; i++)
            {
                SendSDORuleCheck.Addselection(this.value[i], ref this.section, ref this.key);
            }
            this.value.Clear();
            // GetMultiKey fills value with one entry for each section/key pair built above.
            EDSManager.GetMultiKey(this.fileName, FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
            // The loop assumes each object takes 9 consecutive entries in section, key and value,
            // so i steps by 9 and section[i] is the object's section name. The code uses the
            // offsets this way: 0 is the sub-entry count (empty for a plain object), 2 the data
            // type, 3 the access type, 4 the name, 6 and 7 the lower and upper limits, and 8 the
            // default. Offsets 1 to 3 feed the validity check.
            for (int i = 0; i < this.key.Count; i += 9)
            {
                if (this.value[i] == string.Empty)
                {
                    if (SendSDORuleCheck.IsSDOItemValid(mode, this.value[i + 1], this.value[i + 2], this.value[i + 3],null))
                    {
                        SDOItem sdoItem = new SDOItem();
                        sdoItem.IndexAndSubIndex = this.section[i];
                        sdoItem.ObjectName = this.value[i + 4];
                        sdoItem.DataType = SendSDORuleCheck.GetDataType(this.value[i + 2]);
                        sdoItem.AccessType = this.value[i + 3].ToUpperInvariant();
                        // The default text is turned into an integer and then into decimal text,
                        // which the Data setter parses back into SDO.Value. Default keeps the same
                        // text.
                        sdoItem.Data = Convert.ToInt64(SendSDORuleCheck.TransFormToInt(this.value[i + 8])).ToString();
                        // If either limit is missing, both come from the data type's range (Item1
                        // is the maximum, Item2 the minimum), and a single limit given in the file
                        // is ignored.
                        if (string.IsNullOrEmpty(this.value[i + 6]) || string.IsNullOrEmpty(this.value[i + 7]))
                        {
                            Tuple<string, string> tuple = SendSDORuleCheck.DataTypeMaxMin(sdoItem.DataType);
                            sdoItem.Max = tuple.Item1;
                            sdoItem.Min = tuple.Item2;
                        }
                        else
                        {
                            sdoItem.Min = this.value[i + 6];
                            sdoItem.Max = this.value[i + 7];
                        }
                        sdoItem.Default = sdoItem.Data.ToString();
                        this.sdoList.Add(sdoItem);
                    }
                }
                else
                {
                    var section1 = new List<string>();
                    var key1 = new List<string>();
                    var value1 = new List<string>();
                    var auoItemSize = SendSDORuleCheck.TransFormToInt(this.value[i]);
                    // parentName is still null while this initializer runs, so IndexAndSubIndex
                    // parses the section name as a hex object index.
                    SDOItem parentOfaSubItem = new SDOItem()
                    {
                        IndexAndSubIndex = this.section[i],
                        ObjectName = this.value[i + 4]
                    };
                    for (int j = 0; j < auoItemSize; j++)
                    {
                        // Sub-entry sections are named section + "sub" + j in hex; for example, a
                        // count of 12 gives "sub0" through "subB". value1 then holds 9 entries per
                        // sub-entry, which is why j steps by 9 up to auoItemSize * 9.
                        SendSDORuleCheck.Addselection(this.section[i] + "sub" + j.ToString("X"), ref section1, ref key1);
                    }
                    EDSManager.GetMultiKey(this.fileName, FieldbusType.CANopen, ref section1, ref key1, ref value1);
                    var sdoIndex = 0;
                    for (int j = 0; j < auoItemSize * 9; j += 9)
                    {
                        // sdoIndex advances for every sub-entry, valid or not, so each child's
                        // sub-index matches its position even when earlier sub-entries are
                        // filtered out.
                        if (SendSDORuleCheck.IsSDOItemValid(mode, value1[j + 1], value1[j + 2], value1[j + 3], sdoIndex.ToString()))
                        {
                            SDOItem sdoItem = new SDOItem();
                            // ParentName must be set before IndexAndSubIndex. It sets the SDO
                            // index from the parent's hex name and makes the IndexAndSubIndex
                            // setter take the sub-index branch, which parses sdoIndex as decimal.
                            // For example, parent "2000" with the third sub-entry gives Index
                            // 0x2000 and SubIndex 2.
                            sdoItem.ParentName = this.section[i];
                            sdoItem.IndexAndSubIndex = sdoIndex.ToString();
                            sdoItem.ObjectName = value1[j + 4];
                            sdoItem.DataType = SendSDORuleCheck.GetDataType(value1[j + 2]);
                            sdoItem.AccessType = value1[j + 3].ToUpperInvariant();
                            sdoItem.Data = Convert.ToInt64(SendSDORuleCheck.TransFormToInt(value1[j + 8])).ToString();
                            if (string.IsNullOrEmpty(value1[j + 6]) || string.IsNullOrEmpty(value1[j + 7]))
                            {
                                Tuple<string, string> tuple = SendSDORuleCheck.DataTypeMaxMin(sdoItem.DataType);
                                sdoItem.Max = tuple.Item1;
                                sdoItem.Min = tuple.Item2;
                            }
                            else
                            {
                                sdoItem.Min = value1[j + 6];
                                sdoItem.Max = value1[j + 7];
                            }
                            sdoItem.Default = sdoItem.Data;
                            parentOfaSubItem.ChildTable.Add(sdoItem);
                        }
                        sdoIndex++;
                    }
                
                    // A parent with no valid sub-entries is dropped entirely.
                    if (parentOfaSubItem.ChildTable.Count != 0)
                    {
                        this.sdoList.Add(parentOfaSubItem);
                    }
                }
            }
        }

        public void ConfirmExecute()
        {
            // Only leaf rows are confirmed. A grouping row with children, or no selection at all,
            // does nothing.
            if (this.SelectedRow != null && this.SelectedRow.ChildTable.Count == 0)
            {
                this.Confirm?.Invoke(this.SelectedRow);
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Each row is disposed before the list reference is dropped, so SDOList returns null
            // after disposal.
            this.sdoList.ToList().ForEach(sdoItem =>
            {
                sdoItem.Dispose();
                sdoItem = null;
            });
            this.sdoList = null;
        }

        ~AddSDOListViewModel()
        {
        }
    }

    /// <summary>
    /// Wraps one SDO for display and editing. The index and sub-index are kept as numbers in the
    /// SDO, and setting DataType also sets the SDO's Length. A non-empty ChildTable marks a
    /// grouping row, and ParentName marks a sub-entry.
    /// </summary>
    public class SDOItem : UIViewModelBase
    {
        private SDO sdo = new SDO();

        private string name;
        private string accessType;
        private string dataType;
        private string parentName;
        private string comment;
        private string _max;
        private string _min;
        private string _default;
        private bool? isChecked = false;

        public SDO SDO
        {
            get
            {
                return this.sdo;
            }
            set
            {
                this.sdo = value;
            }
        }

        public string IndexAndSubIndex
        {
            get
            {
                // Top-level rows show the index, and sub-entries show the sub-index, both as
                // lowercase hex: Index 0x2000 gives "2000", and SubIndex 10 gives "a". The setter
                // parses the index as hex but the sub-index as decimal.
                return parentName == null ? Convert.ToString(this.sdo.Index, 16) : this.sdo.SubIndex.ToString("x");
            }
            set
            {
                if (parentName == null)
                {
                    this.sdo.Index = Convert.ToUInt16(value, 16);
                }
                else
                {
                    this.sdo.SubIndex = Convert.ToByte(value);
                }
            }
        }

        public string Index
        {
            get
            {
                return Convert.ToString(this.sdo.Index, 16);
            }
        }

        public string SubIndex
        {
            get
            {
                return Convert.ToString(this.sdo.SubIndex, 16);
            }
        }

        public string ObjectName
        {
            get
            {
                return this.sdo.Name;
            }
            set
            {
                this.sdo.Name = value;
            }
        }

        public string AccessType
        {
            get
            {
                return this.accessType;
            }
            set
            {
                this.accessType = value;
            }
        }

        public string DataType
        {
            get
            {
                return sdo.DataType;
            }
            set
            {
                this.sdo.DataType = value;
                this.sdo.Length = DataTypeToLength(value);
            }
        }

        public string Min
        {
            get
            {
                return this._min;
            }
            set
            {
                this._min = value;
                this.RaisePropertyChanged(nameof(Min));
            }
        }

        public string Max
        {
            get
            {
                return this._max;
            }
            set
            {
                this._max = value;
                this.RaisePropertyChanged(nameof(Max));
            }
        }

        public string Default
        {
            get
            {
                return this._default;
            }
            set
            {
                this._default = value;
                this.RaisePropertyChanged(nameof(Default));
            }
        }

        public string ParentName
        {
            get
            {
                return this.parentName;
            }
            set
            {
                this.parentName = value;
                // The parent name is parsed as hex, so "6000" sets Index to 0x6000.
                this.sdo.Index = Convert.ToUInt16(this.parentName, 16);
            }
        }

        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                this.isChecked = value;
                this.RaisePropertyChanged(nameof(IsChecked));
            }
        }

        public string Data
        {
            get
            {
                return this.sdo.Value.ToString();
            }
            set
            {
                if (value != null)
                {
                    // "16#1F" stores 31 and "42" stores 42. A null value changes nothing and
                    // raises no notification. Any other text that is not a number makes
                    // Convert.ToInt64 throw a FormatException.
                    if (value.Length >= 3 && value.Substring(0, 3)=="16#")
                    {
                        this.sdo.Value = Convert.ToInt64(value.Remove(0,3),16);
                    }
                    else
                    {
                        this.sdo.Value = Convert.ToInt64(value);
                    }
                    this.RaisePropertyChanged(nameof(Data));
                }
            }
        }
        public bool CanEdit { get; set; }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
            }
        }
        public List<SDOItem> ChildTable { get; set; }

        public SDOItem()
        {
            this.ChildTable = new List<SDOItem>();
        }

        /// <summary>
        /// Checks run in the order 8, 16, 32, 64 and the first match wins. A name containing "16"
        /// gives 16, and a name containing none of these gives 0.
        /// </summary>
        private byte DataTypeToLength(string dataType)
        {
            if (dataType.Contains("8"))
            {
                return 8;
            }
            else if (dataType.Contains("16"))
            {
                return 16;
            }
            else if (dataType.Contains("32"))
            {
                return 32;
            }
            else if (dataType.Contains("64"))
            {
                return 64;
            }

            return 0;
        }
        /// <summary>
        /// After disposal, SDO and ChildTable are null, so the accessors that use them can no
        /// longer be called.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            this.sdo = null;
            this.ChildTable.ForEach(sdoItem =>
            {
                sdoItem = null;
            });
            this.ChildTable = null;
        }
    }
}
