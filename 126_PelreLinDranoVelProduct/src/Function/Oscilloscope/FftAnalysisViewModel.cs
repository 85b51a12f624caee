using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using System.Windows;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// ViewModel of FftAnalysisView
    /// </summary>
    public class FftAnalysisViewModel : ViewModelBase, ICanvasControlViewModel
    {
        /// <summary>
        /// Gets or sets oscilloscope
        /// </summary>
        public XyOscilloscope Oscilloscope
        {
            get { return this.GetProperty(() => this.Oscilloscope); }
            private set { this.SetProperty(() => this.Oscilloscope, value); }
        }

        /// <summary>
        /// Gets or sets enable zoom
        /// </summary>
        public bool IsEnableWheelZoom
        {
            get { return this.GetProperty(() => this.IsEnableWheelZoom); }
            set { this.SetProperty(() => this.IsEnableWheelZoom, value); }
        }

        /// <summary>
        /// Gets or sets enable zoom fit
        /// </summary>
        public bool IsEnableZoomFit
        {
            get { return this.GetProperty(() => this.IsEnableZoomFit); }
            set { this.SetProperty(() => this.IsEnableZoomFit, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isenablepointmarker
        /// </summary>
        public bool IsEnablePointMarker
        {
            get { return this.GetProperty(() => this.IsEnablePointMarker); }
            set { this.SetProperty(() => this.IsEnablePointMarker, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isenablepan
        /// </summary>
        public bool IsEnablePan
        {
            get { return this.GetProperty(() => this.IsEnablePan); }
            set { this.SetProperty(() => this.IsEnablePan, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isenablexdrag
        /// </summary>
        public bool IsEnableXDrag
        {
            get { return this.GetProperty(() => this.IsEnableXDrag); }
            set { this.SetProperty(() => this.IsEnableXDrag, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isenableydrag
        /// </summary>
        public bool IsEnableYDrag
        {
            get { return this.GetProperty(() => this.IsEnableYDrag); }
            set { this.SetProperty(() => this.IsEnableYDrag, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isenablezoombox
        /// </summary>
        public bool IsEnableZoomBox
        {
            get { return this.GetProperty(() => this.IsEnableZoomBox); }
            set { this.SetProperty(() => this.IsEnableZoomBox, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isenableverticalslice
        /// </summary>
        public bool IsEnableVerticalSlice
        {
            get { return this.GetProperty(() => this.IsEnableVerticalSlice); }
            set { this.SetProperty(() => this.IsEnableVerticalSlice, value); }
        }
        
        /// <summary>
		/// Gets or sets VerticalSlicePos
		/// </summary>
		public object VerticalSlicePos
        {
            get
            {
                return this.GetProperty(() => this.VerticalSlicePos);
            }

            set
            {
                // The setter only calls SetProperty when the reference changes. Boxed values are
                // compared by reference, so an equal value in a new box still counts as a change.
                if (this.VerticalSlicePos != value)
                {
                    this.SetProperty(() => this.VerticalSlicePos, value);	
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the FftAnalysisViewModel class
        /// </summary>
        /// <param name="xyOscilloscope">Oscilloscope</param>
        public FftAnalysisViewModel(XyOscilloscope xyOscilloscope)
        {
            // The setter is private, so the oscilloscope can only be set here in the constructor.
            this.Oscilloscope = xyOscilloscope;
            // Every interaction is on by default except the point marker, which stays false.
            this.IsEnableWheelZoom = true;
            this.IsEnableZoomFit = true;
            this.IsEnablePan = true;
            this.IsEnableXDrag = true;
            this.IsEnableYDrag = true;
            this.IsEnableZoomBox = true;
            this.IsEnableVerticalSlice = true;
        }
    }
}
