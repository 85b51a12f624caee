namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    public enum HandlerSource
    {
        None,
        Compile,
        RegisterUsage,
        VariableUsage,
        FindAll,
        // Raised by a DevExpress grid (the address usage table's own navigation).
        Devexpress,
        ERROR_HANDLER,
        // The jump to an instruction asked for from the editor's menu.
        InstructionJumpMenu,
    }
}
