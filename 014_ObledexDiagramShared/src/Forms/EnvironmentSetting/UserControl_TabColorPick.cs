using System.Linq;
using SolsaVel.Define.Project;

namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{
    /// <summary>
    /// The colour page of the environment settings: the colour of each protocol's links. It works
    /// on a copy of the stored colours; SetDefault puts the copy back to the default colours and
    /// Save writes it to the stored settings. The form builds and saves it with the other pages but
    /// gives it no tree node.
    /// </summary>
    [EnvironmentSetting(TabSortIndex = "2")]
    internal sealed class UserControl_TabColorPick : DevExpress.XtraEditors.XtraUserControl, IEnvironmentSetting
    {
        private ColorPickInfo _colorPickInfo;

        public UserControl_TabColorPick()
        {
            this.Name = nameof(UserControl_TabColorPick);
            this.NodeName = "Color";
            _colorPickInfo = new ColorPickInfo();
            foreach (var colorInfo in EnvironmentSettingInfo.Instance.ColorPickInfo?.ProtocolColors ?? Enumerable.Empty<ColorInfo>())
            {
                _colorPickInfo.AddProtocolColor(colorInfo.Protocol, colorInfo.Color);
            }
        }

        public string NodeName { get; set; }

        public void SetDefault()
        {
            _colorPickInfo = new ColorPickInfo(true);
        }

        public void Save()
        {
            if (EnvironmentSettingInfo.Instance.ColorPickInfo == null)
            {
                EnvironmentSettingInfo.Instance.ColorPickInfo = new ColorPickInfo();
            }
            foreach (var colorInfo in _colorPickInfo.ProtocolColors)
            {
                EnvironmentSettingInfo.Instance.ColorPickInfo.AddProtocolColor(colorInfo.Protocol, colorInfo.Color);
            }
        }
    }
}
