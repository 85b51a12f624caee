/*
 * Passes three online-edit steps (entering edit mode, starting an online change, leaving edit
 * mode) to whatever code subscribes to its events. Each step also has a bool query, so callers can
 * check before acting. The class keeps no state, and each method just invokes its matching event.
 * The numbered summaries give the order: enter, start the change, then leave.
 */
using PelreLin.DranoVel.Programming.Utility.Debug;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    public class OnlineEditAdaptor
    {
        /// <summary>
        /// With several subscribers on one of the bool events, the caller gets only the last
        /// handler's return value.
        /// </summary>
        public event ActionTryEnterOnlineEditModeHandler ActionTryEnterOnlineEditModeEvent;
        public event ActionCanEnterOnlineEditModeHandler CanEnterOnlineEditModeEvent;

        public event ActionStartOnlineChangedHandler ActionStartOnlineChangedEvent;
        public event ActionCanStartOnlineChangedHandler CanStartOnlineChangedEvent;

        public event ActionLeaveOnlineEditModeHandler ActionLeaveOnlineEditModeEvent;
        public event ActionCanLeaveOnlineEditModeHandler CanLeaveOnlineEditModeEvent;

        /// <summary>
        /// Events start with no subscribers, so handlers must be attached before any method is
        /// called.
        /// </summary>
        public OnlineEditAdaptor() {
        }
        /// <summary>
        /// 1.进入online编辑模式
        /// </summary>
        public void TryEnterOnlineEditMode()
        {
            // Raising an event with no subscriber throws NullReferenceException.
            ActionTryEnterOnlineEditModeEvent();
        }

        public bool CanEnterOnlineEditMode()
        {
            return CanEnterOnlineEditModeEvent();
        }
        /// <summary>
        /// 2.Start online change
        /// </summary>
        public void StartOnlineChanged()
        {
            ActionStartOnlineChangedEvent();
        }

        public bool CanStartOnlineChanged()
        {
            return CanStartOnlineChangedEvent();
        }
        /// <summary>
        /// 3.Leave online edit mode
        /// </summary>
        public void LeaveOnlineEditMode()
        {
            ActionLeaveOnlineEditModeEvent();
        }

        public bool CanLeaveOnlineEditMode()
        {
            return CanLeaveOnlineEditModeEvent();
        }
    }
    //----event handlers
    public delegate void ActionTryEnterOnlineEditModeHandler();
    public delegate bool ActionCanEnterOnlineEditModeHandler();

    public delegate void ActionStartOnlineChangedHandler();
    public delegate bool ActionCanStartOnlineChangedHandler();

    public delegate void ActionLeaveOnlineEditModeHandler();
    public delegate bool ActionCanLeaveOnlineEditModeHandler();
}
