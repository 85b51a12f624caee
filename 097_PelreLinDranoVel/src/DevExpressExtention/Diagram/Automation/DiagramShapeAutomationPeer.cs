/*
 * UI Automation peer for DiagramShapeEx items, whose item status tells a client whether a shape is
 * drawn highlighted and what it shows. GetItemStatusCore first treats shapes whose template
 * content is an Image as status lamps and returns the lamp format for them. For all other shapes
 * it compares the stroke brush and thickness against the highlight constants.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation
{
    class DiagramShapeAutomationPeer : BaseDiagramAutomationPeer
    {
        /// <summary>
        /// GetItemStatusCore checks this by reference, so only a shape whose Stroke is this very
        /// Brushes.Yellow instance counts as highlighted, not any other yellow brush.
        /// </summary>
        public readonly Brush HIGHLIGHTED_STROKE_BRUSH = Brushes.Yellow;
        public readonly int HIGHLIGHTED_STROKE_THICKNESS = 5;

        public const string ITEM_STATUS_FORMAT = "Highlighted={0} Content={1}";
        public const string LAMP_STATUS_FORMAT = "Onlinestatus={0}";

        public DiagramShapeAutomationPeer(FrameworkElement element) : base(element)
        {
        }

        /// <summary>
        /// 组件AutomationPeer注册函数
        /// </summary>
        public static void Register()
        {
            DiagramAutomationPeersCreator.Default.RegisterObject(
                typeof(DiagramShapeEx),
                typeof(DiagramShapeAutomationPeer),
                owner =>
                {
                    return new DiagramShapeAutomationPeer((DevExpress.Xpf.Diagram.DiagramShape)owner);
                });
        }

        protected override string GetItemStatusCore()
        {
            // Non-DiagramShapeEx owners get an empty status.
            DiagramShapeEx m_Item = Owner as DiagramShapeEx;
            if (null == m_Item)
            {
                return string.Empty;
            }

            //如果是状态灯则只需要留意路径上的状态
            var content = m_Item.Template.LoadContent() as Image;
            if (null != content)
            {
                var status = default(string);

                return string.Format(LAMP_STATUS_FORMAT, status);
            }

            //是否高亮状态
            bool highlighted = false;
            // Both the stroke and the thickness must match. The int 5 is converted to double
            // before it is compared with StrokeThickness.
            if (m_Item.Stroke == HIGHLIGHTED_STROKE_BRUSH && m_Item.StrokeThickness == HIGHLIGHTED_STROKE_THICKNESS)
            {
                highlighted = true;
            }

            // For example, a highlighted shape with content A gives "Highlighted=1 Content=A".
            return string.Format(ITEM_STATUS_FORMAT, highlighted ? "1" : "0", m_Item.Content);
        }
    }
}
