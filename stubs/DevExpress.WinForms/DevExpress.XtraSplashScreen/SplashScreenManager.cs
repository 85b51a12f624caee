// Stand-in for DevExpress XtraSplashScreen: a "please wait" window shown while the program works, and a
// grey overlay laid over a control.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public interface IOverlaySplashScreenHandle
    {
    }

    public partial class SplashScreenManager
    {
        static Form waitForm;

        SplashScreenManager() { }

        /// <summary>The manager of the wait window now shown, or null.</summary>
        public static SplashScreenManager Default { get; private set; }

        public static void ShowDefaultWaitForm(string caption, string description)
        {
            CloseDefaultWaitForm();
            waitForm = new Form
            {
                Text = caption,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new Size(260, 70),
                TopMost = true,
                ShowInTaskbar = false,
                ControlBox = false
            };
            waitForm.Controls.Add(new Label { Text = description, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            waitForm.Show();
            waitForm.Refresh();
            Default = new SplashScreenManager();
        }

        public static void CloseDefaultWaitForm()
        {
            waitForm?.Close();
            waitForm?.Dispose();
            waitForm = null;
            Default = null;
        }

        class OverlayHandle : IOverlaySplashScreenHandle
        {
            public Control Overlay;
        }

        /// <summary>Covers the control with a panel that takes its clicks until closed.</summary>
        public static IOverlaySplashScreenHandle ShowOverlayForm(Control owner)
        {
            var overlay = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(200, 200, 200), Cursor = Cursors.WaitCursor };
            owner.Controls.Add(overlay);
            overlay.BringToFront();
            return new OverlayHandle { Overlay = overlay };
        }

        public static void CloseOverlayForm(IOverlaySplashScreenHandle handle)
        {
            Control overlay = (handle as OverlayHandle)?.Overlay;
            if (overlay == null) return;
            overlay.Parent?.Controls.Remove(overlay);
            overlay.Dispose();
        }
    }
}
