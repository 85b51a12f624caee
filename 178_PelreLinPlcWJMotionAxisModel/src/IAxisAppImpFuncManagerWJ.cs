/*
 * Extends IAxisAppImpFuncManager with checks on device names, translation between L addresses and
 * device names, and encoder setting queries.
 */
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public interface IAxisAppImpFuncManagerWJ : IAxisAppImpFuncManager
    {
        bool IsDeviceValid(string devName);
        string[] GetDeviceRange(string devNameWithoutNum);

        string LAddrToIQMDeviceEvent(string addrL, string devHead);
        string IQMDeviceToLAddr(string devName);

        /// <summary>
        /// These encoder getters have the same names and return types as the public getters on
        /// AppImpHWConfigHelper.
        /// </summary>
        int GetIncrementalEncoder1_Resolution();
        int GetIncrementalEncoder2_Resolution();

        int GetIncrementalEncoder1_IntegrationFrequenceMagnification();
        int GetIncrementalEncoder2_IntegrationFrequenceMagnification();
        int GetAbsoluteEncoderOneTurnSetting();
    }
}
