using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// The head of a tree; it has no parent, no fixed child count and always starts with three
    /// empty port slots.
    /// </summary>
    internal class EcToplevelSlaveNode : EcSlaveNode, IDisposable
    {
        // adding this constructor creates a new root HEAD and frame order is recalculated
        public EcToplevelSlaveNode(EcEniSlave rootSlave) : base(rootSlave, -1, null)
        {
            Init();
        }

        public void Init()
        {
            // Three empty entries make port indices 0 to 2 valid before any child is set.
            Children.Clear();
            Children.Add(null);
            Children.Add(null);
            Children.Add(null);
        }
        public void MakePortLayout()
        {
            // Takes a copy first because Init clears Children.
            var previousChildren = new List<EcTreeNode<EcEniSlave>>();
            previousChildren.AddRange(Children);
            this.Init();

            if (previousChildren.Count <= 0)
                return;

            // previousChildren[0] holds a copied null slot whenever Init ran before, so it is
            // only read when a child is present.
            var isPreviousDefined = previousChildren[0] != null && previousChildren[0].Value.SlaveConfig.Settings.HasPreviousPort;
            if (!isPreviousDefined && previousChildren[0] != null)
                isPreviousDefined = previousChildren[0].Value.SlaveConfig.Settings.GroupSettings == null || previousChildren[0].Value.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null;

            // A first child without a hot-connect group, or with a previous port set, goes into
            // port 1, the port a root slave uses for linking.
            if (isPreviousDefined)
            {
                Children[1] = previousChildren[0];
                previousChildren.RemoveAt(0);
            }

            // append the other children
            Children.AddRange(previousChildren);

            // Reassigns the parent so that every moved child points back at this head.
            foreach (var ecTreeNode in Children.Cast<EcEniPhysicalSlaveNode>().Where(node => node != null))
            {
                ecTreeNode.Parent = this;
            }
        }
    }
}
