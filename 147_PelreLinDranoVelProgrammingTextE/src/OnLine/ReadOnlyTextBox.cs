/*
 * A read-only, self-drawn text box that paints a bordered rectangle and a prefixed, wrapped and
 * vertically aligned string. Its sizes are derived from an AvalonEdit editor's font size. Setting
 * Text, Prefix or either brush stores the value and invalidates the visual, so OnRender redraws
 * with it. The same tooltip instance is attached at construction and its content is refreshed from
 * Text on every mouse move. Subclasses can build a fixed "Display format" context menu whose items
 * get their own icon images.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TextPattern = PelreLin.DranoVel.Programming.Utility.GraphicDefition.TextPattern;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    public class ReadOnlyTextBox : ObjSettingBase
    {
        public int Offset { get; set; }

        /// <summary>
        /// One instance is created per box, attached as ToolTip in the constructor and only has its
        /// Content replaced later.
        /// </summary>
        protected readonly ToolTip tooltip = new ToolTip();

        private string text;
        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                // Invalidating makes the next OnRender pick up the new text; without it the box
                // would keep showing the old string.
                text = value;
                this.InvalidateVisual();
            }
        }

        private Brush foreground = ColorPattern.ValueDesc_Text;
        public Brush Foreground
        {
            get
            {
                return foreground;
            }

            set
            {
                foreground = value;
                this.InvalidateVisual();
            }
        }

        private Brush backGround = ColorPattern.ValueDesc_BG2;

        public Brush Background
        {
            get
            {
                return backGround;
            }

            set
            {
                backGround = value;
                this.InvalidateVisual();
            }
        }

        private string prefix;

        public string Prefix
        {
            get
            {
                return prefix;
            }

            set
            {
                prefix = value;
                this.InvalidateVisual();
            }
        }
        /// <summary>
        /// Font and height follow the editor's font size: an editor at 14 gives FontSize 12 and
        /// Height 18. With a null editor, FontSize is 1 and Height is 4.
        /// </summary>
        public ReadOnlyTextBox(ICSharpCode.AvalonEdit.TextEditor textEditor, string text, Brush textBrush = null, Brush bgBrush = null)
        {
            this.Text = text;
            this.FontSize = (textEditor?.FontSize ?? 3) - 2;
            this.Height = (textEditor?.FontSize ?? 0) + 4;

            // Null brushes leave the ColorPattern defaults set by the field initializers in place.
            if (textBrush != null)
            {
                this.Foreground = textBrush;
            }

            if (bgBrush != null)
            {
                this.Background = bgBrush;
            }

            if (textEditor != null)
            {
                // The current Width is scaled by the editor's font size over 8, so a 16-point
                // editor doubles it and an 8-point one leaves it unchanged.
                this.Width = this.Width * (textEditor.FontSize / 8);
            }

            // MinWidth is fixed to the scaled width, so layout cannot shrink the box below it.
            this.MinWidth = this.Width;
            this.Margin = new Thickness(2, 0, 0, 0);
            this.ToolTip = tooltip;
        }

        /// <summary>
        /// Builds one "Display format" item holding Element, Tag and Block sub-items.
        /// </summary>
        protected ContextMenu GetContextMenu(List<DisplayFormat> displayFormatSupportList, DisplayBit size)
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem menuItem_DisplayFormat = new MenuItem() { Header = "Display format", Icon = CreateICon(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico") };
            MenuItem menuItem_DisplayFormat_Element = new MenuItem() { Header = "Element", Icon = CreateICon(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico") };
            MenuItem menuItem_DisplayFormat_Tag = new MenuItem() { Header = "Tag", Icon = CreateICon(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico") };
            MenuItem menuItem_DisplayFormat_Block = new MenuItem() { Header = "Block", Icon = CreateICon(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico") };

            menuItem_DisplayFormat.Items.Add(menuItem_DisplayFormat_Element);
            menuItem_DisplayFormat.Items.Add(menuItem_DisplayFormat_Tag);
            menuItem_DisplayFormat.Items.Add(menuItem_DisplayFormat_Block);
            contextMenu.Items.Add(menuItem_DisplayFormat);

            return contextMenu;
        }

        /// <summary>
        /// Each call creates a new Image, because a WPF element can have only one parent. Every
        /// MenuItem therefore needs its own instance even when the icon URI is the same.
        /// </summary>
        protected Image CreateICon(string uriPath)
        {
            Image image = new Image();
            image.Source = new BitmapImage(new Uri(uriPath));
            return image;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double height = Height;
            Pen pen = new Pen(ColorPattern.BooleanDesc_Border, (double)DrawPattern.BorderThickness);
            // The rectangle uses the Height property rather than a measured size, so the drawn box
            // matches the height set in the constructor.
            drawingContext.DrawRectangle(Background, pen, new Rect(this.X, this.Y, this.Width, height));


            // A null prefix concatenates as an empty string, so only Text is shown.
            FormattedText formattedText = new FormattedText(prefix + Text, TextPattern.Culture, FlowDirection.LeftToRight, new Typeface(TextPattern.Instance().FontFamily, FontStyles.Normal, FontWeight, FontStretches.Normal), this.FontSize, this.Foreground);
            formattedText.MaxTextWidth = this.Width;
            // MaxTextHeight never drops below the text's own height. Text taller than the box is
            // drawn in full rather than cut off.
            if (formattedText.Height > height)
            {
                formattedText.MaxTextHeight = formattedText.Height;
            }
            else
            {
                formattedText.MaxTextHeight = height;
            }

            // The offset stays 0 for Top and Stretch, and whenever the text is at least as tall as
            // the box. With height 18 and text 12, Center gives 3 and Bottom gives 6.
            double dy = 0;
            if (this.VerticalAlignment != VerticalAlignment.Top)
            {
                if (this.VerticalAlignment == VerticalAlignment.Center)
                {
                    if (formattedText.Height < height)
                    {                        
                        dy = (height - formattedText.Height) / 2;
                    }
                }
                else if(this.VerticalAlignment == VerticalAlignment.Bottom)
                {
                    if (formattedText.Height < height)
                    {
                        dy = height - formattedText.Height;
                    }
                }
            }
            Point point = new Point(X, Y + dy);

            drawingContext.DrawText(formattedText, point);            
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The tooltip shows only Text, without the prefix, and is refreshed on each move so it
            // reflects any later change.
            tooltip.Content = text;
        }
    }
}
