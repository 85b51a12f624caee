using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Slider bound to an integer parameter (for example an acceleration ratio in percent).
    /// </summary>
    public class VM_GraphicTrackBar_ParaInt : VM_GraphicTrackBar
    {
        protected IDdfParameterValue Para_Item;

        public VM_GraphicTrackBar_ParaInt(IDdfParameterValue paraItem)
        {
            Para_Item = paraItem;
            Para_Item.PropertyChanged += RefreshEditValue;
        }

        public override int EditValue
        {
            get
            {
                int.TryParse(Para_Item.GetValue(), out int value);
                return value;
            }
            set
            {
                Para_Item.SetValidValue(value.ToString());
                DoAfterEditValueSetted?.Invoke();
                OnPropertyChanged(nameof(EditValue));
            }
        }

        protected override void DisposeEvent()
        {
            Para_Item.PropertyChanged -= RefreshEditValue;
        }
    }
}
