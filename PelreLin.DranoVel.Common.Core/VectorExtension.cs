using System.Windows;

namespace PelreLin.DranoVel.Common.Core
{
    /// <summary>Plane geometry on WPF vectors.</summary>
    public static class VectorExtension
    {
        /// <summary>The point halfway between the two points.</summary>
        public static Vector MidPoint(Vector start, Vector end)
        {
            return new Vector((start.X + end.X) / 2, (start.Y + end.Y) / 2);
        }

        /// <summary>The vector turned a quarter turn counter-clockwise (to its left).</summary>
        public static Vector TurnLeft(Vector vector)
        {
            return new Vector(-vector.Y, vector.X);
        }
    }
}
