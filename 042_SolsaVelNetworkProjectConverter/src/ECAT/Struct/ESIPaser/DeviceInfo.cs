using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    /// <summary>
    /// One device of an ESI file: its identity, sync managers, process data, init commands,
    /// distributed clocks and object dictionary.
    /// </summary>
    [System.Serializable]
    public class DeviceInfo
    {
        public DeviceInfo()
        {
            SmList = new List<string>();
            RxPdos = new List<PdoInfo>();
            TxPdos = new List<PdoInfo>();
            InitCmd = new List<InitCmdInfo>();
        }

        public string Physics { get; set; }
        public uint ProductCode { get; set; }
        public uint RevisionNo { get; set; }
        /// <summary>
        /// The type name of the device; DetailName is its display name.
        /// </summary>
        public string Name { get; set; }
        public string DetailName { get; set; }
        public string GroupType { get; set; }
        public string DeviceImageData16x14 { get; set; }
        public InfoTypeInfo InfoType { get; set; }
        public ProfileInfo Profile { get; set; }
        public Slots Slots { get; set; }
        public DCInfo Dc { get; set; }
        public List<string> SmList { get; set; }
        public List<PdoInfo> RxPdos { get; set; }
        public List<PdoInfo> TxPdos { get; set; }
        public List<InitCmdInfo> InitCmd { get; set; }
    }

    /// <summary>
    /// The distributed-clock operation modes of a device.
    /// </summary>
    [System.Serializable]
    public class DCInfo
    {
        public DCInfo()
        {
            OpModes = new List<OpModeInfo>();
        }

        public List<OpModeInfo> OpModes { get; set; }
    }

    /// <summary>
    /// A data type of the object dictionary: a base type, an array (LBound, Elements), a record
    /// (SubItems) or an enumeration (EnumInfo).
    /// </summary>
    [System.Serializable]
    public class DicDataTypeInfo
    {
        public DicDataTypeInfo()
        {
            SubItems = new List<SubItemInfo>();
        }

        public string Name { get; set; }
        public int BitSize { get; set; }
        public string BaseType { get; set; }
        public int LBound { get; set; }
        public int Elements { get; set; }
        public Dictionary<string, string> EnumInfo { get; set; }
        public List<SubItemInfo> SubItems { get; set; }
    }

    /// <summary>
    /// An object of the object dictionary.
    /// </summary>
    [System.Serializable]
    public class DicObjectInfo
    {
        public DicObjectInfo()
        {
            SubItemInfoList = new List<ObjectInfoTypeSubItemInfo>();
        }

        public uint Index { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int BitSize { get; set; }
        public uint OverwrittenByModule { get; set; }
        public uint DependOnSlot { get; set; }
        public uint DependOnSlotGroup { get; set; }
        public ObjectInfoTypeInfo ObjectInfoTypeInfo { get; set; }
        public Access FlagsAccess { get; set; }
        public PdoMapping FlagsPdoMapping { get; set; }
        public List<ObjectInfoTypeSubItemInfo> SubItemInfoList { get; set; }
    }
}
