/*
 * Describes one bus of a given protocol with a fresh Guid per instance; Name joins protocol and
 * Id, and only UserDefineName changes raise a property-changed notification.
 */
using SolsaVel.Common.Utility;
using System;
using System.Drawing;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.Structure
{
    public sealed class BusInfo : PropertyObservable
    {
        private string _userDefineName;

        public BusInfo(ProtocolType protocol, string userDefineName)
        {
            Protocol = protocol;
            // Each instance gets its own Id, so buses with equal protocol and user name still
            // differ in Name.
            Id = Guid.NewGuid();
            UserDefineName = userDefineName;
        }
        public Guid Id { get; set; }

        public Color Color { get; set; }

        public ProtocolType Protocol { get; set; }

        public string Name => Protocol.ToString() + "_" + Id.ToString();

        public string UserDefineName
        {
            get => _userDefineName;
            set
            {
                _userDefineName = value;
                OnPropertyChanged(nameof(UserDefineName));
            }
        }
    }
}
