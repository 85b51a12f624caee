/*
 * Builds a single motion-control tree node with an icon and the key "MOT_Motion", lets callers
 * attach it under a parent node, and toggles whether it is enabled. The same node instance is used
 * for the object's whole life, until Dispose releases it.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Quamevik.Function.Motion
{
    public class QuamevikMotionTreeNodeManager : IDisposable
    {
        private ITreeNodeItem motionNode;
        public QuamevikMotionTreeNodeManager()
        {
            // Created with no context menu and no content element; the Key set next identifies the
            // node.
            this.motionNode = TreeNodeItem.Create("MotionControl", "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico", (ContextMenuViewModel)null, (FrameworkElement)null, (string)null);
            ((IKeyword)this.motionNode).Key = "MOT_Motion";
        }
        /// <summary>
        /// Returns the shared node itself, so changes a caller makes to it are seen by this
        /// manager.
        /// </summary>
        public ITreeNodeItem AppendMotionNode(ITreeNodeItem sourceNode)
        {
            sourceNode.Nodes.Add(this.motionNode);
            return this.motionNode;
        }
        public void EnableMotionNode()
        {
            this.motionNode.IsEnabled = true;
        }

        public void DisableMotionNode()
        {
            this.motionNode.IsEnabled = false;
        }



        #region //Relase
        /// <summary>
        /// A repeat call does nothing; the node is disposed only if it implements IDisposable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                (motionNode as IDisposable)?.Dispose();
                motionNode = null;
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose( bool disposing )' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        private bool disposedValue;
    }
}
