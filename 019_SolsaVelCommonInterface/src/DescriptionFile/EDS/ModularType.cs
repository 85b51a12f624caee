namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum ModularType : int
    {
        /// <summary>
        /// 代表 Adapter
        /// </summary>
        Chassis = 0,

        /// <summary>
        /// 代表 Scanner
        /// </summary>
        Module = 1
    }
}
