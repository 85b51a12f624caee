/*
 * Provides two undo records for inserting control points: one for a single point and one for a
 * start/end pair that forms a line. Redo puts the point or pair back at the recorded index through
 * the points' SuperManager, and Undo removes it again. NeedKillNode tracks whether the last step
 * left the nodes out of the list, and Dispose disposes them only in that case.
 */
using PelreLin.Component.Common.Utils;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamControlPointInsert : ICUndoData, IDisposable
    {
        private NodeControlPoint CurrentControlPointPtr;
        private int InsertPosition;
        /// <summary>
        /// This is false after construction and after Redo, while the nodes are in the list. It is
        /// true after Undo has removed them.
        /// </summary>
        private bool NeedKillNode;
        public CUndoCamControlPointInsert(int posIndex, NodeControlPoint nodeCp)
        {
            this.CurrentControlPointPtr = nodeCp;
            this.InsertPosition = posIndex;
            NeedKillNode = false;
        }
        public void Dispose()
        {
            if (NeedKillNode && CurrentControlPointPtr != null)
            {
                CurrentControlPointPtr.Dispose();
            }
        }

        public void RedoAction()
        {
            this.CurrentControlPointPtr.SuperManager.InsertNodeControlPointAt(
                this.InsertPosition,
                this.CurrentControlPointPtr);
            NeedKillNode = false;
        }
        public void UndoAction()
        {
            this.CurrentControlPointPtr.SuperManager.RemoveNodeControlPoint(
                this.CurrentControlPointPtr);
            NeedKillNode = true;
        }

    }

    public class CUndoCamControlPointInsertALine : ICUndoData, IDisposable
    {
        private NodeControlPoint StartLineControlPointPtr;
        private NodeControlPoint EndLineControlPointPtr;
        private int InsertPosition;
        private bool NeedKillNode;
        public CUndoCamControlPointInsertALine(int posIndex, NodeControlPoint nodeCp)
        {
            StartLineControlPointPtr = nodeCp;
            // The end point is whatever follows nodeCp in the manager's list at construction time.
            // The record must therefore be created while the line's two points are neighbours.
            EndLineControlPointPtr = StartLineControlPointPtr.SuperManager.NodeControlPointList.GetNext(nodeCp);
            InsertPosition = posIndex;
            NeedKillNode = false;
        }
        public void Dispose()
        {
            if (NeedKillNode)
            {
                if (StartLineControlPointPtr != null)
                { StartLineControlPointPtr.Dispose(); }
                if (EndLineControlPointPtr != null)
                { EndLineControlPointPtr.Dispose(); }
            }
        }

        public void RedoAction()
        {
            // Both points go back as a single range starting at InsertPosition, with the start
            // point before the end point.
            StartLineControlPointPtr.SuperManager.InsertNodeControlPointRangeAt(
                InsertPosition,
                new List<NodeControlPoint>() { StartLineControlPointPtr, EndLineControlPointPtr });
            NeedKillNode = false;
        }
        public void UndoAction()
        {
            StartLineControlPointPtr.SuperManager.RemoveNodeControlPointRange(
                new List<NodeControlPoint>() { StartLineControlPointPtr, EndLineControlPointPtr });
            NeedKillNode = true;
        }

    }
}
