using System.Drawing;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// Scales the sizes the forms are laid out in (96 dpi) to the screen's dots per inch.
    /// </summary>
    public static class DPI
    {
        private static float? _scale;

        private static float Scale
        {
            get
            {
                if (_scale == null)
                {
                    using (var graphics = Graphics.FromHwnd(System.IntPtr.Zero))
                    {
                        _scale = graphics.DpiX / 96f;
                    }
                }
                return _scale.Value;
            }
        }

        public static int LogicalToDeviceUnits(this int value)
        {
            return (int)System.Math.Round(value * Scale);
        }

        /// <summary>Both sides of a size scaled as above (the IO-Link master page of 006).</summary>
        public static Size LogicalToDeviceUnits(this Size value)
        {
            return new Size(value.Width.LogicalToDeviceUnits(), value.Height.LogicalToDeviceUnits());
        }
    }
}
