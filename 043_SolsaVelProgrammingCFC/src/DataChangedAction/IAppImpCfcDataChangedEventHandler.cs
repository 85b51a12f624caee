/*
 * Declares an event carrying a CFC worksheet and the data change action applied to it.
 */
using PelreLin.Component.Common.Utils.Interface;
using System;

namespace SolsaVel.Programming.CFC.DataChangedAction
{
    public interface IAppImpCfcDataChangedEventHandler
    {
        event Action<CFCWorkSheetEx, IDataChangeAction> InformDataChangeEvent;
    }
}
