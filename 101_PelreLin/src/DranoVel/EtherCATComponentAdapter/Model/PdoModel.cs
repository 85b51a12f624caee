/*
 * Wraps one PDO entry event as a bindable row. Most values are read live from the stored args. The
 * entry name and the address are kept locally so they can change. Device adds, finds, renames and
 * removes these rows by PDO index, entry index and subindex.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DranoVel.EtherCATComponentAdapter.Model
{
    public class PdoModel : ViewModelBase, IDisposable
    {
        public PdoModel(PdoEntryChangedArgs args)
        {
            _pdoEntryChangedArgs = args;

            // Copied out so that Rename never changes the shared args.
            PdoEntryName = args.PdoEntryName;
        }


        private readonly PdoEntryChangedArgs _pdoEntryChangedArgs;

        public uint Slot => _pdoEntryChangedArgs.Slot;

        /// <summary>
        /// Each part is padded to at least four hex digits, e.g. entry index 0x6000 with subindex 1
        /// gives "0x60000001".
        /// </summary>
        public string HexChannelID => $"0x{_pdoEntryChangedArgs.EntryIndex.ToString("X4")}{_pdoEntryChangedArgs.EntrySubindex.ToString("X4")}";

        public string PdoName => _pdoEntryChangedArgs.PdoName;

        public string PdoEntryName { get; private set; }

        public string Datatype => _pdoEntryChangedArgs.Datatype;

        public int BitLen => _pdoEntryChangedArgs.BitLen;

        public ulong PdoIndex => _pdoEntryChangedArgs.PdoIndex;

        public ulong EntryIndex => _pdoEntryChangedArgs.EntryIndex;

        public uint EntrySubindex => _pdoEntryChangedArgs.EntrySubindex;

        public PdoMappingType PdoMappingType => _pdoEntryChangedArgs.PdoMappingType;

        public string Address { get; private set; } = string.Empty;

        /// <summary>
        /// Raises PropertyChanged so bound views show the new name.
        /// </summary>
        internal void Rename(string name)
        {
            PdoEntryName = name;
            RaisePropertyChanged(nameof(PdoEntryName));
        }

        /// <summary>
        /// Null is stored as an empty string. Unlike Rename, this sends no change notice.
        /// </summary>
        public void SetPdoAddress(string address)
        {
            Address = address ?? string.Empty;
        }

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Only marks the object disposed; it holds nothing to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
