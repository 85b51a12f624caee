/*
 * Carries the context for one ESI read or write: the device and slave configuration, the source
 * name, the file type and the language tag. Parsers query these through the getters and use them
 * to raise warnings.
 */
using System;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Context information used while an ESI file is serialized or deserialized.
    /// </summary>
    public class EcEsiSerializationInfo : IEcSerializationInfo
    {
		internal EcEsiConfigDevice DeviceConfiguration { get; set; }

		internal EcEsiConfigSlave SlaveConfiguration { get; set; }

        public string ProgramVersion { get; set; }

        public EFileType FileType { get; set; }

        /// <summary>
        /// The module class reader also passes this value on as the image source.
        /// </summary>
        public string CurrentXmlSource { get; set; }
        
        /// <summary>
        /// Gets or sets the language tag.
        /// </summary>
        public string LanguageTag { get; set; }

        public EcEsiSerializationInfo()
        {
            LanguageTag = "1033";       // en-US
        }

        public string GetLanguageTag()
        {
            return LanguageTag;
        }

        public string GetSlaveType()
        {
            // Returns null when no slave configuration has been assigned.
            if (SlaveConfiguration != null)
            {
                return SlaveConfiguration.Information.Type;
            }
            return null;
        }

        public string GetXmlSource()
        {
            return CurrentXmlSource;
        }

        public void ReportError(string msg, string data)
        {
            // An error is forwarded as a parsing warning only while a device configuration is set;
            // otherwise it is dropped.
            if (DeviceConfiguration != null)
                DeviceConfiguration.EsiEngine.Notify(EcEsiEngineCode.EWrnParsingEsiFileFailed, msg, data);
        }

        public enum EFileType
        {
            EEsi,
            ECustom,
            EEni,
            EInput
        }
    }
}
