/*
 * Undo record for removing a tappet group. Redo removes the group through its SuperManager, and
 * Undo inserts it back at the index it had. Dispose acts on the group only while it is removed.
 */
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamTappetGroupRemove : ICUndoData, IDisposable
    {
        private NodeTappetDataGroup CurrentNodeTpGroupPtr;
        private int RemovePosition;
        /// <summary>
        /// This starts as false, so a record disposed before its first Redo leaves the group alone.
        /// </summary>
        private bool NeedKillNode;

        public CUndoCamTappetGroupRemove(int position, NodeTappetDataGroup nodeTpGroup)
        {
            this.CurrentNodeTpGroupPtr = nodeTpGroup;
            this.RemovePosition = position;
        }
        public void Dispose()
        {
            if (NeedKillNode && CurrentNodeTpGroupPtr != null)
            {
                CurrentNodeTpGroupPtr.Dispose();
            }
        }

        public void RedoAction()
        {
            this.CurrentNodeTpGroupPtr.SuperManager.RemoveTappetGroup(
                this.CurrentNodeTpGroupPtr);
            NeedKillNode = true;
        }
        public void UndoAction()
        {
            this.CurrentNodeTpGroupPtr.SuperManager.InsertNodeTappetGroupAt(
                this.RemovePosition,
                this.CurrentNodeTpGroupPtr);
            NeedKillNode = false;
        }

    }
}
