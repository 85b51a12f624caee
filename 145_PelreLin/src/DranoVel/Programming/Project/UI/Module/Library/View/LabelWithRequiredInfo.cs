/*
 * Label subclass with an IsRequired dependency property, false by default, that bindings, triggers
 * and templates can read.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    public class LabelWithRequiredInfo : Label
    {
        public static readonly DependencyProperty IsRequiredProperty =
            DependencyProperty.Register("IsRequired", typeof(bool), typeof(LabelWithRequiredInfo), new PropertyMetadata(false));

        public bool IsRequired
        {
            get { return (bool)GetValue(IsRequiredProperty); }
            set { SetValue(IsRequiredProperty, value); }
        }

        static LabelWithRequiredInfo()
        {
            // With this override, WPF looks up a theme style keyed by this type rather than by
            // Label, and that style supplies its look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelWithRequiredInfo), new FrameworkPropertyMetadata(typeof(LabelWithRequiredInfo)));
        }
    }
}
