/*
 * Declares an empty internal class that has only a parameterless constructor.
 */
namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    class GeneralDataDef
    {
        public GeneralDataDef()
        {

        }
    }
}
