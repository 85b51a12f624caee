namespace SolsaVel.Define
{
    /// <summary>
    /// The element and attribute names of the UserDefine part of a DDF file, read with nameof.
    /// </summary>
    public static class DdfXmlDescription
    {
        public const string CPU = "CPU";
        public const string CSV = "CSV";
        public const string Code = "Code";
        public const string CommunicationRackId = "CommunicationRackId";
        public const string DataExchange = "DataExchange";
        public const string EBD = "EBD";
        public const string EDS = "EDS";
        public const string ESI = "ESI";
        public const string ExternalLink = "ExternalLink";
        public const string IIoT = "IIoT";
        public const string Id = "Id";
        public const string InstallRestrictions = "InstallRestrictions";
        public const string IsDefault = "IsDefault";
        public const string IsMain = "IsMain";
        public const string LSlotCount = "LSlotCount";
        public const string LatchedParamMax = "LatchedParamMax";
        public const string MBD = "MBD";
        public const string MachineCode = "MachineCode";
        public const string MappingRedundant = "MappingRedundant";
        public const string Max = "Max";
        public const string Mode = "Mode";
        public const string Module = "Module";
        public const string Name = "Name";
        public const string PWR = "PWR";
        public const string ParamRW = "ParamRW";
        public const string Position = "Position";
        public const string RSlotCount = "RSlotCount";
        public const string Slots = "Slots";
        public const string SupportBackplane = "SupportBackplane";
        public const string SupportGroup = "SupportGroup";
        public const string SupportPower = "SupportPower";
    }
}
