/*
 * Holds the fixed devices parsed from a Corner element.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    public class CornerModel
    {
        public CornerModel()
        {
            FixedDevices = new List<FixedDeviceModel>();
        }

        public List<FixedDeviceModel> FixedDevices { get; }
    }
}
