/*
 * Writes an AS cam into its XML project node. It runs the base writer's shared steps with the AS
 * mode and curve enumerations, then appends one element that holds the transfer settings as
 * attributes. ECamDataASFileReader reads the same keys back.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamDataASFileWriter : ECamDataFileWriter
    {
        private ECamDataAS _EcamData = null;

        #region Constructor
        internal ECamDataASFileWriter(ECamDataAS ecamData)
            : base(ecamData)
        {
            _EcamData = ecamData;
        }

        #region Overridden protected virtual methods
        protected override void ToXml()
        {
            // The order of sections must stay in step with the reader's FromXml.
            AddCamIdentifierByDefault();
            AddCamIdByDefault();
            AddCamModeByDefault<ECamPropertiesAS.ECamModeAS>();
            AddCamMaxMinPositionByDefault();
            AddEcamEditorPropertiesByDefault();
            AddControlPointNodesByDefault<ECamPropertiesAS.ECamCurveAS>();
            AddTransferConfigurationByDefault();
        }

        private void AddTransferConfigurationByDefault()
        {
            var eCamData = _EcamData;

            // All eight settings are always written, as text from ToString; booleans become "True"
            // or "False", which bool.TryParse on the reading side accepts.
            var _DataTable = this._Document.CreateElement(ComponentECamXmlKeyWords.Key_TransferConfiguration);

            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterChecked, eCamData.TransferConfig.FRChecked.ToString());
            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterStartPosition, eCamData.TransferConfig.FRStartPos.ToString());
            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferFileRegisterEndPosition, eCamData.TransferConfig.FREndPos.ToString());

            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferServoNumber, eCamData.TransferConfig.ServoNum.ToString());
            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferServoStartPosition, eCamData.TransferConfig.ServoStartPos.ToString());
            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferServoEndPosition, eCamData.TransferConfig.ServoEndPos.ToString());

            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferIsSyncToPLC, eCamData.TransferConfig.IsSyncToPLC.ToString());
            _DataTable.SetAttribute(ComponentECamXmlKeyWords.Key_TransferAreaNumber, eCamData.TransferConfig.TransAreaNum.ToString());

            // The element is appended under the cam node, where the reader looks it up by the same
            // key.
            this.CamDataNode.AppendChild(_DataTable);
        }
        #endregion
        #endregion
    }
}
