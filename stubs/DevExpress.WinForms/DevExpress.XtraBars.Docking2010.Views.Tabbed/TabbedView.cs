// Stand-in for DevExpress XtraBars.Docking2010 tabbed view: all documents stand in one group of tabs.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class TabbedView : BaseView
    {
        public TabbedView()
        {
            DocumentGroups.Add(new DocumentGroup(this));
        }

        public TabbedView(IContainer container) : this()
        {
            container.Add(this);
        }

        public event DocumentCancelEventHandler TabMouseActivating;
        public event DocumentCancelEventHandler DocumentClosing;
        public event QueryControlEventHandler QueryControl;

        public Collection<DocumentGroup> DocumentGroups { get; } = new Collection<DocumentGroup>();
        public DocumentGroupProperties DocumentGroupProperties { get; } = new DocumentGroupProperties();
        public DocumentProperties DocumentProperties { get; } = new DocumentProperties();

        protected override BaseDocument CreateDocument(Control control, string caption, string controlName)
        {
            return new Document(control, caption) { ControlName = controlName };
        }

        protected override void OnTabMouseActivating(DocumentCancelEventArgs e) => TabMouseActivating?.Invoke(this, e);

        protected override void OnDocumentClosing(DocumentCancelEventArgs e) => DocumentClosing?.Invoke(this, e);

        protected override void OnQueryControl(QueryControlEventArgs e) => QueryControl?.Invoke(this, e);
    }

    public class Document : BaseDocument
    {
        public Document(Control control, string caption) : base(control, caption) { }
    }

    public class DocumentGroup
    {
        readonly TabbedView view;

        public DocumentGroup(TabbedView view)
        {
            this.view = view;
        }

        public IEnumerable<Document> Items => view.Documents.OfType<Document>();
    }

    public class DocumentGroupProperties
    {
        public bool ShowDocumentSelectorButton { get; set; } = true;
    }

    public class DocumentProperties
    {
        public bool AllowPin { get; set; }
    }

    /// <summary>Commands that split the tabs into more groups; with one group here no menu offers them.</summary>
    public class TabbedViewControllerCommand : BaseViewControllerCommand
    {
        TabbedViewControllerCommand(string caption) : base(caption, null) { }

        public static readonly BaseViewControllerCommand NewHorizontalDocumentGroup = new TabbedViewControllerCommand("New Horizontal Tab Group");
        public static readonly BaseViewControllerCommand NewVerticalDocumentGroup = new TabbedViewControllerCommand("New Vertical Tab Group");
    }
}
