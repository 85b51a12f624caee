/*
 * Describes a robot-series Modbus slave type that carries no register numbers of its own.
 * SetSlaveDeviceModbusAddress takes both tables from StandardRegisterTable, in the same way
 * StandardModbusDevice does. Only the identity properties differ: no product class, an untemplated
 * display name and the robot type code.
 */
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class DeltaRobotSeries : ISlaveDevice
    {
        #region Public Property
        public ProductClassCode SlaveProductClass
        {
            get
            {
                // Not tied to a product class, unlike the DVP and AS classes.
                return ProductClassCode.NON_SPECIFIC_PRODUCT_CLASS;
            }
        }

        public string KeyID
        {
            get
            {
                return nameof(DeltaRobotSeries);
            }
        }

        public string DisplayName
        {
            get
            {
                // The localized string is returned as is, with no format argument, unlike the DVP
                // and AS labels.
                return UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DELTA_ROBOT_SERIES_DEVICE");
            }
        }

        /// <summary>
        /// 讀取遠端暫存器表
        /// </summary>
        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }

        /// <summary>
        /// 寫入遠端暫存器表
        /// </summary>
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        /// <summary>
        /// 遠端設備的型態(e.g. DVP-EH3 or Standard Module...)
        /// </summary>
        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            get { return RemoteDevTypeCode.DELTAROBOT_GENERAL; }
        }
        #endregion

        /// <summary>
        /// 設定通訊架構上的從機定址表
        /// </summary>
        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            // A new StandardRegisterTable is created on each call; nothing is kept between calls.
            StandardRegisterTable deltaRobotSeriesTable = new StandardRegisterTable();

            // Both lists are passed by ref as new empty lists. Whatever the variables hold
            // afterwards, whether filled or replaced by the call, is what gets stored.
            deltaRobotSeriesTable.GetSlaveStandardRegisterUnitList(ref readRemoteRegTable, ref writeRemoteRegTable);

            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }
        
    }

   
}
