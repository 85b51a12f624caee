// Stand-in for DevExpress LookAndFeel: a skin setting that tells its users when it changes.
using System;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle
    {
        Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin
    }

    public class UserLookAndFeel : IDisposable
    {
        string skinName = "DevExpress Style";

        public UserLookAndFeel() { }

        public UserLookAndFeel(object ownerControl)
        {
            OwnerControl = ownerControl;
        }

        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public object OwnerControl { get; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public System.Drawing.Color SkinMaskColor { get; set; }
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;

        /// <summary>The skin's name; a change is told through StyleChanged.</summary>
        public string SkinName
        {
            get { return skinName; }
            set { if (skinName == value) return; skinName = value; OnStyleChanged(); }
        }

        public event EventHandler StyleChanged;

        internal void RaiseStyleChanged() => OnStyleChanged();

        protected virtual void OnStyleChanged()
        {
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            StyleChanged = null;
        }
    }
}
