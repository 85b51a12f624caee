/*
 * Describes one network change: the kind of event, the node ID it concerns, the affected object,
 * and new and old values. The values are typed as object, so a handler must use EventType to know
 * what to cast them to. Every property stays settable after construction.
 */
namespace SolsaVel.Common.Interface.ProjectConverter.Eip
{
	public class NwEventArgs
	{
		public enum Event
		{
            DeletingStation,
            DeletingNetwork,
            DeletingConnection,
            AddStation,
            AddNetwork,
            AddConnection,
            ModifyIPAddr,
            ModifyModuleName,
            ModifyNetworkName,
            ModifyStationRemark,
            MoveStation,
            ChangeDescFilePath
        }

		public NwEventArgs(Event eventType, int nodeId, object obj, object newValue, object oldValue)
		{
			this.EventType = eventType;
			this.NodeId = nodeId;
			this.Object = obj;
			this.NewValue = newValue;
			this.OldValue = oldValue;
		}

		public Event EventType { get; set; }

		public int NodeId { get; set; }

		public object Object { get; set; }

		public object NewValue { get; set; }

		public object OldValue { get; set; }

	}
}
