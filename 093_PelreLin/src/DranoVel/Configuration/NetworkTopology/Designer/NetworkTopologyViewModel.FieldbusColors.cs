/*
 * Maps a fieldbus type to the WPF brush used to colour it in the network topology designer. It
 * looks up a fixed ARGB hex string for the type and parses it into a Brush.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.ProjectFile.Latest;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        /// <summary>
        /// 根据枚举返回对应颜色的字符串转换
        /// </summary>
        /// <param name="curFieldbus"></param>
        /// <returns></returns>
        public Brush GetColorFromFieldbus(FieldbusType curFieldbus)
        {
            // The table is rebuilt on every call, and each key is added once, because a duplicate
            // Add throws ArgumentException.
            Dictionary<FieldbusType, string> dict = new Dictionary<FieldbusType, string>();
            dict.Add(FieldbusType.NONE, "#FF000000");//黑色0
            dict.Add(FieldbusType.EtherCAT, "#FFFFFF00");//黄色1
            dict.Add(FieldbusType.Modbus, "#FFFFA500");//橙色2
            dict.Add(FieldbusType.HSSync, "#FFE6B800");//橙色3
            // The Ethernet/IP adapter, both scanners and CANopen all share white, so their colour
            // alone does not tell them apart.
            dict.Add(FieldbusType.ETHERNETIP_ADAPTER, "#FFFFFFFF");//白色4
            dict.Add(FieldbusType.EtherNetIPScanner, "#FFFFFFFF");//白色5
            dict.Add(FieldbusType.ModbusTCPScanner, "#FFFFFFFF");//白色6
            dict.Add(FieldbusType.Tag, "#FF800080");//紫色
            dict.Add(FieldbusType.COM, "#FFFF00FF");//洋红
            dict.Add(FieldbusType.MC, "#FFA9A9A9");//深灰色
            dict.Add(FieldbusType.CANopen, "#FFFFFFFF");
            // The strings use #AARRGGBB form, so "#FFFFFF00" is opaque red FF, green FF, blue 00.
            // A type missing from the table throws KeyNotFoundException.
            return (Brush)BrushConverter.ConvertFromString(dict[curFieldbus]); //根据枚举得到相应的颜色
        }    
    }
}
