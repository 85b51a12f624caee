using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Vfd.Function
{
    /// <summary>
    /// Base of the drive's function nodes (parameters, keypad, oscilloscope, ...), registered on the
    /// device by key. Every IToolNode member does nothing until a node overrides it.
    /// </summary>
    public abstract class VfdNodeBase : NotifyPropertyChangedModel, IToolNode, IDisposable
    {
        private IVfdCommunication communication;
        private bool disposedValue;

        protected VfdNodeBase(IVfdResource deviceResource)
        {
            DeviceResource = deviceResource;
            communication = deviceResource?.Communication;
            if (communication != null)
                communication.VerifyResultChanged += Communication_VerifyResultChanged;
            if (deviceResource != null)
                deviceResource.PropertyChanged += DeviceResource_PropertyChanged;
            Name = GetType().Name;
        }

        /// <summary>The drive this node works on.</summary>
        public IVfdResource DeviceResource { get; private set; }

        /// <summary>The device the node belongs to.</summary>
        public PelreLin.DranoVel.Product.Device.IDevice Device => DeviceResource?.Device;

        public virtual string Name { get; protected set; }
        public virtual bool Enable { get; protected set; }
        public virtual object PasswordWindows { get; protected set; }
        public virtual bool HasToBeRetainData => false;
        public virtual DownloadItem DownloadItem => null;
        public virtual UploadItem UploadItem => null;
        public virtual IFindReplace FindReplace => null;

        /// <summary>Connected when the link is up and the last verification matched the drive.</summary>
        public virtual bool IsConnected =>
            communication != null && communication.IsConnected
            && communication.LastVerifyResult == VerifyDeviceResultType.Matched;

        public virtual bool IsOnline => DeviceResource != null && DeviceResource.IsOnLine;

        public event EventHandler OnRemoveToolNode;

        /// <summary>Raised when data that is saved with the project changes.</summary>
        public event EventHandler OnDataChanged;

        public void RaiseOnDataChanged(object sender, EventArgs e)
        {
            OnDataChanged?.Invoke(sender, e ?? EventArgs.Empty);
        }

        public virtual void AppendXml(XElement source) { }
        public virtual void ParserXml(XElement source) { }
        public virtual object GetLatestProjectStructure() { throw new NotImplementedException(); }
        public virtual void LoadProjectStructure(Project_Device projectDevice) { }
        public virtual void DownloadToDevice(object information) { }
        public virtual void UploadFromDevice(object information) { }
        public virtual void StartDownloadToDevice(object information) { }
        public virtual void StopDownloadToDevice(object information) { }
        public virtual void StartUploadFromDevice(object information) { }
        public virtual void StopUploadFromDevice(object information) { }
        public virtual void InitialDownloadItem() { }
        public virtual void InitialUploadItem() { }
        public virtual void AppendTreeNode(ITreeNodeItem sourceNode) { }
        public virtual FrameworkElement GetView() { return null; }

        public virtual void CleanBeforeRemoveToolNode()
        {
            OnRemoveToolNode?.Invoke(this, EventArgs.Empty);
        }

        private void Communication_VerifyResultChanged(VerifyDeviceResultType result)
        {
            RaisePropertyChanged(nameof(IsConnected));
        }

        private void DeviceResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnLine")
                RaisePropertyChanged(nameof(IsOnline));
        }

        /// <summary>The drive's functions raise their property changes under this name.</summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposedValue)
                return;
            if (communication != null)
                communication.VerifyResultChanged -= Communication_VerifyResultChanged;
            if (DeviceResource != null)
                DeviceResource.PropertyChanged -= DeviceResource_PropertyChanged;
            communication = null;
            OnRemoveToolNode = null;
            OnDataChanged = null;
            disposedValue = true;
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
