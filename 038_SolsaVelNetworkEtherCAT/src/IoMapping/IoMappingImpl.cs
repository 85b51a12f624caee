using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT.Pdo;

namespace SolsaVel.Network.EtherCAT.IoMapping
{
    /// <summary>
    /// The I/O mapping of a slave: one IoMappingInfo for each entry of its assigned PDOs, inputs
    /// (TxPDOs) first and outputs (RxPDOs) after, each with its bit offset in that direction's
    /// process data. Any property change of a mapping is passed on through
    /// EveryIoMappingInfoPropertyChanged.
    /// </summary>
    internal class IoMappingImpl : IIoMapping
    {
        private readonly NodeInfo_ECAT_DeviceBase _device;

        public event EventHandler<PropertyChangedEventArgs> EveryIoMappingInfoPropertyChanged;

        internal IoMappingImpl(NodeInfo_ECAT_DeviceBase device)
        {
            _device = device;
            IoMappings = new ObservableCollectionEx<IoMappingInfo>();
            IoMappings.CollectionChanged += IoMappings_CollectionChanged;
        }

        public string StationAddress => _device.Information.StationAddress.ToString();

        public string DeviceName => _device.UserDefinedName;

        public ObservableCollectionEx<IoMappingInfo> IoMappings { get; }

        public bool IsEditable { get; internal set; } = true;

        /// <summary>
        /// Builds the mappings again from the assigned PDOs. A mapping keeps the symbol and
        /// comment of the one of the same name before it, else of the one at its place (a list
        /// imported from a legacy project has no names).
        /// </summary>
        public void ResetToDefault()
        {
            var old = IoMappings.ToList();
            var rebuilt = new List<IoMappingInfo>();
            Append(rebuilt, _device.PdoMappingImpl.TxPdos);
            Append(rebuilt, _device.PdoMappingImpl.RxPdos);
            for (int i = 0; i < rebuilt.Count; i++)
            {
                var same = old.FirstOrDefault(x => x.Name != null && x.Name == rebuilt[i].Name)
                    ?? (i < old.Count && old[i].Name == null ? old[i] : null);
                if (same != null)
                {
                    rebuilt[i].Symbol = IsEditable ? same.Symbol : string.Empty;
                    rebuilt[i].Comment = same.Comment;
                }
            }
            IoMappings.ReplaceAll(rebuilt);
        }

        private void Append(List<IoMappingInfo> list, IEnumerable<PdoInfo> pdos)
        {
            int bitOffset = 0;
            foreach (var pdo in pdos.Where(x => x.IsAssigned))
            {
                foreach (var entry in pdo.PdoEntries)
                {
                    // An entry of index 0 is a gap: it takes room but is no I/O point.
                    if (entry.Index != 0)
                    {
                        list.Add(new IoMappingInfo(Guid.NewGuid(), 0, 0, (uint)entry.BitLen, this)
                        {
                            Name = pdo.Name + "." + entry.Name,
                            DataType = entry.Datatype,
                            BitLen = entry.BitLen,
                            Offset = $"{bitOffset / 8}.{bitOffset % 8}",
                            PdoIndex = pdo.Index,
                            PdoEntryIndex = entry.Index,
                            PdoEntrySubIndex = entry.Subindex,
                            PdoEntryName = entry.Name,
                        });
                    }
                    bitOffset += entry.BitLen;
                }
            }
        }

        internal IoMappingImpl Clone(NodeInfo_ECAT_DeviceBase device)
        {
            var clone = new IoMappingImpl(device) { IsEditable = IsEditable };
            clone.IoMappings.AddRange(IoMappings.Select(x => x.Clone(clone)));
            return clone;
        }

        private void IoMappings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IoMappingInfo item in e.OldItems)
                    item.PropertyChanged -= Item_PropertyChanged;
            if (e.NewItems != null)
                foreach (IoMappingInfo item in e.NewItems)
                    item.PropertyChanged += Item_PropertyChanged;
            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (var item in IoMappings)
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                    item.PropertyChanged += Item_PropertyChanged;
                }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EveryIoMappingInfoPropertyChanged?.Invoke(sender, e);
        }
    }
}
