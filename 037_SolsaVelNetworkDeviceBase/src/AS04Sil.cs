/*
 * Models an IO-Link master module: it owns an IOLinkMaster sized to the IO-Link physical ports of
 * the current mode, and it copies the master's process-data word lengths into description-file
 * parameters. When the master raises PropertyChanged for the input or output word length,
 * SizeChanged writes the new length as a hex string into parameter 0 or 1. Both constructors set
 * IoLinkMaster before InitializeClassMembers subscribes to it, and Dispose removes the
 * subscription. UpdateProcessDataAddress passes the start values of ProcessDataDeviceRange to the
 * master.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class As04Sil : HardwareConfigurationImp, IIoLinkInfo, IDisposable
    {
        #region Field(s)

        /// <summary>
        /// 輸入Size
        /// </summary>
        private static readonly ushort Input_Size_Parameter_No = 0;

        /// <summary>
        /// 輸出Size
        /// </summary>
        private static readonly ushort Output_Size_Parameter_No = 1;

        #endregion

        #region Constructor(s)

        public As04Sil(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // PortCount is read after the base constructor has run; if no mode matches, the master
            // is built for zero ports.
            IoLinkMaster = new IOLinkMaster((uint)PortCount);
            InitializeClassMembers();
        }

        public As04Sil(As04Sil as04Sil)
            : base(as04Sil)
        {
            // The copy takes the source's master settings instead of counting ports again.
            IoLinkMaster = new IOLinkMaster(as04Sil.IoLinkMaster);
            InitializeClassMembers();
        }

        #endregion

        #region Property(s)
        /// <summary>
        /// IO-Link Setting
        /// </summary>
        public IOLinkMaster IoLinkMaster { get; }

        /// <summary>
        /// Device Error Status IList
        /// </summary>
        public IEnumerable<Common.Interface.DescriptionFile.IDeviceStatus> DeviceStatusList
            => GetModeInformation().DeviceStatusList;

        /// <summary>
        /// 實體Port數量
        /// </summary>
        public int PortCount
        {
            get
            {
                // The mode is chosen by matching the current module mode field.
                Common.Interface.DescriptionFile.IMode foundMode = DdfInfo.UserDefine.PLC.ModeList.FirstOrDefault((x => x.ModuleMode == this._moduleMode));
                if (foundMode != null)
                {
                    // Only IO-Link ports are counted; for example, a mode with four IO-Link ports
                    // and two other ports gives 4.
                    return foundMode.PhysicalPortList.Where((x => x.Type == Define.Enum.InterfaceType.IO_Link)).Count();
                }
                return 0;
            }
        }

        public FunctionCardDeviceRange ProcessDataDeviceRange { get; private set; }

        #endregion

        #region Override method(s)

        public override HardwareConfiguration Clone()
        {
            return new As04Sil(this);
        }

        #endregion

        #region Method(s)
        public void UpdateProcessDataAddress()
        {
            // Pushes the range's input and output start values into the master, which then
            // recalculates its process-data addresses.
            this.IoLinkMaster.InitializateProcessDataAddressAndUpdateProcessData(this.ProcessDataDeviceRange.InputStartValue, this.ProcessDataDeviceRange.OutputStartValue);
        }

        public void Dispose()
        {
            // Removes the handler added in InitializeClassMembers so the master no longer calls
            // SizeChanged.
            this.IoLinkMaster.PropertyChanged -= new PropertyChangedEventHandler(this.SizeChanged);
        }

        private void InitializeClassMembers()
        {
            this.IoLinkMaster.PropertyChanged += new PropertyChangedEventHandler(this.SizeChanged);
            this.ProcessDataDeviceRange = new FunctionCardDeviceRange();
        }

        /// <summary>
        /// Other property names are ignored, and nothing is written if the target parameter is not
        /// in the list. For example, an input length of 26 words is stored in parameter 0 as "1A".
        /// </summary>
        private void SizeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ProcessDataInputWordLength"))
            {
                Common.Interface.DeviceBase.IDdfParameterValue ddfParameterValue = this.DdfParameterValueList.FirstOrDefault((x => (int)x.Param_N == (int)As04Sil.Input_Size_Parameter_No));
                if (ddfParameterValue == null)
                    return;
                ddfParameterValue.SetValue(this.IoLinkMaster.ProcessDataInputWordLength.ToString("X"));
            }
            else
            {
                if (!e.PropertyName.Equals("ProcessDataOutputWordLength"))
                    return;
                Common.Interface.DeviceBase.IDdfParameterValue ddfParameterValue = this.DdfParameterValueList.FirstOrDefault((x => (int)x.Param_N == (int)As04Sil.Output_Size_Parameter_No));
                if (ddfParameterValue == null)
                    return;
                ddfParameterValue.SetValue(this.IoLinkMaster.ProcessDataOutputWordLength.ToString("X"));
            }
        }

        #endregion
    }
}
