using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 提供抽象類別，代表 Node 的資訊殼。
    /// </summary>
    public abstract class NodeInfoShell
    {
        /// <summary>
        /// 提供無參數建構式。
        /// </summary>
        protected NodeInfoShell()
        {
        }

        /// <summary>
        /// 唯一的 Id。
        /// </summary>
        public Guid Id { get; internal set; }

        /// <summary>
        /// 取得指定 Module 所有屬性值。
        /// </summary>
        /// <param name="moduleBase">指定的 Module。</param>
        /// <returns>指定的 Module 的屬性值。</returns>
        public abstract BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase);
    }
}
