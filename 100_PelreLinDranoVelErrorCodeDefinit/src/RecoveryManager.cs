/*
 * Declares a callback type that takes a recovery type, and the two-valued enum it takes.
 */
namespace PelreLin.DranoVel.ErrorCodeDefinition
{
	public delegate void RecoveryNotifyHandler(DEF_RECOVERY_TYPE type);

	public enum DEF_RECOVERY_TYPE : int
	{
		DEVEXPRESS_CONTROLS = 0,
		RECOVERY = 1,
	}
}
