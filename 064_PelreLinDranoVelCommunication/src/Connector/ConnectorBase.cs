/*
 * Keeps a process-wide registry of connection objects and gives each one the same shape: open and
 * close, lifecycle and data events, lazily created setup, operation and recorder windows, and a
 * right-click menu that opens them. Every instance adds itself to the static list in its
 * constructor and leaves it only through Dispose. The Name setter and the TreeNode helpers read
 * that list, the first to number duplicate names and the second to mirror the registry in a
 * WinForms tree. Subclasses do the transport work and report it by calling the protected On...
 * methods, which either hand the event to Threading.InvokeHelper or raise it directly.
 */
using System;
using System.Windows.Forms;
using PelreLin.DIAStudio.Handler;
using PelreLin.DranoVel.Security;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

namespace PelreLin.DranoVel.Communication.Connector
{
    public abstract class ConnectorBase : IDisposable
    {
        #region Private Property

        public static readonly string TYPE = "Connector";
        /// <summary>
        /// Registry shared by connectors of every subclass; filled by the constructor, emptied only
        /// by Dispose, and read by Name, Connectors, ConnectorsCount and TreeNode.
        /// </summary>
        private static List<ConnectorBase> connectors = new List<ConnectorBase>();
        /// <summary>
        /// Default cap on queued receive chunks, copied into maxReceiveBuffer; a subclass's receive
        /// loop drops the oldest chunks beyond it.
        /// </summary>
        private const int BUFFER_DATA_MAX = 100;
        #endregion //Private Property

        #region Protected Property
        /// <summary>
        /// Backing fields for SetupForm and OperationForm. They are protected internal so a
        /// subclass can put its own window here, and they are recreated when null or disposed.
        /// </summary>
        protected internal Form frmSetupWindow = null;
        protected internal Form frmOperationWindow = null;
        protected string name;
        #endregion //Protected Property

        #region public Property
    
        [Browsable(true)]
        [Description("是否已連線。")]
        [Category("Connector")]
        public abstract bool IsConnected { get; }


        [Browsable(true)]
        [Description("取得此類別的類型。")]
        [Category("Connector")]
        public abstract string Type { get; }

        public abstract void Open();

        public abstract void Close();

        [Browsable(true)]
        [Description("通訊端口的用途。譬如: 機台名.PLC3.TCP , Robot.Axis5.RS-232, Robot3.Tcp ... 等。")]
        [Category("Connector")]
        public string Name { get => name;
            // Stores the name, then renames every registered connector that now shares it to the
            // value plus its index. For example, two connectors both set to "PLC" become "PLC[0]"
            // and "PLC[1]", in registry order. Only exact matches are counted, so a name that
            // already carries a suffix is not matched again. The constructor passes an empty name
            // by default, so unnamed connectors are numbered the same way.
            set
            {
                this.name = value;

                List<ConnectorBase> sameNames = new List<ConnectorBase>();
                foreach (ConnectorBase connector in connectors.ToArray())
                {
                    if (connector.name == value)
                        sameNames.Add(connector);
                }
                if (sameNames.Count > 1)
                {
                    for (int i = 0; i < sameNames.Count; i++)
                    {
                        sameNames[i].name = value + "[" + i + "]";
                    }
                }
            } }


        [Browsable(true)]
        [Description("通訊端口的描述。譬如: 機台名.PelreLin.DranoVel.SOLRADEX.A3.CN4, PelreLin.DranoVel.GMC.MS.Ethernet, PelreLin.DranoVel.GMC.MS.USB, ...等。")]
        [Category("Connector")]
        public virtual string Description { get; set; }

        [Browsable(false)]
        public Recorder Recorder { get; protected internal set; }

        [Browsable(false)]
        public virtual Form SetupForm
        {
            get
            {
                // The window is rebuilt whenever it has been disposed, so callers can Show the
                // returned form again after a user has closed it.
                if (frmSetupWindow == null || frmSetupWindow.IsDisposed)
                {
                    frmSetupWindow = new Form();
                }
                return frmSetupWindow;
            }
        }



