/*
 * Holds one sampled register value, together with its data type and timestamp.
 */
namespace PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor
{
	public class ExtMonRegValue
	{
		#region Public Fields

		public ExtMonDataType DataType = ExtMonDataType.WORD;
		public long Value;
		public long Timestamp;

		#endregion Public Fields
	}
}
