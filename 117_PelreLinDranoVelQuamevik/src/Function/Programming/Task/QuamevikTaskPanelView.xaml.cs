/*
 * Code-behind for a WPF user control that loads its XAML layout and remembers the selected index
 * of a TabControl that raises selection changes.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// QuamevikTaskPanelView.xaml 的互動邏輯
    /// </summary>
    public partial class QuamevikTaskPanelView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public QuamevikTaskPanelView()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region private methods
        /// <summary>
        /// Starts at 0 and is updated by the handler below.
        /// </summary>
        private int selectedIndex = 0;

        private void TaskTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl mSender = sender as TabControl;
            // The as-cast gives null when the sender is not a TabControl, so the stored index
            // stays unchanged; WPF reports -1 when nothing is selected.
            if (mSender != null)
            {
                this.selectedIndex = mSender.SelectedIndex;
            }
        }

        
        #endregion private methods
    }
}
