namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// PLScan
    /// </summary>
    public class PriteRixPrjConverter : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PriteRixPrjConverter"/> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public PriteRixPrjConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
