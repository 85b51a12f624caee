/*
 * Exposes a lock flag and a force-on flag, both readable and writable.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
	public interface IForceLockState
	{
		bool IsLocked { get; set; }
		bool IsForceOn { get; set; }
	}
}
