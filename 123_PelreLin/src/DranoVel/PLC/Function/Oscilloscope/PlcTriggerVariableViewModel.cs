using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// PLC 的觸發條件 view model.
    /// </summary>
    public class PlcTriggerVariableViewModel : ViewModelBase
    {
        /// <summary>
        /// No state of its own; everything comes from ViewModelBase.
        /// </summary>
        public PlcTriggerVariableViewModel() : base()
        {
        }
    }
}
