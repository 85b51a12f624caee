using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// The small panel that a graphic editor places on its canvas to show a monitored value (ID) while online;
    /// a value editor for the new value opens below it.
    /// </summary>
    public class ObjValueSettingBase : ContentControl
    {
        /// <summary>True while the panel is folded in (hidden).</summary>
        protected bool isFoldingIn = true;

        private readonly TextBlock title = new TextBlock();

        public ObjValueSettingBase(long id)
        {
            ID = id;
            Content = title;
        }

        /// <summary>ID of the object whose value is shown.</summary>
        public long ID { get; set; }

        /// <summary>Left edge on the editor's canvas.</summary>
        public double X
        {
            get { return Canvas.GetLeft(this); }
            set { Canvas.SetLeft(this, value); }
        }

        /// <summary>Top edge on the editor's canvas.</summary>
        public double Y
        {
            get { return Canvas.GetTop(this); }
            set { Canvas.SetTop(this, value); }
        }

        /// <summary>Shows the value the object has now.</summary>
        public void SetValueTitle(string currValue)
        {
            title.Text = currValue;
        }

        /// <summary>Opens the panel.</summary>
        public virtual void FoldingOutSetting()
        {
            isFoldingIn = false;
            Visibility = Visibility.Visible;
        }

        /// <summary>Closes the panel.</summary>
        public virtual void FoldingInSetting()
        {
            isFoldingIn = true;
            Visibility = Visibility.Collapsed;
        }
    }
}
