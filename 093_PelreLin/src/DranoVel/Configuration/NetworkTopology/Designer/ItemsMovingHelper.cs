/*
 * Diagram behavior that keeps dragged items out of negative coordinates. It subscribes to
 * ItemsMoving and sets a scroll margin of int.MaxValue on attach, and unsubscribes on detach.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// 定义DiagramControl的Behavior，用来控制图元的移动
    /// </summary>
    public class ItemsMovingHelper : Behavior<DiagramControlEx>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ScrollMargin = new Thickness(int.MaxValue);
            AssociatedObject.ItemsMoving += AssociatedObject_ItemsMoving;
        }

        void AssociatedObject_ItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            foreach (MovingItem item in e.Items)
            {
                // Each axis is clamped separately, so a proposed (-15, 40) becomes (0, 40). An
                // item stops at the left or top edge but can still slide along it.
                item.NewDiagramPosition = new Point(item.NewDiagramPosition.X < 0 ? 0 : item.NewDiagramPosition.X, item.NewDiagramPosition.Y < 0 ? 0 : item.NewDiagramPosition.Y);
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.ItemsMoving -= AssociatedObject_ItemsMoving;
            base.OnDetaching();
        }
    }
}
