// Stand-in for DevExpress XtraEditors: application-wide editor settings.
using DevExpress.Utils.Controls;

namespace DevExpress.XtraEditors
{
    public enum ColumnAutoFilterMode { Default, MatchPattern }

    public static partial class WindowsFormsSettings
    {
        public static ColumnAutoFilterMode ColumnAutoFilterMode { get; set; }
        public static DefaultSettingsCompatibilityModes DefaultSettingsCompatibilityMode { get; set; } = DefaultSettingsCompatibilityModes.Latest;
    }
}
