namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// EzSOLRADEX Project converter
    /// </summary>
    public class EzSOLRADEXPrjConverter : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EzSOLRADEXPrjConverter"/> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public EzSOLRADEXPrjConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
