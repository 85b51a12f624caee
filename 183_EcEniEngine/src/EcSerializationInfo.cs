using System;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Information needed during serialization.
    /// </summary>
    /// <remarks>
    /// This information are not serialized, but are only relevant during serialization.
    /// For example, to state which XML file (ENI, ESI) is currently serialized.
    /// </remarks>
    public class EcSerializationInfo : IEcSerializationInfo
    {
        /// <summary>
        /// Device configuration object.
        /// </summary>
        internal EniGenerator.EcConfigDevice DeviceConfiguration { get; set; }

        /// <summary>
        /// Slave configuration object, is null when an ENI file is serialized.
        /// </summary>
        internal EniGenerator.EcConfigSlave SlaveConfiguration { get; set; }

        /// <summary>
        /// Version of the EcEniEngine
        /// </summary>
        /// <value>
        /// Current program version.
        /// </value>
        public string ProgramVersion { get; set; }
       
        /// <summary>
        /// Type of XML we are processing.
        /// </summary>
        public EFileType FileType { get; set; }

        /// <summary>
        /// Source of XML file currently being processed.
        /// </summary>
        /// <remarks>
        /// Main use is in the error reporting.
        /// </remarks>
        public string CurrentXmlSource { get; set; }

        /// <summary>
        /// LanguageTag locale code.
        /// </summary>
        /// <value>
        /// Language tag.
        /// </value>
        public string LanguageTag { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EcSerializationInfo()
        {
            LanguageTag = "1033"; // default is English.
        }

        #region IEcSerializationInfo Members

        /// <summary>
        /// Gets the current language tag.
        /// </summary>
        /// <returns>
        /// Language tag.
        /// </returns>
        public string GetLanguageTag()
        {
            return LanguageTag;
        }

        /// <summary>
        /// Gets slave type.
        /// </summary>
        /// <returns>
        /// Name of slave.
        /// </returns>
        public string GetSlaveType()
        {
            // SlaveConfiguration is null while an ENI file is serialized, so callers must accept
            // null as the slave type.
            if (SlaveConfiguration != null)
            {
                return SlaveConfiguration.Information.Type;
            }

            return null;
        }

        /// <summary>
        /// Get information about XML file we parse.
        /// </summary>
        /// <returns>
        /// XML file we parse.
        /// </returns>
        public string GetXmlSource()
        {
            return CurrentXmlSource;
        }

        /// <summary>
        /// Report an error to the log.
        /// </summary>
        /// <param name="msg">
        /// Message.
        /// </param>
        /// <param name="data">
        /// whose fault.
        /// </param>
        public void ReportError(string msg, string data)
        {
            // AssertArgument returns true when the condition fails, so a null message stops the
            // report here instead of passing null to Notify.
            if (Logger.InternalError.AssertArgument(msg != null, "EcSerializationInfo.ReportError(): msg is null!"))
            {
                return;
            }

            if (Logger.InternalError.AssertArgument(data != null, "EcSerializationInfo.ReportError(): data is null!"))
            {
                return;
            }

            // With no device configuration or engine attached, the error is dropped without any
            // notice; callers get no result telling them whether it was logged.
            if (DeviceConfiguration != null && DeviceConfiguration.EniEngine != null)
            {
                // Every error reported through this object uses the ESI-parsing warning code,
                // whatever FileType is currently set.
                DeviceConfiguration.EniEngine.Notify(EcEniEngineCode.EWrnParsingEsiFileFailed, msg, data);
            }
        }
        #endregion

        /// <summary>
        /// Type of XML file being processed.
        /// </summary>
        public enum EFileType
        {
            /// <summary>
            /// ESI file.
            /// </summary>
            EEsi = 0,

            /// <summary>
            /// Custom slave description, i.e. outside the ESI.
            /// </summary>
            ECustom,

            /// <summary>
            /// ENI file.
            /// </summary>
            EEni,

            /// <summary>
            /// Input file.
            /// </summary>
            EInput
        };
    }
}
