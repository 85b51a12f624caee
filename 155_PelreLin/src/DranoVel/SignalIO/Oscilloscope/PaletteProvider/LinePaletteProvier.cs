namespace PelreLin.DranoVel.SignalIO.Oscilloscope.PaletteProvider
{
    /// <summary>
    /// Palette of the lines of a channel whose X is a TimeSpan and Y a double.
    /// </summary>
    public class LinePaletteProvier
    {
    }
}
