/*
 * Notice that axis settings were removed from the pool. The internal constructor limits creation
 * to this assembly, and the list reference is kept as passed, so a lazy sequence is evaluated by
 * the receiver.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public class AxisSettingRemove : AxisPoolManagerChangeAction
    {
        private IEnumerable<IAxisSetting> _RemoveAxisSettingList;

        internal AxisSettingRemove(IAxisPoolManager manager, IEnumerable<IAxisSetting> removeAxisSettingList)
            : base(manager)
        {
            _Action = AxisActionType.AxisSettingRemove;
            _RemoveAxisSettingList = removeAxisSettingList;
        }

        public IEnumerable<IAxisSetting> GetRemoveAxisSetting()
        {
            return _RemoveAxisSettingList;
        }
    }
}
