/*
 * Concrete graphical program model with no members of its own; all behaviour comes from
 * GraphicProgBase.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System.Windows;


namespace PelreLin.DranoVel.Programming.Model
{
    public class GraphicModel : GraphicProgBase
    {
        public GraphicModel() : base()
        {

        }
    }
}
