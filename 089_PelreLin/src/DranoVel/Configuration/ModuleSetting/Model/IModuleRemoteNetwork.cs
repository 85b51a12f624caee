/*
 * Declares a disposable, change-notifying contract for the remote fieldbus network: a
 * FieldbusType-to-string map of supported networks and a read-only selection.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public interface IModuleRemoteNetwork : INotifyPropertyChanged, IDisposable
    {
        // 設置當前Selected Fieldbus對應的SupportNetworkList
        Dictionary<FieldbusType, string> SupportNetworkList { get; }
        
        FieldbusType SelectedNetwork { get; }
        /// <summary>
        /// SelectedNetwork has no setter, so this is the contract's only way to change it.
        /// </summary>
        bool Set_SelectedNetwork(FieldbusType fieldbus);

        void LoadDefaultRemoteNetworkView();
        bool IsSelectedNetworkSameToDefault();
    }
}
