// Stand-in for DevExpress XtraPrinting: a printing system holds the document that a link creates, as a list of pages.
using System.Collections.Generic;

namespace DevExpress.XtraPrinting
{
    public class PrintingSystemBase
    {
        public Document Document { get; } = new Document();
    }

    public class PrintingSystem : PrintingSystemBase
    {
    }

    public class Document
    {
        public List<Page> Pages { get; } = new List<Page>();

        /// <summary>How many pages wide the printout is scaled to; 0 leaves it unscaled.</summary>
        public int AutoFitToPagesWidth { get; set; }

        public bool IsEmpty => Pages.Count == 0;
    }

    /// <summary>One page of a document: what the link put on it.</summary>
    public class Page
    {
        public Page(object content)
        {
            Content = content;
        }

        public object Content { get; }
    }

    /// <summary>A link makes the document of one printable source in its printing system.</summary>
    public interface ILink
    {
        PrintingSystemBase PrintingSystem { get; }

        void CreateDocument(bool buildPagesInBackground);
    }
}
