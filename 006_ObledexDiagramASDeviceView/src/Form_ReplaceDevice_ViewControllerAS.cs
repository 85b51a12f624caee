/*
 * Backs the replace-device dialog for AS racks. It adds a "replace all same module" option that is
 * shown only when a module is being replaced, and it narrows the product tree to products the
 * rack's catalog allows at the replaced module's install side. The base view controller supplies
 * the view-model list, focus and module that the filtering reads.
 */
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.AS.DeviceView
{
    /// <summary> ViewController 更換裝置 AS 擴充 </summary>
    internal class Form_ReplaceDevice_ViewControllerAS : Form_ReplaceDevice_ViewController
    {
        /// <summary> 節點作業員 </summary>
        private readonly NodeOperatorAS _nodeOperator;

        /// <summary> 建構式 </summary>
        public Form_ReplaceDevice_ViewControllerAS(NodeInfoShell nodeInfoShell, BuildingBlock focus, ProductType productType, bool isSameType, List<ProductListCustomNode> productTreeListNodes) : base(nodeInfoShell, focus, productType, isSameType, productTreeListNodes)
        {
            // The AS operator is resolved here because GetSeriesAllNode needs it to look up the
            // rack's main module.
            _nodeOperator = Operator.GetNodeOperatorAS(nodeInfoShell);

            // The checkbox appears only for Module replacement and stays hidden for every other
            // product type.
            IsCheckEditReplaceAllVisible = productType == ProductType.Module;
            CheckEditReplaceAllText = SolsaVel.Language.UserInterface.ReplaceAllSameModule;
        }

        /// <summary>
        /// These are get-only overrides, so they are fixed once the constructor has run.
        /// </summary>
        public override bool IsCheckEditReplaceAllVisible { get; }

        public override string CheckEditReplaceAllText { get; }

        protected override List<ProductListCustomNode> GetSeriesAllNode()
        {
            var nodeList = new List<ProductListCustomNode>();

            // Module-type nodes are dropped up front, so only series and product nodes can be
            // returned.
            var seriesList = _ViewModelList.Where(x => x.Type != ProductListNodeType.Module).ToList();
            var productCatalog = _nodeOperator.GetRackMainModuleBase(_Focus.RackId).FieldBus.HardwareConfiguration as IProductCatalog;
            // If the main module's hardware configuration is not a product catalog, no replacement
            // candidates are offered.
            if (productCatalog is null)
                return nodeList;

            IEnumerable<IDeviceViewProductInfo> catalog;
            // Any install position other than Right falls back to the Left list.
            if (_ModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position == ModulePosition.Right)
                catalog = productCatalog.GetProductListByInstallRestriction(ModulePosition.Right);
            else
                catalog = productCatalog.GetProductListByInstallRestriction(ModulePosition.Left);

            if (_IsSameType)
                catalog = catalog.Where(x => x.ProductType == _ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType);

            // Products must be pruned before series. For example, if series S holds products A and
            // B and the catalog lists only B, A is removed and S survives; if neither is listed, S
            // loses all children and the next step drops it.
            seriesList.RemoveAll(x => x.Type == ProductListNodeType.Product && catalog.All(y => y.DeviceId != x.DeviceId));
            seriesList.RemoveAll(x => x.Type == ProductListNodeType.Series && seriesList.All(y => y.ParentID != x.ID));

            nodeList.AddRange(seriesList);

            return nodeList;
        }
    }
}
