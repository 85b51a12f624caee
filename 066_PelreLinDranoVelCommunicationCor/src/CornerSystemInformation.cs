// The Corner controller answers 4229 with the same system data as the AS series (Tunnel.Corner.SystemDataReadResponse); mapped as ASSystemInformation maps it.
namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using PelreLin.DranoVel.Communication.CommProcessMgr;
	using PelreLin.DranoVel.Communication.Tunnel.Corner;

	/// <summary>
	/// Maps a raw SystemDataReadResponse onto the properties of SystemInformation.
	/// </summary>
	public class CornerSystemInformation : SystemInformation
	{
		private SystemDataReadResponse systemDataReadResponse = null;

		public CornerSystemInformation(SystemDataReadResponse systemDataReadResponse)
			: base()
		{
			this.systemDataReadResponse = systemDataReadResponse;
		}

		/// <summary>
		/// 把Protocol的結構資料弄到Info裡
		/// </summary>
		internal void UnPack()
		{
			// A null response leaves every property at the value set by the base constructor.
			if (this.systemDataReadResponse != null)
			{
				this.CPUModuleSerialNo = this.systemDataReadResponse.cpuModuleSerialNo;
				this.CPUModuleVersion = this.ParseVersion(this.systemDataReadResponse.cpuModuleVersion);
				this.CPUStatus = this.ParseCPUStatus(this.systemDataReadResponse.cpuModuleStatus);
				this.PortNumber = this.ParsePortNumber(this.systemDataReadResponse.portNumber);
				this.AverageCycleTime = this.ParseCycleTime(this.systemDataReadResponse.averageCycleTime);
				this.MaxCycleTime = this.ParseCycleTime(this.systemDataReadResponse.maxCycleTime);
				this.MinCycleTime = this.ParseCycleTime(this.systemDataReadResponse.minCycleTime);
				this.ILCodeChecksum = this.systemDataReadResponse.ILCodeChecksum;

				var LockTuple = this.ParseLockInformation(this.systemDataReadResponse.lockInformation);
				this.PLCIDLockStatus = LockTuple.Item1;
				this.PasswordLockStatus = LockTuple.Item2;

				var retryTuple = this.ParseRetryInformation(this.systemDataReadResponse.retryInformation);
				this.SupportPWDCount = retryTuple.Item1;
				this.PWDRemainCount = retryTuple.Item2;

				this.ErrorInformationlist = this.ParseErrorInformation(this.systemDataReadResponse.errorInformation);
				// Convert.ToInt16 throws OverflowException if the raw count does not fit in a
				// short.
				this.ErrorLogAmount = Convert.ToInt16(this.systemDataReadResponse.errorLogAmount);
				this.ForceDevAmount = Convert.ToInt16(this.systemDataReadResponse.forceDevAmount);
				this.DownloadLogAmount = Convert.ToInt16(this.systemDataReadResponse.downloadLogAmount);
				this.PLCChangeLogAmount = Convert.ToInt16(this.systemDataReadResponse.plcChangeLogAmount);
				this.SystemInfo = this.ParseSystemInformation(this.systemDataReadResponse.systemInformation);
				this.MemoryInformation = this.ParseMemoryInformation(this.systemDataReadResponse.memoryInformation);
				this.DDFVersion = this.ParseVersion(this.systemDataReadResponse.DDFVersion);
				this.BSPVersion = this.ParseVersion(this.systemDataReadResponse.BSPVersion);
			}
		}

		private List<ErrorInformation> ParseErrorInformation(ushort value)
		{
			// GetBytes puts the low byte first on little-endian hosts, so BitArray index 0 is the
			// least significant bit of value.
			byte[] locBytes = BitConverter.GetBytes(value);

			List<ErrorInformation> retList = new List<ErrorInformation>();

			BitArray ba = new BitArray(locBytes);

			// Only bits 0 to 3 are mapped. Several errors can be reported together, and bits 4 to
			// 15 are ignored.
			if (ba.Get(0))//BIT0
				retList.Add(ErrorInformation.SyntaxCheckError);

			if (ba.Get(1))//BIT1
				retList.Add(ErrorInformation.FirmwareRestorationError);

			if (ba.Get(2))//BIT2
				retList.Add(ErrorInformation.ILCodeRestorationError);

			if (ba.Get(3))//BIT3
				retList.Add(ErrorInformation.MMS);

			// NoError is added only when none of bits 0 to 3 is set, so it never appears alongside
			// a real error.
			if (retList.Count == 0)
				retList.Add(ErrorInformation.NoError);

			return retList;
		}

		/// <summary>
		/// Expects at least two bytes: byte 0 holds the PLC ID lock and byte 1 holds the password
		/// lock. A shorter array throws IndexOutOfRangeException.
		/// </summary>
		private Tuple<PLCIDLockStatus, PasswordLockStatus> ParseLockInformation(byte[] lockInformation)
		{
			var plcIdData = lockInformation[0];
			var passwordData = lockInformation[1];

			var plcIdLock = PLCIDLockStatus.Invaild;
			if (plcIdData == 0x00)
				plcIdLock = PLCIDLockStatus.Unlock;
			else if (plcIdData == 0x01)
				plcIdLock = PLCIDLockStatus.Lock;

			// Any password byte other than 0x00, 0x01 or 0x10 maps to Unknow. Note that 0x10 is
			// sixteen, not two.
			var pwLock = PasswordLockStatus.Unknow;
			if (passwordData == 0x00)
				pwLock = PasswordLockStatus.Unlock;
			else if (passwordData == 0x01)
				pwLock = PasswordLockStatus.BitLocked;
			else if (passwordData == 0x10)
				pwLock = PasswordLockStatus.AllLocked;

			return Tuple.Create(plcIdLock, pwLock);
		}
	}
}
