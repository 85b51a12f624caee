using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Structure;

namespace SolsaVel.Communication.Eip.EIPParameterDataSource
{
    /// <summary>
    /// A named value read from the device, with the items under it and the actions it offers.
    /// </summary>
    public class EipParameterItem_KeyValue : IEipParameterItem_KeyValue
    {
        internal readonly List<IEipParameterItem_KeyValue> _items = new List<IEipParameterItem_KeyValue>();
        internal readonly List<KeyValuePair<string, Func<bool>>> _actions = new List<KeyValuePair<string, Func<bool>>>();

        public EipParameterItem_KeyValue(string id, string name, string value, bool readOnly = true)
        {
            Id = id;
            Name = name;
            SetValue = value;
            PresentValue = value;
            IsReadOnly = readOnly;
        }

        public string Id { get; }
        public string Name { get; }
        public string SetValue { get; protected set; }
        public string PresentValue { get; }
        public IReadOnlyList<IEipParameterItem_KeyValue> Items { get { return _items; } }
        public IReadOnlyList<KeyValuePair<string, Func<bool>>> Actions { get { return _actions; } }
        public bool IsReadOnly { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual MyResult SetNewValue(string newValue)
        {
            SetValue = newValue;
            return MyResult.OK();
        }

        /// <summary>
        /// Runs the action of that name; false from it is a failure.
        /// </summary>
        public MyResult DoAction(string action)
        {
            var found = _actions.FirstOrDefault(x => x.Key == action);
            if (found.Value == null)
                return MyResult.Failure("unknown action " + action);
            return found.Value() ? MyResult.OK() : MyResult.Failure(action);
        }
    }

    /// <summary>
    /// A value chosen from Options (display text, value); only an option's value is taken.
    /// </summary>
    public class EipParameterItem_KeyValue_DropdownMenu : EipParameterItem_KeyValue, IEipParameterItem_KeyValue_DropdownMenu
    {
        public EipParameterItem_KeyValue_DropdownMenu(string id, string name, string value, bool readOnly)
            : base(id, name, value, readOnly)
        {
        }

        public IList<KeyValuePair<string, string>> Options { get; } = new List<KeyValuePair<string, string>>();

        public override MyResult SetNewValue(string newValue)
        {
            if (!Options.Any(x => x.Value == newValue))
                return MyResult.Failure("new value is not an option of this parameter");
            SetValue = newValue;
            return MyResult.OK();
        }
    }

    /// <summary>
    /// An editable IPv4 address in dotted form.
    /// </summary>
    public class EipParameterItem_KeyValue_IpAddress : EipParameterItem_KeyValue
    {
        private const string IP_PATTERN = @"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)(\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)){3}$";

        public EipParameterItem_KeyValue_IpAddress(string id, string name, string value)
            : base(id, name, value, false)
        {
        }

        public override MyResult SetNewValue(string newValue)
        {
            if (newValue == null || !Regex.IsMatch(newValue, IP_PATTERN))
                return MyResult.Failure("Invalid format of IP address");
            SetValue = newValue;
            return MyResult.OK();
        }
    }

    /// <summary>
    /// The link state of one Ethernet port as display text.
    /// </summary>
    public class EipParameterItem_PortStatus : IEipParameterItem_PortStatus
    {
        public EipParameterItem_PortStatus(string id, string port, string linkStatus, string speed, string duplex, string negotiationStatus, string hardwareFault)
        {
            Id = id;
            Port = port;
            LinkStatus = linkStatus;
            Speed = speed;
            Duplex = duplex;
            NegotiationStatus = negotiationStatus;
            HardwareFault = hardwareFault;
        }

        public string Id { get; }
        public string Port { get; }
        public string LinkStatus { get; }
        public string Speed { get; }
        public string Duplex { get; }
        public string NegotiationStatus { get; }
        public string HardwareFault { get; }
        public bool IsReadOnly { get { return true; } }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
