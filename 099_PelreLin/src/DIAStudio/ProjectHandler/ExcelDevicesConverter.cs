namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// XLSX
    /// </summary>
    public class ExcelDevicesConverter : ProjectConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelDevicesConverter" /> class.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public ExcelDevicesConverter(string fullPath) : base(fullPath)
        {
        }
    }
}
