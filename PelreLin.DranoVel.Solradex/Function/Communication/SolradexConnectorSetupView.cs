using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Solradex.Communication.Protocol;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.Function.Communication
{
    /// <summary>The part of the communication setting window where the drive's connector is chosen.</summary>
    public class SolradexConnectorSetupView : UserControl
    {
        public SolradexConnectorSetupView()
        {
            ComboBox connectors = new ComboBox { Margin = new System.Windows.Thickness(4) };
            connectors.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SolradexConnectorSetupViewModel.ConnectorNames)));
            connectors.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SolradexConnectorSetupViewModel.ConnectorName)) { Mode = BindingMode.TwoWay });
            this.Content = connectors;
        }
    }

    /// <summary>The connector the communication uses (CN3, CN4, ...), written to it as it is chosen.</summary>
    public class SolradexConnectorSetupViewModel : NotifyPropertyChangedModel, IDeviceCommunicationCustomSetupViewModel
    {
        private readonly SolradexCommunication communication;

        public SolradexConnectorSetupViewModel(SolradexCommunication communication)
        {
            this.communication = communication;
        }

        public DeviceCommunicationSetupViewModel CommunicationSetupViewModel { get; set; }

        public CnConnectorName[] ConnectorNames => Enum.GetValues(typeof(CnConnectorName)).Cast<CnConnectorName>().ToArray();

        public CnConnectorName ConnectorName
        {
            get { return this.communication.ConnectorName; }
            set
            {
                this.communication.ConnectorName = value;
                RaisePropertyChanged(() => this.ConnectorName);
            }
        }
    }

    /// <summary>The part of the communication setting window where a B2 drive's protocol is chosen.</summary>
    public class SolradexProtocolSetupView : UserControl
    {
        public SolradexProtocolSetupView()
        {
            ComboBox protocols = new ComboBox { Margin = new System.Windows.Thickness(4) };
            protocols.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SolradexProtocolSetupViewModel.Protocols)));
            protocols.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SolradexProtocolSetupViewModel.Protocol)) { Mode = BindingMode.TwoWay });
            this.Content = protocols;
        }
    }

    /// <summary>The protocol the communication speaks: the standard one or the drive's custom one.</summary>
    public class SolradexProtocolSetupViewModel : NotifyPropertyChangedModel, IDeviceCommunicationCustomSetupViewModel
    {
        private readonly SolradexCommunication communication;

        public SolradexProtocolSetupViewModel(SolradexCommunication communication)
        {
            this.communication = communication;
        }

        public DeviceCommunicationSetupViewModel CommunicationSetupViewModel { get; set; }

        public SolradexProtocolType[] Protocols => new[] { SolradexProtocolType.Standard, this.communication.Spec.CustomProtoclType }.Distinct().ToArray();

        public SolradexProtocolType Protocol
        {
            get { return this.communication.Protocol; }
            set
            {
                this.communication.Protocol = value;
                RaisePropertyChanged(() => this.Protocol);
            }
        }
    }
}
