/*
 * Builds the set of slave device types offered for one master device. The constructor checks the
 * master's product type text. For a match, it creates one instance of each device class, keeps it
 * in a typed property and adds it to CurSupportedSlaveDeviceTypeList. It never calls
 * SetSlaveDeviceModbusAddress on them, so building the register tables is left to later callers.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class SlaveDeviceManager
    {
        #region Public Property
        /// <summary>
        /// Created in every case, so for a non-matching master it is empty rather than null, while
        /// the typed properties stay null.
        /// </summary>
        public List<ISlaveDevice> CurSupportedSlaveDeviceTypeList { get; set; }

        public DVP_ES2_EX2_SA2_SX2_Series DVP_ES2_EX2_SA2_SX2_Series { get; private set; }
        public DVP_ES3_Series DVP_ES3_Series { get; private set; }
        public DVP_EH3_SV2_SE_Series DVP_EH3_SV2_SE_Series { get; private set; }
        public DVP_15MC_50MC_Series DVP_15MC_50MC_Series { get; private set; }
        public DVP_SS2_EC38K_Series DVP_SS2_EC3_8K_Series { get; private set; }
        public AHSeries AHSeries { get; private set; }
        public ASSeries ASSeries { get; private set; }
        public StandardModbusDevice UnknownDevice { get; private set; }
        public DeltaRobotSeries DeltaRobotSeries { get; private set; }
        #endregion

        public SlaveDeviceManager(MasterDevInfo masterDevInfo)
        {
            CurSupportedSlaveDeviceTypeList = new List<ISlaveDevice>();

            // Contains is an ordinal, case-sensitive substring test, so any ProdType holding "AS"
            // or "DVP" anywhere passes. A null DeviceDescription, Product or ProdType throws
            // NullReferenceException.
            if (masterDevInfo.DeviceDescription.Product.ProdType.Contains("AS")
                || masterDevInfo.DeviceDescription.Product.ProdType.Contains("DVP"))
            {
                ASSeries = new ASSeries();
                AHSeries = new AHSeries();
                DVP_ES2_EX2_SA2_SX2_Series = new DVP_ES2_EX2_SA2_SX2_Series();
                DVP_ES3_Series = new DVP_ES3_Series();
                DVP_EH3_SV2_SE_Series = new DVP_EH3_SV2_SE_Series();
                DVP_15MC_50MC_Series = new DVP_15MC_50MC_Series();
                DVP_SS2_EC3_8K_Series = new DVP_SS2_EC38K_Series();
                UnknownDevice = new StandardModbusDevice();
                DeltaRobotSeries = new DeltaRobotSeries();

                // The list order is the order added here: the standard device first, then the DVP
                // classes, AH, AS and the robot series.
                CurSupportedSlaveDeviceTypeList.Add(UnknownDevice);
                CurSupportedSlaveDeviceTypeList.Add(DVP_ES2_EX2_SA2_SX2_Series);
                CurSupportedSlaveDeviceTypeList.Add(DVP_ES3_Series);
                CurSupportedSlaveDeviceTypeList.Add(DVP_EH3_SV2_SE_Series);
                CurSupportedSlaveDeviceTypeList.Add(DVP_15MC_50MC_Series);
                CurSupportedSlaveDeviceTypeList.Add(DVP_SS2_EC3_8K_Series);
                CurSupportedSlaveDeviceTypeList.Add(AHSeries);
                CurSupportedSlaveDeviceTypeList.Add(ASSeries);
                CurSupportedSlaveDeviceTypeList.Add(DeltaRobotSeries);
            }
        }
    }
}
