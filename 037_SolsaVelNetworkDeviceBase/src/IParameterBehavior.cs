using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Device parameters from the DDF, with set, default, lock, restore and menu operations.
    /// </summary>
    public interface IParameterBehavior
    {
        /// <summary>
        /// Current values of all DDF parameters.
        /// </summary>
        IEnumerable<IDdfParameterValue> DdfParameterValueList { get; }

        /// <summary>
        /// 透過參數編號來設定參數值，並回傳是否合法。
        /// </summary>
        bool SetValues(IEnumerable<(uint paramN, string value, bool isRevert)> parameterList);

        /// <summary>
        /// 取得名稱用的參數編號。
        /// </summary>
        int GetPLCLabelParamN();

        /// <summary>
        /// 取得 COM1 通訊位置、COM2 通訊位置。
        /// </summary>
        int GetCOM1StationParamN();

        /// <summary>
        /// Parameter number that holds the COM2 station address.
        /// </summary>
        int GetCOM2StationParamN();

        /// <summary>
        /// Resolve DDF parameter data, and check with XSD file.
        /// </summary>
        /// <param name="action">first element: value; second element: offset (byte), int.MaxValue for offset, 兩個長的開始由高到低 offset = Index, 我要呼叫基底的第幾個 Word, 第一個 Word offset = 0.</param>
        /// <param name="configData">the byte array from project decoder.</param>
        /// <returns>MyResult</returns>
        MyResult SetModuleParameter(CommunicationAction action, List<ushort> configData, bool useConditionalSwap);

        /// <summary>
        /// Get all parameter.
        /// </summary>
        /// <returns> The Ushort List. </returns>
        List<ushort> GetAllParameter(bool useConditionalSwap);

        /// <summary>
        /// Lock all the parameters.
        /// </summary>
        /// <returns>  Is lock. </returns>
        bool LockParameter();

        /// <summary>
        /// Restore all the parameters.
        /// </summary>
        /// <returns>  Is restore. </returns>
        bool RestoreParameter();

        /// <summary>
        /// Set all the parameters with default value.
        /// </summary>
        /// <returns>  Is default. </returns>
        bool SetDefaultParameter();

        /// <summary>
        /// Parameter menu entries for the UI.
        /// </summary>
        IReadOnlyList<IParamMenu> GetParamMenu();

        /// <summary>
        /// Gets the inheritance group attribute list.
        /// </summary>
        /// <returns>The group attribute list.</returns>
        List<string> GetSupportGroupAttributeList();

        /// <summary>
        /// Group attributes supported at the root level.
        /// </summary>
        List<string> GetRootSupportGroupAttributeList();
    }
}
