// Stand-in for DevExpress XtraEditors: a progress bar that runs without an end, a WinForms marquee progress bar.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class MarqueeProgressBarControl : ProgressBar
    {
        public MarqueeProgressBarControl()
        {
            Style = ProgressBarStyle.Marquee;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemMarqueeProgressBar Properties { get; } = new RepositoryItemMarqueeProgressBar();
    }
}
