// Stand-in for DevExpress LookAndFeel: tells the controls that the default look-and-feel changed.
namespace DevExpress.LookAndFeel
{
    public static partial class LookAndFeelHelper
    {
        /// <summary>The colours that mark found search text: the system's selection colours.</summary>
        public static DevExpress.Utils.AppearanceDefault GetHighlightSearchAppearance(UserLookAndFeel lookAndFeel, bool focused)
        {
            var appearance = new DevExpress.Utils.AppearanceDefault();
            appearance.BackColor = focused ? System.Drawing.SystemColors.Highlight : System.Drawing.SystemColors.InactiveCaption;
            appearance.ForeColor = focused ? System.Drawing.SystemColors.HighlightText : System.Drawing.SystemColors.InactiveCaptionText;
            return appearance;
        }

        public static void ForceDefaultLookAndFeelChanged()
        {
            UserLookAndFeel.Default.RaiseStyleChanged();
        }
    }
}
