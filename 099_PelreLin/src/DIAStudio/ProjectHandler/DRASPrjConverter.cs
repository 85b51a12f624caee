namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// DRAS Project converter
    /// </summary>
    public class DRASPrjConverter : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DRASPrjConverter" /> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public DRASPrjConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
