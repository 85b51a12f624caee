/*
 * Signals that a cam data object's content changed. It carries only that object, kept by the base
 * class, and the CamDataContentChanged action type.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// ECamDataContentChanged
    /// </summary>
    public class ECamDataContentChanged : ECamDataChangeAction
    {
        public ECamDataContentChanged(IECamData camData)
            : base(camData)
        {
            _Action = ECamActionType.CamDataContentChanged;
        }

    }
}
