/*
 * Notice that axis settings were added to the pool. The internal constructor limits creation to
 * this assembly, and the list reference is stored, not copied, so a lazy sequence is evaluated
 * only when the receiver enumerates it.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public class AxisSettingAdd : AxisPoolManagerChangeAction
    {
        private IEnumerable<IAxisSetting> _AddAxisSettingList;

        internal AxisSettingAdd(IAxisPoolManager manager, IEnumerable<IAxisSetting> addAxisSettingList) : base(manager)
        {
            _Action = AxisActionType.AxisSettingAdd;
            _AddAxisSettingList = addAxisSettingList;
        }

        public IEnumerable<IAxisSetting> GetAddAxisSettingList()
        {
            return _AddAxisSettingList;
        }
    }
}
