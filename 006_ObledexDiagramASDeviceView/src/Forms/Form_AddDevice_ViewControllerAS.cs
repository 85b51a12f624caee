using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.Form;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.AS.DeviceView.Forms
{
    /// <summary>
    /// The add-device dialog's controller for the AS view: a primary module beside the focus, a
    /// function card box or a function card slot, each listed as the base controller lists it.
    /// </summary>
    internal class Form_AddDevice_ViewControllerAS : Form_AddDevice_ViewController
    {
        private readonly NodeOperatorAS _nodeOperatorAS;

        public Form_AddDevice_ViewControllerAS(NodeInfoShell nodeInfoShell, BuildingBlock focus, ProductType productType, List<ProductListCustomNode> productTreeListNodes, Func<ProductListCustomNode, bool> onAddDevice, AppendDirection? direction = null)
            : base(nodeInfoShell, focus, ToBaseProductType(productType), direction, productTreeListNodes, onAddDevice)
        {
            _nodeOperatorAS = Operator.GetNodeOperatorAS(nodeInfoShell);
        }

        /// <summary>The AS view names the kinds it adds; the base lists them under its own kinds.</summary>
        private static ProductType ToBaseProductType(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.PrimaryModule:
                    return ProductType.Module;
                case ProductType.FunctionCardBoxModule:
                    return ProductType.FunctionCardBox;
                case ProductType.FunctionCardSlotModule:
                    return ProductType.FunctionCardSlot;
                default:
                    return productType;
            }
        }

        /// <summary>Headings (DeviceId -1) and an empty choice cannot be added.</summary>
        public override bool CheckCanAddDevice(ProductListCustomNode selectedNode)
        {
            return selectedNode != null && selectedNode.DeviceId != -1;
        }

        /// <summary>
        /// The named series with the products under them that the rack's main module allows on the
        /// side being appended to (any side but Right counts as Left).
        /// </summary>
        protected override List<ProductListCustomNode> GetSeriesAllNode(List<string> seriesNameList)
        {
            var seriesList = _ViewModelList.Where(x => x.Type != ProductListNodeType.Series || seriesNameList.Contains(x.Text)).ToList();
            seriesList.RemoveAll(x => x.Type != ProductListNodeType.Series && seriesList.All(y => y.ID != x.ParentID));

            var productCatalog = _nodeOperatorAS.GetRackMainModuleBase(_Focus.RackId).FieldBus.HardwareConfiguration as IProductCatalog;
            if (productCatalog is null)
                return new List<ProductListCustomNode>();

            var catalog = productCatalog.GetProductListByInstallRestriction(_Direction == AppendDirection.Right ? ModulePosition.Right : ModulePosition.Left);
            seriesList.RemoveAll(x => x.Type == ProductListNodeType.Product && catalog.All(y => y.DeviceId != x.DeviceId));
            seriesList.RemoveAll(x => x.Type == ProductListNodeType.Series && seriesList.All(y => y.ParentID != x.ID));
            return seriesList;
        }
    }
}
