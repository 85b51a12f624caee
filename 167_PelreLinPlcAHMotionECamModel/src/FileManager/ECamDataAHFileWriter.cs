using PelreLin.Component.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.AH.Motion.ECam.Model.FileManager
{
    class ECamDataAHFileWriter : ECamDataFileWriter
    {
        internal ECamDataAHFileWriter(ECamDataAH ecamData) : base(ecamData)
        {
        }

        protected override void ToXml()
        {
            base.AddCamIdentifierByDefault();
            base.AddCamIdByDefault();
            base.AddCamModeByDefault<ECamModeAH>();
            base.AddCamMaxMinPositionByDefault();
            base.AddEcamEditorPropertiesByDefault();
            base.AddSecurityByDefault();
            base.AddControlPointNodesByDefault<ECamCurveAH>();
        }
    }
}
