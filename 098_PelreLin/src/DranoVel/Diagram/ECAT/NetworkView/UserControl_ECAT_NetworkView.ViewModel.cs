// Written for 098 (stands nowhere in the tree): the view model behind the tool bar's station and port lookups ("go to device", "add device").
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView
    {
        /// <summary>
        /// Stations are the slaves of the network; the ports offered are the selected station's
        /// free output ports (a device inserted there is connected to that port).
        /// </summary>
        private sealed class ViewModel : PropertyObservable
        {
            private readonly Network.EtherCAT.Network _network;
            private PortViewModel _selectedStation;
            private int? _selectedPort;

            public ViewModel(Network.EtherCAT.Network network)
            {
                _network = network;
                Update();
            }

            public BindingList<PortViewModel> StationViewModels { get; } = new BindingList<PortViewModel>();

            public BindingList<KeyValuePair<int, NodeInfo_ECAT_Base>> PortViewModels { get; } = new BindingList<KeyValuePair<int, NodeInfo_ECAT_Base>>();

            public PortViewModel SelectedStation
            {
                get => _selectedStation;
                set
                {
                    _selectedStation = value;
                    OnPropertyChanged();
                    UpdatePorts();
                }
            }

            public int? SelectedPort
            {
                get => _selectedPort;
                set
                {
                    _selectedPort = value;
                    OnPropertyChanged();
                }
            }

            /// <summary>Rebuilds the station list from the network, keeping the selected station while it still stands.</summary>
            public void Update()
            {
                var selectedId = _selectedStation?.Id;
                StationViewModels.Clear();
                foreach (var slave in _network?.Slaves ?? Enumerable.Empty<NodeInfo_ECAT_DeviceBase>())
                    StationViewModels.Add(new PortViewModel(slave.Id, slave.UserDefinedName));
                SelectedStation = StationViewModels.FirstOrDefault(s => s.Id == selectedId);
            }

            private void UpdatePorts()
            {
                PortViewModels.Clear();
                var node = _selectedStation == null ? null : _network?.Slaves.FirstOrDefault(s => s.Id == _selectedStation.Id);
                if (node?.Ports != null)
                {
                    foreach (var port in node.Ports.Where(p => p.IsAvailable && !p.Input && p.ConnectTo == null))
                        PortViewModels.Add(new KeyValuePair<int, NodeInfo_ECAT_Base>(port.PortNo, node));
                }

                SelectedPort = PortViewModels.Count > 0 ? PortViewModels[0].Key : (int?)null;
            }

            public sealed class PortViewModel
            {
                public PortViewModel(Guid id, string name)
                {
                    Id = id;
                    Name = name;
                }

                public Guid Id { get; }

                public string Name { get; }

                public override string ToString() => Name;
            }
        }
    }
}
