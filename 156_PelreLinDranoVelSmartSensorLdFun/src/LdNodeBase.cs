using System;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SmartSensor.Ld.Language;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function
{
    /// <summary>
    /// The base of the smart sensor's function nodes: it reads online and connection state from
    /// the device that it is given and its communication, and holds the device's resources.
    /// </summary>
    public abstract class LdNodeBase : NotifyPropertyChangedModel, IToolNode, IDisposable
    {
        private IModbusDevice device;

        protected LdNodeBase(IModbusDevice device, ILdResource deviceInfor)
        {
            this.device = device;
            DeviceInfor = deviceInfor;
            Name = GetType().Name;
        }

        protected ILdResource DeviceInfor { get; private set; }

        public virtual string Name { get; protected set; }

        public virtual bool Enable { get; protected set; }

        public virtual object PasswordWindows { get; protected set; }

        public virtual bool IsConnected => device != null && device.Communication != null && device.Communication.IsConnected;

        public virtual bool IsOnline => device != null && device.IsOnLine;

        public virtual bool HasToBeRetainData => false;

        public virtual DownloadItem DownloadItem => null;

        public virtual UploadItem UploadItem => null;

        public virtual IFindReplace FindReplace => null;

        public event EventHandler OnRemoveToolNode;

        public virtual void AppendXml(XElement source)
        {
        }

        public virtual void ParserXml(XElement source)
        {
        }

        public virtual object GetLatestProjectStructure()
        {
            return null;
        }

        public virtual void LoadProjectStructure(Project_Device projectDevice)
        {
        }

        public virtual void DownloadToDevice(object information)
        {
        }

        public virtual void UploadFromDevice(object information)
        {
        }

        public virtual void StartDownloadToDevice(object information)
        {
        }

        public virtual void StopDownloadToDevice(object information)
        {
        }

        public virtual void StartUploadFromDevice(object information)
        {
        }

        public virtual void StopUploadFromDevice(object information)
        {
        }

        public virtual void AppendTreeNode(ITreeNodeItem sourceNode)
        {
        }

        public virtual FrameworkElement GetView()
        {
            return null;
        }

        public virtual void CleanBeforeRemoveToolNode()
        {
            OnRemoveToolNode?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
            device = null;
            DeviceInfor = null;
            OnRemoveToolNode = null;
        }
    }
}
