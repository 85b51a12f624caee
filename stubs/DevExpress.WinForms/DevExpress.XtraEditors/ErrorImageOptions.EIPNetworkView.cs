// Stand-in for DevExpress XtraEditors: where an editor draws its error icon, and the grid as a search box's client
// (what the EtherNet/IP network view uses).
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class ErrorImageOptions
    {
        public ErrorIconAlignment Alignment { get; set; } = ErrorIconAlignment.MiddleRight;
    }

    public partial class TextEdit
    {
        public ErrorImageOptions ErrorImageOptions { get; } = new ErrorImageOptions();
    }

    public partial class SpinEdit
    {
        public ErrorImageOptions ErrorImageOptions { get; } = new ErrorImageOptions();
    }
}

namespace DevExpress.XtraGrid
{
    public partial class GridControl : DevExpress.XtraEditors.ISearchControlClient
    {
        /// <summary>The text of the search box that filters the grid; the stand-in's grid keeps it for its views.</summary>
        public string FindFilterText { get; private set; }

        public void ApplyFindFilter(string filter) => FindFilterText = filter;
    }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramContainer
    {
        /// <summary>
        /// The area of a container below its header, where its items lie. The stand-in draws no
        /// header: a container that shows one keeps a band of HeaderHeight at its top for it.
        /// </summary>
        public System.Windows.Rect ClientBounds()
        {
            const float HeaderHeight = 24f;
            float top = ShowHeader ? System.Math.Min(HeaderHeight, Height) : 0f;
            return new System.Windows.Rect(0, top, Width, Height - top);
        }
    }
}
