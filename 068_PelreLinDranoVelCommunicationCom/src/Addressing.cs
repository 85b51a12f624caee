namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Class Addressing.
    /// </summary>
    public class Addressing
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Addressing"/> class.
        /// </summary>
        public Addressing()
        {
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public string Length { get; set; }

        /// <summary>
        /// Gets or sets the size unit.
        /// </summary>
        /// <value>The size unit.</value>
        public string SizeUnit { get; set; }
    }
}
