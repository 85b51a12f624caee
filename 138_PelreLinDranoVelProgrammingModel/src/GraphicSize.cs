/*
 * Holds one shared canvas size as a public static field that any code can reassign.
 */
using System.Windows;
using PelreLin.DranoVel.Core;

namespace PelreLin.DranoVel.Programming.Model
{
    [Plug(PlugConstant.SINGLETON, PlugConstant.MODEL)]
    public class GraphicSize
    {
        public static Size SIZE = new Size(2950, 830);
    }
}
