namespace EcEniEngine.EniGenerator
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// EEPROM content of a slave as read from the slave description.
    /// </summary>
    internal class EcInfoEeprom
    {
        public class Category
        {
            public UInt32 CatNo { get; set; }
            public byte[] Data { get; set; }
            public string DataString { get; set; }
            public ushort? DataUint { get; set; }
            public uint? DataUdint { get; set; }
        }

        public EcInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// transient. Parsed EEPROM Data Stream ?.
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// Size of EEPROM in byte
        /// </summary>
        public UInt32 ByteSize { get; set; }
        /// <summary>
        /// transient. use <c>Data</c> instead
        /// </summary>
        public byte[] ConfigData { get; set; }
        /// <summary>
        /// transient.
        /// </summary>
        public byte[] BootStrap { get; set; }
        /// <summary>
        /// Gets a value indicating whether Device Emulation is enabled at PDI start-up.
        /// </summary>
        /// <value><c>true</c> if [device emulation]; otherwise, <c>false</c>.</value>
        public bool DeviceEmulation
        {
            get
            {
                // Data is used first and ConfigData is the fallback.
                var data = Data ?? ConfigData;
                // DeviceEmulation Bit
                if (data == null || data.Length < 2)
                {
                    // With no configuration data, or fewer than 2 bytes, device emulation counts
                    // as enabled.
                    return true;
                }
                // Device emulation is bit 0 of the second byte.
                return (data[1] & 0x1) != 0;
            }
        }
        /// <summary>
        /// transient. true, if the size field of the first category stream shows 0xFFFF in the high order word (i.e. only one single stream with category id word follows).
        /// </summary>
        public bool AssignToPdi { get; set; }
        /// <summary>
        /// transient. 
        /// </summary>
        public List<Category> Categories { get; set; }
        
        public EcInfoEeprom(EcInfoSlave slave)
        {
            InformationSlave = slave;
            Categories = new List<Category>();
        }

        /// <summary>
        /// Returns null when the description has no EEPROM section. The categories are copied into
        /// new objects.
        /// </summary>
        public static EcInfoEeprom DeserializeXml(EcSerializationInfo serInfo)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Eeprom == null)
            {
                return null;
            }
            var info = new EcInfoEeprom(serInfo.SlaveConfiguration.Information){
                                         AssignToPdi = serInfo.SlaveConfiguration.EsiInformation.Eeprom.AssignToPdi,
                                         Data = serInfo.SlaveConfiguration.EsiInformation.Eeprom.Data,
                                         ByteSize = serInfo.SlaveConfiguration.EsiInformation.Eeprom.ByteSize,
                                         ConfigData = serInfo.SlaveConfiguration.EsiInformation.Eeprom.ConfigData,
                                         BootStrap = serInfo.SlaveConfiguration.EsiInformation.Eeprom.BootStrap};

            if (serInfo.SlaveConfiguration.EsiInformation.Eeprom.Categories != null)
            {
                info.Categories = new List<Category>();
                foreach (var esiCat in serInfo.SlaveConfiguration.EsiInformation.Eeprom.Categories)
                {
                    var cat = new Category { CatNo = esiCat.CatNo, Data = esiCat.Data, DataString = esiCat.DataString, DataUint = esiCat.DataUint, DataUdint = esiCat.DataUdint };
                    info.Categories.Add(cat);
                }
            }
            return info;
        }
    }
}
