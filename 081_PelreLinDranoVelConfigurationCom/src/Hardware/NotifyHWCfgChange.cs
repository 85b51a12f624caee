/*
 * Wraps a hardware function type and, when raised, passes it with a message to whichever handler
 * is attached.
 */
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class NotifyHWCfgChange
    {
        public Action<HWFuncList, string> NotifyChg;
        private EnumData.HWFuncList _funcType;
        public NotifyHWCfgChange(EnumData.HWFuncList funcType)
        {
            this._funcType = funcType;
        }

        public void RaiseConfigChanged(string message = "")
        {
            // With no handler attached the call does nothing.
            this.NotifyChg?.Invoke(_funcType, message);
        }
    }
}
