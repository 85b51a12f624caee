using System;

namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{
    /// <summary>
    /// Marks an environment-setting page with its place among the pages.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class EnvironmentSettingAttribute : Attribute
    {
        public string TabSortIndex { get; set; }
    }
}
