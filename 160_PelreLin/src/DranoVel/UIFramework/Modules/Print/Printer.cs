using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.Print
{
    /// <summary>
    /// Extension methods that send a FrameworkElement to a printer chosen in the print dialog. Each
    /// method returns without printing if the dialog is not confirmed.
    /// </summary>
    public static class Printer
    {
        ///Big Block print = enlarge print area
        /// <summary>
        /// Print FrameworkElement.
        /// </summary>
        /// <param name="fe">FrameworkElement to print.</param>
        public static void Print(this System.Windows.FrameworkElement fe)
        {
            //Dialog over window with select printer
            PrintDialog prnDialog = new PrintDialog();

            //Show UI dialog
            if (prnDialog.ShowDialog() != true)
                return;

            // Script Re-layout to Printable Area Size
            fe.Dispatcher.Invoke(new Action(() =>
                    {
                        // force layout updation so that we will get new values in actual height and width
                        fe.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        // Measuring with unbounded space and arranging at DesiredSize makes
                        // ActualHeight the element's full content height, not a size clipped by
                        // its container. The page count below depends on that.
                        fe.Arrange(new Rect(fe.DesiredSize));
                        // Dispatcher.Invoke is synchronous, so this layout pass finishes before
                        // ActualHeight is read.
                        fe.UpdateLayout();

                    }), System.Windows.Threading.DispatcherPriority.Render);

            // One Page  height
            var printableH = (int)prnDialog.PrintableAreaHeight;// display limitation
            // The int casts drop fractional device-independent units from the printable area.
            var printableW = (int)prnDialog.PrintableAreaWidth;//display limitation

            //Calculate the number of pages
            int pages = (int)Math.Ceiling(fe.ActualHeight / printableH);

            // Page count is the content height divided by the page height, rounded up. For
            // example, 2500 / 1000 gives ceil(2.5) = 3 pages.
            FixedDocument doc = new FixedDocument();

            // Each page shows the next horizontal band of the same element through its own
            // VisualBrush. Content wider than printableW is cut off.
            for (int i = 0; i < pages; i++)
            {
                // FixedPage wrapper
                var fp = new FixedPage();
                fp.Height = printableH;
                fp.Width = printableW;

                var page = new PageContent();
                page.Child = fp;
                doc.Pages.Add(page);

                // The brush draws the element's live visual. Because of that, the layout pass
                // above must come first.
                var vb = new VisualBrush(fe);
                vb.AlignmentX = AlignmentX.Left;
                vb.AlignmentY = AlignmentY.Top;
                // With no stretch and top-left alignment, the band is drawn at 1:1 scale from the
                // page's top-left corner.
                vb.Stretch = Stretch.None;
                vb.TileMode = TileMode.None;
                // The band for page i starts at y = i * printableH. With printableH = 1000, the
                // second page (i = 1) starts at 1000.
                vb.Viewbox = new Rect(0, i * printableH, printableW, (i + 1) * printableH);
                // Absolute units put the viewbox in the element's own coordinates rather than 0–1
                // fractions of its bounds.
                vb.ViewboxUnits = BrushMappingMode.Absolute;
                RenderOptions.SetBitmapScalingMode(vb, BitmapScalingMode.HighQuality);

                // Area of the FixedPage  content
                var contentSide = new Canvas();
                contentSide.Background = vb;

                // The canvas is sized to the whole printable area so the brush covers the full
                // page.
                contentSide.Height = printableH;
                contentSide.Width = printableW;

                // Position the canvas on the page
                FixedPage.SetLeft(contentSide, 0);
                FixedPage.SetTop(contentSide, 0);
                fp.Children.Add(contentSide); // Add board to the Fixed Page
            }

            //Print document.
            prnDialog.PrintDocument(doc.DocumentPaginator, (string.IsNullOrWhiteSpace(fe.Name)? "Temp" : fe.Name) + " PRINT");

        }

        /// <summary>
        /// Re-layouts the element to its desired size and prints it as a single visual.
        /// </summary>
        /// <param name="fe">FrameworkElement to print.</param>
        public static void PrintContinuous(this System.Windows.FrameworkElement fe)
        {
            //Dialog over window with select printer
            PrintDialog prnDialog = new PrintDialog();

            //Show UI dialog
            if (prnDialog.ShowDialog() != true)
                return;

            // Same re-layout as in Print. PrintVisual sends the element as one visual and does not
            // split it across pages.
            fe.Dispatcher.Invoke(new Action(() =>
            {
                // force layout updation so that we will get new values in actual height and width
                fe.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                fe.Arrange(new Rect(fe.DesiredSize));
                fe.UpdateLayout();

            }), System.Windows.Threading.DispatcherPriority.Render);

            //Print visual.
            prnDialog.PrintVisual(fe, (string.IsNullOrWhiteSpace(fe.Name) ? "Temp" : fe.Name) + " PRINT");
        }

        /// <summary>
        /// Prints the element at its current on-screen size and arrangement, with no re-layout.
        /// </summary>
        public static void Snapshot(this System.Windows.FrameworkElement fe)
        {
            //Dialog over window with select printer
            PrintDialog prnDialog = new PrintDialog();

            //Show UI dialog
            if (prnDialog.ShowDialog() != true)
                return;

            // The job name falls back to "Temp PRINT" when the element's Name is null, empty or
            // whitespace.
            prnDialog.PrintVisual(fe, (string.IsNullOrWhiteSpace(fe.Name) ? "Temp" : fe.Name) + " PRINT");
        }
    }
}
