namespace SolsaVel.Programming.CFC.UndoManager
{
	/// <summary>
	/// Interface requests by undo-manager, which indicates if the object
	/// could be used at least by following processes
	///		- undo/redo grouping
	/// </summary>
	public interface IAffectedAware
	{
		/// <summary>
		/// Indicates what items are affected for the following processes
		///		- undo/redo grouping
		/// </summary>
		AffectedItems Affected
		{ get; }
	}
}
