/*
 * Contract that builds a Window holding a view under a title.
 */
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.WindowView
{
    public interface IWindowService
    {
        Window CreateWindow(string title, FrameworkElement view);
    }
}
