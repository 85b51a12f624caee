using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFC jump: its name is the step it jumps to (the JumpStep's TargetName); it has one input.
    /// </summary>
    public class JumpViewModel : SFCItemViewModelBase
    {
        private JumpStep jumpGraphObject;

        public JumpViewModel(string name = null, JumpStep jumpObject = null) : base(name)
        {
            if (jumpObject == null)
            {
                jumpGraphObject = new JumpStep(0, name)
                {
                    GraphPosition = new Position((int)Position.X, (int)Position.Y),
                    GlobalId = ID,
                };
            }
            else
            {
                jumpGraphObject = jumpObject;
                ID = jumpObject.GlobalId;
                SetPosition(jumpObject.GraphPosition.X, jumpObject.GraphPosition.Y);
            }

            PropertyChanged += JumpViewModel_PropertyChanged;
            connectorIn = new SFCConnectorIn(this, PointOffset / UIWidth, 0);
            connectorIn.PropertyChanged += Connector_PropertyChanged;
        }

        private void JumpViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (jumpGraphObject == null)
                return;
            if (e.PropertyName == "Position")
            {
                jumpGraphObject.GraphPosition = new Position((int)Position.X, (int)Position.Y);
            }
            else if (e.PropertyName == "Name")
            {
                jumpGraphObject.TargetName = Name;
            }
        }

        private void Connector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsClosing)
                return;
            if (e.PropertyName == "AddLinkSourceData")
            {
                if (jumpGraphObject.ConnectionIn == null)
                {
                    jumpGraphObject.ConnectionIn = new ConnectionPointIn { GlobalId = GetConnectItmeID(ConnectPointType.In) };
                }
            }
            else if (e.PropertyName == "RemoveLinkSourceData")
            {
                jumpGraphObject.ConnectionIn = null;
            }
        }

        public override ItemType SFCItemType => ItemType.Jump;

        public override IXMLObject GraphObject => jumpGraphObject;

        protected override void OnDispose()
        {
            PropertyChanged -= JumpViewModel_PropertyChanged;
            if (connectorIn != null)
            {
                connectorIn.PropertyChanged -= Connector_PropertyChanged;
                connectorIn = null;
            }
            jumpGraphObject = null;
            base.OnDispose();
        }
    }
}
