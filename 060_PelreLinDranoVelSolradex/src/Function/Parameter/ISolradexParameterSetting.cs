using PelreLin.DranoVel.Product.Function.Parameter;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// Reads and writes drive parameters by group and item number, for example P2-19 is group 2,
    /// item 19. The bool returns report success; values come through out or ref arguments.
    /// </summary>
    public interface ISolradexParameterSetting
    {
        /// <summary>
        /// Get  all group Id list
        /// </summary>
        /// <returns></returns>
        List<string> GetGroupIdList();

        /// <summary>
        /// Get all parameters by group Id
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        List<string> GetParametersIdbyGroupId(string groupId);

        /// <summary>
        /// Get parameter instance
        /// </summary>
        /// <param name="groupNum"></param>
        /// <param name="itemNum"></param>
        /// <returns></returns>
        IParameterItem GetParameter(int groupNum, int itemNum);

        /// <summary>
        /// Get parameter value text
        /// </summary>
        /// <param name="groupNum"></param>
        /// <param name="itemNum"></param>
        /// <param name="parameterValueText"></param>
        /// <returns></returns>
        bool GetValueText(int groupNum, int itemNum, out string parameterValueText);

        /// <summary>
        /// Get parameter real value 
        /// </summary>
        /// <param name="groupNum"></param>
        /// <param name="itemNum"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        bool GetValue(int groupNum, int itemNum, out double parameterValue);

        /// <summary>
        /// set parameter value text
        /// </summary>
        /// <param name="groupNum"></param>
        /// <param name="itemNum"></param>
        /// <param name="parameterValueText"></param>
        /// <param name="isSelectedParameter"></param>
        /// <param name="isShowResaultMessage"></param>
        /// <returns></returns>
        bool SetValue(int groupNum, int itemNum, string parameterValueText, bool isSelectedParameter = false, bool isShowResaultMessage = true);

        /// <summary>
        /// Get  parameter value
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="isShowResultMessage"></param>
        /// <returns></returns>
        bool GetValue(ref IParameterItem parameter, bool isShowResultMessage = true);

        /// <param name="parameter"></param>
        /// <param name="isShowResultMessage"></param>
        /// <returns></returns>
        bool SetValue(ref IParameterItem parameter, bool isShowResultMessage = true);

        /// <param name="value"></param>
        /// <param name="groupNum"></param>
        /// <param name="itemNum"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        bool GetConfigurationData(out object value, int groupNum, int itemNum, SolradexConfigurationDataItem dataType, bool isShowResultMessage = true);
    }
}
