// Stand-in for DevExpress Xpf.Printing: the print options of a printing system and the engine that prints its document.
// There is no printer here: printing hands the pages to no device.
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    public class PrintOptionsViewModel
    {
        private PrintOptionsViewModel(PrintingSystemBase printingSystem)
        {
            PrintingSystem = printingSystem;
        }

        public PrintingSystemBase PrintingSystem { get; }

        /// <summary>The options are valid while there is a document to print.</summary>
        public bool IsValid => !PrintingSystem.Document.IsEmpty;

        public static PrintOptionsViewModel Create(PrintingSystemBase printingSystem)
        {
            return printingSystem == null ? null : new PrintOptionsViewModel(printingSystem);
        }

        public void SavePrinterSettings()
        {
        }
    }

    public class DocumentPublishEngine
    {
        private readonly PrintingSystemBase printingSystem;

        public DocumentPublishEngine(PrintingSystemBase printingSystem)
        {
            this.printingSystem = printingSystem;
        }

        /// <summary>Prints the document; with no printer here, its pages go nowhere.</summary>
        public void Print(PrintOptionsViewModel options)
        {
        }
    }

    public enum PrintingStringId
    {
        Ok,
        Close,
        ExportOptionsWindowTitle
    }

    /// <summary>The print dialogs' texts: their names, as no translations are at hand.</summary>
    public static class PrintingLocalizer
    {
        public static string GetString(PrintingStringId id)
        {
            return id.ToString();
        }
    }

    public enum NewDocumentViewerThemeKeys
    {
        PrintOptionsPanelTemplate
    }

    /// <summary>The resource key of a document viewer theme resource.</summary>
    public class NewDocumentViewerThemeKeyExtension
    {
        public NewDocumentViewerThemeKeys ResourceKey { get; set; }
    }
}
