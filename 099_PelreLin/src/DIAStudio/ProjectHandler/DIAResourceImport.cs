namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// Import DIAResource.xml
    /// </summary>
    public class DIAResourceImport : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIAResourceImport"/> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public DIAResourceImport(string fullPath) : base(fullPath)
        {
        }
    }
}
