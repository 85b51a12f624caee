/*
 * Application function object for this device that adds nothing to ECamAppImpFuncObject;
 * ECamManagerC2000 creates it.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamAppImpFuncObjectC2000 : ECamAppImpFuncObject
    {
        public ECamAppImpFuncObjectC2000()
            : base()
        {

        }
    }
}
