/*
 * Describes one project within a solution: its items, devices, network file info and device
 * operation manager. Its state is loaded from or appended to XML, and GetLatestProject returns it
 * as a Project_Project. It raises notifications for property changes, item collection changes,
 * network file info being set and device online changes. Two Func-typed events let the project
 * pull the latest network topology and the EDS names grouped by fieldbus type from whichever code
 * subscribes.
 */
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DIAStudio.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.DranoVel.Common.Device;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DranoVel.Project
{
    public interface IProject : IFileInfo, INotifyPropertyChanged
    {
        #region Property

        object ContentID { get; }
        IList<object> Items { get; }
        bool IsExampleProject { get; }
        string DisplayName { get; set; }
        IEnumerable<IDevice> Devices { get; }

        INetworkFileInfo NetworkFileInfo { get; }

        DeviceOperationManager DeviceOperationManager { get; }
        #endregion

        #region Event
        event NotifyCollectionChangedEventHandler ItemCollectionChanged;
        event System.Action SetNetworkFileInfoEvent;
        event System.Action DeviceOnlineChangeEvent;
        #endregion

        #region event handler
        /// <summary>
        /// Because this event returns a value, invoking it with several subscribers yields only the
        /// last handler's result.
        /// </summary>
        event System.Func<Project_NetworkTopology> GetLatestNetworkTopologyEvent;
        event System.Func<System.Collections.Generic.Dictionary<PelreLin.DranoVel.ProjectFile.Latest.FieldbusType, System.Collections.Generic.IEnumerable<string>>> GetAllEDSsEvent;
        #endregion

        #region Method

        void AppendXml(XElement source);

        Project_Project GetLatestProject();

        void LoadXml(XElement source);

        void AddDevice(string typeName, string deviceName);
        void CheckDeviceFunctionsBeforeClose();

        /// <summary>
        /// A false return tells the caller that the out topology should not be used.
        /// </summary>
        bool LoadProjectNetworkTopology(out Project_NetworkTopology projectNetworkTopology);
        #endregion
    }
}
