/*
 * Holds one master sync unit's settings: id, owning task id, name, sort order and optional fixed
 * input and output offsets.
 */
namespace EcEniEngine.EniGenerator
{
    sealed internal class EcConfigDeviceMasterSyncUnit
    {
        public ushort SyncUnitId { get; set; }

        public string TaskId { get; set; }

        public bool UseFixedOffsets { get; set; }

        public uint InputOffset { get; set; }
        public uint OutputOffset {get; set; }

        public string Name { get; set; }

        public uint SortOrder { get; set; }

        public override string ToString()
        {
            // With fixed offsets on, the text adds InputOffset as "Pinned"; OutputOffset never
            // appears in either form.
            if (UseFixedOffsets)
                return string.Format("{0} (Id: {1}, TaskId: {2}, Pinned: {3})", Name, SyncUnitId, TaskId, InputOffset);
            else
                return string.Format("{0} (Id: {1}, TaskId: {2})", Name, SyncUnitId, TaskId);
        }
    }
}
