using System;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// The tree node of one cam, named "name (number)"; a double click opens its panel.
    /// </summary>
    internal class ECamTreeNodeItem : MotionTreeNodeItem
    {
        private readonly bool _isItemOwner;
        private bool _isDisposed;

        public ECamTreeNodeItem(ECamMotherTreeNodeItem parent, IECamItem item, bool isItemOwner = true)
        {
            _isItemOwner = isItemOwner;
            Item = item;
            ParentNode = parent;

            EditName = $"{Item.Value.IdentifierName.RString} ({Item.Value.Id.Value})";
            Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_ECAM_128x128.png", UriKind.Relative));
            IsEnabled = true;
            DoubleClick = Open;
        }

        public IECamItem Item { get; }

        public ECamMotherTreeNodeItem Parent => ParentNode as ECamMotherTreeNodeItem;

        public void Open()
        {
            UIFrameworkManager.LayoutManager.AddDocumentPanel(Item.View, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            if (disposing && _isItemOwner)
                Item.Dispose();
            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
