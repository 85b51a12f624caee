using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Model of the help page pane: the address of the page it shows.
    /// </summary>
    public class WebControlViewModel : ViewModelBase
    {
        private string theURL;

        public string TheURL
        {
            get { return theURL; }
            set
            {
                theURL = value;
                RaisePropertyChanged("TheURL");
            }
        }

        /// <summary>
        /// Shows the page at the path (shown again when it is the same path, as the file may have
        /// been written anew).
        /// </summary>
        public void UpdaePage(string path)
        {
            TheURL = path;
        }
    }
}
