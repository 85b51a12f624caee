/*
 * Builds a download image of a project: a 32-byte header holding the project length, a local-time
 * timestamp and a checksum, followed by the project bytes. Multi-byte values are stored
 * big-endian, with BitConverter output reversed on little-endian hosts.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;

namespace PelreLin.DranoVel.IspProgramming.Project
{
	public class IspProgrammingProjectAllocater
	{

		public IspProgrammingProjectAllocater()
		{
		}

		/// <summary>
		/// Header bytes 0..3 hold the length, 4..11 the timestamp and 12..13 the first two checksum
		/// bytes. Bytes 14..31 stay zero, and the project starts at offset 32.
		/// </summary>
		public static byte[] GetByteArray(byte[] project)
		{
			byte[] numArray = new byte[32 + (int)project.Length];
			byte[] bytes = BitConverter.GetBytes((int)project.Length);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			Array.Copy(bytes, 0, numArray, 0, 4);
			byte[] dateTime = IspProgrammingProjectAllocater.GetDateTime();
			Array.Copy(dateTime, 0, numArray, 4, 8);
			byte[] oldCheckSum = IspProgrammingProjectAllocater.GetOldCheckSum(project, (int)project.Length);
			Array.Copy(oldCheckSum, 0, numArray, 12, 2);
			Array.Copy(project, 0, numArray, 32, (int)project.Length);
			return numArray;
		}

		/// <summary>
		/// Second, minute, hour, day, month and day of week each take one byte, the low byte of
		/// their value. Day of week counts Sunday as 0.
		/// </summary>
		private static byte[] GetDateTime()
		{
			byte[] numArray = new byte[8];
			DateTime now = DateTime.Now;
			int second = now.Second;
			int minute = now.Minute;
			int hour = now.Hour;
			int day = now.Day;
			int num = Convert.ToInt32(now.DayOfWeek);
			int month = now.Month;
			byte[] bytes = BitConverter.GetBytes(now.Year);
			if (BitConverter.IsLittleEndian)
			{
				// After the reversal the year's low half sits at 2 and 3, high byte first.
				Array.Reverse(bytes);
			}
			numArray[0] = BitConverter.GetBytes(second)[0];
			numArray[1] = BitConverter.GetBytes(minute)[0];
			numArray[2] = BitConverter.GetBytes(hour)[0];
			numArray[3] = BitConverter.GetBytes(day)[0];
			numArray[4] = BitConverter.GetBytes(month)[0];
			numArray[5] = BitConverter.GetBytes(num)[0];
			numArray[6] = bytes[2];
			numArray[7] = bytes[3];
			return numArray;
		}

		/// <summary>
		/// Returns the checksum's bytes most significant first on any host.
		/// </summary>
		public static byte[] GetNewCheckSum(byte[] sourceCode, int sourceCodeCount)
		{
			byte[] bytes = BitConverter.GetBytes(CommProcessUtilies.NewCheckSum(ref sourceCode, sourceCodeCount, 4, false));
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return bytes;
		}

		public static byte[] GetOldCheckSum(byte[] sourceCode, int sourceCodeCount)
		{
			byte[] bytes = BitConverter.GetBytes(CommProcessUtilies.OldCheckSum(ref sourceCode, sourceCodeCount));
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return bytes;
		}
	}
}
