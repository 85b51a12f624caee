namespace PelreLin.DranoVel.Programming.GraphicLangModel.Modules.NetworkContinuousPaste
{
    /// <summary>
    /// One parameter offset of a continuous network paste, listed by the paste manager: the address as copied
    /// and how far each pasted copy moves it.
    /// </summary>
    public class NetworkParamOffset
    {
        public string Param { get; set; }

        /// <summary>The step as typed; a whole number.</summary>
        public string Offset { get; set; }
    }
}
