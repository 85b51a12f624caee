/*
 * Carries a POU together with the collection-change action applied to it; both fields are assigned
 * only in the constructor and read through getters, and null is stored unchecked.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using System;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    /// <summary>
    /// Describes adding, removing or replacing a POU, using the collection-change action values.
    /// </summary>
    public class FbModifiedEventArgs : EventArgs
    {
        private POU pou;
        private NotifyCollectionChangedAction action;

        /// <summary>
        /// Any action value is accepted, Move and Reset included.
        /// </summary>
        public FbModifiedEventArgs(POU pou, NotifyCollectionChangedAction action)
        {
            this.pou = pou;
            this.action = action;
        }

        public POU Pou
        {
            get { return this.pou; }
        }

        public NotifyCollectionChangedAction Action
        {
            get { return this.action; }
        }
    }
}
