using System.Collections.Generic;

namespace PelreLin.Plc.WJ.Motion.Axis.Model.EdsParser
{
    /// <summary>
    /// One object of a servo's device description file (EDS), or one sub-entry of it. An object
    /// without sub-entries has SubIndex 65535.
    /// </summary>
    public class Parameter
    {
        public ushort Index { get; set; }
        public ushort SubIndex { get; set; } = ushort.MaxValue;
        public string ParameterName { get; set; }
        public string ObjectType { get; set; }
        public string AccessType { get; set; }
        public string DefaultValue { get; set; }
        public EdsType EdsType { get; set; }
        public List<Parameter> SubParameters { get; set; }
    }

    /// <summary>
    /// The data type of an object, by its CANopen code (0x0007 is UNSIGNED32).
    /// </summary>
    public class EdsType
    {
        private static readonly Dictionary<ushort, string> Names = new Dictionary<ushort, string>
        {
            { 0x0001, "BOOLEAN" }, { 0x0002, "INTEGER8" }, { 0x0003, "INTEGER16" }, { 0x0004, "INTEGER32" },
            { 0x0005, "UNSIGNED8" }, { 0x0006, "UNSIGNED16" }, { 0x0007, "UNSIGNED32" }, { 0x0008, "REAL32" },
            { 0x0009, "VISIBLE_STRING" }, { 0x000A, "OCTET_STRING" }, { 0x000F, "DOMAIN" },
            { 0x0011, "REAL64" }, { 0x0015, "INTEGER64" }, { 0x001B, "UNSIGNED64" },
        };

        public EdsType(ushort code)
        {
            Code = code;
            TypeName = Names.TryGetValue(code, out string name) ? name : string.Empty;
        }

        public ushort Code { get; }

        public string TypeName { get; }
    }
}
