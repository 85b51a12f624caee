// Stand-in for DevExpress XtraRichEdit: a rich text box with the editor's document API, its view and
// scroll bar options, a context menu of commands, and custom marks drawn by the CustomMarkDraw handler.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Menu;
using DevExpress.XtraRichEdit.Services;

namespace DevExpress.XtraRichEdit
{
    public partial class RichEditControl : RichTextBox, IRichEditCommandFactoryService
    {
        const int WM_PAINT = 0x000F;

        public RichEditControl()
        {
            Document = new Document(this);
            ActiveView = new RichEditView(this);
            Options = new RichEditControlOptions(this);
            Appearance.Text.Changed += (s, e) => { if (Appearance.Text.Options.UseFont) Font = Appearance.Text.Font; };
            TextChanged += (s, e) => { if (TextLength == 0) Document.CustomMarks.Marks.Clear(); };
        }

        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event RichEditCustomMarkDrawEventHandler CustomMarkDraw;

        public Document Document { get; }
        public RichEditView ActiveView { get; }
        public RichEditViewType ActiveViewType { get; set; }
        public DocumentLayoutUnit LayoutUnit { get; set; }
        public RichEditControlOptions Options { get; }
        public RichEditAppearance Appearance { get; } = new RichEditAppearance();

        public T GetService<T>() where T : class => this as T;

        /// <summary>Shows the file: rich text (.rtf) as such, any other as plain text.</summary>
        public void LoadDocument(string fileName)
        {
            bool readOnly = ReadOnly;
            ReadOnly = false;
            LoadFile(fileName, System.IO.Path.GetExtension(fileName).ToLowerInvariant() == ".rtf" ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
            ReadOnly = readOnly;
        }

        public RichEditCommand CreateCommand(RichEditCommandId id)
        {
            switch (id)
            {
                case RichEditCommandId.Copy: return new RichEditCommand(id, "Copy", Copy);
                case RichEditCommandId.SelectAll: return new RichEditCommand(id, "Select All", SelectAll);
                default: throw new NotSupportedException(id.ToString());
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            var menu = new RichEditPopupMenu();
            menu.Items.Add(new RichEditMenuItem(CreateCommand(RichEditCommandId.Copy)));
            var args = new PopupMenuShowingEventArgs(menu);
            PopupMenuShowing?.Invoke(this, args);
            if (menu.Items.Count > 0) menu.Show(this, e.Location);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != WM_PAINT || CustomMarkDraw == null) return;
            var infos = Document.CustomMarks.Marks
                .Where(mark => mark.Position.ToInt() <= TextLength)
                .Select(mark => new CustomMarkVisualInfo(mark, new Rectangle(GetPositionFromCharIndex(mark.Position.ToInt()), new Size(1, Font.Height))))
                .ToList();
            if (infos.Count == 0) return;
            using (Graphics graphics = CreateGraphics())
                CustomMarkDraw(this, new RichEditCustomMarkDrawEventArgs(graphics, infos));
        }
    }

    public class RichEditView
    {
        readonly RichEditControl control;

        internal RichEditView(RichEditControl control)
        {
            this.control = control;
        }

        public Color BackColor
        {
            get { return control.BackColor; }
            set { control.BackColor = value; }
        }
    }

    public class RichEditAppearance
    {
        public AppearanceObject Text { get; } = new AppearanceObject();
    }

    public class RichEditControlOptions
    {
        readonly RichEditControl control;

        internal RichEditControlOptions(RichEditControl control)
        {
            this.control = control;
            HorizontalScrollbar = new ScrollbarOptions(Update);
            VerticalScrollbar = new ScrollbarOptions(Update);
        }

        public ScrollbarOptions HorizontalScrollbar { get; }
        public ScrollbarOptions VerticalScrollbar { get; }
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();
        public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new DocumentCapabilitiesOptions();

        void Update()
        {
            bool horizontal = HorizontalScrollbar.Visibility != RichEditScrollbarVisibility.Hidden;
            bool vertical = VerticalScrollbar.Visibility != RichEditScrollbarVisibility.Hidden;
            control.WordWrap = !horizontal;
            control.ScrollBars = horizontal && vertical ? RichTextBoxScrollBars.Both
                : horizontal ? RichTextBoxScrollBars.Horizontal
                : vertical ? RichTextBoxScrollBars.Vertical : RichTextBoxScrollBars.None;
        }
    }

    public class ScrollbarOptions
    {
        readonly Action changed;
        RichEditScrollbarVisibility visibility;

        internal ScrollbarOptions(Action changed)
        {
            this.changed = changed;
        }

        public RichEditScrollbarVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; changed(); }
        }
    }

    public enum RichEditScrollbarVisibility { Auto, Visible, Hidden }

    public enum RichEditRulerVisibility { Auto, Visible, Hidden }

    public enum DocumentCapability { Default, Disabled, Enabled, Hidden }

    /// <summary>A ruler: the plain text box draws none.</summary>
    public class RulerOptions
    {
        public RichEditRulerVisibility Visibility { get; set; }
    }

    public class DocumentCapabilitiesOptions
    {
        public DocumentCapability Undo { get; set; }
    }

    public enum RichEditViewType { PrintLayout, Draft, Simple }

    public enum DocumentLayoutUnit { Document, Pixel }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(RichEditPopupMenu menu)
        {
            Menu = menu;
        }

        public RichEditPopupMenu Menu { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class RichEditCustomMarkDrawEventArgs : EventArgs
    {
        public RichEditCustomMarkDrawEventArgs(Graphics graphics, IList<CustomMarkVisualInfo> visualInfoCollection)
        {
            Graphics = graphics;
            VisualInfoCollection = visualInfoCollection;
        }

        public Graphics Graphics { get; }
        public IList<CustomMarkVisualInfo> VisualInfoCollection { get; }
    }

    public delegate void RichEditCustomMarkDrawEventHandler(object sender, RichEditCustomMarkDrawEventArgs e);
}
