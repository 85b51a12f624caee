
/*
 * Code-behind for a WPF control with two DevExpress spin editors holding a start and an end value.
 * SetSpinEditBound must run after the DataContext is set: it gets bounds from the view model and
 * applies them to both editors. The change handler then keeps start no greater than end.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// AddressEditSetRangeView.xaml 的交互逻辑
    /// </summary>
    public partial class AddressEditSetRangeView : UserControl
    {
        /// <summary>
        /// Filled only by SetSpinEditBound; before that both are 0.
        /// </summary>
        private int lowBound;//最小范围
        private int upBound;//最大范围
        public AddressEditSetRangeView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 设置spinner范围
        /// </summary>
        public void SetSpinEditBound()
        {
            AddressEditSetRangeViewModel view = this.DataContext as AddressEditSetRangeViewModel;
            // Bounds depend on the current address location.
            view.GetRegEditBound(view.AddressEditGridViewModel.AddressInfo.Location, out lowBound, out upBound);
            startSpinEdit.MinValue = lowBound;
            startSpinEdit.MaxValue = upBound;
            endSpinEdit.MinValue = lowBound;
            endSpinEdit.MaxValue = upBound;
        }
        private void SpinEdiValue_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            SpinEdit spinEdit = sender as SpinEdit;

            if (spinEdit.Name == "startSpinEdit")
            {
                int value;
                // A value that does not parse leaves value at 0.
                int.TryParse(e.NewValue.ToString(), out value);
                // With bounds 0–100, setting start to 20 raises end's minimum to 20.
                if (value >= lowBound)
                {
                    endSpinEdit.MinValue = value;
                }
            }
            else if (spinEdit.Name == "endSpinEdit")
            {
                int value;
                int.TryParse(e.NewValue.ToString(), out value);
                // Setting end to 60 lowers start's maximum to 60.
                if (value <= upBound)
                {
                    startSpinEdit.MaxValue = value;
                }
            }
        }
    }
}
