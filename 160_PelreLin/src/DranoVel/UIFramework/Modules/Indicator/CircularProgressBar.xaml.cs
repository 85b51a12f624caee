/*
 * A wait spinner of nine ellipses placed on a circle when loaded. Becoming visible shows a wait
 * cursor and starts a one-shot timer of StartupDelay milliseconds; when it fires, the same
 * DispatcherTimer is re-armed to turn SpinnerRotate by 36 degrees per tick at a rate taken from
 * RotationsPerMinute, and the control becomes opaque. Becoming hidden or unloading stops the
 * timer, sets opacity to 0 and clears the cursor override.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;


namespace PelreLin.DranoVel.UIFramework.Modules.Indicator
{
    public partial class CircularProgressBar : UserControl
    {
        private DispatcherTimer animationTimer;
        private Cursor originalCursor;

        /// <summary>
        /// Delay in milliseconds before spinning starts, default 1000.
        /// </summary>
        public static readonly DependencyProperty StartupDelayProperty = DependencyProperty.Register("StartupDelay", typeof(int), typeof(CircularProgressBar), new PropertyMetadata(1000));

        /// <summary>
        /// Default 60, one turn per second.
        /// </summary>
        public static readonly DependencyProperty RotationsPerMinuteProperty = DependencyProperty.Register("RotationsPerMinute", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(60.0));
        public CircularProgressBar()
        {
            this.InitializeComponent();
        }

        ~CircularProgressBar()
        {
        }

        public int StartupDelay
        {
            get
            {
                return (int)this.GetValue(StartupDelayProperty);
            }
            set
            {
                this.SetValue(StartupDelayProperty, value);
            }
        }

        public double RotationsPerMinute
        {
            get
            {
                return (double)this.GetValue(RotationsPerMinuteProperty);
            }
            set
            {
                this.SetValue(RotationsPerMinuteProperty, value);
            }
        }

        private void StartDelay()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (this.animationTimer == null)
            {
                animationTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
            }
            // Removing first keeps repeated show events from attaching StartSpinning more than
            // once.
            animationTimer.Tick -= new EventHandler(StartSpinning);
            animationTimer.Tick += new EventHandler(StartSpinning);
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, StartupDelay);
            animationTimer.Start();
        }

        private void StartSpinning(object sender, EventArgs e)
        {
            // Switches the timer from its startup role to animation; the delay handler is removed
            // so it fires only once.
            animationTimer.Stop();
            animationTimer.Tick -= new EventHandler(StartSpinning);
            // Ten 36-degree steps make one turn, so the tick is 60000 / (10 × RPM) = 6000 / RPM
            // ms; at 60 RPM that is 100 ms per tick and 1 s per turn.
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(6000.0 / RotationsPerMinute));
            animationTimer.Tick += new EventHandler(HandleAnimationTick);
            animationTimer.Start();
            this.Opacity = 1;
            // originalCursor is set to null in HandleVisibleChanged, so this removes the wait
            // cursor override.
            Mouse.OverrideCursor = originalCursor;
        }

        private void StopSpinning()
        {
            if (animationTimer != null)
            {
                animationTimer.Stop();
                animationTimer.Tick -= new EventHandler(HandleAnimationTick);
            }
            this.Opacity = 0;
            Mouse.OverrideCursor = null;
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle below 360 degrees.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 36.0) % 360;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            SetPosition(C0, 0);
            SetPosition(C1, 1);
            SetPosition(C2, 2);
            SetPosition(C3, 3);
            SetPosition(C4, 4);
            SetPosition(C5, 5);
            SetPosition(C6, 6);
            SetPosition(C7, 7);
            SetPosition(C8, 8);
        }

        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double sequence)
        {
            // The angle π(0.2·sequence + 1) spaces the ellipses 36 degrees apart on a circle of
            // radius 50 centred at (50, 50); sequence 0 gives left 50, top 0, and sequence 1 gives
            // about left 20.6, top 9.5.
            ellipse.SetValue(Canvas.LeftProperty, 50 + Math.Sin(Math.PI * (0.2 * sequence + 1)) * 50);
            ellipse.SetValue(Canvas.TopProperty, 50 + Math.Cos(Math.PI * (0.2 * sequence + 1)) * 50);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            StopSpinning();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Skips the timer and cursor work in a designer.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            bool newValue = (bool)e.NewValue;
            originalCursor = null;
            if (newValue)
            {
                StartDelay();
            }
            else
            {
                StopSpinning();
            }
        }
    }
}