        [Browsable(false)]
        public virtual Form OperationForm
        {
            get
            {
                if (frmOperationWindow == null || frmOperationWindow.IsDisposed)
                {
                    frmOperationWindow = new Form();
                }
                return frmOperationWindow;
            }
        }

        [Browsable(false)]
        public static IList<ConnectorBase> Connectors
        {
            // Read-only wrapper over the live registry, so later additions and removals show
            // through it.
            get { return connectors.AsReadOnly(); }
        }
        public static int ConnectorsCount
        {
            get { return connectors.Count; }
        }
        #endregion //public Property

        #region Public Event

        public event EventHandler Opened;
        public event EventHandler Closed;
        public event BytesEventHandler DataSended;
        public event BytesEventHandler DataReceiving;
        public event BytesEventHandler DataReceived;

        #endregion //Public Event
        /// <summary>
        /// Raised first by Dispose; the context menu subscribes to it to free itself.
        /// </summary>
        protected event EventHandler Disposing;

        /// <summary>
        /// Milliseconds that ResetConnect waits between Close and Open.
        /// </summary>
        protected int resetDelay = 100;
        /// <summary>
        /// Chunks received by a subclass's background reader, waiting for a Receive call;
        /// maxReceiveBuffer bounds how many are kept.
        /// </summary>
        protected internal Queue<byte[]> receiveQueueData = new Queue<byte[]>();
        protected internal int maxReceiveBuffer = BUFFER_DATA_MAX;


        /// <summary>
        /// Registers the new instance; the IndexOf check keeps a second entry of the same object
        /// out of the list.
        /// </summary>
        protected ConnectorBase()
        {
            if (connectors.IndexOf(this) < 0)
            {
                connectors.Add(this);
            }
        }

        /// <summary>
        /// The static registry keeps every registered connector reachable, so the collector
        /// finalizes only instances that Dispose has already removed. Exceptions from calling
        /// Dispose again are swallowed.
        /// </summary>
        ~ConnectorBase()
        {
            try
            {
                Dispose();
            }
            catch 
            {

            }
        }

        /// <summary>
        /// Reconnects by closing, waiting resetDelay milliseconds (100 by default) and opening
        /// again, all under the instance lock. The shown subclasses take the same lock in Open;
        /// Monitor locks are reentrant, so the nested lock does not block.
        /// </summary>
        public virtual void ResetConnect()
        {
            lock (this)
            {
                Close();
                Time.Delay_ms(resetDelay, false);
                Open();
            }
        }

        #region Protected Method

        /// <summary>
        /// Pattern shared by the On... methods. Nothing happens when there are no subscribers. When
        /// InvokeHelper reports support, the private one-argument overload is passed to it and
        /// raises the event with this and null arguments, so the sender and e given here are used
        /// only on the direct path.
        /// </summary>
        protected void OnOpen(object sender, EventArgs e)
        {
            if (Opened != null)
            {
                if (Threading.InvokeHelper.IsSupported)
                {
                    Threading.InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(OnOpen), null, false);
                }
                else
                    Opened(sender, e);
            }
        }



