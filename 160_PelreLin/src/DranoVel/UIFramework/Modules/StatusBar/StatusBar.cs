/*
 * Status bar item that overrides Foreground and Background with its own backing fields, black on
 * transparent by default, and passes every set through SetProperty.
 */
using System.Windows.Media;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    public class StatusBar : StatusBarItem
    {
        private Brush foreground = Brushes.Black;

        public override Brush Foreground
        {
            get { return foreground; }
            set
            {
                // The name string passed here must match the property's name, since it identifies
                // which property changed.
                this.SetProperty(ref foreground, value, "Foreground");
            }
        }


        private Brush background = Brushes.Transparent;

        public override Brush Background
        {
            get { return background; }
            set
            {
                this.SetProperty(ref background, value, "Background");
            }
        }



        public StatusBar()
            : base()
        {
        }
    }
}
