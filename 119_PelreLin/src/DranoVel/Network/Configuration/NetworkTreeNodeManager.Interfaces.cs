using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using System;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager :
        IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
    }
}
