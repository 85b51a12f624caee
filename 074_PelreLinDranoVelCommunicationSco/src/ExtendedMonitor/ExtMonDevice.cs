/*
 * Describes one monitored register: its start address, data type, extend type (base type, pointer
 * or DUT) and one auxiliary word.
 */
namespace PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor
{
	public class ExtMonDevice
	{
		#region Public Fields

		public uint StartAddr = 0;
		public ExtMonDataType DataType = ExtMonDataType.WORD;
		public ExtMonExtendType ExtendType = 0; // 0: base type/1: pointer 2: DUT
		public ushort AuxiliaryData = 0;

		#endregion Public Fields
	}
}
