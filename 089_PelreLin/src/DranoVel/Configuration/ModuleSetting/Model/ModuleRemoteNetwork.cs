/*
 * Tracks which fieldbus networks the remote side of a module setup can use and which one is
 * selected. The constructor builds the choices from the main rack's device module. It takes the
 * first entry as both the default and the current selection, then subscribes to the manager's
 * setup event so the choices are rebuilt whenever it fires. Every selection change is passed to
 * the manager through OnNetworkChange and raises a property change. Dispose detaches from the
 * manager and drops the list.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Mvvm;


#endregion

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
	public class ModuleRemoteNetwork :NotifyPropertyChangedModel, IModuleRemoteNetwork,INotifyPropertyChanged, IDisposable
	{
		#region Event

		//---------------------------------------------------------------------
		private IModuleSettingManager moduleManager;
        /// <summary>
        /// With a remote rack the entries are Local and BACnetRoute, otherwise Modbus alone; each
        /// value is the enum's description text.
        /// </summary>
        public Dictionary<FieldbusType, string> SupportNetworkList { get; internal set; }

		private FieldbusType selectedNetwork;
		public FieldbusType SelectedNetwork
		{
			get
			{
				return selectedNetwork;
			}

			// Private, so outside code changes the selection only through Set_SelectedNetwork or
			// LoadDefaultRemoteNetworkView; each assignment notifies the manager, even one that
			// repeats the current value.
			private set
			{
				selectedNetwork = value;
				moduleManager.OnNetworkChange(selectedNetwork);
                RaisePropertyChanged(nameof(SelectedNetwork));

			}
		}

		private FieldbusType selectedNetwork_Default;
		public ModuleRemoteNetwork(IModuleSettingManager moduleMgr)
		{
	
			moduleManager = moduleMgr;

            // SupportNetworkList stays null unless this module is an RCDevice with a DDF, so this
            // call must run before the FirstOrDefault lookups below.
            SetSupportNetworkList(((VirtualRackBase)moduleMgr.VirtualRackList.MainRack).MainDeviceModule);
			
		
			// On an empty list FirstOrDefault gives a default pair, so the key is
			// default(FieldbusType).
			selectedNetwork_Default = SupportNetworkList.FirstOrDefault().Key;
			// Assigning through the property means the manager already receives OnNetworkChange
			// during construction.
			SelectedNetwork = SupportNetworkList.FirstOrDefault().Key;
			InitEvent();

		}

		//---------------------------------------------------------------------
		/// <summary>
		/// 初始化事件
		/// </summary>
		private void InitEvent()
		{
            // A rebuild swaps the list but leaves SelectedNetwork and the stored default
            // untouched, so the selection can name a network no longer offered.
            moduleManager.Event_CallSetUpFunctionCardView += SetSupportNetworkList;
		}

		//---------------------------------------------------------------------
        /// <summary>
        /// 設定支援的網路
        /// </summary>
        /// <param name="module"></param>
        private void SetSupportNetworkList(IControllerModuleBase module)
        {
            //只監聽DeviceModule
            if (module != null && module.ModuleType == HWProductFunction.RCDevice)
            {
                if (module.DDF != null)
                {
                    // Filled separately and then assigned whole, so the property only ever points
                    // to a complete list.
                    Dictionary<FieldbusType, string> tmpDict = new Dictionary<FieldbusType, string>();

                    //如果有RemoteRack
                    if (moduleManager.VirtualRackList.HasRemoteRack)
                    {
                        //本地端
                        tmpDict.Add(FieldbusType.Local, EnumHelper.GetDescription(FieldbusType.Local));
                        //Extreme
                        tmpDict.Add(FieldbusType.BACnetRoute, EnumHelper.GetDescription(FieldbusType.BACnetRoute));
                    }
                    //非RemoteRack
                    else
                    {
                        //Modbus RTU
                        tmpDict.Add(FieldbusType.Modbus, EnumHelper.GetDescription(FieldbusType.Modbus));

                    }

                    this.SupportNetworkList = tmpDict;
                }
            }
        }
		//---------------------------------------------------------------------
		/// <summary>
		/// 設定Remote網路，若存在改變並且Remote已擁有Rack
		/// </summary>
		/// <param name="fieldbus"></param>
		public bool Set_SelectedNetwork(FieldbusType fieldbus)
		{
			bool result = false;
			// A network missing from the current list returns false and keeps the old selection.
			if (this.SupportNetworkList.ContainsKey(fieldbus))
			{
				this.SelectedNetwork = fieldbus;
				result = true;
			}

			return result;

		}

		//---------------------------------------------------------------------
		public bool IsSelectedNetworkSameToDefault()
		{
			bool isSame = false;
			// The default is captured once in the constructor and never follows later list
			// rebuilds.
			if (this.selectedNetwork_Default == this.selectedNetwork)
			{
				isSame = true;
			}

			return isSame;
		}

		//---------------------------------------------------------------------
        /// <summary>
        /// 預設載入的遠端網路
        /// </summary>
        public void LoadDefaultRemoteNetworkView()
        {
            // Uses the current list, so after a rebuild this can differ from the stored default.
            this.SelectedNetwork = this.SupportNetworkList.FirstOrDefault().Key;
        }

		#endregion Event

		#region Dispose

		private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (moduleManager != null)
                {
                    // Detaching here stops the manager from calling back into a disposed instance.
                    moduleManager.Event_CallSetUpFunctionCardView -= SetSupportNetworkList;
                    this.moduleManager = null;
                }
              
                if (this.SupportNetworkList != null)
                {
                    this.SupportNetworkList.Clear();
                    this.SupportNetworkList = null;
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose





    }
}
