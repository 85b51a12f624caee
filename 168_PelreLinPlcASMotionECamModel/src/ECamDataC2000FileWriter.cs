/*
 * Saves an ECamDataC2000 to XML with the base writer's default steps. They run in the same order
 * the reader restores them: identifier, id, mode, range, editor properties, control points.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using static PelreLin.Plc.AS.Motion.ECam.Model.ECamPropertiesAS;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamDataC2000FileWriter
        : ECamDataFileWriter
    {
        private ECamDataC2000 _EcamData;

        internal ECamDataC2000FileWriter(ECamDataC2000 ecamData)
            : base(ecamData)
        {
            _EcamData = ecamData;
        }

        protected override void ToXml()
        {
            AddCamIdentifierByDefault();
            AddCamIdByDefault();
            AddCamModeByDefault<ECamModeAS>();
            AddCamMaxMinPositionByDefault();
            AddEcamEditorPropertiesByDefault();
            AddControlPointNodesByDefault<ECamCurveAS>();
        }
    }
}
