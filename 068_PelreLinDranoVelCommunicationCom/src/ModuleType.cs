namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Kinds of module the managers tell apart: an empty slot (module ID 0) is UnDefine. The AH
    /// CPU codes (machine codes of the 4229 system data) are the AH500 range of the simulator
    /// codes; the ones of the real CPUs are not in the tree.
    /// </summary>
    public enum ModuleType
    {
        UnDefine = 0,
        Defined = 1,
        AH500_START = 0xE050,
        AH502_CC = 0xE051,
        AH502_CC_DR = 0xE052,
    }
}
