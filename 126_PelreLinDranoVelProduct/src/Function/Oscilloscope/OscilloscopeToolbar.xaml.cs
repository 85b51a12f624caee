/*
 * A WPF user control that serves as an oscilloscope toolbar and presents a bindable surface to its
 * host. Dependency properties let the host show or hide whole groups of toolbar items, enable or
 * disable single buttons, and supply undo and redo commands. Clicks on the DevExpress bar items
 * all go to one handler, which matches the clicked item by its Name and raises the matching plain
 * .NET event with this control as sender. The host subscribes to those events to do the real work.
 * It calls SetXDimChecked and SetYDimChecked to push check state back into the two check items,
 * since the control stores no state beyond its dependency properties and the fields that XAML
 * generates.
 */
using DevExpress.Xpf.Bars;
using System;
using DevExpress.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope 
{
    /// <summary>
    /// OscilloscopeToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class OscilloscopeToolbar : UserControl
    {
        #region Dependency property
        /// <summary>
        /// The property is registered under the name "RedoCommand" with this control as its owner
        /// type, so XAML bindings, styles and triggers can target it, and its default is null. WPF
        /// bindings call SetValue directly and skip the CLR wrapper below, so any logic added to
        /// the setter would not run for bound values.
        /// </summary>
        public static readonly DependencyProperty RedoCommandProperty = DependencyProperty.Register("RedoCommand", typeof(System.Windows.Input.ICommand), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// A plain wrapper over the dependency property; the click handler never reads it, so an
        /// element in the XAML must consume it for it to take effect.
        /// </summary>
        public ICommand RedoCommand
        {
            get { return (ICommand)GetValue(RedoCommandProperty); }
            set { SetValue(RedoCommandProperty, value); }
        }

        /// <summary>
        /// Same pattern as RedoCommand: null until the host assigns or binds a command, and stored
        /// only in the dependency property system.
        /// </summary>
        public static readonly DependencyProperty UndoCommandProperty = DependencyProperty.Register("UndoCommand", typeof(System.Windows.Input.ICommand), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(null));
        public ICommand UndoCommand
        {
            get { return (ICommand)GetValue(UndoCommandProperty); }
            set { SetValue(UndoCommandProperty, value); }
        }

        #region CanvasControl
        /// <summary>
        /// Visibility properties for groups of items default to Visible, so a host that sets
        /// nothing shows every group. Setting Collapsed removes the group from layout, while Hidden
        /// keeps its space.
        /// </summary>
        public static readonly DependencyProperty CanvasControlVisibilityProperty = DependencyProperty.Register("CanvasControlVisibility",
            typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility CanvasControlVisibility
        {
            get { return (Visibility)GetValue(CanvasControlVisibilityProperty); }
            set { SetValue(CanvasControlVisibilityProperty, value); }
        }
        #endregion

        #region AnalysisOperation
        /// <summary>
        /// Default Visible, like the other group visibility properties, so the host only needs to
        /// set this to hide the group.
        /// </summary>
        public static readonly DependencyProperty AnalysisOperationVisibilityProperty = DependencyProperty.Register("AnalysisOperationVisibility",
    typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility AnalysisOperationVisibility
        {
            get { return (Visibility)GetValue(AnalysisOperationVisibilityProperty); }
            set { SetValue(AnalysisOperationVisibilityProperty, value); }
        }
        #endregion

        #region FileOperationVisibility
        /// <summary>
        /// Defaults to Visible and is changed only from outside; this class never writes it.
        /// </summary>
        public static readonly DependencyProperty FileOperationVisibilityProperty = DependencyProperty.Register("FileOperationVisibility",
   typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility FileOperationVisibility
        {
            get { return (Visibility)GetValue(FileOperationVisibilityProperty); }
            set { SetValue(FileOperationVisibilityProperty, value); }
        }
        #endregion

        #region ScopeOperationVisibility
        /// <summary>
        /// Default Visible; as with the other visibility properties, the host decides when to
        /// collapse it.
        /// </summary>
        public static readonly DependencyProperty ScopeOperationVisibilityProperty = DependencyProperty.Register("ScopeOperationVisibility",
          typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility ScopeOperationVisibility
        {
            get { return (Visibility)GetValue(ScopeOperationVisibilityProperty); }
            set { SetValue(ScopeOperationVisibilityProperty, value); }
        }
        #endregion

        #region MeasuringlineVisibility
        /// <summary>
        /// Default Visible; no code in this class reads or writes it, so only consumers in XAML or
        /// the host give it meaning.
        /// </summary>
        public static readonly DependencyProperty MeasuringlineVisibilityProperty = DependencyProperty.Register("MeasuringlineVisibility",
         typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility MeasuringlineVisibility
        {
            get { return (Visibility)GetValue(MeasuringlineVisibilityProperty); }
            set { SetValue(MeasuringlineVisibilityProperty, value); }
        }
        #endregion

        #region ImageOperationVisibility
        /// <summary>
        /// Default Visible, set only from outside this class.
        /// </summary>
        public static readonly DependencyProperty ImageOperationVisibilityProperty = DependencyProperty.Register("ImageOperationVisibility",
       typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility ImageOperationVisibility
        {
            get { return (Visibility)GetValue(ImageOperationVisibilityProperty); }
            set { SetValue(ImageOperationVisibilityProperty, value); }
        }
        #endregion

        #region FirmwareVisibility
        /// <summary>
        /// Default Visible, set only from outside this class.
        /// </summary>
        public static readonly DependencyProperty FirmwareVisibilityProperty = DependencyProperty.Register("FirmwareVisibility",
      typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility FirmwareVisibility
        {
            get { return (Visibility)GetValue(FirmwareVisibilityProperty); }
            set { SetValue(FirmwareVisibilityProperty, value); }
        }
        #endregion

        #region FitToYVisibility
        /// <summary>
        /// This is the one visibility property whose default is Collapsed rather than Visible, so
        /// its items stay out of layout until the host sets it to Visible.
        /// </summary>
        public static readonly DependencyProperty FitToYVisibilityProperty = DependencyProperty.Register("FitToYVisibility",
      typeof(Visibility), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public Visibility FitToYVisibility
        {
            get { return (Visibility)GetValue(FitToYVisibilityProperty); }
            set { SetValue(FitToYVisibilityProperty, value); }
        }
        #endregion

        #region IsSaveEnable
        /// <summary>
        /// Every Is…Enable flag defaults to false, so each such item starts disabled until the host
        /// sets or binds it to true. The flags only describe state; the click handler does not
        /// check them before raising an event.
        /// </summary>
        public static readonly DependencyProperty IsSaveEnableProperty = DependencyProperty.Register("IsSaveEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsSaveEnable
        {
            get { return (bool)GetValue(IsSaveEnableProperty); }
            set { SetValue(IsSaveEnableProperty, value); }
        }
        #endregion

        #region IsExportCSVEnable
        /// <summary>
        /// Default false, like every Is…Enable flag; the host owns its value.
        /// </summary>
        public static readonly DependencyProperty IsExportCSVEnableProperty = DependencyProperty.Register("IsExportCSVEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsExportCSVEnable
        {
            get { return (bool)GetValue(IsExportCSVEnableProperty); }
            set { SetValue(IsExportCSVEnableProperty, value); }
        }
        #endregion

        #region IsOpenEnable
        public static readonly DependencyProperty IsOpenEnableProperty = DependencyProperty.Register("IsOpenEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsOpenEnable
        {
            get { return (bool)GetValue(IsOpenEnableProperty); }
            set { SetValue(IsOpenEnableProperty, value); }
        }
        #endregion

        #region IsStartEnable
        /// <summary>
        /// The Start and Stop flags are independent dependency properties, and nothing here keeps
        /// them mutually exclusive. Any such rule is up to the host.
        /// </summary>
        public static readonly DependencyProperty IsStartEnableProperty = DependencyProperty.Register("IsStartEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsStartEnable
        {
            get { return (bool)GetValue(IsStartEnableProperty); }
            set { SetValue(IsStartEnableProperty, value); }
        }
        #endregion

        #region IsStopEnable
        public static readonly DependencyProperty IsStopEnableProperty = DependencyProperty.Register("IsStopEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsStopEnable
        {
            get { return (bool)GetValue(IsStopEnableProperty); }
            set { SetValue(IsStopEnableProperty, value); }
        }
        #endregion

        #region IsClearEnable
        public static readonly DependencyProperty IsClearEnableProperty = DependencyProperty.Register("IsClearEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsClearEnable
        {
            get { return (bool)GetValue(IsClearEnableProperty); }
            set { SetValue(IsClearEnableProperty, value); }
        }
        #endregion

        #region IsXDiminishEnable
        /// <summary>
        /// Default false, and it does not follow the checked state of the X check item; check state
        /// is set separately through SetXDimChecked.
        /// </summary>
        public static readonly DependencyProperty IsXDiminishEnableProperty = DependencyProperty.Register("IsXDiminishEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsXDiminishEnable
        {
            get { return (bool)GetValue(IsXDiminishEnableProperty); }
            set { SetValue(IsXDiminishEnableProperty, value); }
        }
        #endregion

        #region IsYDiminishEnable
        public static readonly DependencyProperty IsYDiminishEnableProperty = DependencyProperty.Register("IsYDiminishEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsYDiminishEnable
        {
            get { return (bool)GetValue(IsYDiminishEnableProperty); }
            set { SetValue(IsYDiminishEnableProperty, value); }
        }
        #endregion

        #region IsWriteSDCardEnable
        public static readonly DependencyProperty IsWriteSDCardEnableProperty = DependencyProperty.Register("IsWriteSDCardEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsWriteSDCardEnable
        {
            get { return (bool)GetValue(IsWriteSDCardEnableProperty); }
            set { SetValue(IsWriteSDCardEnableProperty, value); }
        }
        #endregion

        #region IsRedoEnable
        /// <summary>
        /// This enable flag sits alongside RedoCommand, and neither property updates the other.
        /// </summary>
        public static readonly DependencyProperty IsRedoEnableProperty = DependencyProperty.Register("IsRedoEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsRedoEnable
        {
            get { return (bool)GetValue(IsRedoEnableProperty); }
            set { SetValue(IsRedoEnableProperty, value); }
        }
        #endregion

        #region IsZoomFitEnable
        public static readonly DependencyProperty IsZoomFitEnableProperty = DependencyProperty.Register("IsZoomFitEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsZoomFitEnable
        {
            get { return (bool)GetValue(IsZoomFitEnableProperty); }
            set { SetValue(IsZoomFitEnableProperty, value); }
        }
        #endregion

        #region IsZoomFitToYEnable
        public static readonly DependencyProperty IsZoomFitToYEnableProperty = DependencyProperty.Register("IsZoomFitToYEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsZoomFitToYEnable
        {
            get { return (bool)GetValue(IsZoomFitToYEnableProperty); }
            set { SetValue(IsZoomFitToYEnableProperty, value); }
        }
        #endregion

        #region IsCenterMeasureLineEnable
        public static readonly DependencyProperty IsCenterMeasureLineEnableProperty = DependencyProperty.Register("IsCenterMeasureLineEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsCenterMeasureLineEnable
        {
            get { return (bool)GetValue(IsCenterMeasureLineEnableProperty); }
            set { SetValue(IsCenterMeasureLineEnableProperty, value); }
        }
        #endregion

        #region IsUndoEnable
        /// <summary>
        /// Independent of UndoCommand; the two are not linked in this class.
        /// </summary>
        public static readonly DependencyProperty IsUndoEnableProperty = DependencyProperty.Register("IsUndoEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsUndoEnable
        {
            get { return (bool)GetValue(IsUndoEnableProperty); }
            set { SetValue(IsUndoEnableProperty, value); }
        }
        #endregion

        #region IsAnalysisEnable
        public static readonly DependencyProperty IsAnalysisEnableProperty = DependencyProperty.Register("IsAnalysisEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsAnalysisEnable
        {
            get { return (bool)GetValue(IsAnalysisEnableProperty); }
            set { SetValue(IsAnalysisEnableProperty, value); }
        }
        #endregion 

        #region IsScreenshotEnable
        public static readonly DependencyProperty IsScreenshotEnableProperty = DependencyProperty.Register("IsScreenshotEnable", typeof(bool), typeof(OscilloscopeToolbar), new FrameworkPropertyMetadata(false));
        public bool IsScreenshotEnable
        {
            get { return (bool)GetValue(IsScreenshotEnableProperty); }
            set { SetValue(IsScreenshotEnableProperty, value); }
        }
        #endregion 
        #endregion

        #region Event
        /// <summary>
        /// Each event is raised from BarButtonItem_ItemClick with this control as sender and null
        /// EventArgs, so handlers must not read members of e. FftAnalysisClick is raised by the
        /// btnFftAnalysis branch.
        /// </summary>
        public event EventHandler ZoomFitClick;
        public event EventHandler ZoomFitToYClick;
        public event EventHandler CenterMeasureLineClick;
        public event EventHandler RedoClick;
        public event EventHandler UndoClick;
        public event EventHandler FftAnalysisClick;
        public event EventHandler StartClick;
        public event EventHandler StopClick;
        public event EventHandler OpenClick;
        public event EventHandler ClearClick;
        public event EventHandler XDiminishClick;
        public event EventHandler YDiminishClick;
        public event EventHandler WriteSDCardClick;
        public event EventHandler ScreenshotClick;
        #endregion

        #region Constructor
        public OscilloscopeToolbar()
        {
            // Loads the XAML and fills the named item fields (btnZoomFit, chkXDiminish and so on).
            // Both the Set…Checked methods and the click handler read those fields, so this call
            // must come before either is used.
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the check state straight to chkXDiminish without keeping a copy here, so the
        /// item's own IsChecked is the only record of it.
        /// </summary>
        public void SetXDimChecked(bool isChecked)
        {
            this.chkXDiminish.IsChecked = isChecked;
        }
        /// <summary>
        /// The Y counterpart of SetXDimChecked; it sets chkYDiminish.IsChecked and stores nothing
        /// else.
        /// </summary>
        public void SetYDimChecked(bool isChecked)
        {
            this.chkYDiminish.IsChecked = isChecked;
        }
        #endregion

        #region Control Event
        /// <summary>
        /// The handler dispatches by comparing the sender's Name with each named item's Name, in
        /// order, and the first match wins. Two items sharing a Name would route to the earlier
        /// branch, and a name that matches nothing raises no event. The as cast gives null for a
        /// sender that is not a BarButtonItem, and the Name read would then throw, so this handler
        /// expects to be wired only to BarButtonItem items. For example, clicking btnStop fails the
        /// seven comparisons above it, matches btnStop.Name and raises StopClick.
        /// </summary>
        void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem barButtonItem = sender as BarButtonItem;
            if (barButtonItem.Name == this.btnZoomFit.Name)
            {
                // The null check skips raising the event when no handler is subscribed; without
                // it, invoking a null delegate would throw a NullReferenceException.
                if (this.ZoomFitClick != null)
                    this.ZoomFitClick(this, null);
            }
            else if (barButtonItem.Name == this.btnZoomFitToY.Name)
            {
                // Raised only for btnZoomFitToY. Whether that item is shown depends on
                // FitToYVisibility, which the handler itself does not check.
                if (this.ZoomFitToYClick != null)
                    this.ZoomFitToYClick(this, null);
            }
            else if (barButtonItem.Name == this.btnCenterMeasureLine.Name)
            {
                if (this.CenterMeasureLineClick != null)
                    this.CenterMeasureLineClick(this, null);
            }
            else if (barButtonItem.Name == this.btnRedo.Name)
            {
                // The handler raises RedoClick but does not execute RedoCommand, so a host using
                // both would get two separate paths.
                if (this.RedoClick != null)
                    this.RedoClick(this, null);
            }
            else if (barButtonItem.Name == this.btnUndo.Name)
            {
                if (this.UndoClick != null)
                    this.UndoClick(this, null);
            }
            else if (barButtonItem.Name == this.btnStart.Name)
            {
                // The event is raised even if IsStartEnable is false, because the handler does not
                // consult the enable flags; blocking clicks relies on the item's own enabled state
                // in the UI.
                if (this.StartClick != null)
                    this.StartClick(this, null);
            }
            else if (barButtonItem.Name == this.btnStop.Name)
            {
                if (this.StopClick != null)
                    this.StopClick(this, null);
            }
            else if (barButtonItem.Name == this.btnOpen.Name)
            {
                if (this.OpenClick != null)
                    this.OpenClick(this, null);
            }
            else if (barButtonItem.Name == this.btnClear.Name)
            {
                if (this.ClearClick != null)
                    this.ClearClick(this, null);
            }
            else if (barButtonItem.Name == this.chkXDiminish.Name)
            {
                // The check items come through the same Name-based dispatch. The event carries no
                // checked value, so a subscriber that needs the new state must read it another
                // way.
                if (this.XDiminishClick != null)
                    this.XDiminishClick(this, null);
            }
            else if (barButtonItem.Name == this.chkYDiminish.Name)
            {
                if (this.YDiminishClick != null)
                    this.YDiminishClick(this, null);
            }
            else if (barButtonItem.Name == this.btnWriteSDCard.Name)
            {
                if (this.WriteSDCardClick != null)
                    this.WriteSDCardClick(this, null);
            }
            else if (barButtonItem.Name == btnFftAnalysis.Name)
            {
                // The null-conditional invoke has the same effect as the explicit null checks in
                // the other branches.
                FftAnalysisClick?.Invoke(this, null);
            }
            else if (barButtonItem.Name == this.btnScreenshot.Name)
            {
                // This is the last branch, so a clicked item whose Name matches none of the
                // compared items leaves the handler without raising anything.
                if (this.ScreenshotClick != null)
                    this.ScreenshotClick(this, null);
            }
        }
        #endregion
    }
}
