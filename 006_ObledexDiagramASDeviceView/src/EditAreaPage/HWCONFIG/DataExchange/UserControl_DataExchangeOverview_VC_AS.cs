/*
 * Builds the data exchange tree for the focused module. The tree has a CPU root (main module
 * only), a function card root, and one child per Modbus data exchange table, taken in ascending Id
 * order. The hardware configuration type decides where each table goes and whether it shows.
 * As300VariantCpuBase picks the root from the physical port's interface type, As00Scm always uses
 * the function card root, and other hardware lists tables under the CPU root only on the main
 * module. The constructor subscribes to the module's function card box slot-changed notifications,
 * which later toggle visibility of the nodes already built. Roots left without children are
 * removed when the build ends.
 */
using System.Linq;

using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.HWCONFIG.DataExchange
{
    /// <summary>資料交換表 控制者</summary>
    internal class UserControl_DataExchangeOverview_VC_AS : UserControl_DataExchangeOverview_ViewController
    {
        /// <summary>建構式</summary>
        /// <param name="nodeInfoShell">nodeInfoShell 節點資訊</param>
        /// <param name="focus">focus 選擇模組</param>
        public UserControl_DataExchangeOverview_VC_AS(NodeInfoShell nodeInfoShell, BuildingBlock focus)
            : base(nodeInfoShell, focus)
        {
            // A null focus leaves the controller with no subscription and no view models, since
            // both need the focus's rack and module ids.
            if (focus is null)
            {
                return;
            }

            // Subscribing before the first build means later slot changes on this module's
            // function card box re-evaluate the visibility of the nodes built next.
            Operator.GetNodeOperator(_nodeInfoShell).GetFunctionCardBox(_focus.RackId, _focus.ModuleId).SlotChangedNotify.Subscribe(this, FunctionCardSlotChangedEventNotify);
            InitializeViewModel();
        }

        /// <summary>初始化 ViewModel</summary>
        public override void InitializeViewModel()
        {
            // Clearing first lets the build run again without duplicating nodes; when data
            // exchange is unsupported the list simply stays empty.
            base.ViewModelList.Clear();

            if (!_moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange)
            {
                return;
            }

            // Stays null on a module that is not the main module, so no CPU root exists there.
            UserControl_DataExchangeOverview_ViewModel cpuModuleNode = null;
            if (_moduleBase.IsMainModule)
            {
                cpuModuleNode = new UserControl_DataExchangeOverview_ViewModel(UserInterface.ModuleCpu);
                base.ViewModelList.Add(cpuModuleNode);
            }

            // The function card root is always created here and dropped at the end if no table was
            // placed under it.
            UserControl_DataExchangeOverview_ViewModel functionCardNode = new UserControl_DataExchangeOverview_ViewModel(UserInterface.FunctionCard);
            base.ViewModelList.Add(functionCardNode);

            IFunctionCardBox functionCardBox = Operator.GetNodeOperator(_nodeInfoShell).GetFunctionCardBox(_focus.RackId, _focus.ModuleId);

            // Ascending Id order gives the children their display order within each root.
            foreach (var dataExchangeTable in _moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.OrderBy((x) => x.Id))
            {
                // The display name is the Name of the menu entry whose Id equals the table's Id.
                string dataExchangeName = _moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault((x) => x.Id == dataExchangeTable.Id).Name;
                if (_moduleBase.FieldBus.HardwareConfiguration is As300VariantCpuBase as300VariantCpuBase)
                {
                    // The table's port is the first physical port whose data exchange list
                    // contains the table's Id; the slot type then comes from the function card
                    // slot bound to that port, or is null when no slot is bound.
                    IPhysicalPort physicalPort = _moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault((x) => x.DataExchangeList.Any((y) => y.Id == dataExchangeTable.Id));
                    SolsaVel.Define.Enum.FunctionCardSlotType? functionCardSlotType = functionCardBox.FunctionCardSlotList.FirstOrDefault((x) => x.PhysicalPortId == physicalPort.Id)?.Type;
                    // A FieldBus port places the table under the function card root; any other
                    // interface type places it under the CPU root.
                    UserControl_DataExchangeOverview_ViewModel dataExchangeTableNode = new UserControl_DataExchangeOverview_ViewModel(dataExchangeName, dataExchangeTable.Id, physicalPort.Type == SolsaVel.Define.Enum.InterfaceType.FieldBus ? functionCardNode.ID : cpuModuleNode.ID, dataExchangeTable.ProtocolType);
                    base.ViewModelList.Add(dataExchangeTableNode);

                    // The hardware yields (table Id, visible) pairs for this port and slot type;
                    // only pairs whose Id matches this table set its visibility, so a table with
                    // no matching pair keeps the view model's initial visibility.
                    foreach (var dataExchange in as300VariantCpuBase.IsDataExchangeTableVisible(physicalPort.Id, functionCardSlotType))
                    {
                        if (dataExchange.Item1 == dataExchangeTable.Id)
                        {
                            SetItemVisibility(dataExchange.Item2, dataExchangeTableNode);
                        }
                    }
                }
                else if (_moduleBase.FieldBus.HardwareConfiguration is As00Scm as00Scm)
                {
                    // On As00Scm every table goes under the function card root, whatever the port
                    // type.
                    UserControl_DataExchangeOverview_ViewModel dataExchangeTableNode = new UserControl_DataExchangeOverview_ViewModel(dataExchangeName, dataExchangeTable.Id, functionCardNode.ID, dataExchangeTable.ProtocolType);
                    base.ViewModelList.Add(dataExchangeTableNode);
                    IPhysicalPort physicalPort = _moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault((x) => x.DataExchangeList.Any((y) => y.Id == dataExchangeTable.Id));
                    FunctionCardSlot functionCardSlot = functionCardBox.FunctionCardSlotList.FirstOrDefault((x) => x.PhysicalPortId == physicalPort.Id);

                    // With no function card slot bound to the port the table is hidden; otherwise
                    // that slot's type drives the As00Scm visibility pairs.
                    if (functionCardSlot is null)
                    {
                        SetItemVisibility(false, dataExchangeTableNode);
                    }
                    else
                    {
                        foreach (var dataExchange in as00Scm.IsDataExchangeTableVisible(physicalPort.Id, functionCardSlot.Type))
                        {
                            if (dataExchange.Item1 == dataExchangeTable.Id)
                            {
                                SetItemVisibility(dataExchange.Item2, dataExchangeTableNode);
                            }
                        }
                    }
                }
                else
                {
                    // On other hardware tables are listed only on the main module and get no
                    // visibility rule.
                    if (_moduleBase.IsMainModule)
                    {
                        UserControl_DataExchangeOverview_ViewModel dataExchangeTableNode = new UserControl_DataExchangeOverview_ViewModel(dataExchangeName, dataExchangeTable.Id, cpuModuleNode.ID, dataExchangeTable.ProtocolType);
                        base.ViewModelList.Add(dataExchangeTableNode);
                    }
                }
            }

            // Example: a main module whose tables all sit on FieldBus ports ends with no child
            // under the CPU root, so that root is removed and only the function card branch
            // remains.
            if (_moduleBase.IsMainModule && !base.ViewModelList.Any((x) => x.ParentID == cpuModuleNode.ID))
            {
                base.ViewModelList.Remove(cpuModuleNode);
            }
            if (!base.ViewModelList.Any((x) => x.ParentID == functionCardNode.ID))
            {
                base.ViewModelList.Remove(functionCardNode);
            }
        }

        /// <summary>解構式</summary>
        public override void Dispose()
        {
            (_moduleBase?.FieldBus.HardwareConfiguration as IFunctionCardBehavior)?.FunctionCardBox.SlotChangedNotify.Unsubscribe(this);
            base.Dispose();
        }

        /// <summary>PortChanged 事件</summary>
        /// <param name="arg">arg SlotChangedEventArgs</param>
        private void FunctionCardSlotChangedEventNotify(SlotChangedEventArgs arg)
        {
            // The notification carries the port id and the new slot type; the update only changes
            // visibility of existing nodes and never adds or removes any.
            UpdateViewModel(arg.FunctionCardPhysicalPortId, arg.FunctionCardSlotType);
            // The tree is re-expanded after the visibility changes so shown nodes are not left
            // collapsed.
            ExpandAll?.Invoke();
        }

        /// <summary>更新 ViewModel</summary>
        /// <param name="physicalPortId">physicalPortId 實體 Port ID</param>
        /// <param name="functionCardSlotType">functionCardSlotType 功能卡類型</param>
        private void UpdateViewModel(int physicalPortId, SolsaVel.Define.Enum.FunctionCardSlotType functionCardSlotType)
        {
            // The hardware type decides whether the As300VariantCpuBase or the As00Scm rules
            // apply, the same split the initial build makes.
            if (_moduleBase.FieldBus.HardwareConfiguration is As300VariantCpuBase)
            {
                // The early return keeps As300VariantCpuBase hardware from reaching the As00Scm
                // handler.
                UpdateMainModuleViewModel(physicalPortId, functionCardSlotType);
                return;
            }

            // For hardware that is neither type, the handler's own type check fails and nothing
            // changes.
            UpdateNonCpuModuleViewModel(physicalPortId, functionCardSlotType);
        }

        /// <summary>設定 ViewModel 顯示</summary>
        /// <param name="isEnable">isEnable 啟用為 true</param>
        /// <param name="item">item ViewModel</param>
        private void SetItemVisibility(bool isEnable, UserControl_DataExchangeOverview_ViewModel item)
        {
            item.IsVisible = isEnable;
            // The view is refreshed after each single item change, so a build with many tables
            // refreshes once per visibility assignment.
            RefreshUI?.Invoke();
        }

        /// <summary>更新 ViewModel (主機)</summary>
        /// <param name="physicalPortId">physicalPortId 實體 Port ID</param>
        /// <param name="functionCardSlotType">functionCardSlotType 功能卡類型</param>
        private void UpdateMainModuleViewModel(int physicalPortId, SolsaVel.Define.Enum.FunctionCardSlotType functionCardSlotType)
        {
            if (_moduleBase.FieldBus.HardwareConfiguration is As300VariantCpuBase as300VariantCpuBase)
            {
                // The port id is narrowed to ushort to match the visibility query used during the
                // build.
                foreach (var dataExchange in as300VariantCpuBase.IsDataExchangeTableVisible((ushort)physicalPortId, functionCardSlotType))
                {
                    // Each pair is matched to a node by DataExchangeId; pairs for tables that have
                    // no node are skipped by the null check below.
                    UserControl_DataExchangeOverview_ViewModel viewModel = base.ViewModelList.FirstOrDefault((x) => x.DataExchangeId == dataExchange.Item1);

                    if (viewModel is not null)
                    {
                        SetItemVisibility(dataExchange.Item2, viewModel);
                    }
                }
            }
        }

        /// <summary>更新 ViewModel (非 CPU 模組) </summary>
        /// <param name="physicalPortId">physicalPortId 實體 Port ID</param>
        /// <param name="functionCardSlotType">functionCardSlotType 功能卡類型</param>
        private void UpdateNonCpuModuleViewModel(int physicalPortId, SolsaVel.Define.Enum.FunctionCardSlotType functionCardSlotType)
        {
            if (_moduleBase.FieldBus.HardwareConfiguration is As00Scm as00Scm)
            {
                // Same matching as the main module update, but using the As00Scm visibility pairs.
                foreach (var dataExchange in as00Scm.IsDataExchangeTableVisible((ushort)physicalPortId, functionCardSlotType))
                {
                    UserControl_DataExchangeOverview_ViewModel viewModel = base.ViewModelList.FirstOrDefault((x) => x.DataExchangeId == dataExchange.Item1);

                    if (viewModel is not null)
                    {
                        SetItemVisibility(dataExchange.Item2, viewModel);
                    }
                }
            }
        }
    }
}
