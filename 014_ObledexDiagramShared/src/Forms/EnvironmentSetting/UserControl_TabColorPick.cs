namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{
    /// <summary>
    /// The colour page of the environment settings. The form builds it and calls its Save and
    /// SetDefault with the other pages but gives it no tree node, and the tree holds no colour
    /// setting for it to keep, so it stores nothing.
    /// </summary>
    [EnvironmentSetting(TabSortIndex = "2")]
    internal sealed class UserControl_TabColorPick : DevExpress.XtraEditors.XtraUserControl, IEnvironmentSetting
    {
        public UserControl_TabColorPick()
        {
            this.Name = nameof(UserControl_TabColorPick);
            this.NodeName = "Color";
        }

        public string NodeName { get; set; }

        public void SetDefault()
        {
        }

        public void Save()
        {
        }
    }
}
