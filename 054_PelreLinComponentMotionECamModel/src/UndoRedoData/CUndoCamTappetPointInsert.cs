/*
 * Undo record for inserting one tappet point. Redo inserts the point at the recorded index through
 * its SuperManager, which is looked up again on every call, and Undo removes it. Dispose disposes
 * the point only if the last step removed it.
 */
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamTappetPointInsert : ICUndoData, IDisposable
    {
        private NodeTappetData CurrentTappetPointPtr;
        private int AddPosition;
        /// <summary>
        /// This is false until Undo runs, and Redo resets it to false.
        /// </summary>
        private bool NeedKillNode;
        public CUndoCamTappetPointInsert(int position, NodeTappetData nodeTp)
        {
            this.CurrentTappetPointPtr = nodeTp;
            this.AddPosition = position;
        }


        public void Dispose()
        {
            if (NeedKillNode && CurrentTappetPointPtr != null)
            {
                CurrentTappetPointPtr.Dispose();
            }
        }

        public void RedoAction()
        {
            this.CurrentTappetPointPtr.SuperManager.InsertNodeTappetDataAt(
                this.AddPosition,
                this.CurrentTappetPointPtr);
            NeedKillNode = false;
        }
        public void UndoAction()
        {
            this.CurrentTappetPointPtr.SuperManager.RemoveNodeTappetData(
                this.CurrentTappetPointPtr);
            NeedKillNode = true;
        }

    }
}
