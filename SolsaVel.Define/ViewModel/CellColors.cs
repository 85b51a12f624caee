namespace SolsaVel.Define.ViewModel
{
    /// <summary>
    /// The text colour a parameter grid cell asks for; the grid maps each name to a colour.
    /// </summary>
    public enum CellForeColor
    {
        Default,
        Black,
        Blue,
        Silver,
        Yellow,
    }

    /// <summary>
    /// The background a parameter grid cell asks for; the grid maps each name to a colour.
    /// </summary>
    public enum CellBackColor
    {
        GridControlCell,
        Normal,
        White,
        BlocksArea,
        Gray,
        GrayishYellow,
        Yellow,
    }
}
