namespace PelreLin.DranoVel.Programming.Utility.OnlineEdit
{
    /// <summary>
    /// Each Can* property is read-only and reports whether its matching action is currently
    /// allowed.
    /// </summary>
    public interface IOnlineEditManager
    {
        bool CanEnterOnlineEditMode { get; }

        bool CanStartOnlineChanged { get; }

        bool CanLeaveOnlineEditMode { get; }

        /// <summary>
        /// A Try method, so the call can end without entering the mode.
        /// </summary>
        void TryEnterOnlineEditMode();

        void StartOnlineChanged();

        /// <summary>
        /// Leave online edit mode & offline
        /// (1) auto commit if is modified
        /// (2) do not save online edit result to file
        /// </summary>
        void LeaveOnlineEditModeAndOffline();

        /// <summary>
        /// Only leave online edit mode
        /// </summary>
        void LeaveOnlineEditMode();
    }
}
