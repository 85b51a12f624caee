/*
 * Declares an interface that exposes a tooltip object and an icon image for inserting a block.
 */
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.LadderEditor.Interface
{
    public interface IBlockFunction
    {
        object TootipInsertBlock { get; set; }
        ImageSource IconInsertBlock { get; set; }
    }
}
