// 120's version of 038's EnumConverter, on 120's own types.
using System;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using ProjectModifySymbol = SolsaVel.ProjectFile.V0008.ModifySymbol;
using ProjectPdoMappingType = SolsaVel.ProjectFile.V0008.ProjectPdoMappingType;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    /// <summary>
    /// Converts the PDO kinds and modify symbols between the network and the project file.
    /// </summary>
    internal static class EnumConverter
    {
        internal static ProjectPdoMappingType ConvertType(PdoMappingType t)
        {
            switch (t)
            {
                case PdoMappingType.RxPdo:
                    return ProjectPdoMappingType.RxPdo;
                case PdoMappingType.TxPdo:
                    return ProjectPdoMappingType.TxPdo;
                default:
                    throw new ArgumentOutOfRangeException(nameof(t));
            }
        }

        internal static PdoMappingType ConvertType(ProjectPdoMappingType t)
        {
            switch (t)
            {
                case ProjectPdoMappingType.RxPdo:
                    return PdoMappingType.RxPdo;
                case ProjectPdoMappingType.TxPdo:
                    return PdoMappingType.TxPdo;
                default:
                    throw new ArgumentOutOfRangeException(nameof(t));
            }
        }

        internal static ProjectModifySymbol ConvertModifySymbol(ModifySymbol s)
        {
            switch (s)
            {
                case ModifySymbol.NativeNoChange:
                    return ProjectModifySymbol.NativeNoChange;
                case ModifySymbol.Add:
                    return ProjectModifySymbol.Add;
                case ModifySymbol.Remove:
                    return ProjectModifySymbol.Remove;
                case ModifySymbol.Edit:
                    return ProjectModifySymbol.Edit;
                default:
                    throw new ArgumentOutOfRangeException(nameof(s));
            }
        }

        internal static ModifySymbol ConvertModifySymbol(ProjectModifySymbol s)
        {
            switch (s)
            {
                case ProjectModifySymbol.NativeNoChange:
                case ProjectModifySymbol.Original:
                    return ModifySymbol.NativeNoChange;
                case ProjectModifySymbol.Add:
                    return ModifySymbol.Add;
                case ProjectModifySymbol.Remove:
                    return ModifySymbol.Remove;
                case ProjectModifySymbol.Edit:
                    return ModifySymbol.Edit;
                default:
                    throw new ArgumentOutOfRangeException(nameof(s));
            }
        }
    }
}
