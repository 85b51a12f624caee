namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    /// <summary>
    /// The subroutine password panel: set, checked and locked as the program ID is, under its own title.
    /// </summary>
    public class SubroutinePasswordViewModel : ProgramIdViewModel
    {
        private string groupBoxTitle;

        public SubroutinePasswordViewModel(bool isConnected = false) : base(isConnected)
        {
        }

        public string GroupBoxTitle
        {
            get { return groupBoxTitle; }
            set
            {
                groupBoxTitle = value;
                NotifyOfPropertyChange(() => GroupBoxTitle);
            }
        }
    }
}
