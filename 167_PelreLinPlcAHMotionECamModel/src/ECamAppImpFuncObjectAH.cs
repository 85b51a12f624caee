/*
 * AH subclass of the shared application function object; it adds nothing.
 */
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.AH.Motion.ECam.Model
{
    public class ECamAppImpFuncObjectAH : ECamAppImpFuncObject
    {
        public ECamAppImpFuncObjectAH()
        {
        }
    }
}
