namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The state a view or tree is shown in: editable offline, or connected to the device.
    /// </summary>
    public enum UiState
    {
        Normal,
        Online,
        // The state that the diagram views (014, 011) name for a view that can be edited.
        Editable,
    }
}
