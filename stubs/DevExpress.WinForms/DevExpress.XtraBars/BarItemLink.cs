// Stand-in for DevExpress XtraBars: the place of an item in a bar or menu.
namespace DevExpress.XtraBars
{
    public partial class BarItemLink
    {
        public BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }

        /// <summary>The stand-in shows no hint over bar links, so there is none to hide.</summary>
        public void HideHint() { }
    }
}
