namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{   
    /// <summary>
    /// Properties编辑器类型：文本·只读型 文本编辑型 IP地址编辑型 IPConfigureType列表编辑型 DLRSupervisorModeType列表编辑型 
    /// RapidFaultDetected列表编辑型 FaultDetected列表编辑型
    /// </summary>
    public enum SelectTemplateType
    {
        TextReadonly,
        TextEdit,
        IPAddressTextEdit,
        IPConfiguredTypeComboBoxEdit,
        DLRSupervisorModeComboBoxEdit,
        RapidFaultDetectedButtonEdit,
        FaultDetectedButtonEdit,
    }

    /// <summary>
    /// Properties编辑器类型：基本编辑器 文本整数编辑器 文本编辑器 列表编辑器
    /// </summary>
    public enum ValueTemplateType
    {
        TextEdit,
        TextIntEdit,
        TextStringEdit,
        ComboBoxEdit,
    }

    /// <summary>
    /// DTModbusTCP&configUSB方向标识
    /// </summary>
    public enum WorkModeOperation
    {
        Set,
        Get,
    }

    /// <summary>
    /// DTModbusTCP&configUSB倍率标识
    /// </summary>
    public enum TransformWay
    {
        Positive,
        Negative,
    }

    /// <summary>
    /// Device编辑通知标识
    /// </summary>
    enum DeviceEditType
    {
        Cut,
        Copy,
        Redo,
        Undo,
    }
}
