/*
 * Declares an empty class whose parameterless constructor does nothing.
 */
using PelreLin.DIAStudio.Station;
namespace PelreLin.DranoVel.Station
{
    public class DataExchangeManager_AH
    {
        public DataExchangeManager_AH()
        {

        }
    }
}
