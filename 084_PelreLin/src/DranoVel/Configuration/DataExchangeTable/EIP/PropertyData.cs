/*
 * Bundles one EIP data item with the four table views it belongs to.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public class PropertyData
    {
        public EIPData EIPData { get; set; }

        public object ReadLocalTableView { get; set; }
        public object WriteLocalTableView { get; set; }
        public object ReadRemoteTableView { get; set; }
        public object WriteRemoteTableView { get; set; }
        public PropertyData(EIPData data, object readLocalTableView, object writeLocalTableView, object readRemoteTableView, object writeRemoteTableView)
        {
            // Stores a deep copy, so later edits to the caller's data don't change this snapshot;
            // the four views are kept as the same references.
            this.EIPData = data.DeepClone();
            this.ReadLocalTableView = readLocalTableView;
            this.WriteLocalTableView = writeLocalTableView;
            this.ReadRemoteTableView = readRemoteTableView;
            this.WriteRemoteTableView = writeRemoteTableView;
        }
    }
}
