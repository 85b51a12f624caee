/*
 * Adds nothing to DeviceDescription; a path alone passes an empty version, so the base uses the
 * device's latest version.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Product.DDF
{
    public class VfdDdf : DeviceDescription
    {
        public VfdDdf(string path) : this(path, "")
        { }

        public VfdDdf(string path, string version) : base(path, version)
        { }
    }
}
