namespace PelreLin.DranoVel.Communication.Application
{
	using static PelreLin.DranoVel.Communication.Protocol.QipLib;
	using PelreLin.DranoVel.Communication.Setup.Modbus;
	using PelreLin.DranoVel.ProjectFile.Latest;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Windows.Forms;

#pragma warning disable CS0612 // 類型或成員已經過時

	/// <summary>
	/// To detect the Port, Baudrate, DataBit, StopBit and Parity of Modbus Communication
	/// </summary>
	public class SerialPortScanConnected : ISerialPortScan
    {
        /// <summary>
        /// events of serial port scanning result
        /// </summary>
        public event Action<bool, SerialPortScanErrors, DeviceInformation> OnScanFinished;

        /// <summary>
        /// Gets setup object
        /// </summary>
        public IModbusSerialPortSetup Setup { get; private set; }

        #region private fields
		/// <summary>
		/// Held by reference, not copied, so later changes by the caller show up in the scan.
		/// </summary>
		private IModbusSerialPortSetupData setupData;

        private Thread ScanThread;

        private volatile bool IsScanRunning = false;

        private readonly int targetProductClassCode;
        #endregion private fields

        /// <summary>
        /// constructor of SerialPortScan, initialize instance with serial scan connected mode
        /// </summary>
        /// <param name="productClass">product class</param>
        /// <param name="setup">the setup of connected device</param>
        public SerialPortScanConnected(int productClass, IModbusSerialPortSetup setup)
        {
            this.targetProductClassCode = productClass;
            this.Setup = setup;
        }

        /// <summary>
        /// Start scan
        /// </summary>
        /// <param name="setupData">the setup data</param>
        public void StartScan(IModbusSerialPortSetupData setupData)
        {
			this.setupData = setupData;

            if (this.ScanThread != null && this.IsScanRunning && this.ScanThread.IsAlive)
            {
                this.ScanThread.Join();
            }

            this.ScanThread = new Thread(this.AutoScan)
            {
                IsBackground = true,
            };

            this.IsScanRunning = true;
            this.ScanThread.Start();
        }

        /// <summary>
        /// Stop scan
        /// </summary>
        public void StopScan()
        {
            // Only clears the flag; the scan thread sees it at its next check and raises Cancel
            // itself, then disconnects.
            this.IsScanRunning = false;
        }

        /// <summary>
        /// auto scan communication by setup parameters
        /// </summary>
        private void AutoScan()
        {
            SerialPortScanErrors error;
            DeviceInformation deviceInfo;

            this.CheckUserDefinedCommSetting(out error, out deviceInfo);
            // Ends the scan on success, cancel or a missing port; every other error moves on to
            // the full search.
            if (HasInvokeEvent(error, deviceInfo))
            {
                return;
            }

            this.CheckAllCommSetting();
        }

        /// <summary>
        /// Check communication by setup data which is record when click scan button
        /// </summary>
        /// <param name="error">output error status</param>
        /// <param name="deviceInfo">output device information</param>
        /// <returns>scan result:true/false</returns>
        private bool CheckUserDefinedCommSetting(out SerialPortScanErrors error, out DeviceInformation deviceInfo)
        {
            error = SerialPortScanErrors.None;
            ModbusSerialPortSetupData setupData = new ModbusSerialPortSetupData(
				this.setupData.Baudrate,
				this.setupData.Parity,
				this.setupData.DataBits,
				this.setupData.StopBits,
				this.setupData.StationNumber,
				this.setupData.PortName,
				this.setupData.Protocol);

            return this.CheckCommSetting(setupData, out error, out deviceInfo);
        }

        /// <summary>
        /// traverse all communication setting to check connected
        /// </summary>
        private void CheckAllCommSetting()
        {
            DeviceInformation deviceInfo = null;
            SerialPortScanErrors error;

			// Re-order: User setting at 1st
			List<string> priorityComPortList = null;
			// Unlike the single-port scanner, there is no null check, so an empty port list just
			// ends in NotFound.
			this.ModifyComPortPriority(out priorityComPortList);

			foreach (var port in priorityComPortList)
            {
                foreach (var baudrate in this.Setup.Spec.SupportedBaudrates)
                {
                    foreach (var protocol in this.Setup.Spec.SupportedProtocols)
                    {
                        foreach (var format in this.Setup.Spec.SupportedFormat)
                        {
                            // The pairing of ASCII with 7 data bits is skipped and never tried.
                            if ((protocol == ProtocolType.Modbus_ASCII && format.DataBits == 7))
                            {
                                continue;
                            }

                            var setupData = new ModbusSerialPortSetupData(
                                baudrate,
                                format.Parity,
                                format.DataBits,
                                format.StopBits,
                                this.Setup.SetupData.StationNumber,
                                port,
                                protocol);

                            // Each attempt replaces the shared setup, so a failed attempt leaves
                            // its setting in place for the next one.
                            this.CheckCommSetting(setupData, out error, out deviceInfo);
                            if (this.HasInvokeEvent(error, deviceInfo))
                            {
                                // Only Cancel closes the port here; on success the link is left
                                // open for the caller.
                                if (error == SerialPortScanErrors.Cancel)
                                {
                                    this.Disconnect();
                                }

                                return;
                            }
                        }
                    }
                }

                // Close the port after all settings for it have failed, before moving on to the
                // next port.
                this.Disconnect();
            }

            this.OnScanFinished?.Invoke(false, SerialPortScanErrors.NotFound, null);
        }

