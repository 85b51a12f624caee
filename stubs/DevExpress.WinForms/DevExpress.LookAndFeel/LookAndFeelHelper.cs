// Stand-in for DevExpress LookAndFeel: tells the controls that the default look-and-feel changed.
namespace DevExpress.LookAndFeel
{
    public static class LookAndFeelHelper
    {
        public static void ForceDefaultLookAndFeelChanged()
        {
            UserLookAndFeel.Default.RaiseStyleChanged();
        }
    }
}
