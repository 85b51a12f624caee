/*
 * Builds the list of products that an add-device dialog offers, and the dialog's title, for adding
 * a module, function card box, function card slot or rack at the focused block. The constructor
 * resolves the node operator from the shell and the module base at the focus's rack and module,
 * and keeps its own copy of the product tree nodes; all later filtering reads that copy.
 * GetTreeListDataSource picks a source for each product type. Series names go to the subclass's
 * GetSeriesAllNode, card and card-box nodes are matched by display name and expanded with their
 * ancestors through the recursive GetParentNodeList, and rack entries are built from the main
 * module's backplane description data. Subclasses decide through CheckCanAddDevice whether a
 * picked node may be added, and the caller-supplied OnAddDevice callback reports whether the add
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Base.DeviceView.Form
{
    public abstract class Form_AddDevice_ViewController
    {
        /// <summary>
        /// Block the device is added at; its RackId and ModuleId locate the module and its support
        /// lists, and FunctionCardPhysicalPortId narrows the slot list.
        /// </summary>
        protected readonly BuildingBlock _Focus;

        /// <summary>
        /// Module at the focus; only IsMainModule is read here, to decide whether two-slot cards
        /// are offered.
        /// </summary>
        protected readonly ModuleBase _ModuleBase;

        /// <summary>
        /// Flat node list linked by ID and ParentID, copied with ToList so later changes to the
        /// caller's list don't reach it.
        /// </summary>
        protected readonly List<ProductListCustomNode> _ViewModelList;

        protected readonly AppendDirection? _Direction;

        /// <summary>
        /// Chooses the branch in both GetTreeListDataSource and GetFormTitle.
        /// </summary>
        protected readonly ProductType _ProductType;

        protected readonly NodeInfoShell _nodeInfoShell;

        private readonly NodeOperator _nodeOperator;

        public abstract bool CheckCanAddDevice(ProductListCustomNode selectedNode);

        protected abstract List<ProductListCustomNode> GetSeriesAllNode(List<string> seriesNameList);

        protected Form_AddDevice_ViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus, ProductType productType, AppendDirection? direction, List<ProductListCustomNode> productTreeListNodes, Func<ProductListCustomNode, bool> onAddDevice)
        {
            _Focus = focus;
            _ProductType = productType;
            _Direction = direction;
            this._nodeInfoShell = nodeInfoShell;
            OnAddDevice = onAddDevice;

            // Must run before the module base lookup on the next line, which goes through this
            // operator.
            this._nodeOperator = this._nodeInfoShell.GetNodeOperator();
            this._ModuleBase = _nodeOperator.GetModuleBase(_Focus.RackId, _Focus.ModuleId);
            _ViewModelList = productTreeListNodes.ToList();
        }

        /// <summary> OnAddDevice(ProductListCustomNode _selectedItem) : bool ,return is addSuccess </summary>
        public Func<ProductListCustomNode, bool> OnAddDevice { get; }

        public List<ProductListCustomNode> GetTreeListDataSource()
        {
            List<ProductListCustomNode> resultList = new List<ProductListCustomNode>();

            switch (_ProductType)
            {
                case ProductType.Module:
                    //只顯示series節點
                    List<string> seriesNameList = new List<string>();
                    // Series names are the Text of every node typed Series.
                    seriesNameList = _ViewModelList.Where(x => x.Type == ProductListNodeType.Series).Select(x => x.Text).ToList();

                    // These two series are kept out of the list given to GetSeriesAllNode; Remove
                    // drops only the first equal name and does nothing if it is absent.
                    seriesNameList.Remove(EnumExtension.GetDisplayName(DetailModuleType.AS328));
                    seriesNameList.Remove(EnumExtension.GetDisplayName(DetailModuleType.AS300RemoteIO));

                    resultList = GetSeriesAllNode(seriesNameList);

                    break;
                case ProductType.FunctionCardBox:

                    // Supported box types come from the node operator for the focused rack and
                    // module.
                    List<FunctionCardBoxType> functionCardBoxTypeSupportList = this._nodeOperator.GetSupportFunctionCardBoxTypes(_Focus.RackId, _Focus.ModuleId).ToList();

                    resultList = GetFunctionCardBoxNode(functionCardBoxTypeSupportList);

                    break;
                case ProductType.FunctionCardSlot:
                    // Slot support also depends on the focused physical port, not only the rack
                    // and module.
                    List<FunctionCardSlotType> functionCardSlotSupportList = this._nodeOperator.GetFunctionCardSlotSupportList(_Focus.RackId, _Focus.ModuleId, _Focus.FunctionCardPhysicalPortId).ToList();

                    resultList = GetFunctionCardNode(functionCardSlotSupportList);
                    break;
                case ProductType.Rack:
                    // Only the non-main backplanes listed in the main module's description data
                    // are candidates.
                    List<ISupportBackplane> supportBackplaneDDFInfo = this._nodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList.Where(x => x.IsMainBackplane == false).ToList();
                    if (supportBackplaneDDFInfo != null)
                    {
                        NodeOperatorAH nodeOperatorAH = this._nodeInfoShell.GetNodeOperatorAH();
                        foreach (ISupportBackplane supportBackplane in supportBackplaneDDFInfo)
                        {
                            // The ModuleID is prefixed with "0x" to form the product code; a
                            // failed lookup skips that backplane without adding anything.
                            MyResult<int> listResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplane.ModuleID);
                            if (listResult.Result)
                            {
                                int diaDeviceId = listResult.ReturnValue;
                                string viewName = DiaReader.GetDdfDeviceName(diaDeviceId);

                                // A rack is offered only when the install restriction check
                                // against AS300RemoteIO passes.
                                if (nodeOperatorAH.CanAddRackIntallRestriction(diaDeviceId, DetailModuleType.AS300RemoteIO))
                                {
                                    // A new Device node is built from the resolved id and name,
                                    // rather than taken from _ViewModelList.
                                    ProductListCustomNode productListCustomNode = new ProductListCustomNode(-1, viewName, ProductListNodeType.Device, diaDeviceId);
                                    resultList.Add(productListCustomNode);
                                }
                            }
                        }
                    }

                    break;
            }

            // Product types outside the switch fall through and get an empty list.
            return resultList;
        }

        public string GetFormTitle()
        {
            switch (_ProductType)
            {
                case ProductType.Module:
                    return UserInterface.AddModule;
                case ProductType.FunctionCardBox:
                    return UserInterface.AddFunctionCardBox;
                case ProductType.FunctionCardSlot:
                    return UserInterface.AddFunctionCardSlot;
                case ProductType.Rack:
                    return UserInterface.AddRack;
            }

            // Product types not handled above get an empty title.
            return string.Empty;
        }

        /// <summary> 取得特定node底下的所有device node </summary>
        private List<ProductListCustomNode> GetDeviceNode(List<string> deviceNameList, bool getLeftOver = false)
        {
            int rootLevel = -1; //根節點
            int firstSubLevel = 0; //第一層子節點

            return _ViewModelList.Where(x => x.ParentID != rootLevel && x.ParentID != firstSubLevel && (getLeftOver == false && deviceNameList.Contains(x.Text))).ToList();
        }

        private List<ProductListCustomNode> GetFunctionCardNode(List<FunctionCardSlotType> functionCardSlotSupportList)
        {
            // Nodes are matched by their Text against these display names.
            List<string> functionCardNameList = functionCardSlotSupportList.ConvertAll(x => x.GetDisplayName());

            int rootLevel = -1; //根節點
            int firstSubLevel = 0; //第一層子節點

            List<ProductListCustomNode> resultList = new List<ProductListCustomNode>();
            // Root and first-level nodes are excluded, so only deeper nodes can match a card name.
            List<ProductListCustomNode> targetNodeList = _ViewModelList.Where(x => x.ParentID != rootLevel && x.ParentID != firstSubLevel && functionCardNameList.Contains(x.Text)).ToList();

            //移除雙槽功能卡
            if (this._ModuleBase.IsMainModule == false)
            {
                // For a module that isn't the main module, the first node whose text
                // FunctionCardMap reports as a two-slot card is removed; only that one is removed.
                ProductListCustomNode twoSlotFunctionCardNode = targetNodeList.FirstOrDefault(x => FunctionCardMap.IsTwoSlotFunctionCard(x.Text));
                if (twoSlotFunctionCardNode != null)
                {
                    targetNodeList.Remove(twoSlotFunctionCardNode);
                }
            }

            // Each kept card node is added together with its ancestors, and ancestors it shares
            // with other cards appear once.
            foreach (ProductListCustomNode node in targetNodeList)
            {
                GetParentNodeList(node, ref resultList);
            }

            return resultList;
        }

        private List<ProductListCustomNode> GetFunctionCardBoxNode(List<FunctionCardBoxType> functionCardBoxTypesupportList)
        {
            List<string> functionCardBoxNameList = functionCardBoxTypesupportList.ConvertAll(x => x.GetDisplayName());

            int rootLevel = -1; //根節點
            int firstSubLevel = 0; //第一層子節點

            List<ProductListCustomNode> resultList = new List<ProductListCustomNode>();
            List<ProductListCustomNode> targetNodeList = _ViewModelList.Where(x => x.ParentID != rootLevel && x.ParentID != firstSubLevel && functionCardBoxNameList.Contains(x.Text)).ToList();

            foreach (ProductListCustomNode node in targetNodeList)
            {
                GetParentNodeList(node, ref resultList);
            }

            return resultList;
        }

        /// <summary>
        /// Adds currentNode, then walks up by ParentID, adding each parent once. Example: card ID
        /// 12 with ParentID 5, node 5 with ParentID 1, node 1 with ParentID -1: the result gains 12
        /// and 5, and node 1 is not added because the parent lookup skips root nodes.
        /// </summary>
        private void GetParentNodeList(ProductListCustomNode currentNode, ref List<ProductListCustomNode> resultList)
        {
            if (currentNode == null)
            {
                return;
            }

            // Duplicates are detected by reference, so a separate node object with the same ID
            // would still be added.
            if (resultList.Exists(x => ReferenceEquals(x, currentNode)) == false)
            {
                resultList.Add(currentNode);
            }

            int rootLevel = -1; //根節點
            // Candidates whose own ParentID is -1 are skipped, so root nodes are never added and
            // the walk stops below them.
            ProductListCustomNode parentNode = _ViewModelList.FirstOrDefault(x => x.ParentID != rootLevel && x.ID == currentNode.ParentID);
            if (parentNode != null && resultList.Exists(x => ReferenceEquals(x, parentNode)) == false)
            {
                resultList.Add(parentNode);
            }

            // Ends when no parent is found, through the null check at the top.
            GetParentNodeList(parentNode, ref resultList);
        }
    }
}
