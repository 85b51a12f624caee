/*
 * Base controller for a replace-device dialog: it works out which device is being replaced and
 * which product-tree nodes may take its place. The constructor stores the focused building block
 * and copies the product tree nodes. It loads the rack info for racks or the module base for every
 * other type, then reads the replaced device's name and description, which needs those fields
 * already set. GetFormTitle and GetTreeListDataSource branch on the product type. Module and rack
 * candidates come from subclasses, while function card and card box candidates are filtered here
 * and expanded with their ancestor nodes so the tree keeps its hierarchy.
 */
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.Base.DeviceView
{
    public abstract class Form_ReplaceDevice_ViewController
    {
        public Form_ReplaceDevice_ViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus, ProductType productType, bool isSameType, List<ProductListCustomNode> productTreeListNodes)
        {
            _nodeInfoShell = nodeInfoShell;
            _Focus = focus;
            _ProductType = productType;
            _IsSameType = isSameType;

            _nodeOperator = nodeInfoShell.GetNodeOperator();
            // ToList gives the controller its own list, so later changes to the caller's list do
            // not affect filtering; the node objects themselves are shared.
            _ViewModelList = productTreeListNodes.ToList();

            switch (productType)
            {
                // Only racks load rack info; for racks _ModuleBase stays null, and for every other
                // type _RackInfo stays null.
                case ProductType.Rack:
                    _RackInfo = _nodeOperator.GetRackInfo(_Focus.RackId);
                    break;
                case ProductType.AhPower:
                    _ModuleBase = _nodeOperator.GetModuleBase(_Focus.RackId, _Focus.ModuleId);
                    break;
                default:
                    _ModuleBase = _nodeOperator.GetModuleBase(_Focus.RackId, _Focus.ModuleId);
                    break;
            }

            // Must run last, because it reads _ModuleBase or _RackInfo assigned just above.
            this.GetInfoOfBeingReplacedDevice();
        }

        /// <summary>
        /// Both stay empty when the type is not handled, the slot is not found or no product
        /// information exists.
        /// </summary>
        public string NameOfBeingReplacedDevice { get; private set; } = string.Empty;
        public string DescriptionOfBeingReplacedDevice { get; private set; } = string.Empty;

        protected readonly BuildingBlock _Focus;
        protected readonly bool _IsSameType;
        protected readonly ProductType _ProductType;
        protected readonly ModuleBase _ModuleBase;
        protected readonly IRackInfo _RackInfo;
        protected readonly List<ProductListCustomNode> _ViewModelList;
        protected readonly NodeInfoShell _nodeInfoShell;
        private readonly NodeOperator _nodeOperator;
        /// <summary>
        /// Subclasses decide whether the replace-all check box is shown and what it says.
        /// </summary>
        public abstract bool IsCheckEditReplaceAllVisible { get; }
        public abstract string CheckEditReplaceAllText { get; }
        protected abstract List<ProductListCustomNode> GetSeriesAllNode();
        public string GetFormTitle()
        {
            switch (_ProductType)
            {
                case ProductType.Module:
                case ProductType.AhPower:
                    // Module and AhPower share one title; any unlisted type gives an empty title.
                    return UserInterface.ReplaceModule + ": " + NameOfBeingReplacedDevice;
                case ProductType.FunctionCardBox:
                    return UserInterface.ReplaceFunctionCardBox + ": " + NameOfBeingReplacedDevice;
                case ProductType.FunctionCardSlot:
                    return UserInterface.ReplaceFunctionCardSlot + ": " + NameOfBeingReplacedDevice;
                case ProductType.Rack:
                    return UserInterface.ReplaceRack + ": " + NameOfBeingReplacedDevice;
                default:
                    return string.Empty;
            }
        }

        public List<ProductListCustomNode> GetTreeListDataSource()
        {
            var resultList = new List<ProductListCustomNode>();
            switch (_ProductType)
            {
                case ProductType.Module:
                    resultList = this.GetSeriesAllNode();
                    break;
                case ProductType.FunctionCardBox:
                    {
                        var functionCardBoxTypes = _nodeOperator.GetSupportFunctionCardBoxTypes(_Focus.RackId, _Focus.ModuleId).ToList();
                        resultList = this.GetFunctionCardBoxNode(functionCardBoxTypes);
                        break;
                    }
                case ProductType.FunctionCardSlot:
                    {
                        var list = _nodeOperator.GetFunctionCardSlotSupportList(_Focus.RackId, _Focus.ModuleId, _Focus.FunctionCardPhysicalPortId).ToList();
                        resultList = this.GetFunctionCardNode(list);
                        break;
                    }

                case ProductType.AhPower:
                    {
                        var mainModule = _nodeOperator.GetMainModuleBase();
                        // AH power candidates come from the description file by the main module's
                        // product code, not from the cached tree; each becomes a new Module node
                        // built from the product name and device id.
                        var getProductList = SolsaVel.DescriptionFile.Manager.DiaReader.GetDeviceViewProductListByDetailModuleType(mainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode, DetailModuleType.AH_Power);

                        foreach (var data in getProductList)
                        {
                            var node = new ProductListCustomNode(-1, data.ProductName, ProductListNodeType.Module, data.DeviceId, null);
                            resultList.Add(node);
                        }
                    }
                    break;
                case ProductType.Rack:
                    resultList = GetSeriesAllRackNode();
                    break;
                // Unknown types give an empty list.
                default:
                    resultList = new List<ProductListCustomNode>();
                    break;
            }

            return resultList;
        }

        /// <summary>
        /// The default offers no rack candidates; subclasses that support rack replacement override
        /// it.
        /// </summary>
        protected virtual List<ProductListCustomNode> GetSeriesAllRackNode()
        {
            return new List<ProductListCustomNode>();
        }

        private void GetInfoOfBeingReplacedDevice()
        {
            IProductInformation infoProdInfo;
            switch (_ProductType)
            {
                case ProductType.Module:
                case ProductType.AhPower:
                    infoProdInfo = _ModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation;
                    break;
                case ProductType.FunctionCardBox:
                    // A card box's name comes from its first slot's hardware configuration, so the
                    // box needs at least one slot here.
                    var slotOfFunctionCardBox = _nodeOperator.GetFunctionCardBox(_Focus.RackId, _Focus.ModuleId)
                                                             .FunctionCardSlotList.ElementAt(0);

                    infoProdInfo = slotOfFunctionCardBox.HardwareConfigurationWithoutFwValue.DdfInfo?.Product.ProductInformation;
                    break;
                case ProductType.FunctionCardSlot:
                    var functionCardBoxObject = _nodeOperator.GetFunctionCardBox(_Focus.RackId, _Focus.ModuleId);
                    // The slot is matched by the focused physical port id; no match returns early
                    // and leaves name and description empty.
                    var functionCardSlotObject = functionCardBoxObject.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == _Focus.FunctionCardPhysicalPortId);
                    if (functionCardSlotObject == null)
                        return;
                    infoProdInfo = functionCardSlotObject.HardwareConfigurationWithoutFwValue.DdfInfo?.Product.ProductInformation;
                    break;
                case ProductType.Rack:
                    // The rack's product information is read through EntityRack, so the rack info
                    // is expected to be that type.
                    var rackInfo = _RackInfo as EntityRack;
                    infoProdInfo = rackInfo.DdfInfo.Product.ProductInformation;
                    break;
                default:
                    return;
            }
            if (infoProdInfo == null)
                return;
            NameOfBeingReplacedDevice = infoProdInfo.ProdType;
            DescriptionOfBeingReplacedDevice = infoProdInfo.ProdDescrName;
        }

        private List<ProductListCustomNode> GetFunctionCardNode(List<FunctionCardSlotType> functionCardSlotSupportList)
        {
            // Supported slot types are turned into their keyword texts, which are then matched
            // against each node's Text.
            var functionCardNameList = functionCardSlotSupportList.ConvertAll(x => x.GetPrimaryKeyword());
            int rootLevel = -1;
            int firstSubLevel = 0;
            var resultList = new List<ProductListCustomNode>();
            // Nodes whose ParentID is -1 or 0 are skipped, so only nodes nested deeper than those
            // two levels can be candidates.
            var functionCardNodeList = _ViewModelList.Where(x => x.ParentID != rootLevel && x.ParentID != firstSubLevel && functionCardNameList.Contains(x.Text)).ToList();
            // On a module that is not the main module, the first two-slot card node is dropped;
            // only that one match is removed.
            if (!_ModuleBase.IsMainModule)
            {
                var twoSlotNode = functionCardNodeList.FirstOrDefault(x => FunctionCardMap.IsTwoSlotFunctionCard(x.Text));
                if (twoSlotNode != null)
                    functionCardNodeList.Remove(twoSlotNode);
            }
            foreach (var functionCardNode in functionCardNodeList)
            {
                // Each match is added together with its ancestors, so the tree shows the card
                // under its groups.
                GetParentNodeList(functionCardNode, ref resultList);
            }
            return resultList;
        }

        private List<ProductListCustomNode> GetFunctionCardBoxNode(List<FunctionCardBoxType> functionCardBoxTypesupportList)
        {
            var functionCardBoxNameList = functionCardBoxTypesupportList.ConvertAll(x => x.GetPrimaryKeyword());
            int rootLevel = -1;
            int firstSubLevel = 0;
            var resultList = new List<ProductListCustomNode>();
            var functionCardNodeList = _ViewModelList.Where(x => x.ParentID != rootLevel && x.ParentID != firstSubLevel && functionCardBoxNameList.Contains(x.Text)).ToList();
            foreach (var functionCardNode in functionCardNodeList)
            {
                GetParentNodeList(functionCardNode, ref resultList);
            }
            return resultList;
        }

        private ProductListCustomNode GetParentNode(ProductListCustomNode currentNode)
        {
            if (currentNode == null)
                return null;
            int rootLevel = -1;
            // Finds the node whose ID equals the current ParentID, but never returns a node whose
            // own ParentID is -1, so the upward walk stops below the top level.
            return this._ViewModelList.FirstOrDefault(x => x.ParentID != rootLevel && x.ID == currentNode.ParentID);
        }

        /// <summary>
        /// Adds currentNode and its ancestors to resultList, skipping nodes already present by
        /// reference, until no parent is found. Example: card ID 12 with ParentID 5, node 5 with
        /// ParentID 1, node 1 with ParentID -1. The list gains 12 and 5, node 1 is never returned
        /// as a parent, and the recursion ends on null.
        /// </summary>
        private void GetParentNodeList(ProductListCustomNode currentNode, ref List<ProductListCustomNode> resultList)
        {
            if (currentNode == null)
                return;
            if (!resultList.Exists(x => x == currentNode))
            {
                resultList.Add(currentNode);
            }
            ProductListCustomNode parentNode = this.GetParentNode(currentNode);
            if (parentNode != null)
            {
                if (!resultList.Exists(x => x == parentNode))
                {
                    resultList.Add(parentNode);
                }
            }
            // The parent was already added above, so the next call only looks one level higher; a
            // null parent ends the recursion.
            this.GetParentNodeList(parentNode, ref resultList);
        }
    }
}
