/*
 * A settings row pairing a TypeName with an untyped current value and default.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Project
{
    public interface IGeneralRow
    {
        EnvironmentSettingGeneralInfo TypeName { get; set; }

        object Value { get; set; }

        object DefaultValue { get; set; }
    }
}
