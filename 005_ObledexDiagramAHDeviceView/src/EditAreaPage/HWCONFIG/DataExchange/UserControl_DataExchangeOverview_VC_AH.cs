/*
 * Builds the flat list of view models for the data exchange overview of a module. If the hardware
 * supports data exchange and the module is the main module, the list holds a CPU root node and one
 * child node for each Modbus table and each other data exchange table, each set sorted by Id. Each
 * child is labelled from the data exchange menu entry with the same Id. For any other module the
 * list stays empty. If no child was added, the root is taken out again.
 */
using System.Linq;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange
{
    public class UserControl_DataExchangeOverview_VC_AH : UserControl_DataExchangeOverview_ViewController
    {
        /// <summary>
        /// When focus is null, InitializeViewModel is skipped and the list is left as the base
        /// constructor made it.
        /// </summary>
        public UserControl_DataExchangeOverview_VC_AH(NodeInfoShell nodeInfoShell, BuildingBlock focus) :
            base(nodeInfoShell, focus)
        {
            if (focus == null)
                return;

            InitializeViewModel();
        }

        public override void InitializeViewModel()
        {
            // Clearing first makes a repeated call rebuild the list instead of appending
            // duplicates.
            ViewModelList.Clear();

            if (!_moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange)
                return;

            UserControl_DataExchangeOverview_ViewModel cpuModuleNode = null;
            // The root exists only for the main module. Children read cpuModuleNode.ID only inside
            // the same IsMainModule check, so a null root is never dereferenced for other modules.
            if (_moduleBase.IsMainModule)
            {
                cpuModuleNode = new UserControl_DataExchangeOverview_ViewModel(UserInterface.ModuleCpu);
                ViewModelList.Add(cpuModuleNode);
            }

            foreach (var table in _moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList
                         .OrderBy(x => x.Id))
            {
                // The name comes from the menu of DataExchangeBehavior, matched on the table Id.
                // The second loop also uses this menu for the other exchange tables.
                var groupName = _moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                    .FirstOrDefault(x => x.Id == table.Id).Name;
                if (_moduleBase.IsMainModule)
                {
                    var userControlDataExchangeOverviewViewModel = new UserControl_DataExchangeOverview_ViewModel(groupName, table.Id, cpuModuleNode.ID, table.ProtocolType);
                    ViewModelList.Add(userControlDataExchangeOverviewViewModel);
                }
            }

            foreach (var table in _moduleBase.FieldBus.HardwareConfiguration.OtherDataExchangeBehavior.DataExchangeList
                         .OrderBy(x => x.Id))
            {
                var groupName = _moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                    .FirstOrDefault(x => x.Id == table.Id).Name;
                if (_moduleBase.IsMainModule)
                {
                    var viewModel = new UserControl_DataExchangeOverview_ViewModel(groupName, table.Id, cpuModuleNode.ID, table.ProtocolType);
                    ViewModelList.Add(viewModel);
                }
            }
            // If support is on but both lists are empty, no entry has the root as parent, so the
            // root is removed and the list ends empty.
            if (_moduleBase.IsMainModule && !ViewModelList.Any(x => x.ParentID == cpuModuleNode.ID))
                ViewModelList.Remove(cpuModuleNode);
        }

        public override void Dispose()
        {
            base.Dispose();
        }


        /// <summary>
        /// Sets the flag, then calls RefreshUI only if a handler is attached.
        /// </summary>
        private void SetItemVisibility(bool isEnable, UserControl_DataExchangeOverview_ViewModel item)
        {
            item.IsVisible = isEnable;
            RefreshUI?.Invoke();
        }
    }
}
