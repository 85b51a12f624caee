using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Product catalog beside the EtherNet/IP network view: the products that can be added, as a
    /// tree of vendor, product type and product.
    /// </summary>
    public sealed class UserControl_ProductList : XtraUserControl, ISkinChangeable
    {
        private readonly TreeList _treeList = new TreeList { Dock = DockStyle.Fill };

        public UserControl_ProductList(IEnumerable<IEipNetworkViewProductInfo> products)
        {
            ProductListCustomNode.ResetId();
            var nodes = new BindingList<ProductListCustomNode>();
            foreach (var vendor in products.GroupBy(x => x.VendorName))
            {
                var vendorNode = new ProductListCustomNode(-1, vendor.Key, ProductListNodeType.Vendor, null);
                nodes.Add(vendorNode);
                foreach (var type in vendor.GroupBy(x => x.ProductTypeName))
                {
                    var typeNode = new ProductListCustomNode(vendorNode.ID, type.Key, ProductListNodeType.ProductType, null);
                    nodes.Add(typeNode);
                    foreach (var product in type)
                    {
                        nodes.Add(new ProductListCustomNode(typeNode.ID, product.ProductName, ProductListNodeType.ProductName, product));
                    }
                }
            }
            Nodes = nodes;
            _treeList.KeyFieldName = nameof(ProductListCustomNode.ID);
            _treeList.ParentFieldName = nameof(ProductListCustomNode.ParentID);
            _treeList.DataSource = nodes;
            Controls.Add(_treeList);
        }

        public BindingList<ProductListCustomNode> Nodes { get; }

        public UiState UiState { get; private set; }

        public void ChangeSkin() => _treeList.Refresh();

        /// <summary>Products are added only while the view is edited.</summary>
        public void SetUiState(UiState uiState)
        {
            UiState = uiState;
            _treeList.Enabled = uiState == UiState.Edit;
        }
    }
}
