/*
 * Shows a localized configuration label whose text is looked up by a key through the language
 * manager. When sectioning is on and the text has more than one word, the first word goes on its
 * own line. A weak subscription to LanguageChanged re-runs the lookup, so the text follows the
 * current language. SetMargin places the block inside a view of a given size: it turns one anchor
 * point into a four-sided margin using the measured text size, with centering chosen per axis.
 * Dispose only clears the key.
 */
using PelreLin.DranoVel.Solradex.View.Wpf.Resources;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    internal class ConfigTextBlock : System.Windows.Controls.TextBlock, IDisposable
    {
        private string keyword;

        public Point Point { get; set; }

        /// <summary>
        /// Reading returns true only for Center, so Right or Justify also read as false; the setter
        /// writes only on a change, so setting false while Right is active leaves Right in place.
        /// </summary>
        public bool CenterTextAlignment
        {
            get
            {
                return TextAlignment == TextAlignment.Center;
            }
            set
            {
                if (value != CenterTextAlignment)
                {
                    if (value)
                        TextAlignment = TextAlignment.Center;
                    else
                        TextAlignment = TextAlignment.Left;
                }
            }
        }

        /// <summary>
        /// 水平居中对齐。如果为ture, 按左右距离计算,且数值要减去文本长度的一半;如果为false,则按照左右距离计算
        /// </summary>
        public bool CenterHorizontalAlignment { get; set; } = false;

        /// <summary>
        /// 垂直居中对齐。如果为ture, 按上下距离计算,且数值要减去文本高度的一半;如果为false,则按照上下距离计算
        /// </summary>
        public bool CenterVerticalAlignment { get; set; } = true;

        /// <summary>
        /// When true, SetText breaks a multi-word text after its first word.
        /// </summary>
        public bool IsEnableSection { get; set; } = true;

        /// <summary>
        /// IsEnableSection must be assigned before SetText runs, because SetText reads it. The
        /// registration passes add and remove lambdas for LanguageChanged and routes each event to
        /// this instance's handler.
        /// </summary>
        public ConfigTextBlock(Point point, string keyword, bool isEnableSection = true)
        {
            Point = point;
            this.keyword = keyword;
            CenterTextAlignment = false;
            IsEnableSection = isEnableSection;
            SetText();
            WeakEventHandler.Register<UIFramework.Globalization.ILanguageManager, ConfigTextBlock>(UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler, (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this, (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// Runs its body once; later calls see disposedValue and do nothing. Both the finalizer and
        /// Dispose() end here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                keyword = null;
                disposedValue = true;
            }
        }

        ~ConfigTextBlock()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(false);
        }
        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Measures the text with FormattedText in the current culture and left-to-right flow,
        /// using this block's Foreground; SetMargin passes the block's own font family instead of
        /// the default name.
        /// </summary>
        private Size GetStringTextSize(string text, double fortSize, string typeFaceName = "Helvetica")
        {
            Typeface typeface = new Typeface(typeFaceName);
            FormattedText ft = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, typeface, fortSize, Foreground);
            Size size = new Size(ft.Width, ft.Height);
            return size;
        }

        /// <summary>
        /// Example: view 200x100, point (50,20), text 40x16, horizontal centering off and vertical
        /// on: the mirrored point is (150,80), so left=50, right=150-40=110, top=20-8=12,
        /// bottom=80-8=72, and each axis sums back to the view size.
        /// </summary>
        public void SetMargin(Point point, Size viewSize)
        {
            Point pointLeftTop = point;
            Point pointRightBottom = new Point(viewSize.Width - pointLeftTop.X, viewSize.Height - pointLeftTop.Y);
            Size size = GetStringTextSize(Text, FontSize, FontFamily.Source);
            double left = CenterHorizontalAlignment ? pointLeftTop.X - size.Width / 2 : pointLeftTop.X;
            double right = CenterHorizontalAlignment ? pointRightBottom.X - size.Width / 2 : pointRightBottom.X - size.Width;
            double top = CenterVerticalAlignment ? pointLeftTop.Y - size.Height / 2 : pointLeftTop.Y;
            double bottom = CenterVerticalAlignment ? pointRightBottom.Y - size.Height / 2 : pointRightBottom.Y - size.Height;
            this.Margin = new Thickness(left, top, right, bottom);
        }

        /// <summary>
        /// Falls back to the key itself when the lookup is empty. Example with sectioning on:
        /// "Speed Loop Gain" becomes "Speed", a newline, then "Loop Gain". Runs of spaces collapse
        /// because empty entries are dropped. A one-word value is kept as it was.
        /// </summary>
        private void SetText()
        {
            string value = UIFrameworkManager.LanguageManager.GetString(keyword, typeof(Language).FullName);
            value = string.IsNullOrEmpty(value) ? keyword : value;
            if (!string.IsNullOrEmpty(value) && IsEnableSection)
            {
                var buffers = value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (buffers.Length > 1)
                {
                    string newValue = "";
                    for (int i = 0; i < buffers.Length; i++)
                    {
                        if (i == 0)
                            newValue += buffers[i] + Environment.NewLine;
                        else
                        {
                            newValue += buffers[i];
                            if (i != buffers.Length - 1)
                                newValue += " ";
                        }
                    }
                    value = newValue;
                }
            }
            Text = value;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.SetText();
        }
    }
}
