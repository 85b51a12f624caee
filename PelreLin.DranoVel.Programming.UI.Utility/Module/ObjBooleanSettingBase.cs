using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// The small on/off panel that a graphic editor places on its canvas to set a boolean on the
    /// device while online: it shows the current state and offers ON, OFF and Cancel.
    /// </summary>
    public class ObjBooleanSettingBase : ContentControl
    {
        /// <summary>True while the panel is folded in (hidden).</summary>
        protected bool isFoldingIn = true;

        private readonly TextBlock title = new TextBlock();

        public event Action<object, bool> OnBooleanStateChangedEvent;

        public event Action<object> OnCancelBooleanSettingEvent;

        public ObjBooleanSettingBase(bool state)
        {
            var on = new Button { Content = "ON" };
            var off = new Button { Content = "OFF" };
            var cancel = new Button { Content = "Cancel" };
            on.Click += (s, e) => OnBooleanStateChangedEvent?.Invoke(this, true);
            off.Click += (s, e) => OnBooleanStateChangedEvent?.Invoke(this, false);
            cancel.Click += (s, e) => OnCancelBooleanSettingEvent?.Invoke(this);
            var panel = new StackPanel();
            panel.Children.Add(title);
            panel.Children.Add(on);
            panel.Children.Add(off);
            panel.Children.Add(cancel);
            Content = panel;
            SetStateTitle(state);
        }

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

        /// <summary>Shows the state the object has now.</summary>
        public void SetStateTitle(bool state)
        {
            title.Text = state ? "ON" : "OFF";
        }

        /// <summary>Opens the panel.</summary>
        public void FoldingOutSetting()
        {
            isFoldingIn = false;
            Visibility = Visibility.Visible;
        }

        /// <summary>Closes the panel.</summary>
        public void FoldingInSetting()
        {
            isFoldingIn = true;
            Visibility = Visibility.Collapsed;
        }
    }
}
