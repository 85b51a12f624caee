namespace SolsaVel.Tools.LCWizard.Common
{
    using System.ComponentModel;

    /// <summary>
    /// Provides the update method to the data that is connected to the view.
    /// The view is notified when the data was changed.
    /// </summary>
    internal interface IOnPropertyChanged
    {
        /// <summary>
        /// Method for updating the opened control.
        /// </summary>
        /// <param name="sender">The instance of sender.</param>
        /// <param name="e">The event argument for the property changed method.</param>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e);
    }
}
