namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// PMSoft Project converter
    /// </summary>
    public class PMSoftPrjConverter : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PMSoftPrjConverter" /> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public PMSoftPrjConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
