namespace EcEniEngine
{
    /// <summary>
    /// Serialization info used for message reporting.
    /// </summary>
    public interface IEcSerializationInfo
    {
        /// <summary>
        /// Gets the language tag.
        /// </summary>
        string GetLanguageTag();

        /// <summary>
        /// Gets the slave type.
        /// </summary>
        string GetSlaveType();

        /// <summary>
        /// Gets the XML source.
        /// </summary>
        string GetXmlSource();

        /// <summary>
        /// Reports an error.
        /// </summary>
        void ReportError(string msg, string data);
    }
}
