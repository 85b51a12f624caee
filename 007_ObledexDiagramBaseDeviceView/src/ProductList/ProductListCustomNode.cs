/*
 * Holds one immutable node of the product-list tree, with ParentID pointing at another node's ID.
 * Each new node takes its ID from a counter shared by every instance. The Display attributes leave
 * Text as the only generated column, captioned by the UserInterface resource "Product".
 */
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using SolsaVel.Define.Enum;
using SolsaVel.Language;

namespace Obledex.Diagram.Base.DeviceView.ProductList
{
    public sealed class ProductListCustomNode
    {
        #region 產品清單 TreeList 用的

        public ProductListCustomNode(int parentId, string name, ProductListNodeType type, int deviceId = -1, Image icon = null)
        {
            Type = type;
            ParentID = parentId;
            Text = name;
            // Post-increment: the first node after startup gets ID 1, but after ResetId the next
            // nodes get 0, 1, 2.
            ID = _autoId++;
            DeviceId = deviceId;
            // Leaving deviceId at its default of -1 marks the node as a root.
            IsRoot = deviceId == -1;
            ProductIcon = icon;
        }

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

        private static int _autoId = 1;

        public static void ResetId()
        {
            // Restarts the shared numbering; otherwise IDs keep counting up from the last node
            // built.
            _autoId = 0;
        }

        #endregion
    }
}
