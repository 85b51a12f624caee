/*
 * Undo record for inserting a tappet group. Redo inserts the group at the recorded index through
 * the group's SuperManager, and Undo removes it again. Dispose acts on the group only when the
 * last step was Undo.
 */
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamTappetGroupInsert : ICUndoData, IDisposable
    {
        private NodeTappetDataGroup CurrentNodeTpGroupPtr;
        private int AddPosition;
        /// <summary>
        /// This is true only while Undo has left the group out of the list. Redo sets it back to
        /// false.
        /// </summary>
        private bool NeedKillNode;

        public CUndoCamTappetGroupInsert(int position, NodeTappetDataGroup nodeTpGroup)
        {
            this.CurrentNodeTpGroupPtr = nodeTpGroup;
            this.AddPosition = position;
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
            this.CurrentNodeTpGroupPtr.SuperManager.InsertNodeTappetGroupAt(
                this.AddPosition,
                this.CurrentNodeTpGroupPtr);
            NeedKillNode = false;
        }
        public void UndoAction()
        {
            this.CurrentNodeTpGroupPtr.SuperManager.RemoveTappetGroup(
                this.CurrentNodeTpGroupPtr);
            NeedKillNode = true;
        }

    }
}
