/*
 * Describes a device offered for quick connection: its ID, its name, the ports that can be
 * connected, and a CanSelect flag. It derives from DependencyObject, but its members are plain
 * auto-properties, not dependency properties.
 */
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    public class QuickConnectionNetworkDevice : DependencyObject
    {
        public string ID { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// 可以连接的端口 
        /// </summary>
        public List<QuickConnectionNetworkPort> Ports { get; set; }
        /// <summary>
        /// 此设备能否被选择连接，值取决于设备的端口是否可连接
        /// </summary>
        public bool CanSelect { get; set; }

    }
}
