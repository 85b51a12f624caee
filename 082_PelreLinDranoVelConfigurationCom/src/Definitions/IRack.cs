using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions
{
    /// <summary>
    /// HW Rack
    /// </summary>
    public interface IRack : IDisposable
    {
        /// <summary>
        /// Occurs when [add module rule result].
        /// </summary>
        event Func<IModule, IRack, int, CheckRuleInfo> AddModuleRuleResult;

        /// <summary>
        /// Gets or sets the list of module.
        /// </summary>
        /// <value>
        /// The list of module.
        /// </value>
        ObservableCollection<IModule> ModuleList { get; set; }

        /// <summary>
        /// Gets the type of the prod.
        /// </summary>
        /// <value>
        /// The type of the prod.
        /// </value>
        string ProdType { get; }

        /// <summary>
        /// Gets or sets the select module.
        /// </summary>
        /// <value>
        /// The select module.
        /// </value>
        IModule SelectModule { get; set; }

        /// <summary>
        /// Gets the type of the rack.
        /// </summary>
        /// <value>
        /// The type of the rack.
        /// </value>
        DevRackType RackType { get; }

        /// <summary>
        /// Gets the current slot usage.
        /// </summary>
        /// <value>
        /// The current slot usage.
        /// </value>
        uint CurrentSlotUsage { get; }

        /// <summary>
        /// Gets the maximum slot.
        /// </summary>
        /// <value>
        /// The maximum slot.
        /// </value>
        int MaxSlot { get; }

        /// <summary>
        /// Adds the module.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        bool AddModule(IModule module);

        /// <summary>
        /// Inserts the module.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        bool InsertModule(int index, IModule module);

        /// <summary>
        /// Inserts the module.
        /// </summary>
        /// <param name="srcModule">The source module.</param>
        /// <param name="targetModule">The target module.</param>
        /// <returns></returns>
        bool InsertModule(IModule srcModule, IModule targetModule);

        /// <summary>
        /// Removes the module.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        bool RemoveModule(IModule module);

        /// <summary>
        /// On ListView Item DoubleClick for adding module.
        /// </summary>
        void DoubleClick();

        /// <summary>
        /// Gets the toolbox items.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IToolBoxItem> GetToolboxItems();

        /// <summary>
        /// Checks the add module rule result.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        CheckRuleInfo CheckAllowToAddModuleResult(IModule module, int index);
    }
}
