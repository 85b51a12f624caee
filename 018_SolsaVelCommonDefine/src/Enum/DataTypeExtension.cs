using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Define.Enum
{
    public static class DataTypeExtension
    {
        /// <summary>
        /// The IEC 61131-3 name of the device area: inputs %I, outputs %Q, memory %M; the others keep
        /// their display name.
        /// </summary>
        public static string GetIecAliasName(this DataType dataType)
        {
            switch (dataType)
            {
                case DataType.X:
                    return "%I";
                case DataType.Y:
                    return "%Q";
                case DataType.M:
                case DataType.D:
                    return "%M";
                default:
                    return dataType.GetDisplayName();
            }
        }
    }
}
