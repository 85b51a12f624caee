/*
 * Lets a type handle WPF drag events: one call on drag, one on drop.
 */
using System.Windows;

namespace PelreLin.DranoVel.Programming.Library.Function
{
    public interface IDragDropFunction
    {
        void OnDrop(DragEventArgs e);
        void OnDrag(DragEventArgs e);
    }
}
