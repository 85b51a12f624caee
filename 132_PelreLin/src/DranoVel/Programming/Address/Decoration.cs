/*
 * Holds a pair of Addressing values, a first and a second decoration.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Address
{
    public class Decoration
    {
        public Addressing FirstDecorate { get; set; }
        public Addressing SecondDecorate { get; set; }
    }
}
