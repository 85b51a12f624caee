using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public static partial class DdfMappingTable
    {
        /// <summary>
        /// The field type of a parameter read with its PTF access type: the field type of the same
        /// number, else OTHER.
        /// </summary>
        public static FieldType GetFieldType(MdsFieldType mdsFieldType)
        {
            var number = (int)mdsFieldType;
            return System.Enum.IsDefined(typeof(FieldType), number) ? (FieldType)number : FieldType.OTHER;
        }

        /// <summary>
        /// The PTF access type written back for a field type: the same number, so that a value read
        /// with GetFieldType is written as it was read.
        /// </summary>
        public static MdsFieldType GetMdsFieldType(FieldType fieldType)
        {
            return (MdsFieldType)(int)fieldType;
        }
    }
}
