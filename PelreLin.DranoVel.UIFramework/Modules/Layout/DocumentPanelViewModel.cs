using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// View model of a document tab. By default a document is disposed when it is closed, cannot
    /// be printed and saves nothing; documents that can override those members.
    /// </summary>
    public abstract class DocumentPanelViewModel : LayoutPanelViewModel, IDocumentPanel
    {
        private bool isCurrentDocumentPanel;
        private bool isShowOnScreen;

        protected DocumentPanelViewModel()
        {
            IsEnableDisposeWhenClosed = true;
        }

        protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Document;

        public virtual string Description => DisplayName;

        public virtual string Footer => string.Empty;

        private string text;

        /// <summary>The document's text; until one is set, its display name.</summary>
        public virtual string Text
        {
            get { return text ?? DisplayName; }
            set { Set(ref text, value); }
        }

        public bool IsCurrentDocumentPanel
        {
            get { return isCurrentDocumentPanel; }
            set { Set(ref isCurrentDocumentPanel, value); }
        }

        public bool IsEnableDisposeWhenClosed { get; set; }

        /// <summary>Gives the text of the tab's tool tip (the layer path of the tree node it was opened from).</summary>
        public System.Func<object> GetToolTip { get; set; }

        public bool IsShowLoadingDecorator { get; set; }

        /// <summary>Whether the document's tab is the one shown; the docking view sets it.</summary>
        public bool IsShowOnScreen
        {
            get { return isShowOnScreen; }
            set { Set(ref isShowOnScreen, value); }
        }

        public virtual bool CanPrintDocument(object sender)
        {
            return false;
        }

        public virtual bool PrintDocument(object sender)
        {
            return false;
        }

        public virtual void SaveDocument(XElement element)
        {
        }
    }
}
