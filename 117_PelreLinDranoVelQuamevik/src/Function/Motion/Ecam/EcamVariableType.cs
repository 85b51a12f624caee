/*
 * Lists cam point and tappet variable types; Unknown comes last, with value 4.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    public enum EcamVariableType
    {
        MC_VDI_CAM_POINT,
        MC_EQUIDISTANT_CAM_POINT_DATA,
        MC_CAM_POINT,
        MC_CAM_TAPPET,
        Unknown
    }
}
