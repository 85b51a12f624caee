// Stand-in for DevExpress Xpf.Printing: the link that prints a grid view; its document is one page holding the report header and the view.
using System.Windows;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    public class PrintableControlLink : ILink
    {
        private readonly object printableControl;

        public PrintableControlLink(object printableControl)
        {
            this.printableControl = printableControl;
        }

        public DataTemplate ReportHeaderTemplate { get; set; }

        public object ReportHeaderData { get; set; }

        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        public void CreateDocument(bool buildPagesInBackground)
        {
            PrintingSystem.Document.Pages.Clear();
            PrintingSystem.Document.Pages.Add(new Page(new[] { ReportHeaderData, printableControl }));
        }
    }
}
