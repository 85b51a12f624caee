/*
 * DVP writer that emits an ECam's XML in the same order ECamDataDvpFileReader restores it:
 * identifier, id, mode, position limits, editor properties, security and control points. Modes and
 * curves are named with the DVP enums.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    class ECamDataDvpFileWriter : ECamDataFileWriter
    {
        private ECamDataDVP _EcamDataDvp;

        internal ECamDataDvpFileWriter(ECamDataDVP ecamData) : base(ecamData)
        {
            _EcamDataDvp = ecamData;
        }

        protected override void ToXml()
        {
            base.AddCamIdentifierByDefault();
            base.AddCamIdByDefault();
            base.AddCamModeByDefault<ECamPropertiesDVP.ECamModeDVP>();
            base.AddCamMaxMinPositionByDefault();
            base.AddEcamEditorPropertiesByDefault();
            base.AddSecurityByDefault();
            base.AddControlPointNodesByDefault<ECamPropertiesDVP.ECamCurveDVP>();
        }

    }
}
