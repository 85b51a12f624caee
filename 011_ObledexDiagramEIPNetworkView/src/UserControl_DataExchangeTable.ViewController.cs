using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable
    {
        public partial class VM_DataExchangeTable
        {
            private readonly IDataExchangeInfo _dataExchangeInfo;
            private readonly Network _network;
            private readonly BuildingBlock _scannerBuildingBlock;

            /// <summary>One row of the table: one direction (RowType) of one connection.</summary>
            public VM_DataExchangeTable(Network network, BuildingBlock scannerBuildingBlock, IDataExchangeInfo dataExchangeInfo, DataExchangeInfoRowTypeOptions rowType)
            {
                _network = network;
                _scannerBuildingBlock = scannerBuildingBlock;
                _dataExchangeInfo = dataExchangeInfo;
                RowType = rowType;
                _dataExchangeInfo.PropertyChanged += DataExchangeInfo_PropertyChanged;
                foreach (var row in _dataExchangeInfo.Rows)
                {
                    row.Quantity.PropertyChanged += ViewModel_PropertyChanged;
                }
            }

            /// <summary>Whether the connection is used; both rows of a connection show the same flag.</summary>
            public bool Enable
            {
                get => _dataExchangeInfo.IsEnabled;
                set => _dataExchangeInfo.IsEnabled = value;
            }

            /// <summary>Position of the connection in the table, from 1; the controller numbers the rows.</summary>
            public int Number { get; internal set; }

            public OnlineStatus OnlineState => _dataExchangeInfo.OnlineStatus;

            /// <summary>The error code the device returned for the connection.</summary>
            public string Message => _dataExchangeInfo.ErrorCode;

            /// <summary>Whether the remote side is a tag rather than a device address.</summary>
            public bool Tag => _dataExchangeInfo.RemoteRowType == DataExchangeRemoteRowType.Tag;

            public string AdapterName => _dataExchangeInfo.AdapterName;

            public string UserDefineName
            {
                get => _dataExchangeInfo.AdapterUserDefineName;
                set => _dataExchangeInfo.AdapterUserDefineName = value;
            }

            public string AdapterIpAddress => _dataExchangeInfo.AdapterIpAddress.ToIpAddressString();
        }

        /// <summary>
        /// Logic of the data exchange table of one scanner port: the rows (two per connection, input
        /// then output), the focused connection, and the changes the toolbar asks for, made through
        /// the network so that its rules apply.
        /// </summary>
        private sealed class ViewController : PropertyObservable, IDisposable
        {
            private readonly Network _network;
            private readonly BuildingBlock _scannerBuildingBlock;
            private IDataExchangeInfo _focused;

            public ViewController(Network network, BuildingBlock scannerBuildingBlock, IDataExchangeTable dataExchangeTable)
            {
                _network = network;
                _scannerBuildingBlock = scannerBuildingBlock;
                DataExchangeTable = dataExchangeTable;
                Rebuild();
            }

            public IDataExchangeTable DataExchangeTable { get; }

            public BindingList<VM_DataExchangeTable> ViewModelList { get; } = new BindingList<VM_DataExchangeTable>();

            private IEnumerable<IDataExchangeInfo> Infos => DataExchangeTable.DataExchangeInfoList;

            public int CIPConnectionQuantity => Infos.Count();

            /// <summary>TCP connections: one per adapter address.</summary>
            public int TCPConnectionQuantity => Infos.Select(x => x.AdapterIpAddress).Distinct().Count();

            /// <summary>Packets per second of the enabled connections: each direction sends once per RPI (ms).</summary>
            public string Pps => Infos.Where(x => x.IsEnabled && x.Rpi != null && x.Rpi.Value > 0).Sum(x => 2 * 1000m / x.Rpi.Value).ToString("0");

            public string Rpi => _focused?.Rpi?.GetDisplayValue() ?? string.Empty;
            public string Multicast => _focused?.Multicast.ToString() ?? string.Empty;
            public string Timeout => _focused?.Timeout.ToString() ?? string.Empty;
            public string TriggerMode => _focused?.TriggerMode.ToString() ?? string.Empty;

            private void Rebuild()
            {
                foreach (var vm in ViewModelList)
                {
                    vm.Dispose();
                }
                ViewModelList.RaiseListChangedEvents = false;
                ViewModelList.Clear();
                int number = 1;
                foreach (var info in Infos)
                {
                    ViewModelList.Add(new VM_DataExchangeTable(_network, _scannerBuildingBlock, info, DataExchangeInfoRowTypeOptions.Input) { Number = number });
                    ViewModelList.Add(new VM_DataExchangeTable(_network, _scannerBuildingBlock, info, DataExchangeInfoRowTypeOptions.Output) { Number = number });
                    number++;
                }
                ViewModelList.RaiseListChangedEvents = true;
                ViewModelList.ResetBindings();
                OnPropertyChanged(nameof(CIPConnectionQuantity));
                OnPropertyChanged(nameof(TCPConnectionQuantity));
                UpdatePps();
            }

            public void UpdateFocus(Guid id)
            {
                _focused = Infos.FirstOrDefault(x => x.Id == id);
                OnPropertyChanged(nameof(Rpi));
                OnPropertyChanged(nameof(Multicast));
                OnPropertyChanged(nameof(Timeout));
                OnPropertyChanged(nameof(TriggerMode));
            }

            public void UpdatePps() => OnPropertyChanged(nameof(Pps));

            /// <summary>Adds a connection to the first adapter the scanner can reach; Guid.Empty when none is added.</summary>
            public Guid AddDataExchangeInfo()
            {
                Guid id = _network.AutoAddDataExchangeInfo(DataExchangeTable, _scannerBuildingBlock);
                Rebuild();
                return id;
            }

            /// <summary>Copies the connection; Guid.Empty when no copy is made.</summary>
            public Guid CopyModel(Guid id)
            {
                Guid newId = _network.CloneDataExchangeInfo(DataExchangeTable.BusId, _scannerBuildingBlock, id);
                Rebuild();
                return newId;
            }

            /// <summary>Moves the connection to the adapter port; Guid.Empty when it is not moved.</summary>
            public Guid ChangeConnectionIpAddress(BuildingBlock adapterBuildingBlock, Guid id)
            {
                Guid newId = _network.ChangeDataExchangeInfo(DataExchangeTable.BusId, _scannerBuildingBlock, adapterBuildingBlock, id);
                Rebuild();
                return newId;
            }

            public void Remove(Guid id)
            {
                var info = Infos.FirstOrDefault(x => x.Id == id);
                if (info == null)
                {
                    return;
                }
                DataExchangeTable.DataExchangeInfoList.Remove(info);
                Rebuild();
            }

            public void ClearAll()
            {
                DataExchangeTable.ClearAllInfo();
                Rebuild();
            }

            public bool MoveNext(Guid id) => Move(id, 1);

            public bool MovePrevious(Guid id) => Move(id, -1);

            /// <summary>Swaps the connection with its neighbour; false at either end of the table.</summary>
            private bool Move(Guid id, int step)
            {
                var list = DataExchangeTable.DataExchangeInfoList;
                var info = list.FirstOrDefault(x => x.Id == id);
                int index = info == null ? -1 : list.IndexOf(info);
                int newIndex = index + step;
                if (index < 0 || newIndex < 0 || newIndex >= list.Count)
                {
                    return false;
                }
                list.RemoveAt(index);
                list.Insert(newIndex, info);
                Rebuild();
                return true;
            }

            public void SortByIpAddress()
            {
                var sorted = Infos.OrderBy(x => x.AdapterIpAddress).ToList();
                var list = DataExchangeTable.DataExchangeInfoList;
                list.Clear();
                foreach (var info in sorted)
                {
                    list.Add(info);
                }
                Rebuild();
            }

            public void SetEnableCheckbox(bool isEnabled)
            {
                foreach (var info in Infos)
                {
                    info.IsEnabled = isEnabled;
                }
                UpdatePps();
            }

            public int GetEnableCheckCount() => Infos.Count(x => x.IsEnabled);

            public int GetEnableUncheckCount() => Infos.Count(x => !x.IsEnabled);

            public void Dispose()
            {
                foreach (var vm in ViewModelList)
                {
                    vm.Dispose();
                }
                ViewModelList.Clear();
            }
        }
    }
}
