// The parameter backup download of the Corner controller, as the sibling AS manager (065) steps it over the same Modbus functions.
namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using PelreLin.DranoVel.Core;
	using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
	using PelreLin.DranoVel.Communication.Tunnel.Corner;
	using PelreLin.DranoVel.IO;

	/// <summary>
	/// Drives one download as a step machine. Each call to Download runs a single step, so the
	/// caller keeps calling while the result is InProcess.
	/// </summary>
	public class CornerParamBackupProcessMgr
	{
		private CornerCommunication CommgrConnector = null;

		internal DownloadParameterBackupFileRequest Request = null;

		private bool HasPassword = false;

		private RunningStatus PLCStatus = RunningStatus.Stop;

		private SubAction CurrentSubAct = SubAction.NoAction;

		private readonly ushort MaxPackageSize = 200;

		private readonly ushort Timeout = 1000;

		private ushort PackageSize = 0;

		private List<byte[]> PacketList = new List<byte[]>();

		private ushort StartAddress = 0;

		private int StartIndex = 0;

		public CornerParamBackupProcessMgr(CornerCommunication comunication)
		{
			this.CommgrConnector = comunication;
			this.PackageSize = this.MaxPackageSize;
			this.PacketList = new List<byte[]>();

			this.Init();
		}

		/// <summary>
		/// A new run starts only from NoAction. Every failure and every normal finish sets
		/// NoAction, so the call after a failure restarts from GetPlcStatus with state cleared by
		/// Init.
		/// </summary>
		public Result Download()
		{
			if (this.CurrentSubAct == SubAction.NoAction)
			{
				this.Init();
				this.CurrentSubAct = SubAction.GetPlcStatus;
			}

			return this.DispatchDownload();
		}

		private enum Address : int
		{
			RegisterForRunningState = 16599, // Plc running state
		}

		public enum Result : int
		{
			FailedCommunication = 0,
			UnknownError = 1,
			NotSupported = 2,
			InProcess = 3,
			Done = 4,
			None = 5,
		}

		private enum RunningStatus : int
		{
			Stop = 0x00,
			Run = 0x01,
		}

		private enum SubAction : int
		{
			GetPlcStatus = 0x00,
			StopPLC,
			SupportParameterBackup,
			CheckCompatibility,
			GetPackageSize,
			NormalizeData,
			DownloadData,
			RecoveryPlcStatus,
			NoAction,
		}

		private void Init()
		{
			this.HasPassword = false;
			this.PLCStatus = RunningStatus.Stop;
			this.PacketList.Clear();
			this.StartAddress = 0;
			this.StartIndex = 0;
		}

		private Result DispatchDownload()
		{
			switch (this.CurrentSubAct)
			{
				case SubAction.GetPlcStatus:
					return this.GetPlcStatus();
				case SubAction.StopPLC:
					return this.SetPLCStatus(RunningStatus.Stop, SubAction.SupportParameterBackup);
				case SubAction.SupportParameterBackup:
					return this.ReadSupportParamBackupAndHavePW();
				case SubAction.CheckCompatibility:
					return this.CheckCompatibility();
				case SubAction.NormalizeData:
					return this.NormalizeData();
				case SubAction.DownloadData:
					return this.DownloadData();
				case SubAction.RecoveryPlcStatus:
					return this.RecoveryStatus();
				default:
					this.CurrentSubAct = SubAction.NoAction;
					return Result.Done;
			}
		}

		private Result GetPlcStatus()
		{
			byte status = 0;
			// The status is cast before ret is checked. Any byte other than 0 or 1 falls through
			// to UnknownError below.
			var ret = this.CommgrConnector.Send0x01Func((ushort)Address.RegisterForRunningState, out status);
			this.PLCStatus = (RunningStatus)status;

			if (!ret)
			{
				LogService.Error("[Download Parameter Backup to PLC] GetPlcStatus: Failed");
				this.CurrentSubAct = SubAction.NoAction;
				return Result.FailedCommunication;
			}
			else if (this.PLCStatus == RunningStatus.Stop)
			{
				this.CurrentSubAct = SubAction.SupportParameterBackup;
				return Result.InProcess;
			}
			else if (this.PLCStatus == RunningStatus.Run)
			{
				this.CurrentSubAct = SubAction.StopPLC;
				return Result.InProcess;
			}

			this.CurrentSubAct = SubAction.NoAction;
			return Result.UnknownError;
		}

		private Result SetPLCStatus(RunningStatus status, SubAction nextStep)
		{
			// Run writes true to the running-state register and Stop writes false.
			var plcState = status == RunningStatus.Run ? true : false;
			var ret = this.CommgrConnector.Send0x05Func((ushort)Address.RegisterForRunningState, plcState);

			if (!ret)
			{
				LogService.Error("[Download Parameter Backup to PLC] SetPLCStatus: Failed");
				this.CurrentSubAct = SubAction.NoAction;
				return Result.FailedCommunication;
			}

			this.CurrentSubAct = nextStep;
			// Passing NoAction as the next step makes this the last step, so it reports Done
			// instead of InProcess.
			return nextStep == SubAction.NoAction ? Result.Done : Result.InProcess;
		}

		private Result ReadSupportParamBackupAndHavePW()
		{
			var supportParamBackup = false;

			// HasPassword is filled here as an out argument, but the header logic in NormalizeData
			// uses its own local flag.
			var ret = this.CommgrConnector.Send470114Func(out supportParamBackup, out this.HasPassword);

			if (!ret)
			{
				LogService.Error("[Download Parameter Backup to PLC] ReadSupportParamBackupAndHavePW: Failed");
				this.CurrentSubAct = SubAction.NoAction;
				return Result.FailedCommunication;
			}
			else if (!supportParamBackup)
			{
				this.CurrentSubAct = SubAction.NoAction;
				return Result.NotSupported;
			}

			this.CurrentSubAct = SubAction.CheckCompatibility;
			return Result.InProcess;
		}

		private Result CheckCompatibility()
		{
			this.CurrentSubAct = SubAction.NormalizeData;
			return Result.InProcess;
		}

		private Result NormalizeData()
		{
			//  All Parameters
			StringToByteArrayList(this.Request.AllParameters, this.PackageSize, out this.PacketList);

			// Counts payload bytes only, not header bytes. In the 450-byte example this is 450.
			var totalSize = (uint)0;
			foreach (var data in this.PacketList)
			{
				totalSize += (uint)data.Length;
			}

			var totalList = new List<byte[]>();
			// This local flag means "first packet". It is cleared after the first iteration, so
			// only the first packet carries the header.
			var hasPassword = true;
			var startAddress = (ushort)0;

			var dataType = (byte)3;
			var erase = (byte)1;
			var sizePassword = 4;
			var sizeProduct = 8;
			var sizeVersion = 4;

			// An empty password, product code or version falls back to zero bytes of the listed
			// size. Non-empty values are used at whatever length they parse to.
			var password = Enumerable.Repeat((byte)0, sizePassword).ToArray();
			if (!string.IsNullOrEmpty(this.Request.Password))
			{
				password = this.StringToByteArray(this.Request.Password);
			}

			var productCode = Enumerable.Repeat((byte)0, sizeProduct).ToArray();
			if (!string.IsNullOrEmpty(this.Request.ProductCode))
			{
				productCode = this.StringToByteArray(this.Request.ProductCode);
			}

			var productVersion = Enumerable.Repeat((byte)0, sizeVersion).ToArray();
			if (!string.IsNullOrEmpty(this.Request.Version))
			{
				productVersion = this.IPtoByteArray(this.Request.Version, sizeVersion);
			}

			var ip = this.IPtoByteArray(this.Request.IP);
			var stationNo = this.IPtoByteArray(this.Request.Station + ".0.0.0");

			foreach (var parameters in this.PacketList)
			{
				var idx = new List<byte>();

				if (hasPassword)
				{
					// BitConverter follows machine byte order, and Reverse makes every multi-byte
					// field big-endian on a little-endian host. For example, Timeout 1000 (0x03E8)
					// is sent as 03 E8.
					idx.AddRange(BitConverter.GetBytes(this.Timeout).Reverse().ToArray());

					idx.AddRange(BitConverter.GetBytes(startAddress).Reverse().ToArray());
					idx.Add(dataType);
					idx.Add(erase);
					idx.AddRange(ip);
					idx.AddRange(stationNo);
					idx.AddRange(productCode);
					idx.AddRange(productVersion);
					idx.AddRange(password);
					idx.AddRange(BitConverter.GetBytes((ushort)this.Request.Compatibility).Reverse().ToArray());
					idx.AddRange(BitConverter.GetBytes((ushort)this.Request.CompatibilityRule).Reverse().ToArray());
					idx.AddRange(BitConverter.GetBytes((ushort)this.Request.DownloadSetting).Reverse().ToArray());
					idx.AddRange(BitConverter.GetBytes(totalSize).Reverse().ToArray());
					idx.AddRange(BitConverter.GetBytes(this.PackageSize).Reverse().ToArray());
				}
				idx.AddRange(parameters);
				totalList.Add(idx.ToArray());

				hasPassword = false;
			}
			// From here on, PacketList holds header-plus-payload packets, and the first packet is
			// longer than the others.
			this.PacketList = totalList;

			this.CurrentSubAct = SubAction.DownloadData;
			return Result.InProcess;
		}

		private Result DownloadData()
		{
			// Sends one packet per call. StartIndex and StartAddress carry the position between
			// calls.
			var ret = this.CommgrConnector.Send470117Func(this.StartAddress, this.PacketList[this.StartIndex]);

			if (!ret)
			{
				LogService.Error(string.Format(
					"[Download Parameter Backup to PLC] DownloadData: Failed, Start address: {0}, Index: {1}"
					, this.StartAddress, this.StartIndex));
				this.CurrentSubAct = SubAction.NoAction;
				return Result.FailedCommunication;
			}

			// Moves on to the next packet while any remain. After the last one, control passes to
			// restoring the controller's original run state.
			if (this.StartIndex < (this.PacketList.Count - 1))
			{
				this.CurrentSubAct = SubAction.DownloadData;
				this.StartIndex++;
				// The address is advanced by the length of the packet just sent, at the index
				// before the increment.
				this.StartAddress += (ushort)this.PacketList[this.StartIndex - 1].Length;
			}
			else
			{
				this.CurrentSubAct = SubAction.RecoveryPlcStatus;
			}
			return Result.InProcess;
		}

		private Result RecoveryStatus()
		{
			// The controller is restarted only if it was running when the download began. A
			// controller that was stopped stays stopped.
			if (this.PLCStatus == RunningStatus.Run)
			{
				return this.SetPLCStatus(RunningStatus.Run, SubAction.NoAction);
			}

			this.CurrentSubAct = SubAction.NoAction;
			return Result.Done;
		}

		/// <summary>
		/// Cuts the decoded bytes into chunks of at most sizeFragment bytes, and only the last
		/// chunk can be shorter. An empty string gives an empty list. The method always returns
		/// true.
		/// </summary>
		private bool StringToByteArrayList(string hexStr, int sizeFragment, out List<byte[]> dataList)
		{
			dataList = new List<byte[]>();

			byte[] byteUplatar = StringToByteArray(hexStr);

			int iSize = byteUplatar.Length;
			int iIdx = 0;
			int iCopy = 0;
			while (iSize > 0)
			{
				if (iSize > sizeFragment)
				{
					iCopy = sizeFragment;
				}
				else
				{
					iCopy = iSize;
				}

				byte[] element = new byte[iCopy];
				Array.Copy(byteUplatar, iIdx, element, 0, iCopy);
				iIdx += iCopy;
				iSize -= iCopy;

				dataList.Add(element);
			}

			return true;
		}

		private byte[] StringToByteArray(string hexStr)
		{
			if (hexStr.Length % 2 != 0)
			{
				// An odd-length string gets a leading zero so the digits pair up. For example,
				// "ABC" becomes "0ABC", which gives {0x0A, 0xBC}.
				hexStr = "0" + hexStr;
			}
			var metaStr = hexStr.Length;
			byte[] bArr = new byte[metaStr / 2];

			for (int i = 0; i < metaStr; i = i + 2)
			{
				bArr[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
			}
			return bArr;
		}

		private byte[] IPtoByteArray(string ip, int size = 0)
		{
			var ipList = new List<byte>();

			foreach (var ipNum in ip.Split('.'))
			{
				// Each part is parsed as a short and then truncated to a byte. For example, "300"
				// gives 44. A non-numeric part throws FormatException.
				var num = (byte)short.Parse(ipNum);
				ipList.Add(num);
			}

			// Pads with zeros up to size but never truncates. For example, "1.2" with size 4 gives
			// {1,2,0,0}, and a five-part string keeps five bytes.
			if (size > 0 && ipList.Count < size)
			{
				var missing = size - ipList.Count;
				for (int i = 0; i < missing; i++)
				{
					ipList.Add(0);
				}
			}

			return ipList.ToArray();
		}

		private ushort ReverseBytes(ushort value)
		{
			// Swaps the two bytes. For example, 0x1234 becomes 0x3412.
			return (ushort)((value & 0xFFU) << 8 | (value & 0xFF00U) >> 8);
		}

		/// <summary>
		/// Reverses all four bytes. For example, 0x11223344 becomes 0x44332211.
		/// </summary>
		public static uint ReverseBytes(uint value)
		{
			return ((value & 0x000000FF) << 24) |
				((value & 0x0000FF00) << 8) |
				((value & 0x00FF0000) >> 8) |
				((value & 0xFF000000) >> 24);
		}
	}
}
