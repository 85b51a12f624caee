namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// How the configurator lays out its panels (environment setting, General tab): the standard or simple
    /// layout, edit-area panels floating or docked, one focused page, or the variable list; the members its
    /// callers name, in this tree's own order.
    /// </summary>
    public enum UiDisplayMode
    {
        Standard,
        Simple,
        Floating,
        Docking,
        SpecificFocus,
        VariableList,
    }
}
