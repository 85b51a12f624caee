/*
 * Device-description subclass adding nothing; both constructors pass the path, and optionally a
 * version, to the base.
 */
using System;

using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Product.DDF
{
    public class QuamevikDdf : DeviceDescription
    {
        public QuamevikDdf(String path) : base(path)
        {
        }

        public QuamevikDdf(String path, String version) : base(path, version)
        {
        }
    }
}
