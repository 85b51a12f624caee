/*
 * Chooses the module check rule and register allocator from the CPU's product series string. The
 * ProductSeries_DVP value gets the _DVP variants, and names in ProductSeries_AS get the general
 * ones. An allocator is only built when the CPU info reports the table view as visible.
 */
using System.Collections.Generic;

using PelreLin.DranoVel.Configuration.ModuleSetting.Model;

namespace PelreLin.DIAStudio.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// Module Rule 工廠類別。
    /// </summary>
    internal class ModuleRuleManager
    {
        #region Public Members

        /// <summary>
        /// Stays null when the series matches neither branch.
        /// </summary>
        public IModuleCheckRule ModuleCheckRule { get; private set; }

        /// <summary>
        /// Null when the series matches neither branch or the table view is hidden, so readers must
        /// allow for a missing allocator.
        /// </summary>
        public IModuleRegisterAllocator ModuleRegisterAllocator { get; private set; }
        #endregion

        #region DVP Series set in here
        /// <summary>
        /// 支線、遠端的解析商品名稱。
        /// </summary>
        private readonly string ProductSeries_DVP = "DVP";
        
        /// <summary>
        /// 架構、遠端的解析商品名稱，AS350也會走ProductSeries_AS300。
        /// Issue DIAStudio-1324, verification CPU series by family name EH4 or EH5
        /// </summary>
        private readonly List<string> ProductSeries_AS = new List<string> { "AS100", "AS200", "AS300" };
        #endregion

        #region Private Members
        private IModuleSettingManager moduleSettingManager;
        #endregion

        #region Constructor
        /// <param name="moduleSettingMgr"></param>
        internal ModuleRuleManager(IModuleSettingManager moduleSettingMgr)
        {
            moduleSettingManager = moduleSettingMgr;
            // Plain string equality, so the series must match exactly, including case.
            if (moduleSettingManager.CpuHWinfo.Ddf.Product.ProdSeries == ProductSeries_DVP)
            {
                ModuleCheckRule = new ModuleCheckRule_DVP(moduleSettingManager);
                if (moduleSettingManager.CpuHWinfo.IsTableViewVisible)
                {
                    ModuleRegisterAllocator = new ModuleRegisterAllocator_DVP(moduleSettingManager.VirtualRackList, moduleSettingManager.CpuHWinfo);
                }
            }
            else if ((ProductSeries_AS.Contains(moduleSettingManager.CpuHWinfo.Ddf.Product.ProdSeries)))
            {
                ModuleCheckRule = new ModuleCheckRule(moduleSettingManager);
                if (moduleSettingManager.CpuHWinfo.IsTableViewVisible)
                {
                    // Unlike the DVP allocator, this one also receives the remote network
                    // settings.
                    ModuleRegisterAllocator = new ModuleRegisterAllocator(moduleSettingManager.VirtualRackList, moduleSettingManager.CpuHWinfo, moduleSettingManager.ModuleRemoteNetwork);
                }
            }
        }
        #endregion
    }
}
