// Stand-in for DevExpress XtraBars.Docking2010: the tabbed area that hosts document controls, and the window of a floated document.
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010.Views;

namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentsHost : TabControl
    {
        /// <summary>The document of the selected tab.</summary>
        public BaseDocument ActiveDocument => SelectedTab?.Tag as BaseDocument;
    }

    public class FloatDocumentForm : Form
    {
    }
}
