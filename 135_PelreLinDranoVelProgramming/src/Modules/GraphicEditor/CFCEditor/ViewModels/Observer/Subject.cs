/*
 * Keeps a list of IObserver instances. SubjectDidChanged calls each one's GetSubjectDidChanged
 * with this subject and the given data and mode, in subscription order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer
{
    public abstract class Subject
    {
        #region Field

        private List<IObserver> observerList = new List< IObserver >();

        #endregion

        #region Construction

        public Subject()
        {

        }

        #endregion

        #region Methods

        public void Subscribe( IObserver observer )
        {
            // Removing first keeps each observer listed once and moves it to the end, so
            // subscribing A, B, A leaves [B, A].
            UnSubscribe( observer );
            observerList.Add( observer );
        }

        public void UnSubscribe( IObserver observer )
        {
            observerList.Remove( observer );
        }

        public void ClearSubscribe()
        {
            observerList.Clear();
        }

        public void SubjectDidChanged( object pData = null, int mode = 0 )
        {
            // Observers must not subscribe or unsubscribe from inside the callback: changing a
            // List during foreach throws InvalidOperationException.
            foreach( IObserver observer in observerList )
            {
                observer.GetSubjectDidChanged( this, pData, mode );
            }
        }

        private int GetObserversSize()
        {
            return observerList.Count();
        }

        #endregion
    }
}
