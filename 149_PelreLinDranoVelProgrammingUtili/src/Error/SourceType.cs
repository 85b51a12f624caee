namespace PelreLin.DranoVel.Programming.Utility.Error
{
    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    public enum SourceType
    {
        None,
        Dut,
        Pou,
        LocalVar,
        GlobalVar,
        Task,
        Library,
        PositionPlanTable,
        AxisSetting,
        EtherCatTopology,
        SFC,
        ByGraphic,
        // The C compiler's (103) messages: of the compilation itself and of a C resource file.
        COMPILE,
        RESOURCE,
        UI,
        // added for 117 (motion controller)
        MotionResource_AxisComponent,
        // the C compiler's messages in the AS device's build (123)
        CompilerMessage, CompilerInConsistency
    }
}
