namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    /// The protection of the CPU as SystemData.PasswdLock holds it; 0 is none.
    /// </summary>
    public enum CPUProtectMode : byte
    {
        None = 0,
    }

    /// <summary>
    /// The granularity of a PDO mapping as GetRx/TxPdoMappingSize take it: 2 bytes a variable
    /// of the list (the value the AS sibling passes).
    /// </summary>
    public enum MappingMethodType : byte
    {
        VarList = 2,
    }
}
