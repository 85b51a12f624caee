using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 把現有的，以及可以選用的驅動器列出來，讓使用者可以選用
    /// </summary>
    public abstract class VM_GraphicComboPar_DriverList : VM_GraphicComboParEx
    {
        //資料來源
        protected AppFuncServoDeviceInformationHelper ServoInformationHelper;
        protected IAxisPoolManager Manager;

        /// <summary>
        /// Stores only the data sources. Subclasses must add the drivers to ComboParList, since
        /// this constructor adds none.
        /// </summary>
        public VM_GraphicComboPar_DriverList(IAxisPoolManager axisManager,
                                             AppFuncServoDeviceInformationHelper servoInformationHelper)
        {
            Manager = axisManager;
            ServoInformationHelper = servoInformationHelper;
        }

        /// <summary>
        /// The chosen driver entry (its Data is the device); null with none.
        /// </summary>
        public VM_GraphicComboParItem SelectedItem => CurrentValue;
    }
}
