/*
 * A settings row for a combo box: a name, the chosen and default theme style stored as object to
 * fit IGeneralRow, and the items to display, whose element type T is free.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Project
{
    public sealed class GeneralComboboxRow<T> : IGeneralRow
    {
        public GeneralComboboxRow(EnvironmentSettingGeneralInfo typeName, EnvironmentSettingThemeStyle value, EnvironmentSettingThemeStyle defaultValue, List<T> displayItemList)
        {
            this.TypeName = typeName;
            this.Value = value;
            this.DefaultValue = defaultValue;
            this.DisplayItemList = displayItemList;
        }

        public EnvironmentSettingGeneralInfo TypeName { get; set; }

        public object Value { get; set; }

        public object DefaultValue { get; set; }

        public List<T> DisplayItemList { get; set; }
    }
}
