namespace SolsaVel.Define.Project
{
    /// <summary>
    /// The group attributes a module can take in a station, as the description files name them.
    /// </summary>
    public static class GroupAttributeDefine
    {
        public const string SUBGROUP = "SUBGROUP";

        public const string RESERVE_1 = "RESERVE_1";

        public const string RESERVE_2 = "RESERVE_2";

        public const string CPU_MIO = "CPU_MIO";

        public const string AS00SCM_HW_RTU = "AS00SCM_HW_RTU";

        public const string AS00SCM_EIP_RTU = "AS00SCM_EIP_RTU";
    }
}