        protected void OnClosed(object sender, EventArgs e)
        {
            if (Closed != null)
            {
                if (Threading.InvokeHelper.IsSupported)
                {
                    Threading.InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(OnClosed), null, false);
                }
                else
                    Closed(sender, e);
            }
        }

        /// <summary>
        /// Passes data as the callback state; the private overload casts it back to byte[].
        /// </summary>
        protected void OnDataSend(object sender, byte[] data)
        {
            if (this.DataSended != null)
            {
                if (Threading.InvokeHelper.IsSupported)
                {
                    Threading.InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(OnDataSend), data, false);
                }
                else
                    DataSended(sender, data);
            }
        }


        /// <summary>
        /// Unlike OnOpen and OnDataSend, the direct path here uses this as the sender and ignores
        /// the sender argument.
        /// </summary>
        protected void OnDataReceiving(object sender, byte[] data)
        {
            if (DataReceiving != null)
            {
                if (Threading.InvokeHelper.IsSupported)
                {
                    Threading.InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(OnDataReceiving), data, false);
                }
                else
                    DataReceiving(this, data);
            }
        }

        protected void OnDataReceived(object sender, byte[] data)
        {
            if (DataReceived != null)
            {
                if (Threading.InvokeHelper.IsSupported)
                {
                    Threading.InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(OnDataReceived), data, false);
                }
                else
                    DataReceived(this, data);
            }
        }

        /// <summary>
        /// Raises Disposing synchronously, without InvokeHelper, and with a null EventArgs.
        /// </summary>
        protected void OnDispose()
        {
            if (Disposing != null)
                Disposing(this, null);
        }
        #endregion //Protected Method

        #region private method

        /// <summary>
        /// Callback for InvokeHelper; o is ignored and the event gets this and null.
        /// </summary>
        private void OnOpen(object o)
        {
            Opened?.Invoke(this, null);

        }

        private void OnClosed(object o)
        {
            if (Closed != null)
            {
                Closed(this, null);
            }
        }


        private void OnDataSend(object o)
        {
            DataSended?.Invoke(this, (byte[])o);
        }

        private void OnDataReceiving(object o)
        {
            DataReceiving?.Invoke(this, (byte[])o);
        }

        private void OnDataReceived(object o)
        {
            DataReceived?.Invoke(this, (byte[])o);
        }
        #endregion //private method



        #region Public Method



        /// <summary>
        /// Order matters here. Disposing fires first, so the menu is released even if Close then
        /// throws. Close runs before the handlers are cleared, so a Closed event raised inside a
        /// subclass's Close still reaches its subscribers. The instance then leaves the registry,
        /// and any failure after the Disposing step goes to ErrorProcessor.Record.
        /// </summary>
        public virtual void Dispose()
        {
            try { OnDispose(); } catch { }
            try
            {
                Close();
                this.Opened = this.Closed = null;
                this.DataSended = this.DataReceived = null;
                if (connectors.IndexOf(this) >= 0)
                {
                    connectors.Remove(this);
                }
            }
            catch (Exception e)
            {
                ErrorProcessor.Record(e);
            }
        }

        /// <summary>
        /// Created on first access to ContextMenuStrip and disposed through the Disposing event.
        /// </summary>
        private ContextMenuStrip contextMenuStrip = null;
        private RecorderWindow recorderWindow;

        [Browsable(false)]
        public virtual Form RecorderForm
        {
            // Casts this to IConnector, so a subclass that does not implement that interface gets
            // an InvalidCastException here; the shown subclasses implement it.
            get
            {
                if (this.recorderWindow == null || this.recorderWindow.IsDisposed)
                {
                    this.recorderWindow = new RecorderWindow((IConnector)this);
                }
                return this.recorderWindow;
            }
        }

        [Browsable(false)]
        public virtual ContextMenuStrip ContextMenuStrip
        {
            get
            {
                // The menu is built once. The Disposing subscription is added in the same branch,
                // so it is attached exactly once, together with the menu it cleans up.
                if (contextMenuStrip == null)
                {
                    this.Disposing += ConnectorBase_Disposing;
                    ToolStripMenuItem showSetupWindowToolStripMenuItem = new ToolStripMenuItem();
                    ToolStripMenuItem showRecorderWindowWindowToolStripMenuItem = new ToolStripMenuItem();

                    //
                    // showSetupWindowToolStripMenuItem
                    // 
                    showSetupWindowToolStripMenuItem.Name = "showSetupWindowToolStripMenuItem";
                    showSetupWindowToolStripMenuItem.Size = new Size(212, 22);
                    showSetupWindowToolStripMenuItem.Text = "Show &Setup Window";
                    showSetupWindowToolStripMenuItem.Click += showSetupWindowToolStripMenuItem_Click;

                    //
                    // showRecorderWindowWindowToolStripMenuItem
                    // 
                    showRecorderWindowWindowToolStripMenuItem.Name = "showRecorderWindowToolStripMenuItem";
                    showRecorderWindowWindowToolStripMenuItem.Size = new Size(212, 22);
                    showRecorderWindowWindowToolStripMenuItem.Text = "Show &Recorder Window";
                    showRecorderWindowWindowToolStripMenuItem.Click += showRecorderWindowToolStripMenuItem_Click;

                    // Connector
                    //
                    this.contextMenuStrip = new ContextMenuStrip();
                    this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                    showSetupWindowToolStripMenuItem,showRecorderWindowWindowToolStripMenuItem});
                    this.contextMenuStrip.Name = "ConnectorsMenuStrip";
                    this.contextMenuStrip.Size = new Size(213, 48);

                }
                return contextMenuStrip;
            }
        }


        private void showSetupWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetupForm.Show();
                // Flips TopMost and at once flips it back, so the value ends where it started
                // (false goes to true, then back to false).
                this.SetupForm.TopMost = !(this.SetupForm.TopMost = !this.SetupForm.TopMost);
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }
        private void showRecorderWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.RecorderForm.Show();
                // Reads the recorderWindow field, which the RecorderForm getter on the line above
                // has just created or confirmed.
                this.recorderWindow.TopMost = !(this.recorderWindow.TopMost = !this.recorderWindow.TopMost);
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        private void ConnectorBase_Disposing(object sender, EventArgs e)
        {
            try
            {
                if (contextMenuStrip != null)
                {
                    contextMenuStrip.Items.Clear();
                    contextMenuStrip.Dispose();
                }
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// Finds the first child whose text contains "Connector", so a label like "Connector [3]"
        /// still matches. If none exists it creates and adds one, then fills or refreshes it
        /// through the ref overload.
        /// </summary>
        public static void TreeNode(TreeNodeCollection nodes, int imageIndex = -1)
        {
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
                node = new TreeNode(TYPE);
                TreeNode(ref node, imageIndex);
                nodes.Add(node);
            }
            else
            {
                TreeNode(ref node, imageIndex);
            }
        }
        /// <summary>
        /// Rebuilds the children only when they no longer mirror the registry. If the node has
        /// children, their count equals the connector count and every child's connector is still
        /// registered, it returns at once and leaves the label alone. For example, with 3
        /// connectors and a node holding 2 children, the children are cleared, 3 are added and the
        /// text becomes "Connector [3]". A node with no children, or a null node replaced by a new
        /// one, is always filled.
        /// </summary>
        public static void TreeNode(ref TreeNode node, int imageIndex = -1)
        {
            if (node == null)
            {
                node = new TreeNode(TYPE);
            }
            else
            {
                bool isClear = false;
                if (node.Nodes.Count > 0)
                {
                    if (connectors.Count == node.Nodes.Count)
                    {
                        foreach (TreeNode n in node.Nodes)
                        {
                            if ((n.Tag is ConnectorBase) && (connectors.IndexOf((ConnectorBase)n.Tag) < 0))
                                isClear = true;
                        }

                    }
                    else
                    {
                        isClear = true;
                    }
                    if (isClear)
                    {
                        node.Nodes.Clear();
                    }
                    else
                    {
                        return;
                    }
                }
            }

            foreach (var connector in connectors)
            {
                // The label combines Type, the raw name field and Description, for example
                // "TCP-Client : PLC - host:port". Tag keeps the connector so the check above can
                // match it.
                TreeNode tn = new TreeNode(connector.Type + " : " + connector.name + " - " + connector.Description);
                tn.Tag = connector;
                if (imageIndex >= 0)
                {
                    tn.ImageIndex = imageIndex;
                }
                node.Nodes.Add(tn);
            }
            node.Text = TYPE + " [" + connectors.Count + "]";
        }






        #endregion //Public Method
    }
}
