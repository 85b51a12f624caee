namespace PelreLin.DranoVel.Communication.Application
{
	using static Communication.Protocol.QipLib;
	using Communication.Setup.Modbus;
	using PelreLin.DranoVel.IO;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// To detect the Port, Baudrate, DataBit, StopBit and Parity of Modbus Communication
	/// </summary>
	public class SerialPortScan : ISerialPortScan
	{
		/// <summary>
		/// Unused by the shown code; kept as the station value meaning every station on the bus.
		/// </summary>
		private const int BroadcastStationId = 255;

		/// <summary>
		/// events of serial port scanning result
		/// </summary>
		public event Action<bool, SerialPortScanErrors, DeviceInformation> OnScanFinished;

		/// <summary>
		/// Gets setup object
		/// </summary>
		public IModbusSerialPortSetup Setup { get; private set; }

		#region private fields
		private Thread ScanThread;

		private volatile bool IsScanRunning = false;

		private int TargetProductClassCode;

		/// <summary>
		/// record communication setting data which is assigned by UI component
		/// </summary>
		private ModbusSerialPortSetupData CommSetupDataAssignedByUser;
		#endregion private fields

		/// <summary>
		/// constructor of SerialPortScan, initialize instance with serial scan specify
		/// </summary>
		/// <param name="productClass">product class</param>
		public SerialPortScan(int productClass)
		{
			// Scan mode builds its own setup from the scan spec, so the baud rates, formats and
			// protocols tried come from that spec.
			var spec = new ModbusSerialPortScanSpec();
			this.Setup = ModbusSerialPortSetup.CreateWithSpec(spec);

			this.TargetProductClassCode = productClass;
		}

		/// <summary>
		/// constructor of SerialPortScan, initialize instance with serial scan connected mode
		/// </summary>
		/// <param name="productClass">product class</param>
		/// <param name="setup">the setup of connected device</param>
		public SerialPortScan(int productClass, IModbusSerialPortSetup setup)
		{
			// Connected mode reuses the caller's setup, so every trial setting below is written
			// into that shared object.
			this.TargetProductClassCode = productClass;
			this.Setup = setup;
		}

		/// <summary>
		/// Start scan
		/// </summary>
		/// <param name="setupData">the setup data</param>
		public void StartScan(IModbusSerialPortSetupData setupData)
		{
			// Copy the user's setting before the thread starts so the scan works on a snapshot; a
			// null argument keeps the previous copy.
			AssignUserSetting(setupData);

			// Wait for a running scan to end before replacing the thread, so two scans never drive
			// the same port at once.
			if (this.ScanThread != null && this.IsScanRunning && this.ScanThread.IsAlive)
			{
				this.ScanThread.Join();
			}

			this.ScanThread = new Thread(this.AutoScan)
			{
				IsBackground = true,
			};

			// Set the flag before starting, otherwise the first check in CheckCommSetting would
			// see false and report Cancel at once.
			this.IsScanRunning = true;
			this.ScanThread.Start();
		}

		/// <summary>
		/// Stop scan
		/// </summary>
		public void StopScan()
		{
			// Clearing the flag makes the scan loop stop at its next CheckCommSetting call; Join
			// then waits for it to disconnect.
			this.IsScanRunning = false;
			// Throws if StopScan is called before any StartScan, since the thread is still null.
			this.ScanThread.Join();

			// Cancel is raised here as well as by the scan thread when it sees the cleared flag,
			// so listeners may get it twice.
			this.OnScanFinished?.Invoke(false, SerialPortScanErrors.Cancel, null);
		}

		/// <summary>
		/// auto scan communication by setup parameters
		/// </summary>
		private void AutoScan()
		{
			SerialPortScanErrors error = SerialPortScanErrors.None;
			bool isSuccess = CheckUserDefinedCommSetting(out error);
			// Success, cancel, a missing port or a port held by another program end the scan; any
			// other failure on the user's setting falls through to the full search.
			if (isSuccess || (!isSuccess && (error == SerialPortScanErrors.Cancel || error == SerialPortScanErrors.UnPlug || error == SerialPortScanErrors.AccessDeny)))
			{
				Disconnect();
				return;
			}

			CheckAllCommSetting();
			Disconnect();
		}

		/// <summary>
		/// Check communication by setup data which is record when click scan button
		/// </summary>
		/// <param name="error">output error status</param>
		/// <returns>scan result:true/false</returns>
		private bool CheckUserDefinedCommSetting(out SerialPortScanErrors error)
		{
			DeviceInformation deviceInfo = null;
			error = SerialPortScanErrors.None;

			// Work on a fresh copy so CheckCommSetting can overwrite the shared setup without
			// touching the user's snapshot.
			ModbusSerialPortSetupData setupData = new ModbusSerialPortSetupData(
				this.CommSetupDataAssignedByUser.Baudrate,
				this.CommSetupDataAssignedByUser.Parity,
				this.CommSetupDataAssignedByUser.DataBits,
				this.CommSetupDataAssignedByUser.StopBits,
				this.CommSetupDataAssignedByUser.StationNumber,
				this.CommSetupDataAssignedByUser.PortName,
				this.CommSetupDataAssignedByUser.Protocol);

			bool isSuccess = CheckCommSetting(setupData, out error, out deviceInfo);
			if (isSuccess)
			{
				this.OnScanFinished?.Invoke(true, SerialPortScanErrors.None, deviceInfo);
				LogDetectedDevice(deviceInfo);
			}
			else if (!isSuccess)
			{
				// Only fatal errors are reported here; other failures stay silent because the full
				// search follows.
				if (error == SerialPortScanErrors.Cancel || error == SerialPortScanErrors.UnPlug || error == SerialPortScanErrors.AccessDeny)
				{
					this.OnScanFinished?.Invoke(false, error, null);
				}
			}

			return isSuccess;
		}

		/// <summary>
		/// traverse all communication setting to check connected
		/// </summary>
		/// <returns>scan result:true/false</returns>
		private bool CheckAllCommSetting()
		{
			DeviceInformation deviceInfo = null;
			SerialPortScanErrors error = SerialPortScanErrors.None;

			// Re-order: User setting at 1st
			List<string> priorityComPortList = null;
			// The list starts at the port now in the setup, which the user-setting attempt has
			// just set to the user's port.
			ModifyComPortPriority(out priorityComPortList);

			if (priorityComPortList == null)
			{
				this.OnScanFinished?.Invoke(false, SerialPortScanErrors.UnKnown, null);
				return false;
			}

			// Order is port, then baud rate, then frame format; the first device that answers with
			// the wanted class ends the whole search.
			foreach (var port in priorityComPortList)
			{
				foreach (var baudrate in this.Setup.Spec.SupportedBaudrates)
				{
					foreach (var format in this.Setup.Spec.SupportedFormat)
					{
						var setupData = new ModbusSerialPortSetupData(
							baudrate,
							format.Parity,
							format.DataBits,
							format.StopBits,
							this.Setup.SetupData.StationNumber,
							port,
							format.Protocol);

						bool isSuccess = CheckCommSetting(setupData, out error, out deviceInfo);
						if (isSuccess)
						{
							this.OnScanFinished?.Invoke(true, SerialPortScanErrors.None, deviceInfo);
							LogDetectedDevice(deviceInfo);
							return true;
						}
						else
						{
							// Cancel, a missing port or a port held by another program stop the
							// whole search instead of trying the next setting.
							if (error == SerialPortScanErrors.Cancel || error == SerialPortScanErrors.UnPlug || error == SerialPortScanErrors.AccessDeny)
							{
								this.OnScanFinished?.Invoke(false, error, null);
								return false;
							}
						}
					}
				}
			}

			// Reached only when every combination was tried without a match.
			this.OnScanFinished?.Invoke(false, SerialPortScanErrors.NotFound, null);
			return false;
		}

		/// <summary>
		/// start communicate with the specify communication setting
		/// using QIP device identification query to check communication is alive
		/// </summary>
		/// <param name="commSetupData">the specify communication setting</param>
		/// <param name="error">output error status</param>
		/// <param name="deviceInfo">output device information</param>
		/// <returns>result:true/false</returns>
		private bool CheckCommSetting(ModbusSerialPortSetupData commSetupData, out SerialPortScanErrors error, out DeviceInformation deviceInfo)
		{
			deviceInfo = null;
			error = SerialPortScanErrors.None;

			// check scan running
			if (!this.IsScanRunning)
			{
				// Checked first so a stop request takes effect before any port is touched.
				error = SerialPortScanErrors.Cancel;
				return false;
			}

			// unPlug
			if (CheckUnPlug(commSetupData.PortName))
			{
				error = SerialPortScanErrors.UnPlug;
				return false;
			}

			// Change SetupSettings:
			IModbusSerialPortSetupData setupData = this.Setup.SetupData;
			// These writes change the shared setup object in place, so the last tried setting
			// stays there even on failure.
			setupData.PortName = commSetupData.PortName;
			setupData.Baudrate = commSetupData.Baudrate;
			setupData.DataBits = commSetupData.DataBits;
			setupData.Parity = commSetupData.Parity;
			setupData.StopBits = commSetupData.StopBits;
			setupData.Protocol = commSetupData.Protocol;
			setupData.StationNumber = commSetupData.StationNumber;

			// Setup Validation
			if (setupData == null || this.Setup.ValidateSetupData(setupData) == false)
			{
				error = SerialPortScanErrors.InvalidSetting;
				return false;
			}

			// Apply
			this.Setup.SetupData = setupData;

			// Apply must succeed and produce a Modbus link, otherwise nothing can be sent.
			if (!this.Setup.Apply() || this.Setup.ModbusComm == null)
			{
				error = SerialPortScanErrors.InvalidSetting;
				return false;
			}

			// Open Connection
			if (this.Setup.ModbusComm.IsConnected == false)
			{
				try
				{
					this.Setup.ModbusComm.Connect();
				}
				catch (System.UnauthorizedAccessException e)
				{
					error = SerialPortScanErrors.AccessDeny;
					LogService.Error("Communication Connect exception:" + e.ToString());
					return false;
				}
				catch (Exception e)
				{
					error = SerialPortScanErrors.UnKnown;
					LogService.Error("Communication Connect exception:" + e.ToString());
					return false;
				}
			}

			// Communicate
			bool communicateSuccess = TryQIPCommunicate(out deviceInfo);
			if (communicateSuccess)
			{
				error = SerialPortScanErrors.None;
			}
			return communicateSuccess;
		}

		/// <summary>
		/// check if port is unplug
		/// </summary>
		/// <param name="portName">com port number</param>
		/// <returns>result:true/false</returns>
		private bool CheckUnPlug(string portName)
		{
			bool isContains = Array.Exists(this.Setup.SupportedPortNames, element => element == portName);
			// True when the port is not in the list of available ports.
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

			if (!GetDeviceIdentify(out productCode, out firmwareVersion))
			{
				return false;
			}

			if (!CheckProduct(productCode))
			{
				return false;
			}

			if (GetDeviceStation(out station))
			{
				if (string.IsNullOrEmpty(station) == false)
				{
					deviceInfo = new DeviceInformation(productCode, firmwareVersion, this.Setup.SetupData);

					// The station text is parsed as hexadecimal; only the low byte is kept. Example:
					// "12C" gives 0x012C, so the station becomes 44.
					byte[] staction = BitConverter.GetBytes(Convert.ToInt16(station, 16));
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

			if (productClass != this.TargetProductClassCode)
			{
				return false;
			}

			deviceInfo = new DeviceInformation();
			deviceInfo.CommunicationSetupData = this.Setup.SetupData;
			deviceInfo.ProductClassCode = this.TargetProductClassCode;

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

			// A code shorter than four characters or whose first four are not digits does not match;
			// "2101AB" gives 2101.
			int searchProductCode;
			if (productCode.Length < 4 || !int.TryParse(productCode.Substring(0, 4), out searchProductCode))
			{
				return false;
			}

			if (searchProductCode != TargetProductClassCode)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Get device identity code
		/// </summary>
		/// <param name="productCode">出參: 產品代碼</param>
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

			// Throws if the reply lacks object "1" or "2".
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
				out var result,out status))
			{
				return false;
			}

			// Throws if the reply lacks object "135".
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
		/// Copy the Setting data, when user click scan button
		/// </summary>
		/// <param name="setupData">assigned by user</param>
		/// <returns>result:true/false</returns>
		private bool AssignUserSetting(IModbusSerialPortSetupData setupData)
		{
			if (setupData == null)
			{
				return false;
			}

			if (this.CommSetupDataAssignedByUser == null)
			{
				this.CommSetupDataAssignedByUser = new ModbusSerialPortSetupData();
			}

			this.CommSetupDataAssignedByUser.Copy(setupData);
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
			// Nothing to reorder when the port is first already (0) or not in the list (-1).
			if (currPortIndex <= 0)
			{
				return;
			}

			// Rotate the list so the current port comes first and the ports before it go last.
			// Example: [COM1, COM2, COM3] with COM2 gives [COM2, COM3, COM1].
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
			LogService.Info(logString);
		}
	}
}
