/*
 * A data change action that also reports which CfcActionType it is.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace SolsaVel.Programming.CFC.DataChangedAction
{
    public interface ICfcDataChangedAction : IDataChangeAction
    {
        CfcActionType GetAction();
    }
}
