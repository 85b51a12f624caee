/*
 * Listens on one endpoint and accepts clients on a dedicated thread. Each accepted socket is
 * wrapped in a TcpTunnel, added to tcpTunnels and announced through TunnelsChanged. A scan loop
 * started at construction disposes tunnels whose socket no longer reports connected;
 * TcpTunnel.Dispose removes itself from that list under the same lock. The accept thread, scan
 * loop, Close and tunnel disposal all lock tcpTunnels, and serverStatus Failed, set in Dispose,
 * ends both loops. Every constructed server joins a static registry, which the TreeNode helpers
 * render as a WinForms tree of servers and their tunnels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Communication.Connector
{
    public class TcpServer : IDisposable
    {
        public const string TYPE = "TCP-Server";

        /// <summary>
        /// Tcp socket server work state.
        /// </summary>
        public enum SocketStatus
        {
            /// <summary>
            /// Unlisten is set at the start of StartListen. Listening means the thread is blocked
            /// in AcceptSocket, and Listened means a socket was just accepted.
            /// </summary>
            Unlisten = 0,
            Listening = 1,
            Listened = 2,
            Failed = 3,
        }

        /// <summary>
        /// Tcp tunnels change event handler.
        /// </summary>
        /// <param name="tunnel">TCP tunnels.</param>
        public delegate void TunnelsChangedHandler(TcpServer server, TcpTunnel tunnel);
        /// <summary>
        /// Raised on the accept thread once for each accepted tunnel, and not when a tunnel is
        /// removed. Handlers therefore do not run on the UI thread.
        /// </summary>
        public event TunnelsChangedHandler TunnelsChanged;

        /// <summary>
        /// Tcp socket sever object.
        /// </summary>
        protected System.Net.Sockets.TcpListener tcpListener;

        internal System.Net.IPEndPoint serverEP;
        /// <summary>
        /// Tcp socket sever IP address And Port.
        /// </summary>
        public System.Net.IPEndPoint ServerEP { get { return serverEP; } }

        /// <summary>
        /// Live list of open tunnels. Code that changes or walks it locks on the list itself.
        /// </summary>
        internal List<TcpTunnel> tcpTunnels = new List<TcpTunnel>();
        protected List<TcpTunnel> TcpTunnels { get { return tcpTunnels; } }
        /// <summary>
        /// These values are read when each tunnel is created, so a change affects only tunnels
        /// accepted afterwards.
        /// </summary>
        public int SendTimeout { get; set; }
        public int ReceiveTimeout { get; set; }

        private System.Threading.Thread autoListenThread;
        /// <summary>
        /// Returns a snapshot array, so callers can iterate it while the server adds or removes
        /// tunnels.
        /// </summary>
        public TcpTunnel[] Tunnels { get { return tcpTunnels.ToArray(); } }
        public int TunnelsCount { get { return tcpTunnels.Count; } }
        public string Type
        {
            get
            {
                return TYPE;
            }
        }

        public string Description
        {
            get;
            set;
        }
        protected SocketStatus serverStatus;


        /// <summary>
        /// initialization TCP server connection 
        /// </summary>
        /// <param name="ipEndPoint"></param>
        public TcpServer(System.Net.IPEndPoint ipEndPoint, int receiveTimeout = 0, int sendTimeout = 0)
        {
            serverEP = ipEndPoint;
            this.SendTimeout = sendTimeout;
            this.ReceiveTimeout = receiveTimeout;
            // Binding happens here. If the endpoint is in use, the SocketException leaves the
            // constructor before the server joins the registry or the scan loop starts.
            tcpListener = new System.Net.Sockets.TcpListener(serverEP); // 设IP和端口
            tcpListener.Start();
            // Starts the accept thread, then registers the server, then hands ScanTunnelLoop to
            // ThreadHelper.Start.
            StartListen();
            tcpServers.Add(this);
            Threading.ThreadHelper.Start(ScanTunnelLoop);
        }

        /// <summary>
        /// Tcp socket sever IP address And Port.
        /// </summary>
        /// <param name="strIP">example: "192.168.9.254:8800"</param>
        public TcpServer(string strIP, int receiveTimeout = 0, int sendTimeout = 0)
        {
            string[] ipPort = strIP.Split(':');    // 当一个字符串用冒号分开之后得到两个字符串
            serverEP = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(ipPort[0]), int.Parse(ipPort[1]));  // 解析出IP地址和端口号，并将端口号从string转换成int类型
            this.SendTimeout = sendTimeout;
            this.ReceiveTimeout = receiveTimeout;
            tcpListener = new System.Net.Sockets.TcpListener(serverEP);    //设置IP和端口
            tcpListener.Start();
            StartListen();
            tcpServers.Add(this);
            Threading.ThreadHelper.Start(ScanTunnelLoop);
        }

        /// <summary>
        /// Close tcp socket work.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Order matters: Close stops accepting and closes the tunnels before the listener
                // stops. Setting Failed then ends both loops at their next check, and removing the
                // server from the registry drops it from the tree. Any exception is swallowed.
                Close();
                if (tcpListener != null)
                {
                    tcpListener.Stop();
                    tcpListener = null;
                }
                serverStatus = SocketStatus.Failed;
                tcpServers.Remove(this);
                this.autoListenThread.Abort();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Start listen tcp client's connection request.
        /// </summary>
        public void StartListen()
        {
            try
            {
                serverStatus = SocketStatus.Unlisten;
                tcpListener.Start();
                // A new accept thread is created only when none is alive, so repeated calls do not
                // start a second one.
                if (autoListenThread == null || !autoListenThread.IsAlive)
                {
                    autoListenThread = new System.Threading.Thread(ListenThread);
                    autoListenThread.Name = "Server listen at " + serverEP.ToString();
                    autoListenThread.Start();
                }
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// Stop listen tcp client's connection request.
        /// </summary>
        public void StopListen()
        {
            try
            {
                if (autoListenThread != null && autoListenThread.IsAlive)
                {
                    try
                    {
                        // Stopping the listener makes a blocked AcceptSocket throw, which ends
                        // ListenThread through its catch.
                        tcpListener.Stop();
                        autoListenThread.Abort();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// Listen tcp client's connection request.
        /// </summary>
        protected virtual void ListenThread()
        {
            try
            {
                // Failed is set only on disposal, so otherwise the loop ends when AcceptSocket throws,
                // which the catch records.
                while (serverStatus != SocketStatus.Failed)
                {
                    serverStatus = SocketStatus.Listening;
                    // Blocks until a client connects.
                    System.Net.Sockets.Socket socket = tcpListener.AcceptSocket(); //接受连接
                    serverStatus = SocketStatus.Listened;

                    // The tunnel's constructor raises OnOpen and starts its receive thread before
                    // the tunnel is added to the list.
                    TcpTunnel tunnel = new TcpTunnel(this, socket, this.ReceiveTimeout, this.SendTimeout);
                    lock (tcpTunnels) { tcpTunnels.Add(tunnel); }
                    OnTunnelsChanged(tunnel);
                    Time.Delay_ms(1, true);
                }
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        public void Close()
        {
            // Stopping the listener first means no tunnel is added while the others are being
            // closed. Closed tunnels stay in the list until the scan loop sees them disconnected
            // and disposes them.
            StopListen();


            // Iterates the live list under its lock, so no tunnel is added or removed meanwhile.
            lock (tcpTunnels)
            foreach (var tunnel in tcpTunnels)
            {
                tunnel.Close();
            }
        }

        /// <summary>
        /// 签测各Tunnel状态线，关闭处于无连接状态的Tunnels;
        /// 备注：诸如用TCP工具测试数据源连接时，测试工具关闭后，无法实时清除连接失效的Tunnel。
        /// </summary>
        private void ScanTunnelLoop()
        {
            while (this.serverStatus != SocketStatus.Failed)
            {
                try
                {
                    // Dispose removes the tunnel from this same list under the same lock, which
                    // succeeds because Monitor is re-entrant. The i-- then re-checks the element
                    // that moved into slot i. For example, with [A, B, C] and B disconnected at i
                    // = 1, the list becomes [A, C], i goes back to 0 and then to 1, and C is
                    // checked.
                    lock (tcpTunnels)
                    for (int i = 0; i < tcpTunnels.Count; i++)
                    {
                        var tunnel = tcpTunnels[i];
                        if (!tunnel.IsConnected)
                        {
                            tunnel.Dispose();
                            i--;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorProcessor.Record(ex);
                }
                // A client that drops without notice stays listed until a later pass sees its
                // socket disconnected.
                Time.Delay_ms(1000, false);
            }
        }

        protected void OnTunnelsChanged(TcpTunnel tunnel)
        {
            if(TunnelsChanged != null)
            {
                TunnelsChanged(this, tunnel);
            }
        }

        /// <summary>
        /// Registry of every constructed server: the constructor adds to it and Dispose removes
        /// from it.
        /// </summary>
        private static List<TcpServer> tcpServers = new List<TcpServer>();

        /// <summary>
        /// Node of TCP-Server.
        /// </summary>
        /// <param name="nodes">Parent of TreeNode node.</param>
        /// <param name="serverImageIndex">Index of TCP server image.</param>
        /// <param name="tunnelImageIndex">Index of TCP tunnel image.</param>
        public static void TreeNode(TreeNodeCollection nodes, int serverImageIndex = -1, int tunnelImageIndex = -1)
        {
            // Reuses the first child whose text contains "TCP-Server". Otherwise it creates a
            // header labelled with the server count, for example "TCP-Server [2]" for two servers.
            // A reused header keeps its old count label.
            TreeNode node = null;
            foreach (TreeNode n in nodes)
            {
                if (n.Text.IndexOf(TYPE) >= 0)
                {
                    node = n;
                    break;
                }
            }
            if (node == null)
            {
                node = new TreeNode("TCP-Server [" + tcpServers.Count.ToString() + "]");
                if (serverImageIndex >= 0)
                {
                    node.ImageIndex = node.SelectedImageIndex = serverImageIndex;
                }
                // The new header has no children yet, so the ref overload goes straight to
                // building the server nodes.
                TreeNode(ref node, serverImageIndex, tunnelImageIndex);
                nodes.Add(node);
            }
            else
            {
                TreeNode(ref node, serverImageIndex, tunnelImageIndex);
            }
        }

        /// <summary>
        /// Node of TCP-Server.
        /// </summary>
        /// <param name="node">TreeNode node.</param>
        /// <param name="serverImageIndex">Index of TCP server image.</param>
        /// <param name="tunnelImageIndex">Index of TCP tunnel image.</param>
        public static void TreeNode(ref TreeNode node, int serverImageIndex = -1, int tunnelImageIndex = -1)
        {
            // A null node gets a new header labelled TYPE and is filled. A node that has children
            // is rebuilt only if something differs: the server count, a server no longer
            // registered, a tunnel count, or a tunnel no longer listed. If nothing differs, it
            // returns untouched and the count labels are not refreshed.
            if (node == null)
            {
                node = new TreeNode(TYPE);
            }
            else
            {
                bool flag = false;
                if (node.Nodes.Count > 0)
                {
                    // For example, two registered servers under two child nodes are compared one
                    // by one, while three servers under two nodes force a rebuild at once.
                    if (tcpServers.Count == node.Nodes.Count)
                    {
                        foreach (TreeNode serverNode in node.Nodes)
                        {
                            TcpServer s = (TcpServer)serverNode.Tag;
                            if ((serverNode.Tag is TcpServer) && (tcpServers.IndexOf(s) < 0))
                            {
                                flag = true;
                            }
                            if (s.tcpTunnels.Count == serverNode.Nodes.Count)
                            {
                                foreach (TreeNode tunnelNode in serverNode.Nodes)
                                {
                                    if ((tunnelNode.Tag is TcpTunnel) && s.tcpTunnels.IndexOf((TcpTunnel)tunnelNode.Tag) < 0)
                                    {
                                        flag = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                flag = true;
                            }

                            if (flag)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = true;
                    }

                    if (flag)
                    {
                        // Any difference clears and rebuilds the whole subtree instead of patching
                        // single nodes.
                        node.Nodes.Clear();
                    }
                    else
                    {
                        return;
                    }
                }
            }

            foreach (TcpServer server in tcpServers)
            {
                TreeNode serverNode = new TreeNode("TCP-Server:" + server.ServerEP.ToString() + " [" + server.tcpTunnels.Count.ToString() + "]");
                serverNode.Tag = server;
                if (serverImageIndex >= 0)
                {
                    serverNode.ImageIndex = serverNode.SelectedImageIndex = serverImageIndex;
                }
                node.Nodes.Add(serverNode);

                foreach (TcpTunnel tunnel in server.tcpTunnels)
                {
                    TreeNode tunnelNode = new TreeNode(tunnel.Name + " - " + tunnel.Description);
                    tunnelNode.Tag = tunnel;
                    if (tunnelImageIndex >= 0)
                    {
                        tunnelNode.ImageIndex = tunnelNode.SelectedImageIndex = tunnelImageIndex;
                    }
                    serverNode.Nodes.Add(tunnelNode);
                }
            }
        }
    }
}