        /// <summary>
        /// start communicate with the specify communication setting
        /// using Modbus query to get device Id, product name, version etc.
        /// </summary>
        /// <param name="commSetupData">the specify communication setting</param>
        /// <param name="error">output error status</param>
        /// <param name="deviceInfo">output device information</param>
        /// <returns>result:true/false</returns>
        private bool CheckCommSetting(ModbusSerialPortSetupData commSetupData, out SerialPortScanErrors error, out DeviceInformation deviceInfo)
        {
            deviceInfo = null;
            // Starts as UnKnown so a device that does not answer never counts as success in
            // HasInvokeEvent.
            error = SerialPortScanErrors.UnKnown;

			// Change SetupSettings:
			IModbusSerialPortSetupData setupData = this.Setup.SetupData;
			// Settings are written before the running check, so even a cancelled attempt changes
			// the shared setup.
			setupData.PortName = commSetupData.PortName;
			setupData.Baudrate = commSetupData.Baudrate;
			setupData.DataBits = commSetupData.DataBits;
			setupData.Parity = commSetupData.Parity;
			setupData.StopBits = commSetupData.StopBits;
			setupData.Protocol = commSetupData.Protocol;
            setupData.StationNumber = commSetupData.StationNumber;

            // check scan running
            if (!this.IsScanRunning)
            {
                error = SerialPortScanErrors.Cancel;
                return false;
            }

            // check unPlug
            if (this.CheckUnPlug(commSetupData.PortName))
            {
                // The unplugged result carries the setting that failed, so the listener can see
                // which port was missing.
                deviceInfo = new DeviceInformation()
                {
                    CommunicationSetupData = setupData
                };

                error = SerialPortScanErrors.UnPlug;
                return false;
            }

            // Setup Validation
            if (this.Setup.ValidateSetupData(setupData) == false)
            {
                error = SerialPortScanErrors.InvalidSetting;
                return false;
            }

            // Apply
            this.Setup.SetupData = setupData;

            // Apply's result is ignored here; a failed Apply shows up as a failed read below.
            this.Setup.Apply();

            // Communicate
            bool result = this.TryModbusCommunicate(out deviceInfo);
            if (result)
            {
                error = SerialPortScanErrors.None;
            }

            return result;
        }

