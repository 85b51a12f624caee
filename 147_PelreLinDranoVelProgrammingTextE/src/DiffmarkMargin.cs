/*
 * Draws a narrow colored mark beside each visible line of an AvalonEdit view to show that line's
 * diff state. It uses the diff list and the diff side from the view's IDiff DataContext.
 * OnTextViewChanged keeps a VisualLinesChanged subscription on the current view, so any relayout
 * of visible lines triggers a fresh OnRender. OnRender fills the margin with its Background value,
 * then chooses a brush for each visual line from the accepted flag, the line's tag character and
 * the side of the diff that the view shows. A left click on the margin calls ToggleBookmark for
 * the line under the pointer.
 */
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class DiffmarkMargin : AbstractMargin
    {
        /// <summary>
        /// The handler is detached from the old view before base processing and attached to the new
        /// one after it, so a replaced view no longer triggers redraws of this margin.
        /// </summary>
        protected override void OnTextViewChanged(TextView oldTextView, TextView newTextView)
        {
            if (oldTextView != null)
                oldTextView.VisualLinesChanged -= TextViewVisualLinesChanged;
            base.OnTextViewChanged(oldTextView, newTextView);
            if (newTextView != null)
                newTextView.VisualLinesChanged += TextViewVisualLinesChanged;
            InvalidateVisual();
        }

        void TextViewVisualLinesChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// A shared transparent one-pixel pen, so the mark rectangles show no outline.
        /// </summary>
        static Pen pen = new Pen(Brushes.Transparent, 1);

        protected override void OnRender(DrawingContext drawingContext)
        {

            TextView textView = this.TextView;
            Size renderSize = this.RenderSize;
            double size = renderSize.Width / 2 / 3;
            // Uses the margin's Background value, which TextEditorEx sets when it adds this
            // margin.
            drawingContext.DrawRectangle((Brush)GetValue(System.Windows.Controls.Control.BackgroundProperty), null, new Rect(0, 0, renderSize.Width, renderSize.Height));
            // AvalonEdit only allows VisualLines to be read while they are valid, so an
            // out-of-date layout draws just the background fill.
            if (textView != null && textView.VisualLinesValid)
            {
                var _diff = ((textView.DataContext as IDiff).DiffContent);
                foreach (VisualLine line in textView.VisualLines)
                {
                    // Converts the one-based line number into an index in the diff list. Lines
                    // past the list's end get no mark.
                    var lineNum = line.FirstDocumentLine.LineNumber - 1;
                    if (_diff != null && lineNum < _diff.Count)
                    {
                        var lineInfo = _diff[lineNum];
                        // Subtracting VerticalOffset turns the document-relative position into
                        // margin coordinates. For example, a line at 400 with the view scrolled by
                        // 380 is drawn at 20.
                        var top = line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.LineTop) - textView.VerticalOffset;
                       
                        var height = line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.LineBottom) - line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.LineTop);
                        Brush brush = null;
                        // The tag is the entry's first character, so DiffContent must not be
                        // empty.
                        var lineTag = lineInfo.DiffContent.Substring(0, 1);
                        // 已经接受反映在此处
                        if (lineInfo.IsAccept)
                        {
                            // For accepted lines, only an added line keeps its blue mark. Every
                            // other accepted line gets a transparent brush.
                            if (lineTag.Equals("+"))
                            {
                                brush = this.GetLineBackgroundDiffBrush(DiffContext.Added);
                            }
                            else { 
                                brush = new SolidColorBrush
                                {
                                    Color = Colors.Transparent,
                                    Opacity = 0.2
                                };
                            }

                        }
                        else
                        {
                            DiffContext context;
                            // The side matters here. An added line is marked only in the
                            // right-hand view and a deleted line only in the left-hand view, while
                            // "#" is marked on both sides. For example, a "-" line shown on the
                            // right falls through to Context and gets no visible mark.
                            if (lineTag.Equals("+") && (textView.DataContext as IDiff).DiffSide == DiffSide.Right)
                            {
                                context = DiffContext.Added;
                            }
                            else if (lineTag.Equals("-") && (textView.DataContext as IDiff).DiffSide == DiffSide.Left)
                            {
                                context = DiffContext.Deleted;
                            }
                            else if (lineTag.Equals("#"))
                            {
                                context = DiffContext.Modify;
                            }
                            else
                            {
                                context = DiffContext.Context;
                            }

                            brush = this.GetLineBackgroundDiffBrush(context);
                        }

                        // The mark starts 10 pixels from the margin's left edge and is a third of
                        // the margin's width wide. At the 18-pixel minimum width set by
                        // TextEditorEx, it spans x 10 to 16.
                        drawingContext.DrawRectangle(brush, pen, new Rect(new Point(10, top), new Size(renderSize.Width / 3, height)));
                    }

                }
            }
        }

        /// <summary>
        /// 获取差异图元信息对应的新行背景色画刷
        /// </summary>
        /// <param name="context">差异类型</param>
        /// <returns>新行背景色画刷</returns>
        private Brush GetLineBackgroundDiffBrush(DiffContext context)
        {
            SolidColorBrush brush = null;

            // Blue, red and yellow at 0.8 opacity mark added, deleted and modified lines. Context
            // is transparent, so it leaves only the margin fill.
            switch (context)
            {
                case DiffContext.Added:
                    brush = new SolidColorBrush
                    {
                        Color = Colors.Blue,
                        Opacity = 0.8
                    };
                    break;

                case DiffContext.Deleted:
                    brush = new SolidColorBrush
                    {
                        Color = Colors.Red,
                        Opacity = 0.8
                    };
                    break;

                case DiffContext.Modify:
                    brush = new SolidColorBrush
                    {
                        Color = Colors.Yellow,
                        Opacity = 0.8
                    };
                    break;

                case DiffContext.Context:
                    brush = new SolidColorBrush
                    {
                        Color = Colors.Transparent
                    };
                    break;

                // Any value other than the four handled throws, with the value's name as the
                // message.
                default:
                    throw new ArgumentException(context.ToString());
            }

            return brush;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // The click is taken only if no earlier handler took it. Setting Handled stops it from
            // reaching later routed-event handlers.
            if (!e.Handled && TextView != null)
            {
                e.Handled = true;
                var position = e.GetPosition(this);
                // ScrollOffset.Y is added because GetVisualLineFromVisualTop expects a
                // document-relative Y, the reverse of the shift made in OnRender. A click below
                // the last line finds no line and does nothing.
                var line = this.TextView.GetVisualLineFromVisualTop(position.Y + this.TextView.ScrollOffset.Y);
                if (line != null)
                {
                    // Passes AvalonEdit's one-based line number, not the zero-based diff index
                    // used when drawing.
                    this.TextView.ToggleBookmark(line.FirstDocumentLine.LineNumber);
                }
            }
        }
    }
}
