/*
 * Subclass tying the shared ECam API function object to an ECamManagerAH.
 */
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.AH.Motion.ECam.Model
{
    public class ECamAPIFuncObjectAH : ECamAPIFuncObject
    {
        internal ECamAPIFuncObjectAH(ECamManagerAH manager) : base(manager)
        {
        }
    }
}
