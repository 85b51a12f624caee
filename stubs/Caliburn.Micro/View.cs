// Stand-in for Caliburn.Micro (WPF platform part): the View attached properties that the code sets.
using System.Windows;

namespace Caliburn.Micro
{
    public static class View
    {
        /// <summary>Marks a window that the window manager generated around a view.</summary>
        public static readonly DependencyProperty IsGeneratedProperty =
            DependencyProperty.RegisterAttached("IsGenerated", typeof(bool), typeof(View), new PropertyMetadata(false));
    }
}