        /// <summary>
        /// Is invoke the Event ?
        /// </summary>
        /// <param name="error">output error status</param>
        /// <param name="deviceInfo">output device information</param>
        /// <returns>result:true/false</returns>
        private bool HasInvokeEvent(SerialPortScanErrors error, DeviceInformation deviceInfo)
        {
            bool result = false;

            // success
            if (error == SerialPortScanErrors.None)
            {
                // Success and the two fatal errors each raise the event once; InvalidSetting and
                // UnKnown return false so the search goes on.
                this.OnScanFinished?.Invoke(true, SerialPortScanErrors.None, deviceInfo);
                this.LogDetectedDevice(deviceInfo);
                result = true;
            }

            // cancel or unPlug
            if (error == SerialPortScanErrors.Cancel || error == SerialPortScanErrors.UnPlug)
            {
                this.OnScanFinished?.Invoke(false, error, deviceInfo);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// check if port is unplug
        /// </summary>
        /// <param name="portName">com port number</param>
        /// <returns>result:true/false</returns>
        private bool CheckUnPlug(string portName)
        {
            bool isContains = Array.Exists(this.Setup.SupportedPortNames, element => element == portName);
            return isContains ? false : true;
        }

		/// <summary>
		/// try to communicate with device identification query to get product code, version and station.
		/// </summary>
		/// <param name="deviceInfo">output device information</param>
		/// <returns>result:true/false</returns>
		private bool TryQIPCommunicate(out DeviceInformation deviceInfo)
		{
			deviceInfo = null;
			string productCode = string.Empty;
			string firmwareVersion = string.Empty;
			string station = string.Empty;

			if (!this.GetDeviceIdentify(out productCode, out firmwareVersion))
			{
				return false;
			}

			if (!this.CheckProduct(productCode))
			{
				return false;
			}

			if (this.GetDeviceStation(out station))
			{
				if (string.IsNullOrEmpty(station) == false)
				{
					deviceInfo = new DeviceInformation(productCode, firmwareVersion, this.Setup.SetupData);

					// Only the low byte of the parsed station is kept. Example: "300" gives 44.
					byte[] staction = BitConverter.GetBytes(Convert.ToInt16(station));
					deviceInfo.CommunicationSetupData.StationNumber = staction[0];

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// try to communicate with modbus query to get device Id, product name, version etc.
		/// </summary>
		/// <param name="deviceInfo">output device information</param>
		/// <returns>result:true/false</returns>
		private bool TryModbusCommunicate(out DeviceInformation deviceInfo)
        {
			deviceInfo = null;
			short deviceId = 0;
			short vendorId = 0;
			short productClass = 0;
			short productCode = 0;
			short firmwareVersion = 0;
			byte status = 0;

			/* if communication port is opened */
			if (!this.Setup.ModbusComm.TryReadDeviceId(out deviceId, out vendorId, out productClass, out productCode, out firmwareVersion, out status))
            {
                return false;
            }

            if (productClass != this.targetProductClassCode)
            {
                return false;
            }

            deviceInfo = new DeviceInformation();
            deviceInfo.CommunicationSetupData = this.Setup.SetupData;
            deviceInfo.ProductClassCode = this.targetProductClassCode;

            return true;
        }

        /// <summary>
        /// 檢查是否是該VFD
        /// </summary>
        /// <param name="productCode">產品代碼</param>
        /// <returns>是否是目標VFD</returns>
        private bool CheckProduct(string productCode)
        {
            if (string.IsNullOrEmpty(productCode))
            {
                return false;
            }

            // Throws if the code is shorter than four characters or not numeric at the start.
            int searchProductCode = int.Parse(productCode.Substring(0, 4));
            return searchProductCode == this.targetProductClassCode;
        }

        /// <summary>
        /// Get device identity code
        /// </summary>
        /// <param name="productCode">出參: 產品代碼.</param>
        /// <param name="firmwareVersion">出參: 產品韌體版本</param>
        /// <returns>判斷Query Read是否成功</returns>
        private bool GetDeviceIdentify(out string productCode, out string firmwareVersion)
        {
            productCode = string.Empty;
            firmwareVersion = string.Empty;

            if (this.Setup.ModbusComm == null)
            {
                return false;
            }

            byte status;
			if (false == this.Setup.ModbusComm.TryDeviceIdentify(
						DeviceIdCode.ReadBasicInformation,
						ObjectIdCode.ProductCode,
						out var result,
						out status))
			{
				return false;
			}

			productCode = result["1"];
			firmwareVersion = result["2"];

			return true;
        }

        /// <summary>
        /// Get device station
        /// </summary>
        /// <param name="station">出參: 通訊站號 0..255(HEX)</param>
        /// <returns>判斷Query Read是否成功</returns>
        private bool GetDeviceStation(out string station)
        {
            station = string.Empty;

            if (this.Setup.ModbusComm == null)
            {
                return false;
            }

			byte status;
			if (false == this.Setup.ModbusComm.TryDeviceIdentify(
				DeviceIdCode.ReadSingleInformation,
				ObjectIdCode.Address,
				out var result, out status))
			{
				return false;
			}

			station = result["135"];

			return true;
		}

        /// <summary>
        /// Disconnect communication port
        /// </summary>
        /// <returns>result:true/false</returns>
        private bool Disconnect()
        {
            if (this.Setup.ModbusComm == null)
            {
                return false;
            }

            this.Setup.ModbusComm.Disconnect();
            return true;
        }

        /// <summary>
        /// Move the com port user defined to first of list
        /// </summary>
        /// <param name="priorityComPortList">output list</param>
        private void ModifyComPortPriority(out List<string> priorityComPortList)
        {
			// 存成list, 讓 player 設定的 port 排XX優先掃
			// 從所有可用的port，去掃目前player設定的先，再去掃其他
			string currPort = this.Setup.SetupData.PortName;
			priorityComPortList = this.Setup.SupportedPortNames.ToList<string>();
			int currPortIndex = priorityComPortList.IndexOf(currPort);
			if (currPortIndex <= 0)
			{
				return;
			}

			List<string> currPortAfterList = priorityComPortList.GetRange(currPortIndex, priorityComPortList.Count - currPortIndex);
			List<string> currPortBeforeList = priorityComPortList.GetRange(0, currPortIndex);
			priorityComPortList.Clear();
			priorityComPortList.AddRange(currPortAfterList);
			priorityComPortList.AddRange(currPortBeforeList);
		}

        private void LogDetectedDevice(DeviceInformation deviceInfo)
        {
            if (deviceInfo == null)
            {
                return;
            }

            string logString = $"[Serial Port Detection] Has detected successfully!  Product Code: {deviceInfo.ProductCode}, FW Version: {deviceInfo.FirmwareVersion}";
            ErrorProcessor.Record(logString);
            PelreLin.DranoVel.IO.LogService.Info(logString);
        }
    }
}
