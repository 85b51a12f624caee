using System;
using System.ComponentModel;
using System.Xml.Linq;

using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    /// <summary>
    /// Communication settings of a device: connector type, Commgr, Ethernet and serial setups, and
    /// their persistence.
    /// </summary>
    public interface IDeviceCommunicationSetup : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Connector type
        /// </summary>
        ConnectorInterfaceType ConnectorInterface { get; set; }

        /// <summary>
        /// Connector type, Get the Connector interface value set by last saving.
        /// </summary>
        ConnectorInterfaceType LastSavedConnectorInterface { get; }

        /// <summary>
        /// Spec bounds which connector interfaces are supported.
        /// </summary>
        IDeviceCommunicationSpec Spec { get; }

        IModbusCommgrSetup CommgrSetup { get; }
        IModbusEthernetSetup EthernetSetup { get; }
        IModbusSerialPortSetup SerialPortSetup { get; }

        ICommgrHelper CommgrHelper { get; }

        /// <summary>
        /// Return whether Commgr is installed in current environment.
        /// </summary>
        bool HasCommgrInstalled { get; }

        /// <summary>
        /// Return whether Commgr is running.
        /// </summary>
        bool IsCommgrRunning { get; }
        IModbusSetup ModbusSetup { get; }
        ModbusComm ModbusComm { get; }

        string Description { get; }
        /// <summary>
        /// Applied and Saved pass the setup and the resulting ModbusComm.
        /// </summary>
        event Action<IDeviceCommunicationSetup, ModbusComm> Applied;
        event Action<IDeviceCommunicationSetup, ModbusComm> Saved;

        /// <summary>
        /// Reloads the Commgr settings from their source.
        /// </summary>
        void ReloadCommgrSetup();
        void AppendXml(XElement source);
        void ParserXml(XElement source);
        void Load(Project_Communication projectCommunication);
        Project_Communication GetLatestProjectCommunication();

        /// <summary>
        /// Judge whether specified interface is supported
        /// </summary>
        bool IsConnectorInterfaceSupported(ConnectorInterfaceType connectorInterface);
    }
}
