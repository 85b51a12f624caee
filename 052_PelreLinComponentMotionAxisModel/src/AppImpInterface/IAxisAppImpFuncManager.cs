/*
 * Lists what the host must implement for the axis model: identifier naming rules and uniqueness
 * checks, the naming regular expression, the servo device list, and a sink for data change
 * notifications.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.AppImpInterface
{
    public interface IAxisAppImpFuncManager
    {
        bool IsIdentifierNameRuleValid(string axisName);
        bool IsIdentifierNameRepeat(string axisName);
        bool IsIdentifierModifyValid(string oldName, string modifyName);
        string GetIdentifierRegularExpression();

        IEnumerable<IServoDevice> GetServoDeviceIoMapping();

        void InformDataChange(IDataChangeAction obj);
    }
}
