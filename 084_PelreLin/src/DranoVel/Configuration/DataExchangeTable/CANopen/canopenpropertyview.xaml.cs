using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// Interaction logic for CANopenPropertyView.xaml
    /// </summary>
    public partial class CANopenPropertyView : UserControl
    {
        /// <summary>
        /// The view model bound as the data context.
        /// </summary>
        public CANopenPropertyViewModel ViewModel
        {
            // Yields null when the DataContext is unset or holds another type, so callers must
            // check before use.
            get { return this.DataContext as CANopenPropertyViewModel; }
        }


        public CANopenPropertyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a view bound to a view model for the given row.
        /// </summary>
        /// <param name="rowData"></param>
        /// <returns>The created view.</returns>
        public static CANopenPropertyView Create(CANopenData rowData)
        {
            // Setting DataContext after construction is what makes ViewModel return this row's
            // view model. A view built with the plain constructor has no view model until one is
            // assigned.
            CANopenPropertyView view = new CANopenPropertyView();
            // Each call builds a new view model for the row, so two views made from the same row
            // do not share one.
            CANopenPropertyViewModel viewModel = new CANopenPropertyViewModel(rowData);
            view.DataContext = viewModel;

            return view;
        }
    }
}
