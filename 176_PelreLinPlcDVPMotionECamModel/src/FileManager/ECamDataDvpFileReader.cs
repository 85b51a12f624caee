/*
 * DVP reader that restores an ECam from XML in a fixed sequence of base steps: identifier, id,
 * mode, position limits, editor properties, security, then control points. Modes and curves are
 * resolved through the DVP enums, and the order mirrors ECamDataDvpFileWriter.ToXml.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    class ECamDataDvpFileReader : ECamDataFileReader
    {
        private ECamDataDVP _EcamDataDvp;
        internal ECamDataDvpFileReader(ECamDataDVP ecamData)
            : base(ecamData)
        {
            _EcamDataDvp = ecamData;
        }

        protected override void FromXml()
        {
            base.RestoreCamIdentifierByDefault();
            base.RestoreCamIdByDefault();
            base.RestoreCamModeIdByDefault<ECamPropertiesDVP.ECamModeDVP>();
            base.RestoreCamMaxMinPositionByDefault();
            base.RestoreEcamEditorPropertiesByDefault();
            base.RestoreSecurityByDefault();
            base.RestoreControlPointNodesByDefault<ECamPropertiesDVP.ECamCurveDVP>();
        }

    }
}
