/*
 * Holds one settable integer count and has an empty parameterless constructor.
 */
namespace PelreLin.DranoVel.Programming.Monitor.Model
{
    public class FloatSetting
    {
        public int Count { get; set; }

        public FloatSetting()
        {
        }
    }
}
