using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraDiagram;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The diagram control of the configurator's views: the view gets the keys pressed on it through
    /// CustomKeyDownEvent/CustomKeyUpEvent, and with IsEnableCustomHandleMouseEvent a mouse click
    /// picks the item that the view's CustomHitTest accepts.
    /// </summary>
    public class DiagramControlEx : DiagramControl
    {
        public Action<KeyEventArgs> CustomKeyDownEvent { get; set; }
        public Action<KeyEventArgs> CustomKeyUpEvent { get; set; }
        public bool IsEnableCustomHandleMouseEvent { get; set; }

        protected override bool UseCustomHitTest => IsEnableCustomHandleMouseEvent;

        /// <summary>Every item of type T on the diagram, inside containers too.</summary>
        public IEnumerable<T> GetAllDiagramItem<T>() where T : DiagramItem
        {
            return All(Items).OfType<T>();
        }

        static IEnumerable<DiagramItem> All(IEnumerable<DiagramItem> items)
        {
            foreach (DiagramItem item in items)
            {
                yield return item;
                if (item is DiagramContainer container)
                    foreach (DiagramItem inner in All(container.Items))
                        yield return inner;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            CustomKeyDownEvent?.Invoke(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            CustomKeyUpEvent?.Invoke(e);
        }
    }
}
