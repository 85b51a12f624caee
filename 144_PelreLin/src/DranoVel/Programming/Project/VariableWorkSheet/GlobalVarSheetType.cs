
namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    /// <summary>
    /// No explicit values: adding members other than at the end shifts stored numbers.
    /// </summary>
    public enum GlobalVarSheetType
    {
        Global,
        Default,
        EipProduced,
        EipConsumed,
        CanOpen,
        Motion,
        HwConfig,
        EtherCAT,
        Ecam,
        C,
        Opcua,
        // The global sheet of the CFC program's variables (096 compiles it when EtherCAT is on).
        CFC,
        SYNC,
        // Tables the IDE defines (system and user-group variable tables): not imported or exported.
        SystemDefined,
        SystemVarUseContent,
        IDEUserGroupGlobalVariableTable,
        IDEUserGroupVariableSubTable,
        // Members the motion controller (117) uses, beside the ones above.
        Local, MC, VariableDefinition, VariablesWorkSheet_AxesVariables,
        // sheets of the PLC device (123)
        RetainGlobal, ConstantGlobal, ExternalGlobal, T_VAR, System, InputEtube, OutputEtube,
        // used by the PLC device (123)
        UDC,
        Normal_LocalVar,
        Dedicated_AIO,
        // used by the PLC devices (123) var options: sheets removed before upload
        AS, IO_TAG,
        // the built-in worksheet the network topology designer (093) reads tag names from
        BuildIn
    }
}
