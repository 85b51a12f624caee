using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.Form;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.AH.DeviceView.Forms
{
    /// <summary>
    /// The add-device dialog's controller for the AH view: a module for the focused slot, listed
    /// under the named series with only the products the focused rack accepts, or a rack as the base
    /// controller lists it.
    /// </summary>
    internal class Form_AddDevice_ViewControllerAH : Form_AddDevice_ViewController
    {
        private readonly NodeOperatorAH _nodeOperatorAH;

        public Form_AddDevice_ViewControllerAH(NodeInfoShell nodeInfoShell, BuildingBlock focus, ProductType productType, List<ProductListCustomNode> prodList, Func<ProductListCustomNode, bool> action)
            : base(nodeInfoShell, focus, productType, null, prodList, action)
        {
            _nodeOperatorAH = nodeInfoShell.GetNodeOperatorAH();
        }

        /// <summary>Headings (DeviceId -1) and an empty choice cannot be added.</summary>
        public override bool CheckCanAddDevice(ProductListCustomNode selectedNode)
        {
            return selectedNode != null && selectedNode.DeviceId > -1;
        }

        /// <summary>The named series with the products under them that the focused rack accepts; series left empty are dropped.</summary>
        protected override List<ProductListCustomNode> GetSeriesAllNode(List<string> seriesNameList)
        {
            GlobalMyEventHandlerNotify.SuspendNotify();
            var result = _ViewModelList.Where(x => x.Type == ProductListNodeType.Series
                ? seriesNameList.Contains(x.Text)
                : x.DeviceId <= -1 || _nodeOperatorAH.CanAddModuleToRack(_Focus.RackId, x.DeviceId)).ToList();
            GlobalMyEventHandlerNotify.ResumeNotify();
            // Nodes whose parent was dropped go too, then headings left without products.
            result.RemoveAll(x => x.Type != ProductListNodeType.Series && result.All(y => y.ID != x.ParentID));
            result.RemoveAll(x => x.DeviceId <= -1 && result.All(y => y.ParentID != x.ID));
            return result;
        }
    }
}
