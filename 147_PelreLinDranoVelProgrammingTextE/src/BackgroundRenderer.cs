/*
 * Paints full-width, translucent backgrounds behind the lines of an AvalonEdit text view, based on
 * a diff list that the view's DataContext supplies. For each visible line, Draw finds that line's
 * entry in the list. It picks a brush from the entry's accepted flag or from the tag in the first
 * character of its diff text, then fills every rendered row of the line across the view's whole
 * width. Nothing is painted unless the renderer was built with a TextView and the DataContext
 * yields a List<LineInfo>.
 */
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// Renders the current line background.
    /// </summary>
    internal class BackgroundRenderer : IBackgroundRenderer
    {
        /// <summary>
        /// One transparent, zero-thickness pen is built once and frozen, so every instance shares
        /// it and the rectangles are drawn with no visible outline.
        /// </summary>
        static BackgroundRenderer()
        {
            SolidColorBrush transparentBrush = new SolidColorBrush(Colors.Transparent);
            transparentBrush.Freeze();
            BorderlessPen = new Pen(transparentBrush, 0);
            BorderlessPen.Freeze();
        }

        #region Constructor

        /// <summary>
        /// The stored view only switches drawing on: Draw paints into the textView passed to it,
        /// not into this one.
        /// </summary>
        public BackgroundRenderer(TextView View)
            : this()
        {
            _View = View;
        }

        /// <summary>
        /// Leaves the stored view null, and in that case Draw returns without painting anything.
        /// </summary>
        protected BackgroundRenderer()
        {
        }
        #endregion

        #region IBackgroundRenderer Members
        /// <summary>
        /// The Background layer means these fills are drawn beneath the text and the selection.
        /// </summary>
        public KnownLayer Layer
        {
            get { return KnownLayer.Background; }
        }
        #endregion

        readonly static Pen BorderlessPen;
        readonly TextView _View;

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (_View == null)
                return;
            // A DiffContent that is not a List<LineInfo> gives null here, and the draw ends.
            List<LineInfo> _diff = ((textView.DataContext as IDiff).DiffContent as List<LineInfo>);
            if (_diff == null)
            {
                return;
            }
            foreach (VisualLine line in textView.VisualLines)
            {
                var lineNum = line.FirstDocumentLine.LineNumber - 1;
                if (lineNum < _diff.Count)
                {
                    var lineInfo = _diff[lineNum];
                    double lineTop = line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.LineTop);
                    double scrollTop = textView.VerticalOffset;
                    double lineBottom = line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.LineBottom);
                    lineTop = line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.LineTop);

                    Brush brush = null;
                    //行被选中，显示为黄色
                    if (lineInfo.IsAccept)
                    {
                        brush = new SolidColorBrush
                        {
                            Color = Colors.Yellow,
                            Opacity = 0.2
                        };
                    }
                    else
                    {
                        // The tag is the first character of the entry's text, so DiffContent must
                        // hold at least one character. "+" maps to Added, "-" to Deleted, "#" to
                        // Modify, and any other character to Context.
                        var lineTag = lineInfo.DiffContent.Substring(0, 1);
                        DiffContext context;
                        if (lineTag.Equals("+"))
                        {
                            context = DiffContext.Added;
                        }
                        else if (lineTag.Equals("-"))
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
                    if (brush != null)
                    {
                        // A wrapped visual line yields one rectangle per row. Only each row's top
                        // and height are kept, while x starts at 0 and the width is the view's
                        // full ActualWidth, so the highlight spans the editor whatever the text
                        // length.
                        foreach (var r in BackgroundGeometryBuilder.GetRectsFromVisualSegment(textView, line, 0, line.VisualLength))
                        {
                            drawingContext.DrawRectangle(brush, BorderlessPen, new Rect(0, r.Top, textView.ActualWidth, r.Height));
                        }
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

            // Added, Deleted and Modify share one color at 0.2 opacity, so this renderer does not
            // tell them apart. Context gets a transparent brush, which leaves no visible fill.
            switch (context)
            {
                case DiffContext.Added:
                case DiffContext.Deleted:
                case DiffContext.Modify:
                    brush = new SolidColorBrush
                    {
                        Color = (Color)ColorConverter.ConvertFromString("#808080") ,
                        Opacity = 0.2
                    };
                    break;

                case DiffContext.Context:
                    brush = new SolidColorBrush
                    {
                        Color = Colors.Transparent,
                        Opacity = 0.2
                    };
                    break;

                // Any value other than the four handled throws, with the value's name as the
                // message.
                default:
                    throw new ArgumentException(context.ToString());
            }

            return brush;
        }
    }

}
