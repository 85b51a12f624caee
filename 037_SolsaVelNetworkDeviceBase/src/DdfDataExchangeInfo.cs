/*
 * Models one connection entry of a data exchange: its update cycle, timeout, slave or IP address,
 * remote device type and a list of address mapping rows. Each setting raises a change notification
 * when set. Any change inside a row is passed on as a change of the whole entry by raising
 * OnPropertyChanged with a null name. Rows are hooked as they are added, which is why both
 * constructors attach the list handler before any row goes in.
 */
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using System.ComponentModel;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class DdfDataExchangeInfo : PropertyObservable, IDdfDataExchangeInfo, IDataExchangeItem
    {
        /// <summary>
        /// Copy constructor; a newConnectionId of -1 keeps the source IdCellMerge and any other
        /// value replaces it. Fields are written directly, so no notifications fire during the
        /// copy.
        /// </summary>
        public DdfDataExchangeInfo(IDdfDataExchangeInfo ddfDataExchangeInfo, int newConnectionId = -1)
        {
            if (newConnectionId == -1)
            {
                _idCellMerge = ddfDataExchangeInfo.IdCellMerge;
            }
            else
            {
                _idCellMerge = newConnectionId;
            }
            _isEnabled = ddfDataExchangeInfo.IsEnabled;
            _updateCycle = ddfDataExchangeInfo.UpdateCycle;
            _connectionTimeout = ddfDataExchangeInfo.ConnectionTimeout;
            _isSupportReadWriteSynchronization = ddfDataExchangeInfo.IsSupportReadWriteSynchronization;
            _slaveAddress = ddfDataExchangeInfo.SlaveAddress;
            _ipAddress = ddfDataExchangeInfo.IpAddress;
            _remoteDeviceType = ddfDataExchangeInfo.RemoteDeviceType;

            Rows = new BindingList<IDdfDataExchangeInfoRow>();
            // Subscribed before the loop, so each copied row gets its PropertyChanged handler
            // through Rows_ListChanged.
            Rows.ListChanged += Rows_ListChanged;
            foreach (var row in ddfDataExchangeInfo.Rows)
            {
                // Each row is cast to DdfDataExchangeInfoRow and copied, so the new entry shares
                // no rows with the source.
                Rows.Add(new DdfDataExchangeInfoRow(row as DdfDataExchangeInfoRow));
            }
        }

        public DdfDataExchangeInfo(int idCellMerge)
        {
            // Goes through the property setter, so unlike the copy constructor this raises a
            // notification for IdCellMerge.
            IdCellMerge = idCellMerge;
            Rows = new BindingList<IDdfDataExchangeInfoRow>();
            Rows.ListChanged += Rows_ListChanged;
        }

        /// <summary>
        /// Get-only, so the list made in the constructor, with its handler attached, stays for the
        /// object's life.
        /// </summary>
        public BindingList<IDdfDataExchangeInfoRow> Rows { get; }

        private bool _isEnabled;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Every setter here notifies even when the value is unchanged.
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private uint _updateCycle;

        public uint UpdateCycle
        {
            get { return _updateCycle; }
            set
            {
                _updateCycle = value;
                OnPropertyChanged("UpdateCycle");
            }
        }

        private uint _connectionTimeout;

        public uint ConnectionTimeout
        {
            get { return _connectionTimeout; }
            set
            {
                _connectionTimeout = value;
                OnPropertyChanged("ConnectionTimeout");
            }
        }

        private bool _isSupportReadWriteSynchronization;

        public bool IsSupportReadWriteSynchronization
        {
            get { return _isSupportReadWriteSynchronization; }
            set
            {
                _isSupportReadWriteSynchronization = value;
                OnPropertyChanged("IsSupportReadWriteSynchronization");
            }
        }

        private uint _slaveAddress;

        public uint SlaveAddress
        {
            get { return _slaveAddress; }
            set
            {
                _slaveAddress = value;
                OnPropertyChanged("SlaveAddress");
            }
        }

        private string _ipAddress;

        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                OnPropertyChanged("IpAddress");
            }
        }

        private DeviceType _remoteDeviceType;

        public DeviceType RemoteDeviceType
        {
            get { return _remoteDeviceType; }
            set
            {
                _remoteDeviceType = value;
                OnPropertyChanged("RemoteDeviceType");
            }
        }

        /// <summary>
        /// Connection id that DdfDataExchange uses to number entries and to find the entry to
        /// clone.
        /// </summary>
        private int _idCellMerge;

        public int IdCellMerge
        {
            get { return _idCellMerge; }
            set
            {
                _idCellMerge = value;
                OnPropertyChanged("IdCellMerge");
            }
        }

        public IDdfDataExchangeInfoRow AddNewRow()
        {
            // Adding to Rows fires ItemAdded, which hooks the new row before it is returned.
            var item = new DdfDataExchangeInfoRow();
            Rows.Add(item);
            return item;
        }

        private void DdfDataExchangeInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null property name is the INotifyPropertyChanged signal that all properties may
            // have changed, so listeners refresh the whole entry.
            OnPropertyChanged(null);
        }

        private void Rows_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions attach the handler; other list changes are ignored.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                (Rows[e.NewIndex] as DdfDataExchangeInfoRow).PropertyChanged += DdfDataExchangeInfo_PropertyChanged;
            }
        }
    }
}
