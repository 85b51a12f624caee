using System.Windows.Forms;
using SolsaVel.Define.Project;

namespace HWCONFIG.View.MainUI
{
    /// <summary>
    /// The program's name and version; the check box switches developer mode.
    /// </summary>
    internal sealed class Form_About : Form
    {
        public Form_About()
        {
            Text = "About";
            StartPosition = FormStartPosition.CenterParent;
            var developerMode = new CheckBox { Text = "Developer mode", Checked = ProjectInfo.IsDeveloperMode, Dock = DockStyle.Bottom };
            developerMode.CheckedChanged += (s, e) => ProjectInfo.IsDeveloperMode = developerMode.Checked;
            Controls.Add(new Label { Text = ProjectInfo.SOFTWARE_NAME + " V" + ProjectInfo.FullFileVersion, Dock = DockStyle.Fill });
            Controls.Add(developerMode);
        }
    }
}
