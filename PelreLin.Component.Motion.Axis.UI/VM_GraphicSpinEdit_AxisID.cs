using System;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.UI.ViewModelControl
{
    /// <summary>
    /// Spin editor of the axis number: a number that another axis of the pool holds is refused
    /// and the editor shows the present number again.
    /// </summary>
    public class VM_GraphicSpinEdit_AxisID : VM_GraphicSpinEdit
    {
        private readonly IAxisPoolManagerSupportUniqueAxisID _axisPoolManager;
        private readonly IDdfParameterValue _paraItem;

        public VM_GraphicSpinEdit_AxisID(IAxisPoolManagerSupportUniqueAxisID axisPoolManager, IDdfParameterValue ddfPara)
        {
            _axisPoolManager = axisPoolManager;
            _paraItem = ddfPara;
            _paraItem.PropertyChanged += RefreshEditValue;
        }

        public override object EditValue
        {
            get { return _paraItem.GetValue(); }
            set
            {
                if (IsDisposing) return;
                int.TryParse(Convert.ToString(value), out int id);
                int.TryParse(_paraItem.GetValue(), out int current);
                try
                {
                    if (_axisPoolManager.IsNewAxisIdUsed(current, id))
                        throw new ArgumentException(ResourceAxis.AxisIdIsUsed);
                    _paraItem.SetValidValue(id.ToString());
                    DoAfterEditValueSetted?.Invoke();
                }
                catch (ArgumentException ex)
                {
                    DisplayTool.MessageBox(ResourceAxis.InputValueIsNotCorrect + " " + ex.Message, ResourceGeneral.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                OnPropertyChanged(nameof(EditValue));
            }
        }

        public override string Minimum => _paraItem.Min;

        public override string Maximum => _paraItem.Max;

        protected override void DisposeEvent()
        {
            _paraItem.PropertyChanged -= RefreshEditValue;
        }
    }
}
