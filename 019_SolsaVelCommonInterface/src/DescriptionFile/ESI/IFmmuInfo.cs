namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    ///   Fieldbus Memory Management Unit
    /// </summary>
    public interface IFmmuInfo
    {
        /// <summary>
        /// The FMMU type for the unit.
        /// </summary>
        SolsaVel.ProjectFile.V0008.FmmuType Type { get; }

        /// <summary>
        /// Null when the file gives no sync manager.
        /// </summary>
        int? Sm { get; }

        int? Su { get; }
    }
}
