using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// One object of a slave's EDS offered for a PDO mapping. An object with sub-entries holds them
    /// in ChildMappingList; a sub-entry has its parent's index in ParentName and its own sub-index
    /// (hex) in Index. Indexes are the EDS section names (hex without prefix).
    /// </summary>
    public class PDOMappingItem : ViewModelBase
    {
        // Bit lengths of the CANopen data types that GetDataType names.
        private static readonly Dictionary<string, int> BitLengths = new Dictionary<string, int>
        {
            { "Boolean", 1 }, { "Int8", 8 }, { "Int16", 16 }, { "Int32", 32 }, { "Uint8", 8 }, { "Uint16", 16 }, { "Uint32", 32 },
            { "Real32", 32 }, { "Int24", 24 }, { "Real64", 64 }, { "Int40", 40 }, { "Int48", 48 }, { "Int56", 56 }, { "Int64", 64 },
            { "Uint24", 24 }, { "Uint40", 40 }, { "Uint48", 48 }, { "Uint56", 56 }, { "Uint64", 64 }
        };

        private string index;
        private byte subIndex;
        private PdoMapping pdoMapping;

        public PDOMappingItem(PDOItem parentPDOItem)
        {
            ParentPDOItem = parentPDOItem;
            ChildMappingList = new ObservableCollection<PDOMappingItem>();
        }

        public PDOItem ParentPDOItem { get; }

        public string ParentName { get; set; }

        /// <summary>The sub-index is kept when a sub-entry is flattened (its parent's index moved into Index).</summary>
        public string Index
        {
            get => index;
            set
            {
                if (ParentName != null && byte.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte sub))
                {
                    subIndex = sub;
                }
                index = value;
            }
        }

        public string ObjectName { get; set; }

        public string DataType { get; set; }

        public string AccessType { get; set; }

        public bool? IsChecked
        {
            get { return GetProperty(() => IsChecked); }
            set { SetProperty(() => IsChecked, value); }
        }

        public ObservableCollection<PDOMappingItem> ChildMappingList { get; }

        /// <summary>Length in bits of the object's data type.</summary>
        public string Length => pdoMapping != null ? pdoMapping.Length.ToString()
            : (DataType != null && BitLengths.TryGetValue(DataType, out int bits) ? bits : 0).ToString();

        /// <summary>The mapping entry the PDO takes for this object.</summary>
        public PdoMapping PDOMapping
        {
            get
            {
                if (pdoMapping == null)
                {
                    ushort.TryParse(ParentName ?? Index, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ushort objectIndex);
                    pdoMapping = new PdoMapping(ObjectName, objectIndex, ParentName != null || subIndex != 0 ? subIndex : (byte)0, byte.Parse(Length));
                }
                return pdoMapping;
            }
            set { pdoMapping = value; }
        }
    }

    /// <summary>One PDO of a slave as the PDO setting tree shows it, with its mapped objects.</summary>
    public class PDOItem : ViewModelBase
    {
        public PDOItem(PDO pdo)
        {
            PDO = pdo;
            ChildMappingList = new ObservableCollection<PDOMappingItem>();
            Length = pdo?.Length.ToString();
        }

        public PDO PDO { get; }

        /// <summary>Total mapped length in bits, as text.</summary>
        public string Length
        {
            get { return GetProperty(() => Length); }
            set { SetProperty(() => Length, value); }
        }

        public ObservableCollection<PDOMappingItem> ChildMappingList { get; }
    }
}
