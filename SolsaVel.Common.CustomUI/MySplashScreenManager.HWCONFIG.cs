using System;
using System.Windows.Forms;

namespace SolsaVel.Common.CustomUI
{
    public static partial class MySplashScreenManager
    {
        private static Form _splashForm;

        /// <summary>Shows a splash window of the given form type until CloseForm.</summary>
        public static void ShowForm(Type splashFormType)
        {
            CloseSplashForm();
            _splashForm = (Form)Activator.CreateInstance(splashFormType);
            _splashForm.Show();
            _splashForm.Refresh();
        }

        private static void CloseSplashForm()
        {
            _splashForm?.Close();
            _splashForm = null;
        }
    }

    /// <summary>
    /// The program's start window: title, version, year and a test-version mark.
    /// </summary>
    public class MySplashScreen : Form
    {
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private string _title, _version, _year, _test;

        public MySplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(400, 200);
            ShowInTaskbar = false;
            Controls.Add(_label);
        }

        /// <summary>The date the program was built: the write time of its assembly.</summary>
        protected DateTime BuildDate => System.IO.File.GetLastWriteTime(GetType().Assembly.Location);

        public void SetTitle(string title) { _title = title; Show_(); }
        public void SetVersion(string version, string suffix) { _version = "V" + version + suffix; Show_(); }
        public void SetTestText() { _test = "TEST"; Show_(); }
        public void SetYear(int year) { _year = "© " + year; Show_(); }

        private void Show_()
        {
            _label.Text = string.Join(Environment.NewLine, new[] { _title, _version, _test, _year });
        }
    }
}
