namespace EcEniEngine.EniGenerator
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the Information about Fmmu's
    /// </summary>
    internal class EcInfoFmmu
    {
        /// <summary>
        /// Specifies the type of the Fmmu.
        /// </summary>
        public EcFmmuType Type { get; set; }
        /// <summary>
        /// Transient. <c>SmType</c> and <c>SmIdx</c> specifiy the SyncManager which is mapped by this Fmmu.
        /// </summary>
        public uint? Sm { get; set; }
        /// <summary>
        /// Transient. <c>SuType</c> and <c>SuIdx</c> specifiy the SyncUnit which is mapped by this Fmmu. SyncUnit is used instead of SyncManager. (Backwards compatibility for 0x10E)
        /// </summary>
        public uint? Su { get; set; }

        
        // We must NOT have any functional restriction where the Fmmu must be located at runtime, it is not saved to ENI. There are C1800 with fmmu for inputs, but without configuration.
        public static int LookupFirstOf(List<EcInfoFmmu> fmmuList, EcFmmuType type)
        {
            if (fmmuList == null) return -1;
            var idx = 0;
            foreach(var fmmu in fmmuList)
            {
                if(fmmu != null && fmmu.Type == type)
                {
                    return idx;
                }
                idx++;
            }
            return -1;
        }

        public override string ToString()
        {
            return Type.ToString();
        }

        /// <summary>
        /// An empty list is returned, never null, when the description lists no FMMUs.
        /// </summary>
        internal static List<EcInfoFmmu> DeserializeXml(EcSerializationInfo serInfo)
        {
            var list = new List<EcInfoFmmu>();
            if (serInfo.SlaveConfiguration.EsiInformation.Fmmus == null) return list;
            foreach (var esiFmmu in serInfo.SlaveConfiguration.EsiInformation.Fmmus)
            {
                // The description's type value is cast straight to EcFmmuType.
                var info = new EcInfoFmmu { Sm = esiFmmu.Sm, Su = esiFmmu.Su, Type = (EcFmmuType)esiFmmu.Type };
                list.Add(info);
            }
            return list;
        }
    }
}
