/*
 * A DevExpress combo box used as a suggestion popup. Typing never auto-completes, searches or
 * scrolls through the items. The popup opens on a mouse press or the Down key and is sized to its
 * widest item. Closing it writes the chosen item into the text and puts the caret at the end. The
 * static constructor registers the editor in the DevExpress registry through the repository item
 * class, which pairs the two by the name "ComboEditIntellisense". Two flags, one for an opening
 * popup and one for a pressed mouse button, control when WndProc clears the selection and whether
 * a close commits a value. Callers can show a tooltip only while the popup is open; it is cleared
 * when the popup closes or the mouse leaves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace PelreLin.Component.Common.UI.ControlEx
{
    public class ComboBoxEditIntellisense : ComboBoxEdit
    {
        /// <summary>
        /// True only while DoShowPopup runs, so WndProc keeps the selection length at zero while
        /// the popup opens.
        /// </summary>
        private bool isPopupShowing;
        /// <summary>
        /// Set on any mouse button press and cleared on release; while it is set,
        /// UpdateEditValueOnClose does not write the picked item into the text.
        /// </summary>
        private bool isMouseLeftButtonDown;
        private ToolTip toolTip;
        /// <summary>
        /// Set by ShowToolTip so that ResetToolTip acts only after a tooltip was actually shown.
        /// </summary>
        private bool _tooltipVisible = false;
        static ComboBoxEditIntellisense()
        {
            // Runs once, before the type is first used, so the registry entry exists before any
            // editor instance is created.
            RepositoryItemComboBoxIntellisense.RegisterComboEdit();
        }

        public ComboBoxEditIntellisense() : base()
        {
            // Turns off the built-in auto-complete and immediate popup so typing does not replace
            // or select the entered text.
            this.Properties.AutoComplete = false;
            this.Properties.ImmediatePopup = false;
            this.Properties.CaseSensitiveSearch = false;
            this.Properties.HotTrackItems = true;
            this.MouseLeave += OnMouseLeave;
            toolTip = new ToolTip();
            toolTip.UseAnimation = false;
            toolTip.UseFading = false;
        }

        ~ComboBoxEditIntellisense()
        {
            this.MouseLeave -= OnMouseLeave;
        }

        public override bool EditorContainsFocus => false;

        public override string EditorTypeName => "ComboEditIntellisense";

        /// <summary>
        /// The cast yields null if the base properties are not a
        /// RepositoryItemComboBoxIntellisense; Content visibility lets the designer serialize the
        /// nested settings.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemComboBoxIntellisense Properties => base.Properties as RepositoryItemComboBoxIntellisense;

        /// <summary>
        /// Stops the base from selecting text on auto search, on popup close and when the popup's
        /// selected index changes, so typed text stays unselected.
        /// </summary>
        protected override bool AllowAutoSearchSelectionLength => false;
        protected override bool AllowSelectAllOnPopupClose => false;
        protected override bool AllowSelectOnPopupSelectedIndexChanged => false;

        public void RefreshPopupItem()
        {
            this.RefreshPopup();
        }

        public void ShowToolTip(string text, int x, int y)
        {
            if (this.IsPopupOpen)
            {
                toolTip.Show(text, this, x, y);
                _tooltipVisible = true;
            }
        }

        /// <summary>
        /// Left empty, so scroll requests never step the value through the items.
        /// </summary>
        protected override void ScrollValue(int delta, bool cycle)
        {
        }

        /// <summary>
        /// Always returning -1 means typed text never matches an item, so the base never selects
        /// one while the user types.
        /// </summary>
        protected override int FindItem(string text, bool autoComplete, int startIndex)
        {
            return -1;
        }

        /// <summary>
        /// The base handles the key first. Down opens a closed popup. Down, Up and Enter put the
        /// caret after the current value, and Enter also closes an open popup.
        /// </summary>
        protected override void OnEditorKeyDown(KeyEventArgs e)
        {
            base.OnEditorKeyDown(e);

            switch (e.KeyCode)
            {
                case Keys.Down:
                    if (!this.IsPopupOpen)
                    {
                        this.ShowPopup();
                    }

                    if (this.EditValue != null)
                    {
                        this.SelectionStart = this.EditValue.ToString().Length + 1;
                    }
                    break;
                case Keys.Up:
                    if (this.EditValue != null)
                    {
                        this.SelectionStart = this.EditValue.ToString().Length + 1;
                    }
                    break;
                case Keys.Enter:
                    if (this.EditValue != null)
                    {
                        this.SelectionStart = this.EditValue.ToString().Length + 1;
                    }
                    if (this.IsPopupOpen)
                    {
                        this.ClosePopup();
                    }
                    break;
            }
        }

        /// <summary>
        /// The flag wraps the base call so messages handled during the show see it; the base show
        /// is skipped if the popup is already open.
        /// </summary>
        protected override void DoShowPopup()
        {
            isPopupShowing = true;
            if (!this.IsPopupOpen)
            {
                base.DoShowPopup();
            }
            isPopupShowing = false;
        }

        /// <summary>
        /// After the base close, the caret goes after the value and any tooltip from ShowToolTip is
        /// cleared.
        /// </summary>
        protected override void DoClosePopup(PopupCloseMode closeMode)
        {
            base.DoClosePopup(closeMode);
            if (this.EditValue != null)
            {
                this.SelectionStart = this.EditValue.ToString().Length + 1;
            }
            ResetToolTip();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (this.IsPopupOpen)
            {
                this.ClosePopup();
            }
        }

        /// <summary>
        /// Measures each item's text with the drop-down appearance's font and format, then widens
        /// the popup to fit the longest item.
        /// </summary>
        protected override void OnPopupShown()
        {
            ComboBoxPopupListBoxForm popupWindow = this.GetPopupEditForm();
            var repositoryItemComboBox = this.Properties;
            if (popupWindow != null && repositoryItemComboBox.Items.Count > 0)
            {
                Graphics g = this.CreateGraphics();
                int maxWidth = 0;
                foreach (var item in repositoryItemComboBox.Items)
                {
                    if (item != null)
                    {
                        // ImageListBoxItem entries are measured by their value; other items by
                        // their display text.
                        string itemText = item is DevExpress.XtraEditors.Controls.ImageListBoxItem textItem ? Convert.ToString(textItem.Value) : Convert.ToString(item);
                        SizeF textSize = repositoryItemComboBox.AppearanceDropDown.CalcTextSize(g, repositoryItemComboBox.AppearanceDropDown.GetStringFormat(), itemText ?? string.Empty, 0);
                        int textWidth = (int)textSize.Width;
                        maxWidth = Math.Max(maxWidth, textWidth);
                    }
                }
                // Adds padding, plus room for a scroll bar when items exceed DropDownRows.
                // Example: a widest item of 120 px gives 160, or 180 with a scroll bar.
                maxWidth += 40;
                if (repositoryItemComboBox.Items.Count > repositoryItemComboBox.DropDownRows)
                {
                    maxWidth += 20;
                }

                popupWindow.Width = maxWidth;
                // BeginInvoke defers highlighting the first item until after this handler returns.
                this.BeginInvoke(new Action(() => { popupWindow.SelectedItemIndex = 0; }));
            }
            base.OnPopupShown();
        }

        protected override void WndProc(ref Message m)
        {
            // For every message, the selection length is cleared while the popup is opening or
            // when the value has one character, so a single typed character is not left selected.
            if (this.isPopupShowing || this.EditValue?.ToString().Length == 1)
            {
                SelectionLength = 0;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Any mouse press opens the popup if it is closed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.isMouseLeftButtonDown = true;
            base.OnMouseDown(e);
            if (!this.IsPopupOpen)
            {
                this.ShowPopup();
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.isMouseLeftButtonDown = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The base is not called. The text takes the new value only on a normal close without a
        /// pressed mouse button, and every other close leaves the text as it is.
        /// </summary>
        protected override void UpdateEditValueOnClose(PopupCloseMode closeMode, bool acceptValue, object newValue, object oldValue)
        {
            if (closeMode == PopupCloseMode.Normal && !isMouseLeftButtonDown)
            {
                this.Text = newValue != null ? newValue.ToString() : string.Empty;
                // Deferred so the caret moves to the end after the close has finished.
                this.BeginInvoke(new Action(() => { this.SelectionStart = this.Text.Length; }));
            }
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            ResetToolTip();
        }

        private void ResetToolTip()
        {
            if (_tooltipVisible)
            {
                toolTip.SetToolTip(this, null);
                _tooltipVisible = false;
            }
        }
    }
    /// <summary>
    /// Repository item paired with ComboBoxEditIntellisense; both report the same EditorTypeName so
    /// the registry maps one to the other.
    /// </summary>
    public class RepositoryItemComboBoxIntellisense : RepositoryItemComboBox
    {
		public const string ComboEditName = "ComboEditIntellisense";

		static RepositoryItemComboBoxIntellisense()
        {
        }

        public override string EditorTypeName => ComboEditName;

        /// <summary>
        /// Adds a registry entry linking the name to this editor, this repository item, the
        /// standard combo view info and the button-edit painter, with a null image.
        /// </summary>
        public static void RegisterComboEdit()
        {
            System.Drawing.Image img = null;
            try
            {
                img = null;
            }
            catch
            {
                // ignored
            }
            DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors.Add(new DevExpress.XtraEditors.Registrator.EditorClassInfo(ComboEditName, typeof(ComboBoxEditIntellisense), typeof(RepositoryItemComboBoxIntellisense),
                typeof(DevExpress.XtraEditors.ViewInfo.ComboBoxViewInfo), new DevExpress.XtraEditors.Drawing.ButtonEditPainter(),
                true, img));
        }

        /// <summary>
        /// Ignores the format and shows the value's ToString, or an empty string for null.
        /// </summary>
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            if (editValue == null)
            {
                return string.Empty;
            }

            return editValue.ToString();
        }
    }
}
