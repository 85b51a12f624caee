/*
 * Adds a typed Data payload to a task sub-item, and the constructor passes the name and task
 * delegate straight to the base.
 */
using SolsaVel.Common.Utility;
using System;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    public class TaskSubItem<T> : TaskSubItem
    {
        #region Ctor

        public TaskSubItem(string name, Func<Action<int>, ReferenceBool, bool> task) : base(name, task)
        {
        }


        #endregion Ctor

        #region Public Prop

        public T Data { get; set; }
        #endregion Public Prop


    }
}
