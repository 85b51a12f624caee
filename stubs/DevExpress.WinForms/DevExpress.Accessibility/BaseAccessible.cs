// Stand-in for DevExpress Accessibility: an element of a control as seen by accessibility clients, and the object that owns them.
using System.Windows.Forms;

namespace DevExpress.Accessibility
{
    public class BaseAccessible
    {
        static int lastObjectId;

        public BaseAccessible(Control owner)
        {
            ObjectId = ++lastObjectId;
            Accessible = new BaseAccessibleObject(owner);
            Accessible.SetOwner(this);
        }

        public int ObjectId { get; }
        public BaseAccessibleObject Accessible { get; }
    }

    public class BaseAccessibleObject : Control.ControlAccessibleObject
    {
        public BaseAccessibleObject(Control owner) : base(owner) { }

        public BaseAccessible Owner { get; private set; }

        public void SetOwner(BaseAccessible owner)
        {
            Owner = owner;
        }
    }
}
