// Stand-in for DevExpress XtraBars.Docking2010 views: the documents shown as tabs of a DocumentsHost.
// A document added by caption gets its control from QueryControl when it is first shown; documents
// do not float here, so FloatDocuments stays empty.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Customization;

namespace DevExpress.XtraBars.Docking2010.Views
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        readonly List<BaseDocument> documents = new List<BaseDocument>();
        bool activating;

        protected BaseView()
        {
            Host.SelectedIndexChanged += (s, e) => OnDocumentActivated(ActiveDocument);
            Host.Selecting += (s, e) =>
            {
                if (activating || e.TabPage == null) return;
                var args = new DocumentCancelEventArgs((BaseDocument)e.TabPage.Tag);
                OnTabMouseActivating(args);
                e.Cancel = args.Cancel;
            };
            Host.GotFocus += (s, e) => GotFocus?.Invoke(this, EventArgs.Empty);
            Host.MouseUp += OnHostMouseUp;
            Controller = new BaseViewController(this);
        }

        public event DocumentEventHandler DocumentActivated;
        public event EventHandler GotFocus;
        public event DocumentCancelEventHandler BeginFloating;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        internal DocumentsHost Host { get; } = new DocumentsHost { Dock = DockStyle.Fill };
        public BaseViewController Controller { get; }
        public DefaultBoolean UseLoadingIndicator { get; set; }
        public IEnumerable<BaseDocument> Documents => documents;
        public IEnumerable<BaseDocument> FloatDocuments => Enumerable.Empty<BaseDocument>();
        public BaseDocument ActiveDocument => Host.ActiveDocument;
        public BaseDocument ActiveFloatDocument => null;

        public void BeginInit() { }

        public void EndInit() { }

        public BaseDocument AddDocument(Control control) => AddDocument(control, control.Text);

        public BaseDocument AddDocument(Control control, string caption)
        {
            return Add(CreateDocument(control, caption ?? control.Text, null));
        }

        /// <summary>A document whose control is asked for through QueryControl when it is first shown.</summary>
        public BaseDocument AddDocument(string caption, string controlName)
        {
            return Add(CreateDocument(null, caption, controlName));
        }

        public bool ActivateDocument(Control control)
        {
            var document = documents.FirstOrDefault(d => d.Control == control && control != null);
            if (document == null) return false;
            Controller.Activate(document);
            return true;
        }

        protected abstract BaseDocument CreateDocument(Control control, string caption, string controlName);

        protected virtual void OnTabMouseActivating(DocumentCancelEventArgs e) { }

        protected virtual void OnDocumentClosing(DocumentCancelEventArgs e) { }

        protected virtual void OnQueryControl(QueryControlEventArgs e) { }

        BaseDocument Add(BaseDocument document)
        {
            documents.Add(document);
            // The page takes the host's page area before its control comes in, so the control loads at the size it shows at.
            var page = new TabPage(document.Caption) { Tag = document, Bounds = Host.DisplayRectangle };
            document.Page = page;
            if (document.Control != null) Place(document);
            activating = true;
            Host.TabPages.Add(page);
            activating = false;
            if (Host.SelectedTab == page) OnDocumentActivated(document);
            return document;
        }

        void Place(BaseDocument document)
        {
            document.Control.Dock = DockStyle.Fill;
            document.Page.Controls.Add(document.Control);
        }

        internal void Activate(BaseDocument document)
        {
            if (document?.Page == null) return;
            activating = true;
            Host.SelectedTab = document.Page;
            activating = false;
        }

        internal void Close(BaseDocument document)
        {
            if (document.Properties.AllowClose == DefaultBoolean.False) return;
            var args = new DocumentCancelEventArgs(document);
            OnDocumentClosing(args);
            if (args.Cancel) return;
            documents.Remove(document);
            Host.TabPages.Remove(document.Page);
            document.Page.Dispose();
        }

        void OnDocumentActivated(BaseDocument document)
        {
            if (document != null && document.Control == null)
            {
                var query = new QueryControlEventArgs(document);
                OnQueryControl(query);
                document.Control = query.Control;
                if (document.Control != null) Place(document);
            }
            DocumentActivated?.Invoke(this, new DocumentEventArgs(document));
        }

        /// <summary>A middle click closes the tab under the pointer; a right click offers its menu.</summary>
        void OnHostMouseUp(object sender, MouseEventArgs e)
        {
            BaseDocument document = null;
            for (int i = 0; i < Host.TabCount; i++)
                if (Host.GetTabRect(i).Contains(e.Location)) document = (BaseDocument)Host.TabPages[i].Tag;
            if (e.Button == MouseButtons.Middle && document != null) Close(document);
            if (e.Button != MouseButtons.Right) return;
            var menu = new BaseViewControllerMenu(document);
            var args = new PopupMenuShowingEventArgs(menu, new BaseViewHitInfo(document));
            PopupMenuShowing?.Invoke(this, args);
            if (args.Cancel || menu.Commands.Count == 0) return;
            var strip = new ContextMenuStrip();
            foreach (BaseViewControllerCommand command in menu.Commands)
                strip.Items.Add(command.Caption, null, (s, a) => command.Execute(this, document));
            strip.Show(Host, e.Location);
        }
    }

    public abstract class BaseDocument
    {
        protected BaseDocument(Control control, string caption)
        {
            Control = control;
            Caption = caption ?? string.Empty;
        }

        public Control Control { get; internal set; }
        string caption;

        /// <summary>The tab shows the new caption at once.</summary>
        public string Caption
        {
            get => caption;
            set
            {
                caption = value ?? string.Empty;
                if (Page != null) Page.Text = caption;
            }
        }
        public object Tag { get; set; }
        public BaseDocumentProperties Properties { get; } = new BaseDocumentProperties();
        internal string ControlName { get; set; }
        internal TabPage Page { get; set; }
    }

    public class BaseDocumentProperties
    {
        public DefaultBoolean AllowClose { get; set; }
        public DefaultBoolean AllowFloat { get; set; }
    }

    public class BaseViewController
    {
        readonly BaseView view;

        public BaseViewController(BaseView view)
        {
            this.view = view;
        }

        public bool Activate(BaseDocument document)
        {
            view.Activate(document);
            return view.ActiveDocument == document;
        }

        public bool Close(BaseDocument document)
        {
            view.Close(document);
            return !view.Documents.Contains(document);
        }

        /// <summary>All documents stand in the view's one group here, so a document is already docked in it.</summary>
        public bool Dock(Tabbed.Document document, Tabbed.DocumentGroup group) => view.Documents.Contains(document);
    }

    /// <summary>A command of a document's tab menu. The windows dialog is not offered here: the menu holds Close only.</summary>
    public class BaseViewControllerCommand
    {
        readonly Action<BaseView, BaseDocument> execute;

        protected BaseViewControllerCommand(string caption, Action<BaseView, BaseDocument> execute)
        {
            Caption = caption;
            this.execute = execute;
        }

        public string Caption { get; }

        public static readonly BaseViewControllerCommand Close = new BaseViewControllerCommand("Close", (v, d) => v.Close(d));
        public static readonly BaseViewControllerCommand ShowWindowsDialog = new BaseViewControllerCommand("Windows...", null);

        internal void Execute(BaseView view, BaseDocument document) => execute?.Invoke(view, document);
    }

    public class BaseViewHitInfo
    {
        public BaseViewHitInfo(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
    }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public class DocumentCancelEventArgs : CancelEventArgs
    {
        public DocumentCancelEventArgs(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
    }

    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);

    public class QueryControlEventArgs : EventArgs
    {
        public QueryControlEventArgs(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }
        public string PropertyName => Document.ControlName;
        public Control Control { get; set; }
    }

    public delegate void QueryControlEventHandler(object sender, QueryControlEventArgs e);

    public class PopupMenuShowingEventArgs : CancelEventArgs
    {
        public PopupMenuShowingEventArgs(BaseViewControllerMenu menu, BaseViewHitInfo hitInfo)
        {
            Menu = menu;
            HitInfo = hitInfo;
        }

        public BaseViewControllerMenu Menu { get; }
        public BaseViewHitInfo HitInfo { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}
