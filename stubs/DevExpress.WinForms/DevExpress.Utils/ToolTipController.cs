// Stand-in for DevExpress Utils: shows hint texts over controls, through a WinForms tool tip.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public partial class ToolTipController : Component
    {
        readonly ToolTip toolTip = new ToolTip();
        Control shownOn;

        public ToolTipController() { }

        public ToolTipController(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>Shows the text at a screen point, over the form under that point.</summary>
        public void ShowHint(string toolTip, Point cursorPosition)
        {
            HideHint();
            Form form = Form.ActiveForm;
            if (form == null) return;
            shownOn = form;
            this.toolTip.Show(toolTip, form, form.PointToClient(cursorPosition));
        }

        public void HideHint()
        {
            if (shownOn != null) toolTip.Hide(shownOn);
            shownOn = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        /// <summary>The stand-in shows no icon in its hints; the type is only kept.</summary>
        public void SetToolTipIconType(Control control, ToolTipIconType type) { }
    }
}
