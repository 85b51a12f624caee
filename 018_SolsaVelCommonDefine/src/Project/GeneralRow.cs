using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// A plain (on/off) row of the General settings.
    /// </summary>
    public sealed class GeneralRow : IGeneralRow
    {
        public GeneralRow(EnvironmentSettingGeneralInfo typeName, object value, object defaultValue)
        {
            TypeName = typeName;
            Value = value;
            DefaultValue = defaultValue;
        }

        public EnvironmentSettingGeneralInfo TypeName { get; set; }

        public object Value { get; set; }

        public object DefaultValue { get; set; }
    }
}
