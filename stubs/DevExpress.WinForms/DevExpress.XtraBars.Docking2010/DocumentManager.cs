// Stand-in for DevExpress XtraBars.Docking2010: puts the documents of its view into its container control.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010.Views;

namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManager : Component, ISupportInitialize
    {
        Control containerControl;
        BaseView view;

        public DocumentManager() { }

        public DocumentManager(IContainer container)
        {
            container.Add(this);
        }

        public object MenuManager { get; set; }
        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();

        public Control ContainerControl
        {
            get { return containerControl; }
            set { containerControl = value; Attach(); }
        }

        public BaseView View
        {
            get { return view; }
            set { view = value; Attach(); }
        }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>The view's tab host fills the container's space left by the docked bars and panels.</summary>
        void Attach()
        {
            if (containerControl == null || view == null || view.Host.Parent == containerControl) return;
            containerControl.Controls.Add(view.Host);
            view.Host.BringToFront();
        }
    }

    public class BaseViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views) Add(view);
        }
    }
}
