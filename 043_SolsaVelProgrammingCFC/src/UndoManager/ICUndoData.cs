namespace SolsaVel.Programming.CFC.UndoManager
{
	/// <summary>
	/// Interface internally used to undo/redo the actions
	/// </summary>
	public interface ICUndoData
	{
		/// <summary>
		/// Each undo entry carries both directions, so the same entry serves undo and redo.
		/// </summary>
		void UndoAction();
		void RedoAction();
	}
}
