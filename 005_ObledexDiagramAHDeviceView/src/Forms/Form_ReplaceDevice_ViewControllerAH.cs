/*
 * Controls the AH-specific replace-device dialog by choosing which product-tree entries are
 * offered as replacement candidates. For module replacement, GetSeriesAllNode chooses series names
 * from the same-type flag and the current module type. It then collects the matching first-level
 * nodes and walks their children through GetSubNodeList, which keeps only devices that the focused
 * rack accepts. For rack replacement, GetSeriesAllRackNode builds standalone note nodes for the
 * backplanes listed in the main module's description data that pass an install-restriction check.
 * The constructor also decides whether the "replace all same modules" checkbox appears.
 */
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using static Obledex.Diagram.Shared.Operator;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView.Forms
{
    internal class Form_ReplaceDevice_ViewControllerAH : Form_ReplaceDevice_ViewController
    {
        private readonly NodeOperatorAH _nodeOperator;

        public Form_ReplaceDevice_ViewControllerAH(NodeInfoShell nodeInfoShell, BuildingBlock focus, ProductType productType, bool isSameType, List<ProductListCustomNode> productTreeListNodes)
            : base(nodeInfoShell, focus, productType, isSameType, productTreeListNodes)
        {
            _nodeOperator = nodeInfoShell.GetNodeOperatorAH();
            // The replace-all option is shown only for module-to-module and module-to-rack
            // replacement; every other product type hides it.
            IsCheckEditReplaceAllVisible = productType == ProductType.ModuleToModule || productType == ProductType.ModuleToRack;
            CheckEditReplaceAllText = UserInterface.ReplaceAllSameModule;
        }

        public override bool IsCheckEditReplaceAllVisible { get; }

        public override string CheckEditReplaceAllText { get; }

        /// <summary>
        /// Walks the tree depth-first, adding the current node and then its accepted children, and
        /// passes resultList by reference so every recursive call appends to the same list.
        /// </summary>
        protected void GetSubNodeList(ProductListCustomNode currentNode, ref List<ProductListCustomNode> resultList)
        {
            if (currentNode == null)
                return;

            // Children were already added by the parent's AddRange, so this check stops the
            // recursive call from adding them a second time.
            if (!resultList.Exists(x => x == currentNode))
                resultList.Add(currentNode);

            // Notifications are suspended while CanAddModuleToRack runs for each candidate; ToList
            // forces that evaluation before notifications resume, which deferred LINQ would
            // otherwise postpone.
            GlobalMyEventHandlerNotify.SuspendNotify();
            var subNode = _ViewModelList
                .Where(x => x.ParentID == currentNode.ID && _nodeOperator.CanAddModuleToRack(_Focus.RackId, x.DeviceId))
                .ToList();
            GlobalMyEventHandlerNotify.ResumeNotify();

            if (subNode.Any())
            {
                resultList.AddRange(subNode);
                foreach (var item in subNode)
                {
                    GetSubNodeList(item, ref resultList);
                }
            }
            else
            {
                //如果已經沒有子節點了，就檢查有沒有在列表內(改成白名單後要檢查)
                if (currentNode.DeviceId <= -1)
                    resultList.Remove(currentNode);
            }
        }


        /// <summary>
        /// Returns the first-level series nodes that match the chosen names, each followed by its
        /// accepted descendants.
        /// </summary>
        protected override List<ProductListCustomNode> GetSeriesAllNode()
        {
            var seriesNameList = new List<string>();

            // For a same-type replacement, only the series named after the current module's detail
            // type is offered.
            if (_IsSameType)
            {
                //判斷模組類型用 DetailModuleType，避免 Series 跟 Note 節點在導向產品列表時跳至 Product 不同處
                var name = _ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType.GetDisplayName();
                seriesNameList.Add(name);
            }
            else
            {
                // A mailbox module can only be replaced from the mailbox series.
                if (_ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.MailBox)
                {
                    seriesNameList.Add(DetailModuleType.MailBox.GetDisplayName());
                }
                else
                {
                    // Otherwise, every series in the tree is a candidate except MailBox, Rack and
                    // CardSlot.
                    seriesNameList = _ViewModelList
                        .Where(x => x.Type == ProductListNodeType.Series)
                        .Select(x => x.Text)
                        .ToList();
                    seriesNameList.Remove(DetailModuleType.MailBox.GetDisplayName());
                    seriesNameList.Remove(DetailModuleType.Rack.GetDisplayName());
                    seriesNameList.Remove(DetailModuleType.CardSlot.GetDisplayName());
                }
            }

            // A ParentID of 0 marks nodes at the first level of the product tree, and these are
            // matched by their Text against the series names.
            var firstSubLevel = 0;
            var resultList = new List<ProductListCustomNode>();
            var firstSubNodeList = _ViewModelList
                .Where(x => x.ParentID == firstSubLevel && seriesNameList.Contains(x.Text))
                .ToList();

            resultList.AddRange(firstSubNodeList);
            foreach (var item in firstSubNodeList)
            {
                GetSubNodeList(item, ref resultList);
            }

            return resultList;
        }

        /// <summary>
        /// Returns note nodes for backplanes; a rack whose type is neither a backplane nor a card
        /// slot leaves backplaneInfos empty, so the result is empty.
        /// </summary>
        protected override List<ProductListCustomNode> GetSeriesAllRackNode()
        {
            var resultList = new List<ProductListCustomNode>();

            var seriesNameList = new List<string>();
            var moduleBase = _nodeOperator.GetMainModuleBase();

            var backplaneInfos = new List<ISupportBackplane>();

            // The rack's type comes from its own description data rather than from the module
            // being replaced.
            var detailModuleType = (_RackInfo as EntityRack).DdfInfo.Product.ProductInformation.ProdFuncName;
            if (detailModuleType == DetailModuleType.StandardBackplane || detailModuleType == DetailModuleType.SpecializedBackplane)
            {
                seriesNameList = new List<string>() { detailModuleType.GetDisplayName() };
                GetSeriesAllRackNode(seriesNameList);

                // Standard and specialized backplanes may be swapped only for backplanes that the
                // main module lists as main backplanes.
                backplaneInfos = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList.Where(x => x.IsMainBackplane).ToList();
            }
            else if (detailModuleType == DetailModuleType.CardSlot)
            {
                seriesNameList = new List<string>() { DetailModuleType.CardSlot.GetDisplayName() };
                GetSeriesAllRackNode(seriesNameList);

                // Card slots are paired with the non-main entries of the same support list.
                backplaneInfos = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList.Where(x => !x.IsMainBackplane).ToList();
            }

            if (backplaneInfos != null)
            {
                var nodeOperatorAH = _nodeInfoShell.GetNodeOperatorAH();
                foreach (var backplaneInfo in backplaneInfos)
                {
                    // The ModuleID is prefixed with "0x" to form the product code for the lookup,
                    // and any backplane whose lookup fails is skipped.
                    MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode($"0x{backplaneInfo.ModuleID}");
                    if (result.Result)
                    {
                        var deviceId = result.ReturnValue;
                        if (nodeOperatorAH.CanAddRackIntallRestriction(deviceId, detailModuleType))
                        {
                            var ddfName = DiaReader.GetDdfDeviceName(deviceId);
                            // These nodes have ParentID -1, type Note and no image, so they stand
                            // outside the tree hierarchy used by GetSubNodeList.
                            ProductListCustomNode node = new ProductListCustomNode(
                                -1,
                                ddfName,
                                ProductListNodeType.Note,
                                deviceId,
                                (Image)null);
                            resultList.Add(node);
                        }
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Builds the name list from the text of every Series-type node in the view model, then
        /// expands the matching first-level nodes in the same way as GetSeriesAllNode.
        /// </summary>
        protected List<ProductListCustomNode> GetSeriesAllRackNode(List<string> seriesNameList)
        {
            seriesNameList = _ViewModelList
                .Where(x => x.Type == ProductListNodeType.Series)
                .Select(x => x.Text)
                .ToList();

            var firstSubLevel = 0;
            var resultList = new List<ProductListCustomNode>();
            var firstSubNodeList = _ViewModelList
                .Where(x => x.ParentID == firstSubLevel && seriesNameList.Contains(x.Text))
                .ToList();

            resultList.AddRange(firstSubNodeList);
            foreach (var item in firstSubNodeList)
            {
                GetSubNodeList(item, ref resultList);
            }

            return resultList;
        }
    }
}
