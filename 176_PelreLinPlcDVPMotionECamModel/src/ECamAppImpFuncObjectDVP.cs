/*
 * DVP implementation object with nothing added to ECamAppImpFuncObject; ECamManagerDVP creates it.
 */
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.DVP.Motion.ECam.Model
{
    public class ECamAppImpFuncObjectDVP : ECamAppImpFuncObject
    {
    }
}
