/*
 * Holds one scanned device as a grid row. Its id, IP, version, type and comment are fixed at
 * construction, and only IsActive can change. The setter forces IsActive to false on read-only
 * rows and raises a change notification even when the value stays the same, so a checkbox ticked
 * on such a row snaps back.
 */
using SolsaVel.Common.Utility;
using System;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class AdapterScan_VM : PropertyObservable
    {
        bool _isActive;

        internal AdapterScan_VM(int diaDeviceId, string ip, string version, string deviceType, string comment, bool isReadonly)
        {
            DiaDeviceId = diaDeviceId;
            Ip = ip;
            Version = version;
            DeviceType = deviceType;
            Comment = comment;
            IsReadOnly = isReadonly;
        }

        public bool IsReadOnly { get; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (IsReadOnly) { _isActive = false; }
                else { _isActive = value; }
                OnPropertyChanged(nameof(IsActive));
            }
        }
        public int DiaDeviceId { get; }
        public string Ip { get; }
        public string Version { get; }
        public string DeviceType { get; }
        public string Comment { get; }
    }
}
