/*
 * Defines a minimal observer pattern: subjects register and unregister observers and notify them
 * with a byte action code.
 */
using System;

namespace ObserverInterface
{
    public interface IObserver
    {
        void OnSubjectDidChange(byte action);
    }

    public interface ISubject
    {
        #region 通知函數接口

        void RegisterObserver(IObserver observer);    //把要被通知的 Observer 註冊進去

        void UnregisterObserver(IObserver observer);    //UNREGISTER要被通知的Observer

        void NotifyIObserver(byte action);  //接口用來發送通知 action是給Observer端做事情的參數

        #endregion
    }


}
