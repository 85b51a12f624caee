using PelreLin.DranoVel.UIFramework.Globalization;
using System;



namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// Process-wide notifier that reports a recognised UI-control crash so that a recovery handler
    /// can react.
    /// </summary>
    public class EC_RecoveryNotify : IDetachProject
    {
        /// <summary>
        /// Private, so the only way to get an instance is through Instance().
        /// </summary>
        private EC_RecoveryNotify() { }
        /// <summary>
        /// Double-checked locking. The outer check avoids taking the lock once the instance exists,
        /// and the inner check stops two threads that both passed the outer check from each
        /// creating an instance.
        /// </summary>
        public static EC_RecoveryNotify Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new EC_RecoveryNotify();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Volatile, so a thread taking the unlocked fast path sees a fully constructed instance.
        /// </summary>
        private static volatile EC_RecoveryNotify instance;
        private static object lockHelper = new object();
        public event RecoveryNotifyHandler RecoveryNotifyEvent;

        /// <summary>
        /// Drops every subscriber when a project is detached. Handlers from the closed project are
        /// then never invoked, and are not kept alive by this singleton.
        /// </summary>
        public void DetachProject()
        {
            RecoveryNotifyEvent = null;
        }


        /// <summary>
        /// Returns true only when the message fragment is found in the exception message and the
        /// frame fragment is found in the stack trace. In that case
        /// the event is raised, and true is returned even when no handler is subscribed. Any other
        /// exception returns false and raises nothing.
        /// </summary>
        public bool CheckSendNotify(Exception e)
        {
            bool isNotified = false;
            // The match is done on text, so both fragments must appear exactly as written,
            // including case.
            var stacks = e.StackTrace.ToString();
            if (e.Message.Contains("Object reference not set to an instance of an object") && stacks.Contains("DevExpress.Xpf.Core.WindowArrangerBase.UpdateParentLocation"))
            {
                // The null-conditional invoke avoids an exception when no one has subscribed, for
                // example after DetachProject.
                RecoveryNotifyEvent?.Invoke(DEF_RECOVERY_TYPE.DEVEXPRESS_CONTROLS);
                isNotified = true;
            }
            return isNotified;
        }

    }
}
