using PelreLin.Component.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.AH.Motion.ECam.Model.FileManager
{
    class ECamDataAHFileReader : ECamDataFileReader
    {
        internal ECamDataAHFileReader(ECamDataAH ecamData) : base(ecamData)
        {
        }

        protected override void FromXml()
        {
            base.RestoreCamIdentifierByDefault();
            base.RestoreCamIdByDefault();
            base.RestoreCamModeIdByDefault<ECamModeAH>();
            base.RestoreCamMaxMinPositionByDefault();
            base.RestoreEcamEditorPropertiesByDefault();
            base.RestoreSecurityByDefault();
            base.RestoreControlPointNodesByDefault<ECamCurveAH>();
        }
    }
}
