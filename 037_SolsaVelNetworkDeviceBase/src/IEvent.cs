using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase.Protocols;
using System;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Notifications a device raises when its redundancy, group count, image mode, parameters or
    /// slots change.
    /// </summary>
    public interface IEvent
    {
        MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket> ChangeRedundancyEventNotify
        { get; set; }

        /// <summary>Occurs when the groupcount value is changed.</summary>
        MyEventHandlerTWithoutGlobalSuspend<int> ChangeGroupCountEventNotify
        { get; set; }

        /// <summary>  For AS218 use Sets the  image mode change notification.</summary>
        /// <value>  The change mode event notify.</value>
        MyEventHandler ImageModeChangeNotify
        { get; set; }
        /// <summary>
        /// Raised when a specific parameter changes; the event args say which one.
        /// </summary>
        MyEventHandlerTWithoutGlobalSuspend<SpecificParameterChangedEventArgs> ChangeSpecificParameterEventNotify { get; set; }

        /// <summary>
        /// Register an observer with the same pair later passed to Unsubscribe, so the same handler
        /// can be removed.
        /// </summary>
        bool SubscribeSlotChangedNotify(object observer, Action<SlotChangedEventArgs> notifyFunction);

        void UnsubscribeSlotChangedNotify(object observer, Action<SlotChangedEventArgs> notifyFunction);

        /// <summary>
        /// Toolbar-related parameter changes use the same subscribe and unsubscribe pairing as slot
        /// changes.
        /// </summary>
        bool SubscribeRelatedToolbarParameterChangedNotify(object observer, Action notifyFunction);
        void UnsubscribeRelatedToolbarParameterChangedNotify(object observer, Action notifyFunction);
    }
}
