// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: controllers that tell the designer what may be done to an element.
using System.Drawing;

namespace Dalssoft.DiagramNet
{
    public interface IController
    {
        bool HitTest(Point p);
    }

    public interface IControllable
    {
        IController GetController();
    }

    public interface IMoveController : IController
    {
        bool CanMove { get; set; }

        /// <summary>Puts the element at a position given by its model.</summary>
        void SetOrigin(Point p);
    }

    /// <summary>Hit test on the element's collision rectangle; the element may be moved unless CanMove is cleared.</summary>
    public class RectangleController : IMoveController
    {
        private readonly BaseElement _element;

        public RectangleController(BaseElement element)
        {
            _element = element;
        }

        public bool CanMove { get; set; } = true;

        public bool HitTest(Point p) => _element.GetCollisionRectangle().Contains(p);

        public void SetOrigin(Point p) => _element.Location = p;
    }
}
