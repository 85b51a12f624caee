/*
 * Holds the element and attribute names used to write and read the ECam XML, plus a quick test of
 * whether a string looks like that XML. SourceCodeXmlFormatReader and SourceCodeXmlFormatWriter
 * look names up here. The string values, not the property names, are what appear in files, so
 * changing a value stops earlier files from matching by name. Several keys share the same text,
 * such as Count, Item, Id and MasterPosition, and are told apart only by the element they sit in.
 */
using System;
using System.Linq;

namespace PelreLin.Component.Motion.ECam.Model
{
    public static class ComponentECamXmlKeyWords
    {
        /// <summary>
        /// Returns true only when the text contains the ECam data key anywhere and the root key
        /// starts at index 1, directly after a leading '&lt;' with no XML declaration, whitespace
        /// or other text in front. For example "&lt;PelreLin_Component_ECam&gt;..." puts the key at
        /// index 1, while "&lt;?xml ...?&gt;&lt;PelreLin_Component_ECam&gt;" puts it later and
        /// gives false. The Contains test also matches inside "ECamDataPool", so a pool element
        /// alone satisfies it. A null string throws.
        /// </summary>
        public static bool IsECamSettingXmlFormat(string xmlStr)
        {
            if (xmlStr.Contains(Key_ECamData) &&
                xmlStr.IndexOf(Key_ComponentECam) == 1)
            { return true; }
            else
            { return false; }
        }

        public static string KeyGeneral_ECamName { get; } = "ECam";
        /// <summary>
        /// Root element name; SourceCodeXmlFormatReader and IsECamSettingXmlFormat both compare
        /// against it exactly, case included.
        /// </summary>
        public static string Key_ComponentECam { get; } = "PelreLin_Component_ECam";
        public static string Key_DeviceName { get; } = "DeviceName";
        public static string Key_Profile { get; } = "Profile";
        public static string Key_SourceCodeFileVersion { get; } = "FileVersion";

        public static string Key_Information { get; } = "Information";
        /// <summary>
        /// These two values are written into files exactly as spelled, and reader and writer both
        /// use these properties, so the text must stay unchanged for existing files to load.
        /// </summary>
        public static string Key_SourceCodeInformation { get; } = "SourceCodeInfomation";
        public static string Key_ProductInformation { get; } = "ProductInfomation";
        public static string Key_Properties { get; } = "Properties";
        public static string Key_ECamDataPool { get; } = "ECamDataPool";
        /// <summary>
        /// Attribute on the pool element that holds the cam count as text.
        /// </summary>
        public static string Key_ECamDataPoolNumber { get; } = "Number";
        public static string Key_ECamData { get; } = "ECamData";
        public static string Key_ECamDataIdentifier { get; } = "Name";
        public static string Key_ECamDataId { get; } = "Id";
        public static string Key_ECamDataModeId { get; } = "ModeId";
        public static string Key_ECamDataMaxMasterPosition { get; } = "MaxMasterPosition";
        public static string Key_ECamDataMinMasterPosition { get; } = "MinMasterPosition";
        public static string Key_ECamDataMaxSlavePosition { get; } = "MaxSlavePosition";
        public static string Key_ECamDataMinSlavePosition { get; } = "MinSlavePosition";
        public static string Key_ECamDataMaxResolution { get; } = "MaxResolution";
        public static string Key_ECamDataIsPeriodic { get; } = "IsPeriodic";

        // Editor properties.
        public static string Key_ECamEditorProperties { get; } = "CamEditorProperties";
        // Is show ECam Max/Min.
        public static string Key_ECamEditorIsShowMaxMin { get; } = "IsShowMaxMin";

        public static string Key_CamTableAreaHeight { get; } = "CamTableAreaHeight";

        public static string Key_ChartProperties { get; } = "ChartProperties";
        public static string Key_ChartName { get; } = "ChartName";
        public static string Key_IsShowChart { get; } = "IsShowChart";
        public static string Key_ChartHeignt { get; } = "ChartHeight";

        public static string Key_Security { get; } = "Security";
        public static string Key_Password { get; } = "Password";

        //NodeControlPointList Used Key...
        public static string Key_NodeControlPontManager { get; } = "NodeControlPointManager";
        /// <summary>
        /// Same text as the tappet group and tappet item counts below, so which count is meant
        /// depends on the element it is read from.
        /// </summary>
        public static string Key_NodeControlPointCount { get; } = "Count";
        public static string Key_NodeControlPointItem { get; } = "Item";
        public static string Key_NodeControlPointId { get; } = "Id";
        public static string Key_NodeControlPointMasterPosition { get; } = "MasterPosition";
        public static string Key_NodeControlPointSlavePosition { get; } = "SlavePosition";
        public static string Key_NodeControlPointSlaveVelocity { get; } = "SlaveVelocity";
        public static string Key_NodeControlPointSlaveAcceleration { get; } = "SlaveAcceleration";
        public static string Key_NodeControlPointSlaveJerk { get; } = "SlaveJerk";
        public static string Key_NodeControlPointSymmetry { get; } = "Symmetry";
        public static string Key_NodeControlPointCamCurve { get; } = "CAMCurve";
        public static string Key_NodeControlPointResolution { get; } = "Resolution";

        // NodeTappetDataGroupManager Used Key.
        public static string Key_NodeTappetDataGroupManager { get; } = "NodeTappetDataGroupManager";
        public static string Key_NodeTappetGroupCount { get; } = "Count";
        public static string Key_NodeTappetDataGroup { get; } = "NodeTappetDataGroup";
        public static string Key_NodeTappetDataGroupId { get; } = "GroupId";
        public static string Key_NodeTappetDataGroupIsShown { get; } = "IsShown";
        public static string Key_NodeTappetDataGroupShownColor { get; } = "ShownColor";
        public static string Key_NodeTappetDataCount { get; } = "Count";
        public static string Key_NodeTappetDataItem { get; } = "Item";
        public static string Key_NodeTappetDataId { get; } = "Id";
        public static string Key_NodeTappetDataMasterPosition { get; } = "MasterPosition";
        public static string Key_NodeTappetDataSlavePosition { get; } = "SlavePosition";
        public static string Key_NodeTappetDataPassInPositiveDirection { get; } = "PassInPositiveDirection";
        public static string Key_NodeTappetDataPassInNegativeDirection { get; } = "PassInNegativeDirection";

        public static string Key_TransferConfiguration { get; } = "TransferConfiguration";
        public static string Key_TransferFileRegisterChecked { get; } = "TransferFileRegisterChecked";
        public static string Key_TransferFileRegisterStartPosition { get; } = "TransferFileRegisterStartPosition";
        public static string Key_TransferFileRegisterEndPosition { get; } = "TransferFileRegisterEndPosition";
        public static string Key_TransferServoNumber { get; } = "TransferServoNumber";
        public static string Key_TransferServoStartPosition { get; } = "TransferServoStartPosition";
        public static string Key_TransferServoEndPosition { get; } = "TransferServoEndPosition";
        public static string Key_TransferIsSyncToPLC { get; } = "TransferIsSyncToPLC";
        public static string Key_TransferAreaNumber { get; } = "TransferAreaNumber";

    }
}
