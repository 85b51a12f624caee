/*
 * Builds one parent tree node with the key "MOT_Axis_Setting" when constructed, so callers can
 * attach it under a motion node, hang per-axis child nodes from it, remove them, and turn the
 * whole branch on or off. Every operation works on that single parent instance, which Dispose sets
 * to null. The constructor also subscribes to the framework's language-changed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxisTreeNodeManager : IDisposable
    {
        /// <summary>
        /// Holds the node most recently passed to AppendAxisMotherNode; it is only written, never
        /// read.
        /// </summary>
        ITreeNodeItem motionTreeNode;

        /// <summary>
        /// The parent node created in InitTreeNode; child adds, removals and enabling all act on
        /// it.
        /// </summary>
        ITreeNodeItem axisMotherNode;

        private bool disposedValue;

        public QuamevikAxisTreeNodeManager()
        {
            // The parent must exist before any other member runs, because the append and enable
            // methods dereference it.
            this.InitTreeNode();

            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Once this runs, EnableAxisNode and DisableAxisNode dereference a null field.
                this.axisMotherNode = null;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void InitTreeNode()
        {
            ITreeNodeItem InterpolatatitionSetting;
            // The display text and the Key are set to the same string.
            InterpolatatitionSetting = TreeNodeItem.Create("MOT_Axis_Setting", "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico", null);
            InterpolatatitionSetting.Key = "MOT_Axis_Setting";
            this.axisMotherNode = InterpolatatitionSetting;
        }

        /// <summary>
        /// 增加Axis Setting 母節點
        /// </summary>
        /// <param name="sourceNode"></param>
        /// <returns></returns>
        public ITreeNodeItem AppendAxisMotherNode(ITreeNodeItem sourceNode)
        {
            // The same parent instance is added each time this is called.
            this.motionTreeNode = sourceNode;
            this.motionTreeNode.Nodes.Add(this.axisMotherNode);

            return this.axisMotherNode;
        }

        /// <summary>
        /// 增加Axis的子節點
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public ITreeNodeItem AppendAxisChildNode(string nodeName, bool IsExpanded = true)
        {
            // Children get the same icon as the parent but no Key, unlike the parent.
            ITreeNodeItem axisChildNode = TreeNodeItem.Create(nodeName, "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico", null);
            this.axisMotherNode.Nodes.Add(axisChildNode);
            // The parent's expansion state is set on every add, so the last call decides it.
            this.axisMotherNode.IsExpanded = IsExpanded;
            return axisChildNode;
        }

        /// <summary>
        /// 移除Axis的子節點
        /// </summary>
        /// <param name="contentId"></param>
        /// <returns></returns>
        public bool RemoveAxisChildNode(object contentId)
        {
            bool result = false;
            if (this.axisMotherNode?.Nodes?.Any() == true)
            {
                ITreeNodeItem axisChildNode = this.axisMotherNode.Nodes.FirstOrDefault(x => x.ContentId == contentId);
                axisMotherNode.Nodes.Remove(axisChildNode);
                // Set whenever the parent has any children, whether or not a matching ContentId
                // was found.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 啟用Axis Setting Node
        /// </summary>
        public void EnableAxisNode()
        {
            // The parent is switched first; the loop then gives each child the same state.
            this.axisMotherNode.IsEnabled = true;

            if (this.axisMotherNode?.Nodes?.Any() == true)
            {
                foreach (ITreeNodeItem node in this.axisMotherNode?.Nodes)
                {
                    node.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 停用Axis Setting Node
        /// </summary>
        public void DisableAxisNode()
        {
            this.axisMotherNode.IsEnabled = false;

            if (this.axisMotherNode?.Nodes?.Any() == true)
            {
                foreach (ITreeNodeItem node in this.axisMotherNode?.Nodes)
                {
                    node.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Subscribed in the constructor; the handler does nothing.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
        }

        internal void CloseView()
        {
        }

    }
}
