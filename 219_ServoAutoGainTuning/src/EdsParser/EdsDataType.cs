using System;

namespace EdsParser
{
    /// <summary>
    /// A description file's data type code (CANopen: 0x0002 INTEGER8 to 0x0007 UNSIGNED32) as the
    /// .NET type of its value and its size on the bus.
    /// </summary>
    public class EdsDataType
    {
        public EdsDataType(ushort dataType)
        {
            switch (dataType)
            {
                case 0x0002: MappinType = typeof(sbyte); ByteSize = 1; break;
                case 0x0003: MappinType = typeof(short); ByteSize = 2; break;
                case 0x0004: MappinType = typeof(int); ByteSize = 4; break;
                case 0x0005: MappinType = typeof(byte); ByteSize = 1; break;
                case 0x0006: MappinType = typeof(ushort); ByteSize = 2; break;
                default: MappinType = typeof(uint); ByteSize = 4; break;
            }
        }

        public Type MappinType { get; }

        public int ByteSize { get; }
    }
}
