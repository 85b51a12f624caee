using System;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.UIFramework.Modules.Output
{
    /// <summary>
    /// The output panel at the bottom: the manager writes into its view, and the manager's
    /// ShowLayout activates it.
    /// </summary>
    public class OutputViewModel : LayoutPanelViewModel
    {
        private readonly IOutputManager manager;

        public OutputViewModel(IOutputManager manager, IOutputView view)
        {
            this.manager = manager;
            if (manager is OutputManager outputManager)
            {
                outputManager.View = view;
            }
            manager.ActivateLayout += Manager_ActivateLayout;
            Key = "BOP_Output";
        }

        protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Bottom;

        public override string ObjectName => "OutputPanel";

        public override void Reset()
        {
            manager.Clear();
        }

        protected override void OnDispose()
        {
            manager.ActivateLayout -= Manager_ActivateLayout;
        }

        private void Manager_ActivateLayout(object sender, EventArgs e)
        {
            IsClosed = false;
            Activate();
        }
    }
}
