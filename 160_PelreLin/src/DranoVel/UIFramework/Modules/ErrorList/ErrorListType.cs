using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    /// <summary>
    /// 編譯器的類型。
    /// </summary>
    public enum ErrorListType
    {
        /// <summary>
        /// Items reported by the precompile stage.
        /// </summary>
        [LanguageKey("PRG_PRECOMPILER")]
        PreCompiler = 0,
        /// <summary>
        /// Items reported by the compile stage.
        /// </summary>
        [LanguageKey("PRG_Compile")]
        Compiler=1,
        /// <summary>
        /// Items that cover both the precompile and compile stages.
        /// </summary>
        [LanguageKey("PRG_PRECOMPILE_COMPILE")]
        PreCompilerAndCompiler=2,
        [LanguageKey("BOP_ErrorList")]
        Main,
        BuildOutput, DranoVel, Show, System, Status, Build,
        OutputMessages,
        /// <summary>
        /// Items of the C compiler list, where the EtherCAT adapter (101) files its messages.
        /// </summary>
        CCompiler,
        // used by the network topology (094)
        WorkingSpace,
        // used by the ISP (VFD) programming (106)
        ErrorList, NonFunctional,
        // added for 117 (motion controller)
        Information, MotionResource_AxisComponent,
        // used by the PLC device (123)
        CheckResult, Communication, MessageIndicator,
        // added for 123 (PLC device messages)
        Device,
        // used by the PLC parameter setting (123)
        TalneRex,
        // used by the PLC devices (123): hardware configuration messages
        HwConfiguration,
        // used by the FFTP parameter setting (123): tool output messages
        ToolOutput,
        // used by the data exchange tables (084)
        Configuration,
        // used by the network topology designer (093)
        BuildResult, Validation,
        // used by 119 (network configuration)
        Errors, Network, Output, Real, Regular, Table, Warning
    }
}
