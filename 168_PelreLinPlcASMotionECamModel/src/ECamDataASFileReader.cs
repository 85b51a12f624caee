/*
 * Restores an AS cam from its XML project node. The base reader's shared restore steps run first,
 * using the AS mode and curve enumerations. The transfer settings are then read from their own
 * child element, whose attribute keys are the same ones ECamDataASFileWriter writes.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using System.Xml;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamDataASFileReader : ECamDataFileReader
    {
        private ECamDataAS _EcamData = null;

        #region Constructor
        internal ECamDataASFileReader(ECamDataAS ecamData)
            : base(ecamData)
        {
            _EcamData = ecamData;
        }

        #region Overridden protected virtual methods

        protected override void FromXml()
        {
            // The order mirrors the writer's ToXml, so each section is read as it was stored; the
            // transfer settings come last.
            RestoreCamIdentifierByDefault();
            RestoreCamIdByDefault();
            RestoreCamModeIdByDefault<ECamPropertiesAS.ECamModeAS>();
            RestoreCamMaxMinPositionByDefault();
            RestoreEcamEditorPropertiesByDefault();
            RestoreControlPointNodesByDefault<ECamPropertiesAS.ECamCurveAS>();
            RestoreTransferConfigurationByDefault();
        }

        private void RestoreTransferConfigurationByDefault()
        {
            var eCamData = _EcamData;

            // The transfer element is looked up by its key name directly under the cam node.
            var root = this.CamDataNode[ComponentECamXmlKeyWords.Key_TransferConfiguration];

            // Each attribute is optional: when it is missing, the current TransferConfig value
            // stays. When it is present but unparsable, TryParse leaves its out value at the
            // default and the field is still overwritten, so a servo number of "abc" becomes 0 and
            // a flag of "yes" becomes false.
            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterChecked))
            {
                bool.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterChecked), out bool frIsChecked);
                eCamData.TransferConfig.FRChecked = frIsChecked;
            }
            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterStartPosition))
            {
                // Positions and the area number are parsed as uint, so a negative text such as
                // "-1" fails and stores 0.
                uint.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterStartPosition), out uint startPos);
                eCamData.TransferConfig.FRStartPos = startPos;
            }
            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterEndPosition))
            {
                uint.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterEndPosition), out uint endPos);
                eCamData.TransferConfig.FREndPos = endPos;
            }

            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferServoNumber))
            {
                ushort.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferServoNumber), out ushort servoNum);
                eCamData.TransferConfig.ServoNum = servoNum;
            }
            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferServoStartPosition))
            {
                uint.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferServoStartPosition), out uint startPos);
                eCamData.TransferConfig.ServoStartPos = startPos;
            }
            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferServoEndPosition))
            {
                uint.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferServoEndPosition), out uint endPos);
                eCamData.TransferConfig.ServoEndPos = endPos;
            }

            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferIsSyncToPLC))
            {
                bool.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferIsSyncToPLC), out bool isSyncToPLC);
                eCamData.TransferConfig.IsSyncToPLC = isSyncToPLC;
            }
            if (root.HasAttribute(ComponentECamXmlKeyWords.Key_TransferAreaNumber))
            {
                uint.TryParse(root.GetAttribute(ComponentECamXmlKeyWords.Key_TransferAreaNumber), out uint areaNum);
                eCamData.TransferConfig.TransAreaNum = areaNum;
            }
        }
        #endregion
        #endregion
    }
}
