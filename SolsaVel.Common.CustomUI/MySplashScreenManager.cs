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

        public static void ShowForm(string caption, string description = "")
        {
            SplashScreenManager.ShowDefaultWaitForm(caption, description);
        }

        public static void CloseForm()
        {
            SplashScreenManager.CloseDefaultWaitForm();
            CloseSplashForm();
        }
    }
}
