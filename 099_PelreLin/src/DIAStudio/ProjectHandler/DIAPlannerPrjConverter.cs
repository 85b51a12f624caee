namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// PLCan
    /// </summary>
    public class DIAPlannerPrjConverter : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIAPlannerPrjConverter"/> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public DIAPlannerPrjConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
