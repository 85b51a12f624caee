/*
 * Actions of the inertia estimation monitor, numbered from CheckAlarm at zero through UploadP0_11.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
	public enum InertiaEstimationMonitorAction
	{
		CheckAlarm,
		CheckServoOn,
		UploadP0_10,
		UploadP0_11
	}
}
