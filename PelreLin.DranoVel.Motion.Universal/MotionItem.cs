using System;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using Control = System.Windows.Forms.Control;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// Base of the axis and cam items: the WinForms page of the item in a WindowsFormsHost, made
    /// when the panel first opens.
    /// </summary>
    internal abstract class MotionItem : IDisposable
    {
        public abstract bool IsDisposed { get; }

        public abstract LayoutPanelViewModel ViewModel { get; }

        public FrameworkElement View => Host;

        protected WindowsFormsHost Host { get; set; }

        protected Control ViewControl { get; set; }

        /// <summary>
        /// Whether disposing the item disposes its page.
        /// </summary>
        protected bool IsControlOwner { get; set; }

        public abstract bool OpenPropertyDialog();

        protected abstract Control CreateControl();

        public void Dispose()
        {
            Dispose(true);
        }

        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// The page is made when the panel opens for the first time.
        /// </summary>
        protected virtual void OnViewModelOpened(object sender, EventArgs e)
        {
            if (ViewControl == null)
            {
                ViewControl = CreateControl();
                Host.Child = ViewControl;
            }
        }

        protected virtual void OnViewModelClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The keys typed in the page; an item that answers keys overrides this.
        /// </summary>
        protected virtual void OnViewPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }

    /// <summary>
    /// The document panel of an axis or a cam; for a cam it carries the page's command model.
    /// </summary>
    internal class MotionPanelViewModel : DocumentPanelViewModel
    {
        public MotionPanelViewModel()
        {
        }

        public MotionPanelViewModel(IMotionService service) : this(service, null)
        {
        }

        public MotionPanelViewModel(IMotionService service, PelreLin.Component.Common.UI.IViewModel ecamCommandEdit)
        {
            Service = service;
            EcamCommandEdit = ecamCommandEdit;
        }

        public IMotionService Service { get; }

        /// <summary>
        /// The view model of the cam page, whose commands the panel offers.
        /// </summary>
        public PelreLin.Component.Common.UI.IViewModel EcamCommandEdit { get; set; }
    }
}
