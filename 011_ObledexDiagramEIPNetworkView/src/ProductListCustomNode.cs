using System;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Define.Enum;
using SolsaVel.Language;

namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed class ProductListCustomNode
    {
        public int ID { get; }
        public int ParentID { get; }
        [Display(ResourceType = typeof(UserInterface), Name = "Product")]
        public string Text { get; }
        [Display(AutoGenerateField = false)]
        public int DeviceId { get; }
        [Display(AutoGenerateField = false)]
        public ProductListNodeType Type { get; }
        [Display(AutoGenerateField = false)]
        public bool IsRoot { get; }
        [Display(AutoGenerateField = false)]
        public Image ProductIcon { get; private set; }
        [Display(AutoGenerateField = false)]
        public IEipNetworkViewProductInfo EipNetworkViewProductInfo { get; }
        /// <summary>
        /// The constructor reads this value as the new node's ID and then increments it.
        /// </summary>
        private static int _autoId = 1;

        public ProductListCustomNode(int parentId,
                                     string name,
                                     ProductListNodeType type,
                                     IEipNetworkViewProductInfo eipNetworkViewProductInfo)
        {
            Type = type;
            ParentID = parentId;
            Text = name;
            ID = _autoId++;
            EipNetworkViewProductInfo = eipNetworkViewProductInfo;
            // A null product info yields -1, so the node counts as a root.
            DeviceId = EipNetworkViewProductInfo?.DeviceId ?? -1;
            IsRoot = DeviceId == -1;
            ProductIcon = EipNetworkViewProductInfo?.ProductIcon;
        }

        public static void ResetId()
        {
            // The next node created after a reset gets ID 0, then 1, 2 and so on.
            _autoId = 0;
        }
    }
}
