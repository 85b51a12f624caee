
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
        
    }
}
