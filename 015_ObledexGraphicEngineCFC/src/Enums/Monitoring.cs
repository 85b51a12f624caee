namespace Obledex.GraphicEngine.CFC.Enums
{
    using System;

    /// <summary>
    /// Enum Monitoring
    /// </summary>
    public enum Monitoring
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
