/*
 * View model for an SFC stop element that reports ItemType.Stop and keeps its graph object's
 * incoming connection in step with the editor's links. Its single input connector raises
 * property-change notices. When a link is added and no incoming connection point exists, one is
 * created with the ID from GetConnectItmeID. When a link is removed, the connection is cleared.
 */
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class StopViewModel : SFCItemViewModelBase
    {
        IConnectionPointIn StopGraphObject=null;
        public StopViewModel() : base("STOP")
        {
           
            connectorIn = new SFCConnectorIn(this);
            connectorIn.PropertyChanged += Connector_PropertyChanged;
        }

        private void Connector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "AddLinkSourceData")
            {
                // An existing connection point is kept, so adding a further link does not replace
                // it or its ID.
                if (StopGraphObject.ConnectionIn == null)
                {
                    ConnectionPointIn StopConnectionIn = new ConnectionPointIn();
                    StopConnectionIn.GlobalId =  GetConnectItmeID(ConnectPointType.In);
                    StopGraphObject.ConnectionIn = StopConnectionIn;
                }
            }
            else if (e.PropertyName == "RemoveLinkSourceData")
            {
                StopGraphObject.ConnectionIn = null; 
               
            }
        }

        #region ISFCItem接口实现
        public override ItemType SFCItemType
        {
            get
            {
                return ItemType.Stop;
            }
        }
        #endregion

    }
}
