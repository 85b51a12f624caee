using System;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// The device configuration: one configuration tool per page (control mode, command inputs
    /// and filters, control loops, motor, mechanism, limits, analog and digital I/O), each made
    /// when first asked for, because each reads its parameters from the parameter setting when
    /// made. The control mode and full-closed mode are the control page's. A page's view comes
    /// from the view plug-in named like the tool (ShowConfigurationView).
    /// </summary>
    public class SolradexDeviceConfiguration : SolradexNodeBase
    {
        public const string NODE_NAME = "DeviceConfiguration";

        private readonly Dictionary<string, IConfigTool> tools = new Dictionary<string, IConfigTool>();
        private readonly Dictionary<string, Func<IConfigTool>> factories;
        private ITreeNodeItem sourceNode;

        public SolradexDeviceConfiguration(ISolradexResource resource) : base(resource)
        {
            this.ToolName = NODE_NAME;
            this.Enable = true;
            this.factories = new Dictionary<string, Func<IConfigTool>>
            {
                { ConfigControl.TOOL_NAME, () => new ConfigControl(this) },
                { ConfigGeneralSetup.TOOL_NAME, () => new ConfigGeneralSetup(this) },
                { ConfigPCommandAndFilter.TOOL_NAME, () => new ConfigPCommandAndFilter(this) },
                { ConfigSCommandAndFilter.TOOL_NAME, () => new ConfigSCommandAndFilter(this) },
                { ConfigTCommandAndFilter.TOOL_NAME, () => new ConfigTCommandAndFilter(this) },
                { ConfigPositionControlLoop.TOOL_NAME, () => new ConfigPositionControlLoop(this) },
                { ConfigVelocityControlLoop.TOOL_NAME, () => new ConfigVelocityControlLoop(this) },
                { ConfigTorqueControlLoop.TOOL_NAME, () => new ConfigTorqueControlLoop(this) },
                { ConfigNotchFilter.TOOL_NAME, () => new ConfigNotchFilter(this) },
                { ConfigTorqueLimit.TOOL_NAME, () => new ConfigTorqueLimit(this) },
                { ConfigSpeedLimit.TOOL_NAME, () => new ConfigSpeedLimit(this) },
                { ConfigCommunication.TOOL_NAME, () => new ConfigCommunication(this) },
                { ConfigMotorSetup.TOOL_NAME, () => new ConfigMotorSetup(this) },
                { ConfigMechanism.TOOL_NAME, () => new ConfigMechanism(this) },
                { ConfigEncoderFilter.TOOL_NAME, () => new ConfigEncoderFilter(this) },
                { ConfigPulseOutput.TOOL_NAME, () => new ConfigPulseOutput(this) },
                { ConfigLimit.TOOL_NAME, () => new ConfigLimit(this) },
                { ConfigAnalogIo.TOOL_NAME, () => new ConfigAnalogIo(this) },
                { ConfigAnalogCommandInput.TOOL_NAME, () => new ConfigAnalogCommandInput(this) },
                { ConfigAnalogMonitoringOutput.TOOL_NAME, () => new ConfigAnalogMonitoringOutput(this) },
            };
        }

        public ISolradexDeviceInfo DeviceInfo => this.SolradexResource;

        /// <summary>Raised when the control page's control mode changes.</summary>
        public event EventHandler ControlModeChanged;

        public SolradexConfigurationControlMode ControlMode => this.ConfigControl.ControlMode;

        public SolradexConfigurationFullClosedMode FullClosedMode => this.ConfigControl.FullClosedMode;

        public ConfigControl ConfigControl => (ConfigControl)this.GetTool(ConfigControl.TOOL_NAME);
        public ConfigGeneralSetup ConfigGeneralSetup => (ConfigGeneralSetup)this.GetTool(ConfigGeneralSetup.TOOL_NAME);
        public ConfigPCommandAndFilter ConfigPCommandAndFilter => (ConfigPCommandAndFilter)this.GetTool(ConfigPCommandAndFilter.TOOL_NAME);
        public ConfigSCommandAndFilter ConfigSCommandAndFilter => (ConfigSCommandAndFilter)this.GetTool(ConfigSCommandAndFilter.TOOL_NAME);
        public ConfigTCommandAndFilter ConfigTCommandAndFilter => (ConfigTCommandAndFilter)this.GetTool(ConfigTCommandAndFilter.TOOL_NAME);
        public ConfigPositionControlLoop ConfigPositionControlLoop => (ConfigPositionControlLoop)this.GetTool(ConfigPositionControlLoop.TOOL_NAME);
        public ConfigVelocityControlLoop ConfigVelocityControlLoop => (ConfigVelocityControlLoop)this.GetTool(ConfigVelocityControlLoop.TOOL_NAME);
        public ConfigTorqueControlLoop ConfigTorqueControlLoop => (ConfigTorqueControlLoop)this.GetTool(ConfigTorqueControlLoop.TOOL_NAME);
        public ConfigNotchFilter ConfigNotchFilter => (ConfigNotchFilter)this.GetTool(ConfigNotchFilter.TOOL_NAME);
        public ConfigTorqueLimit ConfigTorqueLimit => (ConfigTorqueLimit)this.GetTool(ConfigTorqueLimit.TOOL_NAME);
        public ConfigSpeedLimit ConfigSpeedLimit => (ConfigSpeedLimit)this.GetTool(ConfigSpeedLimit.TOOL_NAME);
        public ConfigCommunication ConfigCommunication => (ConfigCommunication)this.GetTool(ConfigCommunication.TOOL_NAME);
        public ConfigMotorSetup ConfigMotorSetup => (ConfigMotorSetup)this.GetTool(ConfigMotorSetup.TOOL_NAME);
        public ConfigMechanism ConfigMechanism => (ConfigMechanism)this.GetTool(ConfigMechanism.TOOL_NAME);
        public ConfigEncoderFilter ConfigEncoderFilter => (ConfigEncoderFilter)this.GetTool(ConfigEncoderFilter.TOOL_NAME);
        public ConfigPulseOutput ConfigPulseOutput => (ConfigPulseOutput)this.GetTool(ConfigPulseOutput.TOOL_NAME);
        public ConfigLimit ConfigLimit => (ConfigLimit)this.GetTool(ConfigLimit.TOOL_NAME);
        public ConfigAnalogIo ConfigAnalogIo => (ConfigAnalogIo)this.GetTool(ConfigAnalogIo.TOOL_NAME);
        public ConfigAnalogCommandInput ConfigAnalogCommandInput => (ConfigAnalogCommandInput)this.GetTool(ConfigAnalogCommandInput.TOOL_NAME);
        public ConfigAnalogMonitoringOutput ConfigAnalogMonitoringOutput => (ConfigAnalogMonitoringOutput)this.GetTool(ConfigAnalogMonitoringOutput.TOOL_NAME);

        /// <summary>The configuration tool of a page, made on first use; null for an unknown name.</summary>
        public IConfigTool GetTool(string toolName)
        {
            IConfigTool tool;
            if (!this.tools.TryGetValue(toolName, out tool) && this.factories.ContainsKey(toolName))
            {
                tool = this.factories[toolName]();
                this.tools[toolName] = tool;
                if (tool is ConfigControl control)
                {
                    control.ControlModeChanged += (sender, e) => this.ControlModeChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            return tool;
        }

        public override object GetConfigTool(string toolName)
        {
            return this.GetTool(toolName);
        }

        /// <summary>Reads every page's parameters from the drive, the control page first (the others depend on its mode).</summary>
        public void UploadAll()
        {
            foreach (string toolName in this.factories.Keys)
            {
                this.GetTool(toolName).Upload();
            }
        }

        /// <summary>Writes every page's parameters to the drive.</summary>
        public void DownloadAll()
        {
            foreach (string toolName in this.factories.Keys)
            {
                this.GetTool(toolName).Download();
            }
        }

        /// <summary>Opens a page's view (from the plug-in of that name) as a document.</summary>
        public void ShowConfigurationView(string toolName)
        {
            try
            {
                FrameworkElement view = this.GetView(toolName, this.sourceNode);
                if (view != null)
                {
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(view);
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[SolradexDeviceConfiguration] ShowConfigurationView " + toolName, ex);
            }
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.sourceNode = sourceNode;
            this.sourceNode.DoubleClick = new Action(() => this.ShowConfigurationView(ConfigControl.TOOL_NAME));
        }
    }
}
