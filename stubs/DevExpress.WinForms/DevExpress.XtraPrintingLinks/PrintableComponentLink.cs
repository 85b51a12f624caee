// Stand-in for DevExpress XtraPrintingLinks: a link that prints one component; its document is one page holding
// the component, and the preview dialog shows the picture of that page in a plain window.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraPrintingLinks
{
    public class PrintableComponentLink : ILink
    {
        public PrintingSystemBase PrintingSystem { get; set; }

        public IComponent Component { get; set; }

        public PaperKind PaperKind { get; set; } = PaperKind.Letter;

        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);

        public void CreateDocument() => CreateDocument(false);

        public void CreateDocument(bool buildPagesInBackground)
        {
            PrintingSystem.Document.Pages.Clear();
            PrintingSystem.Document.Pages.Add(new Page(Component));
        }

        /// <summary>Shows the document's pages, each a picture of the control it holds.</summary>
        public void ShowRibbonPreviewDialog(UserLookAndFeel lookAndFeel)
        {
            using (var form = new Form { Text = "Print Preview", Width = 800, Height = 600 })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
                foreach (var page in PrintingSystem.Document.Pages)
                {
                    if (!(page.Content is Control control) || control.Width <= 0 || control.Height <= 0) continue;
                    var bitmap = new Bitmap(control.Width, control.Height);
                    control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                    panel.Controls.Add(new PictureBox { Image = bitmap, SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(Margins.Left / 10, Margins.Top / 10, Margins.Right / 10, Margins.Bottom / 10) });
                }
                form.Controls.Add(panel);
                form.ShowDialog();
            }
        }
    }
}
