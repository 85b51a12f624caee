/*
 * Wraps one port from the device description for data binding, exposing its id and items plus two
 * bindable flags; DeviceCommunicationPorts creates one wrapper per described port.
 */
using System.Collections.Generic;

using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    public class DeviceCommunicationSinglePort : NotifyPropertyChangedModel, IDeviceCommunicationSinglePort
    {
        public const string NODE_NAME = nameof(DeviceCommunicationSinglePort);

        private Port ddfPort;

        /// <summary>
        /// Without a port the id is 0, and PortItemsList returns a new empty list on each read, so
        /// callers never get null from either.
        /// </summary>
        public int PortId
        {
            get
            {
                if (ddfPort == null)
                {
                    return 0;
                }
                else
                {
                    return ddfPort.Id;
                }
            }
        }

        public List<PortItem> PortItemsList
        {
            get
            {
                if (ddfPort == null)
                {
                    return new List<PortItem>();
                }
                else
                {
                    return ddfPort.PortItems;
                }
            }
        }

        public bool EnablePort
        {
            get { return GetProperty(() => EnablePort); }
            set { SetProperty(() => EnablePort, value); }
        }

        public bool IsNetworkParameterReadyOnly
        {
            get { return GetProperty(() => IsNetworkParameterReadyOnly); }
            set { SetProperty(() => IsNetworkParameterReadyOnly, value); }
        }

        /// <summary>
        /// Both flags start false, and EnablePort turns true only when a port is given. A null port
        /// is logged under this class's NODE_NAME instead of being thrown.
        /// </summary>
        public DeviceCommunicationSinglePort(Port port)
        {
            EnablePort = false;
            IsNetworkParameterReadyOnly = false;
            if (port != null)
            {
                ddfPort = port;
                EnablePort = true;
            }
            else
            {
                DeviceCommunicationPorts.WriteErrorLogMessage(true, true, NODE_NAME, "port is null");
            }
        }
    }
}
