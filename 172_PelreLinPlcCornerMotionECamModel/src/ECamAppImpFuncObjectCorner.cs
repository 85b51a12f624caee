using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.Corner.Motion.ECam.Model
{
    /// <summary>
    /// For application to import/copy from ECam object.
    /// </summary>
    public class ECamAppImpFuncObjectCorner : ECamAppImpFuncObject
    {
        

    }
}
