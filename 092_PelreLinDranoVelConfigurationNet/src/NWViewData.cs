/*
 * Plain data carriers for the network topology view. One event-args class describes a connection
 * from a device's source port to a destination. Three structs each pair a device instance ID with
 * a list of string identifiers; the RIO struct also holds a fieldbus type and an image.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Base
{
    public class ConnectionEventArgs : EventArgs
    {
        public string DeviceInstanceID { get; set; }
        public string SourcePortUid { get; set; }
        public string DestUid { get; set; }
        public string ConnectionType { get; set; }
    }

    /// <summary>
    /// Copying one of these structs copies the List reference, so every copy shares and sees
    /// changes to the same list.
    /// </summary>
    public struct DeviceSCMsColl
    {
        public string DeviceInstanceID { get; set; }
        public List<string> DeviceSCMs { get; set; }

    }

    public struct DeviceComCardsColl
    {
        public string DeviceInstanceID { get; set; }
        public List<string> DeviceComCards { get; set; }
    }

    public struct DeviceRIOsColl
    {
        public string DeviceInstanceID { get; set; }
        public List<string> DeviceRIOs { get; set; }
        public PelreLin.DranoVel.ProjectFile.Latest.FieldbusType ConfiguredNetworkType { get; set; }
        public System.Windows.Media.Imaging.BitmapImage RIOImageSource { get; set; }
    }
}
