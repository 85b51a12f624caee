namespace SolsaVel.Define.Enum
{
    public static class ModuleMachineCodeExtension
    {
        /// <summary>
        /// Whether the machine code is one of an AH5x0 CPU (AHCPU5x0RS2/EN).
        /// </summary>
        public static bool IsAh5x0(this ushort machineCode)
        {
            return System.Enum.IsDefined(typeof(ModuleMachineCode), (int)machineCode)
                && ((ModuleMachineCode)machineCode).ToString().StartsWith("AHCPU5");
        }
    }
}
