namespace PelreLin.DranoVel.Programming.Utility.OnlineEdit
{
    /// <summary>
    /// The online edit states of an editor: offline, in online edit mode, and with an online change started.
    /// </summary>
    public class OnlineEditManager : IOnlineEditManager
    {
        private bool isOnlineEditMode;
        private bool isOnlineChanged;

        public bool CanEnterOnlineEditMode => !isOnlineEditMode;

        public bool CanStartOnlineChanged => isOnlineEditMode && !isOnlineChanged;

        public bool CanLeaveOnlineEditMode => isOnlineEditMode;

        public void TryEnterOnlineEditMode()
        {
            if (CanEnterOnlineEditMode)
                isOnlineEditMode = true;
        }

        public void StartOnlineChanged()
        {
            if (CanStartOnlineChanged)
                isOnlineChanged = true;
        }

        public void LeaveOnlineEditModeAndOffline()
        {
            LeaveOnlineEditMode();
        }

        public void LeaveOnlineEditMode()
        {
            isOnlineEditMode = false;
            isOnlineChanged = false;
        }
    }
}
