// Stand-in for the TEConcept IO-Link/IODD library: the model of one IODD file, with the members
// that the code reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// The numbers are the revision bytes 0x10 and 0x11.
    /// </summary>
    public enum IODDVersion
    {
        _1_0_1 = 0x10,
        _1_1 = 0x11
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

        public DeviceIdentity_t DeviceIdentity => new DeviceIdentity_t { DeviceVariantCollection = DeviceBasicInfo?.DeviceVariantCollection };

        public EventCollection_t EventCollection { get; internal set; } = new EventCollection_t();

        public VariableCollection_t VariableCollection { get; internal set; } = new VariableCollection_t();

        public ProcessDataCollection_t ProcessDataCollection { get; internal set; } = new ProcessDataCollection_t();

        /// <summary>
        /// The menus of the user interface the file describes for this role.
        /// </summary>
        public List<Models.MenuModel_t> BuildMenuRole(UserRole role) => new List<Models.MenuModel_t>(Menus);

        internal List<Models.MenuModel_t> Menus { get; } = new List<Models.MenuModel_t>();

        /// <summary>
        /// One layout per process data definition: its input and its output data.
        /// </summary>
        public List<Models.ProcessDataLayoutModel_t> BuildProcessDataLayouts()
        {
            var layouts = new List<Models.ProcessDataLayoutModel_t>();
            foreach (var item in ProcessDataCollection.Items)
            {
                layouts.Add(new Models.ProcessDataLayoutModel_t
                {
                    Id = item.Id,
                    ProcessDataInModel = item.ProcessDataIn == null ? null : new Models.ProcessDataModel_t(item.ProcessDataIn),
                    ProcessDataOutModel = item.ProcessDataOut == null ? null : new Models.ProcessDataModel_t(item.ProcessDataOut)
                });
            }
            return layouts;
        }

        /// <summary>
        /// Takes the answer of the device to a read or write of the variable at index/subindex:
        /// the raw value becomes the variable's value, set by the user.
        /// </summary>
        public void SetIsduAnswer(ushort index, ushort subindex, IsduResponse isduResponse, byte[] data, ushort errorCode, ushort additionalCode)
        {
            var variable = VariableCollection.Variables.FirstOrDefault(x => x.Index == index);
            if (variable == null)
            {
                throw new ArgumentException("The IODD has no variable with index " + index + ".");
            }
            if (data != null)
            {
                variable.Datatype.SetRawValue(data, ReceivedValueType.Index);
                variable.ValueState = ValueState.SetByUser;
            }
        }

        /// <summary>
        /// Marks every variable as holding its default value again.
        /// </summary>
        public void ResetValueStates()
        {
            foreach (var variable in VariableCollection.Variables)
            {
                variable.ValueState = ValueState.Default;
            }
        }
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
        public bool SioSupported { get; internal set; }
        public bool IsduSupported { get; internal set; }
        public string VendorUrl { get; internal set; }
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
