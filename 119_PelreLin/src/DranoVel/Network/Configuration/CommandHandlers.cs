/*
 * Four command handlers carry out upload, download, go-online and go-offline on the devices under
 * one network tree node. Each handler stores the node it was built with. Run picks the scope by
 * testing the node's lowercased key for "topology", then "protocol", then "device", and calls the
 * device action on every node in that scope. Update enables the command only when a node with a
 * key is present. The four classes share the same branching and differ only in the device method
 * they call.
 */
using System.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// Runs StartUploadFromDevice across the scope chosen by the node key.
    /// </summary>
    public class UploadCommandHandler : ICommandHandler
    {
        /// <summary>
        /// The node the command acts on, fixed at construction; Run reads its key, parent, children
        /// and device without checking any of them for null.
        /// </summary>
        private NetworkTreeNode networkTreeNode;

        public UploadCommandHandler(NetworkTreeNode nwNode)
        {
            this.networkTreeNode = nwNode;
        }

        /// <summary>
        /// Only the first matching branch runs, so a key holding both "topology" and "device" is
        /// treated as topology, and a key with none of the three words does nothing. Example: key
        /// "Protocol_2" lowercases to "protocol_2", fails the topology test and takes the second
        /// branch.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            if (this.networkTreeNode.Key.ToLower().Contains("topology"))
            {
                // When no sibling has the connected key, nodes is null and nothing is
                // uploaded.
                var nodes = this.networkTreeNode.ParentNode.Nodes.FirstOrDefault(node => (((IKeyword)node).Key == "NetworkConfiguration_Connected"))?.Nodes;
                if (nodes != null)
                foreach (NetworkTreeNode node in nodes)
                {
                    // Walks two levels below the connected sibling and calls each grandchild's
                    // device; the foreach casts every element to NetworkTreeNode.
                    foreach (NetworkTreeNode nn in node.Nodes)
                    {
                        // Nodes without a device are skipped by the null-conditional call.
                        nn.Device?.StartUploadFromDevice();
                    }
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("protocol"))
            {
                    // Only the direct children are reached here, not deeper descendants.
                    foreach (NetworkTreeNode nn in this.networkTreeNode.Nodes)
                    {
                        nn.Device?.StartUploadFromDevice();
                    }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("device"))
            {
                    // Acts on this node's own device alone.
                    this.networkTreeNode.Device?.StartUploadFromDevice();
            }
        }

        public void Update(CommandViewModel command)
        {
            // Enablement depends only on the node and its key being non-null, not on which of the
            // three words the key holds.
            command.IsEnabled = this.networkTreeNode != null && this.networkTreeNode.Key != null;
        }
    }

    /// <summary>
    /// Same scope rules as the upload handler, calling StartDownloadToDevice instead.
    /// </summary>
    public class DownloadCommandHandler : ICommandHandler
    {
        private NetworkTreeNode networkTreeNode;

        public DownloadCommandHandler(NetworkTreeNode nwNode)
        {
            this.networkTreeNode = nwNode;
        }

        public void Run(CommandViewModel command)
        {
            // Uses the same topology, protocol, device precedence as the upload handler.
            if (this.networkTreeNode.Key.ToLower().Contains("topology"))
            {
                // A missing "NetworkConfiguration_Connected" sibling leaves nodes null, and
                // nothing is downloaded.
                var nodes = this.networkTreeNode.ParentNode.Nodes.FirstOrDefault(node => (((IKeyword)node).Key == "NetworkConfiguration_Connected"))?.Nodes;
                if (nodes != null)
                foreach (NetworkTreeNode node in nodes)
                {
                    foreach (NetworkTreeNode nn in node.Nodes)
                    {
                        nn.Device?.StartDownloadToDevice();
                    }
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("protocol"))
            {
                foreach (NetworkTreeNode nn in this.networkTreeNode.Nodes)
                {
                    nn.Device?.StartDownloadToDevice();
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("device"))
            {
                this.networkTreeNode.Device?.StartDownloadToDevice();
            }
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.networkTreeNode != null && this.networkTreeNode.Key != null;
        }
    }

    /// <summary>
    /// Same scope rules, switching each device online.
    /// </summary>
    public class OnlineCommandHandler : ICommandHandler
    {
        private NetworkTreeNode networkTreeNode;

        public OnlineCommandHandler(NetworkTreeNode nwNode)
        {
            this.networkTreeNode = nwNode;
        }

        public void Run(CommandViewModel command)
        {
            // The topology branch reads the parent's connected sibling, so it needs a parent node.
            if (this.networkTreeNode.Key.ToLower().Contains("topology"))
            {
                // A missing connected sibling leaves this null, and nothing is done.
                var nodes = this.networkTreeNode.ParentNode.Nodes.FirstOrDefault(node => (((IKeyword)node).Key == "NetworkConfiguration_Connected"))?.Nodes;
                if (nodes != null)
                foreach (NetworkTreeNode node in nodes)
                {
                    foreach (NetworkTreeNode nn in node.Nodes)
                    {
                        nn.Device?.Online();
                    }
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("protocol"))
            {
                foreach (NetworkTreeNode nn in this.networkTreeNode.Nodes)
                {
                    nn.Device?.Online();
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("device"))
            {
                this.networkTreeNode.Device?.Online();
            }
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.networkTreeNode != null && this.networkTreeNode.Key != null;
        }
    }

    /// <summary>
    /// Same scope rules, switching each device offline.
    /// </summary>
    public class OfflineCommandHandler : ICommandHandler
    {
        private NetworkTreeNode networkTreeNode;

        public OfflineCommandHandler(NetworkTreeNode nwNode)
        {
            this.networkTreeNode = nwNode;
        }

        public void Run(CommandViewModel command)
        {
            if (this.networkTreeNode.Key.ToLower().Contains("topology"))
            {
                // A missing connected sibling leaves this null, and nothing is done.
                var nodes = this.networkTreeNode.ParentNode.Nodes.FirstOrDefault(node => (((IKeyword)node).Key == "NetworkConfiguration_Connected"))?.Nodes;
                if (nodes != null)
                foreach (NetworkTreeNode node in nodes)
                {
                    foreach (NetworkTreeNode nn in node.Nodes)
                    {
                        nn.Device?.Offline();
                    }
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("protocol"))
            {
                foreach (NetworkTreeNode nn in this.networkTreeNode.Nodes)
                {
                    nn.Device?.Offline();
                }
            }
            else if (this.networkTreeNode.Key.ToLower().Contains("device"))
            {
                this.networkTreeNode.Device?.Offline();
            }
        }

        public void Update(CommandViewModel command)
        {
            // Uses the same enable rule as the other handlers.
            command.IsEnabled = this.networkTreeNode != null && this.networkTreeNode.Key != null;
        }
    }
}
