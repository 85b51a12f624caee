using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace PelreLin.DranoVel.Network.EtherCAT.InitCommand
{
    /// <summary>
    /// Upload is 2 and Download is 1. The numeric values matter, so do not reorder or renumber
    /// them.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        ///     方向是 upload
        /// </summary>
        [Display(Name = "Upload")] Upload = 2,

        /// <summary>
        ///     方向類型是 download
        /// </summary>
        [Display(Name = "Download")] Download = 1
    }
}
