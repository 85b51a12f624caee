/*
 * A text block that shows a localized string looked up by a resource key and is placed on a view
 * through its margins. The constructor stores the key, builds the text and subscribes to language
 * changes so the text is rebuilt whenever the language switches. SetText falls back to the key
 * itself when the lookup is empty and, when sectioning is on, moves the first word onto its own
 * line. SetMargin measures the current text and converts a point plus the view size into a
 * Thickness, so it should run after the text is set.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// Solradex Config Text
    /// </summary>
    internal class ConfigTextBlock : TextBlock, IDisposable
    {
        /// <summary>
        /// Resource key passed to the language manager; it is also shown as-is when the lookup
        /// returns nothing.
        /// </summary>
        private string keyword;
        private bool disposedValue;

        /// <summary>
        /// Text Position
        /// </summary>
        public Point Point
        {
            get;set;

        }

        /// <summary>
        /// Left-Right Alignment
        /// </summary>
        public bool CenterHorizontalAlignment
        {
            // Defaults to false, which makes SetMargin put the text's left edge at the point
            // instead of centering the text on it.
            get;set;
        }

        /// <summary>
        /// Text Alignment
        /// </summary>
        public bool CenterTextAlignment
        {
            get
            {
                // Only Center counts as centered, so Right or Justify also read as false here.
                if (this.TextAlignment != TextAlignment.Center)
                {
                    return false;
                }
                return true;
            }
            set
            {
                // The comparison skips redundant writes, and false always maps to Left rather than
                // to any other alignment.
                if (value != this.CenterTextAlignment)
                {
                    if (value)
                    {
                        this.TextAlignment = TextAlignment.Center;
                    }
                    else
                    {
                        this.TextAlignment = TextAlignment.Left;
                    }
                }
            }
        }

        /// <summary>
        /// Up-Down Alignment
        /// </summary>
        public bool CenterVerticalAlignment
        {
            // Defaults to true, so SetMargin centers the text vertically on the point unless this
            // is cleared.
            get;set;
        } = true;

        /// <summary>
        /// Section Text
        /// </summary>
        public bool IsEnableSection
        {
            get;set;
        } = true;


        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="point"></param>
        /// <param name="keyword"></param>
        public ConfigTextBlock(Point point, string keyword, bool isEnableSection = true)
        {
            this.Point = point;
            this.keyword = keyword;
            this.CenterTextAlignment = false;
            // Must be assigned before SetText, which reads it to decide whether to split the text.
            this.IsEnableSection = isEnableSection;
            this.SetText();
            // Each LanguageChanged raised by the manager reaches LanguageManager_LanguageChanged
            // through the listener lambda, which calls SetText again.
            WeakEventHandler.Register<ILanguageManager, ConfigTextBlock>(UIFrameworkManager.LanguageManager,
                             (source, eventHandler) => { source.LanguageChanged += eventHandler; },
                             (source, eventHandler) => { source.LanguageChanged -= eventHandler; },
                             this,
                             (Listener, sender, eventArgs) => { Listener.LanguageManager_LanguageChanged(sender, eventArgs); });
        }

        #region IDispose
        protected virtual void Dispose(bool disposing)
        {
            // Runs once: it only drops the keyword and sets the flag, and it behaves the same for
            // disposing and finalizer calls.
            if (!this.disposedValue)
            {
                this.keyword = null;
                this.disposedValue = true;
            }
        }

        ~ConfigTextBlock()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }


        #endregion

        #region Helpers
        /// <summary>
        /// GetStringTextSize
        /// </summary>
        private Size GetStringTextSize(string text, double fortSize, string typeFaceName = "Helvetica")
        {
            Typeface typeface = new Typeface(typeFaceName);

            // Width and height come from a single-line FormattedText using the current culture,
            // the given font size and this block's foreground.
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fortSize, this.Foreground);
            return new Size(ft.Width, ft.Height);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// SetMargin
        /// </summary>
        public void SetMargin(Point point, Size viewSize)
        {
            Point lt = point;
            // The right and bottom offsets are measured from the far edges. For point (100,50) in
            // a 400x300 view, rb is (300,250). With 40x20 text, fully centered, this gives margins
            // of 80,40,280,240, which leave exactly 40x20 for the text.
            Point rb = new Point(viewSize.Width - lt.X, viewSize.Height - lt.Y);
            Size textSize = GetStringTextSize(this.Text, this.FontSize, this.FontFamily.Source);
            // Set LT
            double marginLeft = this.CenterHorizontalAlignment ? lt.X - textSize.Width / 2 : lt.X;
            // Set RB
            double marginRight = this.CenterHorizontalAlignment ? rb.X - textSize.Width / 2 : rb.X - textSize.Width;
            // Set UP
            double marginUp = this.CenterVerticalAlignment ? lt.Y - textSize.Height / 2 : lt.Y;
            // Set Down
            double marginDown = this.CenterVerticalAlignment ? rb.Y - textSize.Height / 2 : rb.Y - textSize.Height;
            this.Margin = new Thickness(marginLeft, marginUp, marginRight, marginDown);
        }

        /// <summary>
        /// Set Show Text
        /// </summary>
        private void SetText()
        {
            string text = UIFrameworkManager.LanguageManager.GetString(keyword,
                typeof(PelreLin.DranoVel.Solradex.View.Wpf.Resources.Language).FullName);
            // An empty or null lookup result shows the raw key instead.
            text = string.IsNullOrEmpty(text) ? keyword : text;
            if (!string.IsNullOrEmpty(text) && this.IsEnableSection)
            {
                // Because RemoveEmptyEntries is used, runs of spaces collapse into single
                // separators when the words are joined again.
                string[] textSp = text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (textSp.Length > 1)
                {
                    // "Speed Loop Gain" becomes "Speed", a newline, then "Loop Gain". A single
                    // word is left unchanged.
                    string newText = "";
                    for (int index = 0; index < textSp.Length; index++)
                    {
                        if (index == 0)
                        {
                            newText += textSp[index] + Environment.NewLine;
                        }
                        else
                        {
                            newText += textSp[index];

                            // No space is added after the last word, so the result has no trailing
                            // space.
                            if (index != textSp.Length -1)
                            {
                                newText += " ";
                            }
                        }
                    }
                    text = newText;
                }
            }
            this.Text = text;
        }
        #endregion

        #region Evet
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.SetText();
        }
        #endregion
    }
}
