/*
 * Builds the Tuning branch of the device tree and is the shared context its child tools are built
 * from. The constructor runs three steps in order: InitResource creates the gain tuning tool and
 * the inertia estimation tool, InitPositionCommandParms wraps two device parameters, and
 * RegisterEvent subscribes to the communication link and the inertia estimation. Connect,
 * disconnect and servo-stop events come back out as this node's own events, and parameter reads
 * and writes go through the resource's ParameterUnit. Most failures are logged through
 * WriteErrorLogMessage and not rethrown, so callers see false, null or a partly filled node.
 * Dispose, also reached through CleanBeforeRemoveToolNode, tears the tools, parameters and event
 * subscribers down.
 */
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    /// <summary>
    /// ASD系統的Tuning，包含Gain調校及自動Tuning
    /// </summary>
    public class SolradexTuning : SolradexNodeBase
    {
        /// <summary>
        /// Node Name Advance
        /// </summary>
        public const string NODE_NAME = "SolradexTuning";

        /// <summary>
        /// The inertia estimation is created for every device type, so this is set after
        /// construction even when it is not listed in the tools and gets no tree child.
        /// </summary>
        public SolradexInertiaEstimation SolradexInertiaEstimation
        {
            get { return solradexInertiaEstimation; }
        }

        /// <summary>
        /// Raised for both Connected and Disconnected, with this node as sender and empty
        /// arguments, so a handler cannot tell which one happened and must read the state from the
        /// resource itself.
        /// </summary>
        public event EventHandler IsOnLineChanged;

        public event EventHandler Device_IdentityChanged;

        /// <summary>
        /// Relays the inertia estimation's ServoStoped, with this node as sender.
        /// </summary>
        public event EventHandler ServoStoped;

        /// <summary>
        /// Object Name Advance
        /// </summary>
        public const string ERROR_TITLE_NAME = "[SolradexTuning]";

        /// <summary>
        /// DeviceName Window 分隔線
        /// </summary>
        public const string WINDOW_SEPARATOR = " ";

        /// <summary>
        /// treeNodeItem that this Object Belong
        /// </summary>
        private ITreeNodeItem sourceNode = null;

        /// <summary>
        /// Null when the constructor got null and again after Dispose; the getters below fall back
        /// to empty or Null values in that case.
        /// </summary>
        private ISolradexResource resource = null;

        public string DeviceName
        {
            get
            {
                if (resource != null)
                {
                    return resource.DeviceName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public SolradexDeviceTypeCode DeviceTypeCode
        {
            get
            {
                if (resource != null)
                {
                    return resource.DeviceTypeCode;
                }
                else
                {
                    return SolradexDeviceTypeCode.Null;
                }
            }
        }

        public SolradexDeviceIdCode DeviceIdCode
        {
            get
            {
                if (resource != null)
                {
                    return resource.DeviceIdCode;
                }
                else
                {
                    return SolradexDeviceIdCode.Null;
                }
            }
        }

        /// <summary>
        /// False when there is no resource.
        /// </summary>
        public bool IsOscilloscopeCapturing
        {
            get
            {
                return resource != null && resource.IsOscilloscopeCapturing;
            }
        }

        /// <summary>
        /// Holds the child tools that AppendTreeNode turns into tree children. Dispose sets it to
        /// null.
        /// </summary>
        private Dictionary<string, IToolNode> tools = new Dictionary<string, IToolNode>();
        /// <summary>
        /// Kept in its own field as well as in tools, because RegisterEvent and Dispose reach it
        /// here whether or not the device type put it in tools.
        /// </summary>
        private SolradexInertiaEstimation solradexInertiaEstimation = null;

        /// <summary>
        /// Holds SmoothConstant and then MovingFilter once InitPositionCommandParms succeeds. It
        /// stays empty when the resource has no ParameterUnit.
        /// </summary>
        private SolradexCollection<SolradexConfigParm> positionCommandParms = new SolradexCollection<SolradexConfigParm>();

        /// <summary>
        /// Wraps parameter group 1, item 8 of the ParameterUnit. It stays null if the ParameterUnit
        /// was missing at construction.
        /// </summary>
        public SolradexConfigParm SmoothConstant
        {
            get;
            private set;
        }

        /// <summary>
        /// Wraps parameter group 1, item 68. It is null under the same conditions as
        /// SmoothConstant.
        /// </summary>
        public SolradexConfigParm MovingFilter
        {
            get;
            private set;
        }

        public SolradexCollection<SolradexConfigParm> PositionCommandParms
        {
            get { return positionCommandParms; }
        }

        public SolradexTuning(ISolradexResource resource): base(resource)
        {
            try
            {
                if (resource != null)
                {
                    this.resource = resource;
                    // Must run before RegisterEvent, which subscribes to solradexInertiaEstimation and
                    // would log it as null otherwise.
                    InitResource();
                    // If ParameterUnit is null, this only logs, and SmoothConstant, MovingFilter
                    // and the collection stay unset or empty.
                    InitPositionCommandParms();
                    RegisterEvent();
                }
                else
                {
                    // With a null resource no tools are created, so AppendTreeNode later adds no
                    // children.
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource is null");
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and swallowed, so the caller still gets an object
                // that may be only partly set up.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        #region Method
        /// <summary>
        /// Also runs from CleanBeforeRemoveToolNode, so every step is null-guarded to survive a
        /// second call.
        /// </summary>
        public override void Dispose()
        {
            #region Clear Tools
            // Each tool is cleaned before the dictionary is dropped, so child nodes release their
            // own state first.
            if (this.tools != null)
            {
                foreach (KeyValuePair<string, IToolNode> childNodePair in this.tools)
                {
                    if (childNodePair.Value != null)
                    {
                        childNodePair.Value.CleanBeforeRemoveToolNode();
                    }
                }

                this.tools = null;
            }
            #endregion

            #region Clear Node Data

            if (positionCommandParms != null)
            {
                foreach (SolradexConfigParm solradexConfigParm in positionCommandParms)
                {
                    if (solradexConfigParm != null)
                    {
                        solradexConfigParm.Dispose();
                    }
                }
                this.positionCommandParms = null;
            }

            if (this.solradexInertiaEstimation != null)
            {
                this.solradexInertiaEstimation.CleanBeforeRemoveToolNode();
                this.solradexInertiaEstimation = null;
            }

            if (this.SmoothConstant != null)
            {
                this.SmoothConstant.Dispose();
                this.SmoothConstant = null;
            }

            if (this.MovingFilter != null)
            {
                this.MovingFilter.Dispose();
                this.MovingFilter = null;
            }

            this.sourceNode = null;
            this.resource = null;

            // Clearing the event fields drops every subscriber, so the disposed node holds no
            // references to outside listeners.
            this.IsOnLineChanged = null;
            this.Device_IdentityChanged = null;
            this.ServoStoped = null;

            // The base cleanup runs last, after this class has released what it owns.
            base.Dispose();
            #endregion
        }

        /// <summary>
        /// The finalizer only takes the base's own cleanup: the child tools and parameters may be
        /// bound to views or finalized already, and are not touched from the finalizer thread.
        /// </summary>
        ~SolradexTuning()
        {
            Dispose(false);
        }

        /// <summary>
        /// Public, but running it a second time makes Dictionary.Add throw on the existing
        /// "SolradexGainTuning" key; the exception is caught and logged, and the later tools are
        /// not added.
        /// </summary>
        public void InitResource()
        {
            try
            {
                tools.Add("SolradexGainTuning", new SolradexGainTuning(this));

                solradexInertiaEstimation = new SolradexInertiaEstimation(this);

                // Only the A3 device type lists inertia estimation as a tool, so only A3 shows it
                // in the tree.
                if (resource.DeviceTypeCode == SolradexDeviceTypeCode.A3)
                {
                    tools.Add("SolradexInertiaEstimation", solradexInertiaEstimation);
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        private void InitPositionCommandParms()
        {
            try
            {
                // GetParameter is only reached when ParameterUnit exists; both wrappers are added
                // to PositionCommandParms in this order.
                if (resource.ParameterUnit != null)
                {
                    SmoothConstant = new SolradexConfigParm(resource.ParameterUnit.GetParameter(1, 8));
                    MovingFilter = new SolradexConfigParm(resource.ParameterUnit.GetParameter(1, 68));
                    this.PositionCommandParms.Add(SmoothConstant);
                    this.PositionCommandParms.Add(MovingFilter);
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Registers the event.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                if (resource.Communication != null)
                {
                    // Connected is registered through WeakEventHandler, which receives both the
                    // add and the remove lambda for the subscription and calls
                    // Resource_IsOnLineChanged on this listener.
                    WeakEventHandler.Register
                        <ISolradexCommunication, SolradexTuning>
                        (
                        resource.Communication,
                        (source, eventHandler) => source.Connected += eventHandler,
                        (source, eventHandler) => source.Connected -= eventHandler,
                        this,
                        (Listener, sender, eventArgs) => Listener.Resource_IsOnLineChanged(sender, eventArgs)
                        );

                    // Disconnected is routed to the same handler as Connected, which is why
                    // IsOnLineChanged carries no direction.
                    WeakEventHandler.Register
                        <ISolradexCommunication, SolradexTuning>
                        (
                        resource.Communication,
                        (source, eventHandler) => source.Disconnected += eventHandler,
                        (source, eventHandler) => source.Disconnected -= eventHandler,
                        this,
                        (Listener, sender, eventArgs) => Listener.Resource_IsOnLineChanged(sender, eventArgs)
                        );
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource.Communication is null");
                }

                if (this.SolradexInertiaEstimation != null)
                {
                    // Unlike the communication events this is a direct subscription, so the
                    // inertia estimation holds a reference back to this node.
                    this.SolradexInertiaEstimation.ServoStoped += new EventHandler(SolradexInertiaEstimation_ServoStoped);
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "SolradexInertiaEstimation is null");
                }

            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Refreshes the wrapped parameter item from the device through ParameterUnit.GetValue. It
        /// returns false if the parameter, the resource or the ParameterUnit is missing, or if an
        /// exception is thrown.
        /// </summary>
        public bool UploadSolradexConfigParmFromDevice(SolradexConfigParm parm)
        {
            bool result = false;
            try
            {
                if (parm != null && resource != null && resource.ParameterUnit != null)
                {
                    IParameterItem parmItem = parm.Parameter;
                    result = resource.ParameterUnit.GetValue(ref parmItem, false);
                }
                else
                {
                    // Logs each missing prerequisite separately. The ParameterUnit check is an
                    // else-if because it cannot be read when the resource itself is null.
                    if (parm == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parm is null");
                    }
                    if (resource == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource is null");
                    }
                    else if (resource.ParameterUnit == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
            return result;
        }

        /// <summary>
        /// value is set to null before the try block, so a missing resource, a missing
        /// ParameterUnit or an exception leaves it null.
        /// </summary>
        public bool UploadConfigurationData(out object value, int groupNum, int itemNum, SolradexConfigurationDataItem dataType)
        {
            bool result = true;
            value = null;
            try
            {
                if (resource != null && resource.ParameterUnit != null)
                {
                    resource.ParameterUnit.GetConfigurationData(out value, groupNum, itemNum, dataType, true);
                }
                else
                {
                    if (resource == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource is null");
                    }
                    else if (resource.ParameterUnit == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
            return result;
        }

        /// <summary>
        /// Writes the parameter's buffered value to the device. It returns false when a
        /// prerequisite is missing, or when the parameter item is null or its buffer text is
        /// flagged as a format error or out of range.
        /// </summary>
        public bool DownloadSolradexConfigParmToDevice(SolradexConfigParm parm)
        {
            bool result = false;
            try
            {
                if (parm != null && resource != null && resource.ParameterUnit != null)
                {
                    IParameterItem parmItem = parm.Parameter;
                    if (parmItem == null || parmItem.IsBufferValueTextFormatErrorOrOutOfRange)
                    {
                        // This rejection is not logged and the device is not contacted.
                        result = false;
                    }
                    else
                    {
                        result = resource.ParameterUnit.SetValue(ref parmItem, false);
                    }
                }
                else
                {
                    if (parm == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parm is null");
                    }
                    if (resource == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource is null");
                    }
                    else if (resource.ParameterUnit == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "resource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
            return result;
        }

        /// <summary>
        /// Appends the tree node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            try
            {
                if (sourceNode != null)
                {
                    this.sourceNode = sourceNode;

                    // The glyph comes from a pack URI in the PelreLin.DranoVel.PI assembly, and
                    // the node Key is set to "CMS_Tuning".
                    this.sourceNode.Glyph = new BitmapImage(new Uri(@"/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Tuning/CMS_Tuning.ico", UriKind.Relative));
                    this.sourceNode.Key = "CMS_Tuning";

                    // Each tool gets a child node. The two known tool names map to fixed keys, for
                    // example "SolradexGainTuning" to "CMS_GainTuning", and any other tool uses
                    // its Name as its Key.
                    foreach (IToolNode toolNode in tools.Values)
                    {
                        TreeNodeItem childNode = null;

                        if (toolNode.Name == "SolradexGainTuning")
                        {
                            childNode = new TreeNodeItem(toolNode.Name) { Key = "CMS_GainTuning" };
                        }
                        else if (toolNode.Name == "SolradexInertiaEstimation")
                        {
                            childNode = new TreeNodeItem(toolNode.Name) { Key = "CMS_InertiaEstimation" };
                        }
                        else
                        {
                            childNode = new TreeNodeItem(toolNode.Name) { Key = toolNode.Name };
                        }

                        // The tool fills in its child node before that node is added under this
                        // one.
                        toolNode.AppendTreeNode(childNode);
                        this.sourceNode.Nodes.Add(childNode);
                    }

                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "sourceNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Cleans the before remove tool node.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            // Base cleanup runs first, then Dispose releases the tools, parameters and
            // subscribers.
            base.CleanBeforeRemoveToolNode();
            Dispose();
        }
        private void Resource_IsOnLineChanged(object sender, System.EventArgs e)
        {
            // Re-raises the event with this node as sender, so listeners never see the
            // communication object.
            IsOnLineChanged?.Invoke(this, System.EventArgs.Empty);
        }
        private void Device_DataChanged(IDevice Device, DeviceEventArgs args)
        {
            Device_IdentityChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void SolradexInertiaEstimation_ServoStoped(object sender, EventArgs e)
        {
            // Forwards the inertia estimation's servo stop with this node as sender.
            ServoStoped?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Names the direct caller from stack frame 1 and builds ownTitle + type name + "/" +
        /// method name + " " + otherMessage. For example, the constructor's null check logs
        /// "[SolradexTuning]SolradexTuning/.ctor resource is null".
        /// </summary>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, String ownTitle = "", String otherMessage = "", Exception ex = null)
        {
            System.Reflection.MethodBase methodBase = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();

            String message = ownTitle + methodBase.ReflectedType.Name + "/" + methodBase.Name + " " + otherMessage;

            // Both branches write only when needWriteToLogFile is true; with an exception, the
            // LogService.Error overload that takes it is used.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }
            }
        }
        #endregion
    }
}
