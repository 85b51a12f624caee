// Stand-in for the TEConcept IO-Link/IODD library: the model of one IODD file, with the members
// that the code reads.
using System.Collections.Generic;

namespace TEConcept.IOLink.IODD.Types
{
    public enum IODDVersion
    {
        _1_0_1,
        _1_1
    }

    public enum Languages
    {
        English,
        German,
        Chinese,
        Other
    }

    public class IOLinkDeviceDescription_t
    {
        /// <summary>
        /// The texts of the file that was parsed last, with the languages it holds.
        /// </summary>
        public static ExternalTextCollection_t ExternalTextCollection { get; internal set; } = new ExternalTextCollection_t();

        public DeviceBasicInfo_t DeviceBasicInfo { get; internal set; }
    }

    public class DeviceBasicInfo_t
    {
        public ushort VendorId { get; internal set; }
        public uint DeviceId { get; internal set; }
        public string VendorName { get; internal set; }
        public string DeviceName { get; internal set; }
        public string DeviceFamily { get; internal set; }
        public string VendorLogo { get; internal set; }
        public IODDVersion IoddVersion { get; internal set; }
        /// <summary>
        /// In microseconds, as the file gives it.
        /// </summary>
        public uint MinCycleTime { get; internal set; }
        public bool DataStorageSupported { get; internal set; }
        public DeviceVariantCollection_t DeviceVariantCollection { get; internal set; }
    }

    public class DeviceVariantCollection_t
    {
        public List<DeviceVariant_t> DeviceVariants { get; } = new List<DeviceVariant_t>();
    }

    public class DeviceVariant_t
    {
        public string ProductId { get; internal set; }
        public string DeviceSymbol { get; internal set; }
        public string DeviceIcon { get; internal set; }
        public Text_t Name { get; internal set; }
        public Text_t Description { get; internal set; }
    }

    /// <summary>
    /// A text of the file: its id and its value in the current language.
    /// </summary>
    public class Text_t
    {
        public string TextId { get; internal set; }
        public string Value { get; internal set; }
    }

    public class ExternalTextCollection_t
    {
        public List<TextLanguage_t> Languages { get; } = new List<TextLanguage_t>();
    }

    public class TextLanguage_t
    {
        public Languages Language { get; internal set; }
        public string LanguageCode { get; internal set; }
        public Dictionary<string, string> Texts { get; } = new Dictionary<string, string>();
    }
}
