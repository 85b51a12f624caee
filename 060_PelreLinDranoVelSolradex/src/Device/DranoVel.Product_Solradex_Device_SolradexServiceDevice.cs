/*
 * Represents a device of this family reached over a ModbusComm link. It reads three 16-bit device
 * ID words in one request, turns the second and third words into the id and type codes, and stores
 * them in the inherited DeviceIdCode and DeviceTypeCode. The static helpers build a short-lived
 * instance only to run that query. Two static tables, built lazily on first use and shared by all
 * instances, list the sub-device id names and connector names for each type code name.
 * ElementObject ties ProductorName and ConnectorName to that family layout.
 */
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Product.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.Device
{
    public sealed class SolradexServiceDevice : SolradexDevice, IProductInformation, IDisposable
    {
        public event EventHandler ProductChangeded;

        /// <summary>
        /// Raises ProductChangeded with null event args. It is public, so callers decide when a
        /// product change is announced.
        /// </summary>
        public void OnProductChanged()
        {
            if (ProductChangeded != null)
                ProductChangeded(this, null);
        }

        public int TypeCode
        {
            get;
            set;
        }
        /// <summary>
        /// Returns this instance only for the A2 and A2R families, and null for every other family.
        /// </summary>
        public object ElementObject
        {
            get 
            {
                // ProductorName must parse as an SolradexDeviceIdCode name or Enum.Parse throws; the
                // family code sits in the upper 16 bits of the id code.
                SolradexDeviceTypeCode typecodeName = (SolradexDeviceTypeCode)(((int)((SolradexDeviceIdCode)Enum.Parse(typeof(SolradexDeviceIdCode), ProductorName))) >> 16);
                UartConnector connector = new UartConnector(38400, "COM1", "");
                if (typecodeName == SolradexDeviceTypeCode.A2 || typecodeName == SolradexDeviceTypeCode.A2R)
                {
                    // For CN3 the Modbus RTU helper is called with 255. Any other connector name
                    // sets the local UART connector's rate to 921600 instead of 38400.
                    if (ConnectorName == CnConnectorName.CN3.ToString())
                        CommunicationHelper.CreateModbusRTU(255);
                    else
                        connector.Baudrate = 921600;
                }
                else
                    return null;
                return this;
            }
        }
        public string ConnectorName
        {
            get;
            set;
        }
        public string SeriesName
        {
            get;
            set;
        }
        public string ProductorName
        {
            get;
            set;
        }

        /// <summary>
        /// Reads -1 when no ModbusComm was supplied. The setter ignores negative values and does
        /// nothing without a ModbusComm.
        /// </summary>
        public int StationNumber
        {
            get
            {
                if (modbusComm != null)
                {
                    return modbusComm.Protocol.StationNumber;
                }
                return -1;
            }
            set
            {
                if (modbusComm != null && value >= 0)
                {
                    modbusComm.Protocol.StationNumber = value;
                }
            }
        }
        
        /// <summary>
        /// Both tables are assigned in the same block, so once allSubDeviceNames is non-null
        /// allConnectorNames is too. The Get methods below rely on this.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> allSubDeviceNames = null;
        private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> allConnectorNames = null;
        private ModbusComm modbusComm;

        /// <summary>
        /// The ModbusComm may be null, as the parameterless constructor shows. In that case
        /// GetDeviceID and the methods built on it dereference a null link, so a real link is a
        /// precondition for any device query.
        /// </summary>
        public SolradexServiceDevice(ModbusComm modbusComm):base()
        {
            this.Name = "SOLRADEX";
            this.TypeCode = 0x3;
            this.modbusComm = modbusComm;
        }

        public SolradexServiceDevice():this(null)
        {
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// 取得設備類型。
        /// 回傳負數代表錯誤碼，非負數為AsdDeviceType
        /// </summary>
        static public SolradexDeviceTypeCode GetDeviceType(ModbusComm modbusComm)
        {
            // The type read is stored only on this temporary instance, not on any other device
            // object.
            SolradexServiceDevice solradexDevice = new SolradexServiceDevice(modbusComm);
            return solradexDevice.GetDeviceType();
        }

        /// <summary>
        /// 取得實際設備
        /// </summary>
        static public SolradexDevice GetDevice(ModbusComm modbusComm)
        {
            // The type code read here does not change the result: DeviceCodeToDevice always
            // returns an SolradexServiceDevice.
            return DeviceCodeToDevice(GetDeviceType(modbusComm), modbusComm);
        }

        /// <summary>
        /// 取得所有預定義的設備類別
        /// </summary>
        public string[] GetDeviceInformation()
        {
            // Fills the tables once on the first call, and later calls just return the stored
            // family names: A2, A2R, A3, B, B2 and M.
            if (allSubDeviceNames == null)
            {
                allSubDeviceNames = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
                allConnectorNames = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
                System.Collections.Generic.List<string> DeviceIdList;
                //A2
                allSubDeviceNames[SolradexDeviceTypeCode.A2.ToString()] = DeviceIdList = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> connectorList;
                allConnectorNames[SolradexDeviceTypeCode.A2.ToString()] = connectorList = new System.Collections.Generic.List<string>();
                //
                DeviceIdList.Add(SolradexDeviceIdCode.A2E.ToString());
                DeviceIdList.Add(SolradexDeviceIdCode.A2F.ToString());
                DeviceIdList.Add(SolradexDeviceIdCode.A2L.ToString());
                DeviceIdList.Add(SolradexDeviceIdCode.A2N.ToString());
                //
                connectorList.Add(CnConnectorName.CN3.ToString());
                connectorList.Add(CnConnectorName.CN4.ToString());
                #region A2R
                allSubDeviceNames[SolradexDeviceTypeCode.A2R.ToString()] = DeviceIdList = new System.Collections.Generic.List<string>();
                allConnectorNames[SolradexDeviceTypeCode.A2R.ToString()] = connectorList = new System.Collections.Generic.List<string>();
                //
                DeviceIdList.Add(SolradexDeviceIdCode.A2RF.ToString());
                //
                connectorList.Add(CnConnectorName.CN3.ToString());
                connectorList.Add(CnConnectorName.CN4.ToString());
                #endregion
                #region A3
                allSubDeviceNames[SolradexDeviceTypeCode.A3.ToString()] = DeviceIdList = new System.Collections.Generic.List<string>();
                allConnectorNames[SolradexDeviceTypeCode.A3.ToString()] = connectorList = new System.Collections.Generic.List<string>();
                //
                DeviceIdList.Add(SolradexDeviceIdCode.A3M.ToString());
                DeviceIdList.Add(SolradexDeviceIdCode.A3L.ToString());
                DeviceIdList.Add(SolradexDeviceIdCode.A3E.ToString());
                //
                connectorList.Add(CnConnectorName.CN3.ToString());
                connectorList.Add(CnConnectorName.CN4.ToString());
                #endregion
                #region B
                // No id names are added for B, and likewise for M, so their sub-device lists stay
                // empty.
                allSubDeviceNames[SolradexDeviceTypeCode.B.ToString()] = DeviceIdList = new System.Collections.Generic.List<string>();
                allConnectorNames[SolradexDeviceTypeCode.B.ToString()] = connectorList = new System.Collections.Generic.List<string>();
                //
                connectorList.Add(CnConnectorName.CN3.ToString());
                #endregion
                #region B2
                allSubDeviceNames[SolradexDeviceTypeCode.B2.ToString()] = DeviceIdList = new System.Collections.Generic.List<string>();
                allConnectorNames[SolradexDeviceTypeCode.B2.ToString()] = connectorList = new System.Collections.Generic.List<string>();
                //
                DeviceIdList.Add(SolradexDeviceIdCode.B2F.ToString());
                DeviceIdList.Add(SolradexDeviceIdCode.B2L.ToString());
                //
                connectorList.Add(CnConnectorName.CN3.ToString());
                #endregion
                #region M
                allSubDeviceNames[SolradexDeviceTypeCode.M.ToString()] = DeviceIdList = new System.Collections.Generic.List<string>();
                allConnectorNames[SolradexDeviceTypeCode.M.ToString()] = connectorList = new System.Collections.Generic.List<string>();
                //
                connectorList.Add(CnConnectorName.CN3.ToString());
                connectorList.Add(CnConnectorName.CN4.ToString());
                #endregion
            }
            return allSubDeviceNames.Keys.ToArray();
        }

        /// <summary>
        /// 取得指定設備的子類別
        /// </summary>
        public string[] GetSubDeviceType(string deviceType)
        {
            // An unknown name gives null, while B or M gives an empty array. Each call returns a
            // new copy, so callers cannot change the shared table.
            if (allSubDeviceNames == null)
                GetDeviceInformation();
            if (allSubDeviceNames.ContainsKey(deviceType))
                return allSubDeviceNames[deviceType].ToArray();
            else
                return null;
        }

        public string[] GetConnectorName(string deviceType)
        {
            // Same lookup as GetSubDeviceType, but over the connector table: for example, "A2"
            // gives CN3 and CN4, and "B" gives only CN3.
            if (allConnectorNames == null)
                GetDeviceInformation();
            if (allConnectorNames.ContainsKey(deviceType))
                return allConnectorNames[deviceType].ToArray();
            else
                return null;
        }

        public static SolradexDevice DeviceCodeToDevice(SolradexDeviceTypeCode deviceType, ModbusComm modbusComm = null)
        {
            return new SolradexServiceDevice(modbusComm);
        }

        public int GetStationNumber(bool setToThis = true)
        {
            int stationNumber = modbusComm.Protocol.StationNumber;

            modbusComm.Protocol.StationNumber = 255;
            return 0;
        }

        /// <summary>
        /// 讀取子版本序號
        /// </summary>
        public string GetSubVersion()
        {
            SolradexDeviceTypeCode d = this.DeviceTypeCode;
            return string.Empty;
        }

        /// <summary>
        /// The outputs start at -1. The request goes to the current StationNumber, cast to byte,
        /// under a lock on the connector object, so other code that locks the same connector cannot
        /// interleave its exchange. It returns false only when nothing was received. A received
        /// reply that fails to parse still returns true with all three values at -1.
        /// </summary>
        public bool GetDeviceID(out short deviceId1, out short deviceId2, out short deviceId3)
        {
            int errorNumber = -1;
            deviceId1 = deviceId2 = deviceId3 = (short)errorNumber;
            lock (modbusComm.Connector)
            {
                int txLength;
                byte[] txData, rxData, data;
                txLength = PelreLin.DranoVel.Solradex.Function.SolradexModbusLib.ReadDeviceIdRequest((byte)StationNumber, out txData);

                int rxLength = modbusComm.SendAndReceive(txData, txLength, out rxData);
                if (rxLength == 0)
                    return false;

                byte stationNumber, resultCode;
                int subCommand;

                bool result = PelreLin.DranoVel.Solradex.Function.SolradexModbusLib.ReadDeviceIdResponse(rxData, out stationNumber, out data, out subCommand, out resultCode);

                if (result)
                {
                    // The three values are read in the machine's byte order from offsets 0, 2 and
                    // 4, so the payload must hold at least six bytes.
                    deviceId1 = BitConverter.ToInt16(data, 0);
                    deviceId2 = BitConverter.ToInt16(data, 2);
                    deviceId3 = BitConverter.ToInt16(data, 4);
                }
                return true;
            }
        }

        /// <summary>
        /// The second word is the high half and the third the low half. For example, 2 and 5 give
        /// 0x20005, whose upper 16 bits are the type that GetDeviceType and ElementObject use. The
        /// code is also written to DeviceIdCode, as -1 when nothing was received.
        /// </summary>
        public SolradexDeviceIdCode GetDeviceID()
        {
            short deviceId1, deviceId2, deviceId3;
            SolradexDeviceIdCode result;

            if (GetDeviceID(out deviceId1, out deviceId2, out deviceId3))
            {
                int deviceId = (deviceId2 << 16) + deviceId3;
                return DeviceIdCode = (SolradexDeviceIdCode)deviceId;
            }
            else
            {
                int errorNumber = -1;
                result = DeviceIdCode = (SolradexDeviceIdCode)errorNumber;
                return result;
            }
        }

        /// <summary>
        /// Only the second word is used as the type. It is written to DeviceTypeCode, as -1 when
        /// nothing was received.
        /// </summary>
        public SolradexDeviceTypeCode GetDeviceType()
        {
            short deviceId1, deviceId2, deviceId3;
            SolradexDeviceTypeCode result;

            if (GetDeviceID(out deviceId1, out deviceId2, out deviceId3))
            {
                short type = deviceId2;
                return DeviceTypeCode = (SolradexDeviceTypeCode)type;
            }
            else
            {
                int errorNumber = -1;
                result = DeviceTypeCode = (SolradexDeviceTypeCode)(short)errorNumber;
                return result;
            }
        }
    }
}
