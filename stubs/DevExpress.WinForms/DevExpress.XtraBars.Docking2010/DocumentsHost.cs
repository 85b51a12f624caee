// Stand-in for DevExpress XtraBars.Docking2010: the tabbed area that hosts document controls, and the window of a floated document.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking2010
{
    public class Document
    {
        public Document(Control control)
        {
            Control = control;
        }

        public Control Control { get; }
    }

    public class DocumentsHost : TabControl
    {
        /// <summary>The document of the selected tab.</summary>
        public Document ActiveDocument
        {
            get
            {
                Control control = SelectedTab?.Controls.Count > 0 ? SelectedTab.Controls[0] : null;
                return control == null ? null : new Document(control);
            }
        }
    }

    public class FloatDocumentForm : Form
    {
    }
}
