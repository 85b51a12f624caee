namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The Keyword is specified in Assembly
    ///   iA :  Proxy:  : 比 IAssemExaN 多出 IsModuleDescriptor, IsModuleMemberList
    /// </summary>
    public interface IProxyAssemExaN : IAssemExaNBase, IAssemNBase
    {
        /// <summary>
        /// Each IsModule flag is true when that field's value comes from the module rather than
        /// being fixed.
        /// </summary>
        bool IsModuleDescriptor { get; }

        bool IsModuleMemberList { get; }
    }
}
