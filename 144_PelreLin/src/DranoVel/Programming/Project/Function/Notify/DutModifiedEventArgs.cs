/*
 * Carries a DataType together with the collection-change action applied to it; both are set once
 * in the constructor and only read afterwards, with no null check.
 */
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    /// <summary>
    /// Describes adding, removing or replacing a data type, using the collection-change action
    /// values.
    /// </summary>
    public class DutModifiedEventArgs : EventArgs
    {
        private DataType dataType;
        private NotifyCollectionChangedAction action;

        /// <summary>
        /// Any action value is accepted, Move and Reset included.
        /// </summary>
        public DutModifiedEventArgs(DataType dataType, NotifyCollectionChangedAction action)
        {
            this.dataType = dataType;
            this.action = action;
        }

        public DataType DataType
        {
            get { return this.dataType; }
        }

        public NotifyCollectionChangedAction Action
        {
            get { return this.action; }
        }
    }
}
