namespace Obledex.GraphicEngine.CFC.Enums
{
    using System;

    /// <summary>
    /// Enum Debuging
    /// </summary>
    public enum Debuging
    {
        /// <summary>
        /// The enable
        /// </summary>
        Enable,
        /// <summary>
        /// The disable
        /// </summary>
        Disable
    }
}
