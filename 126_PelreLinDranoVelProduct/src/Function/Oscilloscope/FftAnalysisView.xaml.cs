/*
 * Shows an FFT result as a chart of magnitude against frequency in Hz. The constructor hides every
 * toolbar group except image operations, creates a canvas through ViewService, sets up its axes
 * and puts it in grid row 1. Toolbar handlers pass zoom-fit, undo, redo and screenshot on to that
 * canvas. A screenshot runs ScreenshotClick, then GetAndCheckPath, which uses CreateFileDialog and
 * IsFileGoodForWriting, and then ExportPicture. The view model is read from DataContext whenever
 * it changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using Microsoft.Win32;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// Interaction logic for FftAnalysisView.xaml
    /// </summary>
    public partial class FftAnalysisView : UserControl
    {
        /// <summary>
        /// ViewModel of oscilloscope
        /// </summary>
        private FftAnalysisViewModel vm;

        /// <summary>
        /// Created once in the constructor; every handler below uses it without a null check.
        /// </summary>
        private ICanvasControl canvasControl;

        /// <summary>
        /// Becomes the y-axis count only when iniYAxis is called with true.
        /// </summary>
        private int channelNumber;

        /// <summary>
        /// Constructor of FftAnalysisView
        /// </summary>
        public FftAnalysisView(int channelNumber)
        {
            this.InitializeComponent();
            this.channelNumber = channelNumber;
            this.OscilloscopeToolbar.AnalysisOperationVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.FileOperationVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.ScopeOperationVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.MeasuringlineVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.FirmwareVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.ImageOperationVisibility = Visibility.Visible;
            this.OscilloscopeToolbar.CanvasControlVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.IsScreenshotEnable = true;
            this.OscilloscopeToolbar.IsZoomFitEnable = true;
            this.canvasControl = ViewService.CreateView();
            this.canvasControl.XAxisType = AxisType.AutoRange;
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Loose;
            this.canvasControl.XAxisControl.Title = "Frequency(Hz)";
            // Single-axis setup, so only the first y axis is configured.
            this.iniYAxis(false);
            FrameworkElement frameworkElement = this.canvasControl as FrameworkElement;
            // The canvas is added only after its axes are set, at row 1, column 0.
            this.grid.Children.Add(frameworkElement);
            Grid.SetRow(frameworkElement, 1);
            Grid.SetColumn(frameworkElement, 0);

            // Subscribed last, after the canvas exists.
            this.DataContextChanged += this.OscilloscopeView_DataContextChanged;
        }

        /// <summary>
		/// Initialize y axis
		/// </summary>
        private void iniYAxis(bool isMultiAxis)
        {
            this.canvasControl.YAxisType = AxisType.AutoRange;
            if (isMultiAxis)
            {
                // Setting YAxisNumber first sizes YAxesControl before the loop, so with
                // channelNumber 3 the loop labels three axes "Magnitude".
                this.canvasControl.YAxisNumber = channelNumber;
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Loose;
                    this.canvasControl.YAxesControl[i].Title = "Magnitude";
                }
            }
            else
            {
                // Assumes YAxesControl already holds at least one axis.
                this.canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.Loose;
                this.canvasControl.YAxesControl[0].Title = "Magnitude";
            }
            // Set after the axes are configured, so the mode switch sees the final axis setup.
            this.canvasControl.IsMultiYAxis = isMultiAxis;
        }

        void OscilloscopeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext leaves vm as it was; a context of another type sets vm to null
            // through the as cast.
            if (this.DataContext == null)
            {
                return;
            }

            this.vm = this.DataContext as FftAnalysisViewModel;
        }

        /// <summary>
        /// OscilloscopeToolbar ZoomFit Click
        /// </summary>
        private void OscilloscopeToolbar_ZoomFitClick(object sender, EventArgs e)
        {
            this.canvasControl.ZoomExtents();
            // After fitting, every axis switches from the constructor's Loose mode to Tight, and
            // nothing here sets it back.
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Tight;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Tight;
            }
        }

        /// <summary>
        /// Oscilloscope Toolbar Redo Click
        /// </summary>
        private void OscilloscopeToolbar_RedoClick(object sender, EventArgs e)
        {
            this.canvasControl.Redo();
        }

        /// <summary>
        /// Oscilloscope Toolbar Undo Click
        /// </summary>
        private void OscilloscopeToolbar_UndoClick(object sender, EventArgs e)
        {
            this.canvasControl.Undo();
        }

        /// <summary>
        /// Oscilloscope Toolbar Screenshot Click
        /// </summary>
        private void OscilloscopeToolbar_ScreenshotClick(object sender, EventArgs e)
        {
            string fileFullName;
            ImageType imageType;

            // The three filter entries must stay in this order, because GetAndCheckPath maps
            // FilterIndex 1, 2 and 3 to PNG, JPEG and BMP.
            if (this.GetAndCheckPath("PNG Image| *.png |JPeg Image|*.jpg|Bitmap Image|*.bmp", out fileFullName, out imageType))
            {
                this.canvasControl.ExportPicture(imageType, fileFullName);
            }
        }

        /// <summary>
        /// Keeps reopening the dialog until the user picks a writable file (returns true) or
        /// cancels (returns false, with path null and imageType Png).
        /// </summary>
        private bool GetAndCheckPath(string filter, out string path, out ImageType imageType)
        {
            bool result = false;
            bool finished = false;
            SaveFileDialog saveFileDialog = this.CreateFileDialog(filter);

            path = null;
            imageType = ImageType.Png;
            while (!finished)
            {
                if (saveFileDialog.ShowDialog() == true)
                {
                    if (IsFileGoodForWriting(saveFileDialog.FileName))
                    {
                        // FilterIndex is 1-based; any other index keeps the Png default.
                        if (saveFileDialog.FilterIndex == 1)
                        {
                            imageType = ImageType.Png;
                        }
                        else if (saveFileDialog.FilterIndex == 2)
                        {
                            imageType = ImageType.Jpeg;
                        }
                        else if (saveFileDialog.FilterIndex == 3)
                        {
                            imageType = ImageType.Bmp;
                        }

                        path = saveFileDialog.FileName;
                        finished = true;
                        result = true;
                    }
                    else
                    {
                        string messageBoxMsg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_FileIsInaccesibleForWriting");
                        string messageBoxTitle = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        // After the warning the loop shows the same dialog again, so the user can
                        // choose another file.
                        MessageBoxService.Show(messageBoxMsg, messageBoxTitle, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Retry);
                    }
                }
                else
                {
                    finished = true;
                }
            }

            return result;
        }

        public SaveFileDialog CreateFileDialog(string filter)
        {
            // Opens on the user's Desktop folder with the given filter.
            SaveFileDialog saveDialog = new SaveFileDialog
            {
                Filter = filter,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            return saveDialog;
        }

        /// <summary>
        /// Checks the file by opening it for reading with FileShare.None, which fails if another
        /// process has the file open. Because of OpenOrCreate, a missing file is created empty by
        /// this check.
        /// </summary>
        public static bool IsFileGoodForWriting(string filePath)
        {
            FileStream stream = null;
            FileInfo fileInfo = new FileInfo(filePath);

            try
            {
                stream = fileInfo.Open(FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
            }
            catch (Exception)
            {
                // Any exception counts as not writable, including a bad path or denied access.
                return false;
            }
            finally
            {
                // The stream is non-null only when Open succeeded, so the probe handle is released
                // before the export writes the file.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return true;
        }
    }
}
