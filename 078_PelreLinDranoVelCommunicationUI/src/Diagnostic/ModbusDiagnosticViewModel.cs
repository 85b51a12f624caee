/*
 * Declares a diagnostic view model class that holds no state and does no work.
 */
namespace PelreLin.DranoVel.Communication.UI.Diagnostic
{
    /// <summary>
    /// With no access modifier the class is internal, so only this assembly can use it.
    /// </summary>
    class ModbusDiagnosticViewModel
    {
        public ModbusDiagnosticViewModel()
        {
            
         }
    }
}
