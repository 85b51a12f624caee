/*
 * Holds a vendor's numeric id, its name and an image data string.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class VendorInfo
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string ImageData16x14 { get; set; }
    }
}
