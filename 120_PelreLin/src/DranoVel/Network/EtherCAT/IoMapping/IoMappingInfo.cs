// 120's version of 038's IoMappingInfo, on 120's own types and as 120's callers make it (by PDO index, entry index and sub-index).
using System;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT.IoMapping
{
    /// <summary>
    /// One I/O point of a slave (a mapped PDO entry): the PDO and entry it maps, its name, data
    /// type, bit length and offset in the slave's process data, and the symbol and comment the
    /// user gives it.
    /// </summary>
    public class IoMappingInfo : PropertyObservable, IIoMappingInfo
    {
        private readonly IIoMapping _owner;
        private string _symbol = string.Empty;
        private string _comment = string.Empty;

        public IoMappingInfo(Guid id, uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, IIoMapping owner)
        {
            Id = id;
            PdoIndex = pdoIndex;
            PdoEntryIndex = pdoEntryIndex;
            PdoEntrySubIndex = pdoEntrySubIndex;
            _owner = owner;
        }

        public Guid Id { get; }

        public uint PdoIndex { get; }

        public uint PdoEntryIndex { get; }

        public uint PdoEntrySubIndex { get; }

        public string Name { get; set; }

        public string PdoName { get; set; }

        public string EntryName { get; set; }

        public string PdoEntryName { get; set; }

        public uint? DependingSlotIndex { get; set; }

        public string DataType { get; set; }

        public string Offset { get; set; }

        public int BitLen { get; set; }

        public string StationAddress => _owner?.StationAddress;

        public string DeviceName => _owner?.DeviceName;

        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol == value)
                    return;
                _symbol = value;
                OnPropertyChanged();
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                if (_comment == value)
                    return;
                _comment = value;
                OnPropertyChanged();
            }
        }

        public bool IsSymbolEditable => _owner == null || _owner.IsEditable;

        public Func<Guid, string, MyResult> CheckSymbolLegal { get; set; }

        /// <summary>
        /// Sets the symbol when the mapping may be edited and CheckSymbolLegal (when set) allows
        /// it; otherwise the symbol stays and the failure is returned.
        /// </summary>
        public MyResult SetNewValue(string newValue)
        {
            if (!IsSymbolEditable)
                return MyResult.Failure("The I/O mapping of this device cannot be edited.");
            var check = CheckSymbolLegal?.Invoke(Id, newValue);
            if (check != null && !check.Result)
                return check;
            Symbol = newValue;
            return MyResult.OK();
        }

        internal IoMappingInfo Clone(IIoMapping owner)
        {
            return new IoMappingInfo(Guid.NewGuid(), PdoIndex, PdoEntryIndex, PdoEntrySubIndex, owner)
            {
                Name = Name,
                PdoName = PdoName,
                EntryName = EntryName,
                PdoEntryName = PdoEntryName,
                DependingSlotIndex = DependingSlotIndex,
                DataType = DataType,
                Offset = Offset,
                BitLen = BitLen,
                _symbol = _symbol,
                _comment = _comment,
                CheckSymbolLegal = CheckSymbolLegal,
            };
        }
    }
}
