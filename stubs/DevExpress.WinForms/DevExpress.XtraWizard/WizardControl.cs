// Stand-in for DevExpress XtraWizard: a wizard: one page shown at a time under a header, with Back, Next,
// Cancel and Finish buttons below.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraWizard
{
    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; }
        /// <summary>Set by a handler that moves the wizard itself.</summary>
        public bool Handled { get; set; }
    }

    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    /// <summary>A wizard button and where it stands.</summary>
    public class WizardButton
    {
        internal WizardButton(SimpleButton button)
        {
            Button = button;
        }

        public SimpleButton Button { get; }

        public Point Location
        {
            get { return Button.Location; }
            set { Button.Location = value; }
        }
    }

    public class CustomizeCommandButtonsEventArgs : EventArgs
    {
        internal CustomizeCommandButtonsEventArgs(WizardButton prev, WizardButton next, WizardButton cancel, WizardButton finish)
        {
            PrevButton = prev;
            NextButton = next;
            CancelButton = cancel;
            FinishButton = finish;
        }

        public WizardButton PrevButton { get; }
        public WizardButton NextButton { get; }
        public WizardButton CancelButton { get; }
        public WizardButton FinishButton { get; }
    }

    public delegate void WizardCustomizeCommandButtonsEventHandler(object sender, CustomizeCommandButtonsEventArgs e);

    public class WizardControl : Control, ISupportInitialize
    {
        const int ButtonHeight = 44, HeaderHeight = 56;
        readonly WizardButton prev, next, cancel, finish;
        readonly Label header = new Label { Dock = DockStyle.Top, Height = HeaderHeight, Padding = new Padding(12, 6, 12, 6), BackColor = SystemColors.Window };
        readonly Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = ButtonHeight };
        BaseWizardPage selectedPage;

        public WizardControl()
        {
            prev = new WizardButton(new SimpleButton { Text = "< Back", Size = new Size(75, 23) });
            next = new WizardButton(new SimpleButton { Text = "Next >", Size = new Size(75, 23) });
            cancel = new WizardButton(new SimpleButton { Text = "Cancel", Size = new Size(75, 23) });
            finish = new WizardButton(new SimpleButton { Text = "Finish", Size = new Size(75, 23) });
            foreach (WizardButton b in new[] { prev, next, finish, cancel }) buttons.Controls.Add(b.Button);
            prev.Button.Click += (s, e) => Step(PrevClick, -1);
            next.Button.Click += (s, e) => Step(NextClick, 1);
            cancel.Button.Click += (s, e) => FindForm()?.Close();
            finish.Button.Click += (s, e) => { Form form = FindForm(); if (form != null) { form.DialogResult = DialogResult.OK; form.Close(); } };
            Controls.Add(buttons);
            Controls.Add(header);
            Pages = new WizardPageCollection(this);
        }

        public event WizardCommandButtonClickEventHandler NextClick;
        public event WizardCommandButtonClickEventHandler PrevClick;
        public event WizardCustomizeCommandButtonsEventHandler CustomizeCommandButtons;

        public WizardPageCollection Pages { get; }

        public BaseWizardPage SelectedPage
        {
            get { return selectedPage; }
            set
            {
                if (value == null || !Pages.Contains(value)) return;
                selectedPage = value;
                foreach (BaseWizardPage page in Pages) page.Visible = page == value;
                value.BringToFront();
                UpdateHeader();
                UpdateButtons();
            }
        }

        public void BeginInit() { }

        public void EndInit()
        {
            if (selectedPage == null && Pages.Count > 0) SelectedPage = Pages[0];
        }

        /// <summary>Raises the button's event; unless a handler handled it, moves to the neighbouring page.</summary>
        void Step(WizardCommandButtonClickEventHandler handler, int direction)
        {
            var e = new WizardCommandButtonClickEventArgs(selectedPage);
            handler?.Invoke(this, e);
            if (e.Handled) return;
            int index = Pages.IndexOf(selectedPage) + direction;
            if (index >= 0 && index < Pages.Count) SelectedPage = Pages[index];
        }

        internal void UpdateHeader()
        {
            var page = selectedPage as WizardPage;
            var completion = selectedPage as CompletionWizardPage;
            string detail = page?.DescriptionText ?? completion?.FinishText ?? string.Empty;
            header.Text = (selectedPage?.Text ?? string.Empty) + (detail.Length > 0 ? Environment.NewLine + detail : string.Empty);
            header.Visible = !(selectedPage is WelcomeWizardPage);
        }

        internal void UpdateButtons()
        {
            if (selectedPage == null) return;
            bool last = selectedPage is CompletionWizardPage;
            prev.Button.Enabled = selectedPage.AllowBack && Pages.IndexOf(selectedPage) > 0;
            next.Button.Enabled = selectedPage.AllowNext;
            next.Button.Visible = !last;
            finish.Button.Visible = last;
            finish.Button.Enabled = selectedPage.AllowFinish;
            cancel.Button.Enabled = selectedPage.AllowCancel;
            LayoutButtons();
        }

        /// <summary>Back, Next or Finish, and Cancel from the right edge; then CustomizeCommandButtons may move or size them.</summary>
        void LayoutButtons()
        {
            int y = (ButtonHeight - next.Button.Height) / 2;
            int x = buttons.Width - 12 - cancel.Button.Width;
            cancel.Location = new Point(x, y);
            x -= 12 + next.Button.Width;
            next.Location = new Point(x, y);
            finish.Location = new Point(x, y);
            x -= 6 + prev.Button.Width;
            prev.Location = new Point(x, y);
            CustomizeCommandButtons?.Invoke(this, new CustomizeCommandButtonsEventArgs(prev, next, cancel, finish));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutButtons();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is BaseWizardPage) e.Control.Dock = DockStyle.Fill;
            else if (e.Control != buttons && e.Control != header) e.Control.BringToFront();
        }
    }

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        readonly WizardControl wizard;

        internal WizardPageCollection(WizardControl wizard)
        {
            this.wizard = wizard;
        }

        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (BaseWizardPage page in pages) Add(page);
        }

        protected override void InsertItem(int index, BaseWizardPage page)
        {
            base.InsertItem(index, page);
            if (page.Parent != wizard) wizard.Controls.Add(page);
            page.Visible = wizard.SelectedPage == page;
            if (wizard.SelectedPage == null) wizard.SelectedPage = page;
        }
    }
}
