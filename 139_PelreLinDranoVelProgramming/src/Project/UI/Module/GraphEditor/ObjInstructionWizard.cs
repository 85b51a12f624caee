using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The small button the ladder canvas shows beside the selected block (ID) at X/Y; a left click on it
    /// opens the instruction wizard for that block.
    /// </summary>
    public class ObjInstructionWizard : FrameworkElement
    {
        public long ID { get; set; }

        public double X
        {
            get { return Canvas.GetLeft(this); }
            set { Canvas.SetLeft(this, value); }
        }

        public double Y
        {
            get { return Canvas.GetTop(this); }
            set { Canvas.SetTop(this, value); }
        }

        /// <summary>Tool tip text in the current language.</summary>
        public void LanguageChanged()
        {
            ToolTip = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InstructionWizard");
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            var rect = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), rect);
            dc.DrawText(new FormattedText("...", System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 10, Brushes.Black), new Point(2, 0));
        }
    }
}
