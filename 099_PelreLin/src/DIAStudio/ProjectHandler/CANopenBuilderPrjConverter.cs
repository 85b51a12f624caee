namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// CANopenBuilder converter class
    /// </summary>
    public class CANopenBuilderPrjConverter : ProjectConverterBase
    {
        /// <summary>
        /// CANopenBuilder Project converter
        /// </summary>
        /// <param name="fullPath">full path of Dc2 project file</param>
        public CANopenBuilderPrjConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
