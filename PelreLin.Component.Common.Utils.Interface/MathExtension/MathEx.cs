using System.Windows;

namespace PelreLin.Component.Common.Utils.MathExtension
{
    public static class MathEx
    {
        /// <summary>
        /// The signed angle in radians that turns v1 onto v2.
        /// </summary>
        public static double GetAngleByVector(Vector v1, Vector v2)
        {
            return Vector.AngleBetween(v1, v2) * System.Math.PI / 180d;
        }
    }
}
