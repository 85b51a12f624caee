/*
 * Groups one main protocol rack with a list of remote racks; the constructor creates both, while
 * the fieldbus type stays default until a caller assigns it.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class ProtocolRackList
    {
        public ProtocolRack ProtocolMainRack;

        public FieldbusType FieldbusType;

        public ObservableCollection<ProtocolRack> RemoteRackList;

        public ProtocolRackList()
        {
            ProtocolMainRack = new ProtocolRack();
            RemoteRackList = new ObservableCollection<ProtocolRack>();
        }
    }
}
