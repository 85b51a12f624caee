using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;
using PelreLin.Component.Motion.Axis.Model.EnumDef;
using System.Collections.Generic;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    /// <summary>
    /// Axis related functions which must be implemented by user's application.
    /// </summary>
    public interface IAxisAppImpFuncManagerCorner : IAxisAppImpFuncManager
    {
        /// <summary>
        /// Gets the specify data type identifier suggested list.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="dataTypes">The data types.</param>
        /// <returns>IEnumerable&lt;ISuggestedItem&gt;.</returns>
        IEnumerable<ISuggestedItem> GetSpecifyDataTypeIdentifierSuggestedList(string prefix, IEnumerable<DataTypeDef> dataTypes);

        /// <summary>
        /// Shows the data type identifier selected view.
        /// </summary>
        /// <param name="axSetting">The ax setting.</param>
        /// <param name="dataTypes">The data types.</param>
        /// <param name="fullName">The full name.</param>
        //延伸查詢,fullName要在個別oject自己處理
        void ShowDataTypeIdentifierSelectedView(AxisSetting axSetting, IEnumerable<DataTypeDef> dataTypes, string fullName);

        /// <summary>
        /// Determines whether [is encoder axis identifier full name valid] [the specified data types].
        /// </summary>
        /// <param name="dataTypes">The data types.</param>
        /// <param name="fullName">The full name.</param>
        /// <returns>System.Boolean.</returns>
        bool IsEncoderAxisIdentifierFullNameValid(IEnumerable<DataTypeDef> dataTypes, string fullName);

        /// <summary>
        /// 透過identifier傳回ascii的address
        /// </summary>
        /// <param name="fullName"> identifier</param>
        /// <returns>System.String.</returns>
        string GetAddresAsciiByIdentifierFullName(string fullName);

        /// <summary>
        /// 傳回編碼對照表
        /// </summary>
        /// <param name="guidList"></param>
        /// <returns></returns>
        Dictionary<string, ushort> GetDeviceGuidMappingDeviceIdDictionary(IEnumerable<string> guidList);
    }
}
