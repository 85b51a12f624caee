/*
 * Empty view model with only a parameterless constructor and no state.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    public class InputsOutputsViewModel
    {
        public InputsOutputsViewModel()
        {
        }
    }
}
