using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Vfd;

namespace PelreLin.DIAStudio.Vfd.Function.SystemErrInfo
{
    /// <summary>
    /// The drive's built-in PLC as the PLC readers (PlcSystemInfo, PlcLogInfo) see it: they use the
    /// drive's device, name and process manager; what a drive has no counterpart for is not supported.
    /// </summary>
    internal class VfdPlcResource : IPlcResource
    {
        private readonly IVfdResource vfd;

        public VfdPlcResource(IVfdResource vfd)
        {
            this.vfd = vfd;
        }

        public IDevice Device => vfd.Device;
        public string DeviceName { get => vfd.DeviceName; set => vfd.DeviceName = value; }
        public IPlcCommunication Communication => (IPlcCommunication)vfd.Communication;
        public string DeviceDirectory => vfd.DeviceDirectory;
        public string ProjectDirectory => vfd.ProjectDirectory;
        public bool IsOnLine => vfd.IsPlcOnLine;
        public string FirmwareVersion => vfd.FirmwareVersionText;
        public PlcDeviceTypeCode DeviceTypeCode => PlcDeviceTypeCode.PLC_Unknown;
        public IPlcParameterSetting ParameterUnit => throw new NotSupportedException();
        public long MainVersion => throw new NotSupportedException();
        public long SubVersion => throw new NotSupportedException();
        public PlcDdf DeviceDescription => throw new NotSupportedException();
        public PelreLin.DranoVel.Programming.Project.Instance.GlobalVarManager GlobalVariableManager => throw new NotSupportedException();
        public PelreLin.DranoVel.Programming.Project.Type.PouManager PouVariableManager => throw new NotSupportedException();
        public PelreLin.DranoVel.Programming.Address.AddressManager AddressManager => throw new NotSupportedException();
        public PelreLin.DranoVel.Programming.Monitor.GUI.MonitorViewManager MoniViewManager => throw new NotSupportedException();
        public int IP1_modeAddress => throw new NotSupportedException();
        public int IP1_ipAddress => throw new NotSupportedException();
        public int IP1_maskAddress => throw new NotSupportedException();
        public int GatewayAddress => throw new NotSupportedException();
        public int IP2_modeAddress => throw new NotSupportedException();
        public int IP2_ipAddress => throw new NotSupportedException();
        public int IP2_maskAddress => throw new NotSupportedException();
        public int OperatingModeAddress => throw new NotSupportedException();
        public int IOModuleConfigSelectionAddress => throw new NotSupportedException();
        public void AppendDeviceInforXML(XElement source) => vfd.AppendDeviceInforXML(source);
        public void ParserDeviceInforXML(XElement source) => vfd.ParserDeviceInforXML(source, out _);
        public XElement ReadParameterData() => vfd.ReadParameterData();
        public XElement ReadCommunicationData() => vfd.ReadCommunicationData();
        public CommunicationInfo ReadCommunicationInfo() => vfd.ReadCommunicationInfo();
        public List<RegisterUnit> GetDeviceRegisterData() => throw new NotSupportedException();
    }
}
