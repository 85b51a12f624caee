/*
 * Base document panel that embeds a component's WinForms view into WPF and keeps it in step with
 * the application language. It listens for language changes from the constructor until OnDispose.
 * Its command lookup always returns null, and derived containers supply the handlers.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Windows.Forms.Integration;
using PelreLin.DranoVel.CommonComponentAdapter;

namespace PelreLin.DranoVel.ComponentContainer.ViewModel
{
    public class ContainerViewModel : DocumentPanelViewModel, ICommandRerouter
    {
        private readonly IWinformAdapter winformAdapter = null;
        /// <summary>
        /// Created on first read of View and kept for the panel's lifetime.
        /// </summary>
        private WindowsFormsHost _view;

        public WindowsFormsHost View
        {
            get
            {
                // The adapter's View is read only once, on first access; after that, the same host
                // and child are returned.
                if (_view == null)
                {
                    _view = new WindowsFormsHost()
                    {
                        Child = 
                        winformAdapter.View,
                    };
                }
                return _view;
            }
        }

        public ContainerViewModel(IWinformAdapter winformAdapter)
        {
            this.winformAdapter = winformAdapter;
            // Turns off the framework's dispose-on-close behaviour, so the panel and its language
            // subscription are kept when it is closed.
            this.IsEnableDisposeWhenClosed = false;
            
            // The framework's manager holds this handler until OnDispose removes it, so an
            // undisposed container keeps reacting to language changes.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        public virtual ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returning null lets derived classes detect that the base handled nothing and then
            // try their own adapters.
            return null;
        }

        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            // 切換語系
            #region Loading Decorator Start

            UIFrameworkManager.LoadingDecoratorManager.Start(null, null);

            #endregion
            // The culture is passed as a Windows LCID, e.g. 1033 for en-US, with the loading
            // indicator shown around the switch.
            winformAdapter.ChangeLanguage(UIFrameworkManager.LanguageManager.CurrentCulture.LCID);
            #region Loading Decorator Stop

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);

            #endregion
        }

        protected override void OnDispose()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
        }
    }
}
