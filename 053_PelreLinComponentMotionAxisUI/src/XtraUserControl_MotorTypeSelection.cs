/*
 * Binds the EditValue of a two-item, two-column radio group to the view model's MotorTypeIndex,
 * pushing each change back on property change. It also makes the group read-only while online. The
 * item values come from resources, so MotorTypeIndex must equal one of those values for a
 * selection to show.
 */
using SolsaVel.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System.Windows;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI
{
    public partial class XtraUserControl_MotorTypeSelection : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_MotorTypeSelection()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // Without a view model no binding is made, and the group keeps its designer state.
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_MotorTypeSelection vModel = (ViewModel_XtraUserControl_MotorTypeSelection)_VModelPtr;

            //Binding
            RadioGroup_MotorType.DataBindings.Add("EditValue", vModel, "MotorTypeIndex", true, DataSourceUpdateMode.OnPropertyChanged);
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            //When online, set control read-only

            RadioGroup_MotorType.ReadOnly = isOnline;
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_MotorTypeSelection vModel = (ViewModel_XtraUserControl_MotorTypeSelection)_VModelPtr;
        }
    }
}
