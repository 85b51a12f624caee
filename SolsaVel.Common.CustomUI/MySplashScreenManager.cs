using DevExpress.XtraSplashScreen;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// Shows and closes the configurator's wait window around long work.
    /// </summary>
    public static partial class MySplashScreenManager
    {
        /// <summary>The wait window with the usual caption.</summary>
        public static void ShowForm()
        {
            ShowForm(SolsaVel.Language.Message.PleaseWait);
        }

        private static ISplashScreenProvider _provider;

        /// <summary>
        /// A host that shows its own wait state from now on; null returns to the wait window.
        /// </summary>
        public static void SetProvider(ISplashScreenProvider provider)
        {
            _provider = provider;
        }

        public static void ShowForm(string caption, string description = "")
        {
            if (_provider != null)
            {
                _provider.ShowForm(caption, description);
                return;
            }
            SplashScreenManager.ShowDefaultWaitForm(caption, description);
        }

        public static void CloseForm()
        {
            if (_provider != null)
            {
                _provider.CloseForm();
                return;
            }
            SplashScreenManager.CloseDefaultWaitForm();
            CloseSplashForm();
        }
    }

    /// <summary>
    /// Shows the wait state of long work for a host that has its own.
    /// </summary>
    public interface ISplashScreenProvider
    {
        void ShowForm(string caption, string description);

        void CloseForm();
    }
}
