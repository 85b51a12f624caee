using System;
using System.IO;
using System.Windows.Forms;

namespace HWCONFIG.View.MainUI
{
    /// <summary>
    /// Asks the new project's name and the directory it is made in.
    /// </summary>
    internal sealed class Form_NewProject : Form
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top, Text = "Project" };
        private readonly TextBox _directory = new TextBox { Dock = DockStyle.Top, Text = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) };

        public Form_NewProject()
        {
            Text = "New Project";
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_directory);
            Controls.Add(new Label { Text = "Location", Dock = DockStyle.Top });
            Controls.Add(_name);
            Controls.Add(new Label { Text = "Project name", Dock = DockStyle.Top });
            Controls.Add(ok);
            AcceptButton = ok;
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK &&
                    (string.IsNullOrWhiteSpace(ProjectName) || ProjectName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !Directory.Exists(ProjectRootDirectory)))
                    e.Cancel = true;
            };
        }

        public string ProjectName { get { return _name.Text.Trim(); } set { _name.Text = value; } }

        public string ProjectRootDirectory { get { return _directory.Text.Trim(); } set { _directory.Text = value; } }
    }
}
