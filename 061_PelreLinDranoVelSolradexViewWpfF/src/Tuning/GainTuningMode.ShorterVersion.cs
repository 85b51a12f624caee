/*
 * Gain tuning modes stored as a short, with ManualMode as zero, then Mode1 to Mode3.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
	public enum GainTuningMode : short
	{
		ManualMode,
		Mode1,
		Mode2,
		Mode3
	}
}
