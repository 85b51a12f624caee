namespace PelreLin.DranoVel.Motion.Project.UI.Function
{
    using PelreLin.DranoVel.Motion.Option;
    using PelreLin.DranoVel.Motion.Project.BaseReader;
    using PelreLin.DranoVel.Motion.Project.Function.Notify;
    using PelreLin.DranoVel.Motion.Project.UI.TreeNodeManager;
    using PelreLin.DranoVel.Motion.Project.UI.ViewManager;
    using PelreLin.DranoVel.Programming.Checker.KeyWord;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;

    /// <summary>
    /// Holds one controller's motion project and the managers that work on it (the axes view
    /// and tree-node managers, the project reader, the option manager). The device part that
    /// owns the axes fills it in, then hands it to the view and tree-node managers.
    /// </summary>
    public class MotionProjectFunction
    {
        public DeviceOperationHolder DeviceOperationHolder { get; set; }

        public DeviceInfoObject DeviceInfoObject { get; set; }

        public MotionProject MotionProject { get; set; }

        public ProjectNotifyCenter ProjectNotifyCenter { get; set; }

        public KeyWordManager KeyWordManager { get; set; }

        public IMotionOptionManager MotionOptionManager { get; set; }

        public MotionProjectFileReader MotionProjectFileReader { get; set; }

        public AxesVarViewManager AxesVarViewManager { get; set; }

        public MotionRootNodeManager MotionRootNodeManager { get; set; }

        public AxesVarTreeNodeManager AxesVarTreeNodeManager { get; set; }
    }
}
