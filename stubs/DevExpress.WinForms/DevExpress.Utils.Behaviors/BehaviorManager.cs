// Stand-in for DevExpress Utils.Behaviors: attaches behaviors to controls; the forms create it but attach none.
using System.ComponentModel;

namespace DevExpress.Utils.Behaviors
{
    public partial class BehaviorManager : Component, ISupportInitialize
    {
        public BehaviorManager() { }

        public BehaviorManager(IContainer container)
        {
            container.Add(this);
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
