// Stand-in for DevExpress Utils.Controls: the filter settings that the column filter options hold.
namespace DevExpress.Utils.Controls
{
    public enum AutoFilterCondition { Default, Like, Contains, BeginsWith }

    public enum FilterPopupMode { Default, Excel }

    public enum ExcelFilterDefaultTab { Default }

    public enum ExcelFilterNumericValuesTabFilterType { Default }

    public enum ExcelFilterDateTimeValuesTabFilterType { Default }

    public enum ExcelFilterEnumFilters { Default }

    public enum ExcelFilterTextFilters { Default }

    public enum DefaultSettingsCompatibilityModes { Version15_1, Latest }
}
