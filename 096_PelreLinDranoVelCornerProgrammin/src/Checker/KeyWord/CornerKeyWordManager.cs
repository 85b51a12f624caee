/*
 * Adds ENO to both of the base class's static keyword collections each time an instance is
 * constructed.
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;

namespace PelreLin.DranoVel.CornerProgramming.Checker.KeyWord
{
    public class CornerKeyWordManager : KeyWordManager
    {
        public CornerKeyWordManager()
        {
            KeyWordManager.stkeyWordsList.Add("ENO");
            KeyWordManager.stkeyWords.Add("ENO");
        }
    }
}
