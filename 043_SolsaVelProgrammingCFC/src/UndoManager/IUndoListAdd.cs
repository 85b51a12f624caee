/*
 * Accepts undo entries and reports whether adding them and undo grouping are currently active.
 */
namespace SolsaVel.Programming.CFC.UndoManager
{
	/// <summary>
	/// grouping tasks
	/// </summary>
	public interface IUndoListAdd
	{
		bool IsAllowedToAddUndo { get; }
		bool IsUndoGrouping { get; }
		void AddUndo(ICUndoData pUndo);
	}
}
