/*
 * Loads an ECamDataC2000 from XML using the base reader's default steps in fixed order. The order
 * is identifier, id, mode as ECamModeAS, position range, editor properties, then control point
 * nodes with ECamCurveAS.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.MultiLangMsg;
using static PelreLin.Plc.AS.Motion.ECam.Model.ECamPropertiesAS;
using PelreLin.Component.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamDataC2000FileReader
        : ECamDataFileReader
    {
        private ECamDataC2000 _EcamData;

        internal ECamDataC2000FileReader(ECamDataC2000 ecamData)
            : base(ecamData)
        {
            _EcamData = ecamData;
        }

        protected override void FromXml()
        {
            RestoreCamIdentifierByDefault();
            RestoreCamIdByDefault();
            RestoreCamModeIdByDefault<ECamModeAS>();
            RestoreCamMaxMinPositionByDefault();
            RestoreEcamEditorPropertiesByDefault();
            RestoreControlPointNodesByDefault<ECamCurveAS>();
        }
    }
}
