namespace Obledex.GraphicEngine.CFC.Enums
{
    using System;

    /// <summary>
    /// Enum EditModes
    /// </summary>
    public enum EditModes
    {
        /// <summary>
        /// The can edit
        /// </summary>
        CanEdit,
        /// <summary>
        /// The not edit
        /// </summary>
        NotEdit
    }
}
