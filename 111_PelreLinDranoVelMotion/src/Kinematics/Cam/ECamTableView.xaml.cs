/*
 * Shows the E-CAM table of whichever IECam is set on the ECam dependency property in a DevExpress
 * grid. Every change of that property goes through the static metadata callback, which passes the
 * old and new cams to the instance method; that method moves the table's CollectionChanged
 * subscription to the new cam and points the grid's ItemsSource at the new table. Once the control
 * has loaded, the grid's table view fits its column widths to their content.
 */
using PelreLin.DranoVel.Handler;
using System.Collections.Specialized;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{ 
    /// <summary>
    /// Interaction logic for ECamTableView.xaml
    /// </summary>
    public partial class ECamTableView : System.Windows.Controls.UserControl
    {
        #region params
        /// <summary>
        /// The default is null, and the callback runs on every value change, including changes made
        /// through data binding, so the grid follows whatever cam is bound.
        /// </summary>
        public static readonly DependencyProperty ECamProperty = DependencyProperty.Register(
            "ECam",
            typeof(IECam), typeof(ECamTableView),
            new FrameworkPropertyMetadata(null, OnECamPropertyChanged));

        /// <summary>
        /// WPF bindings call SetValue directly and skip this wrapper, so any reaction to a new cam
        /// must stay in the property callback rather than in the setter.
        /// </summary>
        public IECam ECam
        {
            get
            {
                return (IECam)this.GetValue(ECamProperty);
            }
            set
            {
                this.SetValue(ECamProperty, value);
            }
        }
        #endregion

        public ECamTableView()
        {
            InitializeComponent();
            // Column fitting waits for Loaded rather than running in the constructor, so it
            // happens once the grid is part of the loaded visual tree.
            this.Loaded += ECamTableView_Loaded;  
        }
        private void Table_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                int index = e.NewStartingIndex;
                foreach (ECamData c in e.NewItems)
                {
                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                int index = e.OldStartingIndex - 1;
                foreach (ECamData c in e.OldItems)
                {
                    index--;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)// edit(update)
            {
                int index = e.OldStartingIndex - 1;
                foreach (ECamData c in e.OldItems)
                {
                    index--;
                }
                index = e.NewStartingIndex;
                foreach (ECamData c in e.NewItems)
                {
                    index++;
                }
            }
        }

        private void ECamTableView_Loaded(object sender, RoutedEventArgs e)
        {
            ((TableView)this.eCamGridControl.View).BestFitColumns();
        }
        protected virtual void OnECamPropertyChanged(IECam oldECam, IECam newECam)
        {
            if (oldECam != null)
            {
                if (oldECam.Table != null)
                {
                    oldECam.Table.CollectionChanged -= Table_CollectionChanged;
                }
            }

            // A non-null cam must expose a non-null Table, because the new table is dereferenced
            // without the null check that the old cam gets.
            if (newECam != null)
            {
                if (newECam != oldECam)
                {
                    newECam.Table.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(Table_CollectionChanged).Handler;
                }
            }
            
            // A null cam sets ItemsSource to null, which leaves the grid empty.
            this.eCamGridControl.ItemsSource = newECam != null ? newECam.Table : null;    
        }

        /// <summary>
        /// The metadata needs a static callback, so this one recovers the instance from d. The cast
        /// holds because the property is registered only on ECamTableView, and the as casts turn
        /// null values into null arguments.
        /// </summary>
        private static void OnECamPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ECamTableView)d).OnECamPropertyChanged(e.OldValue as IECam, e.NewValue as IECam);
        }
    }
}
