/*
 * Wraps each module added to the main or extension rack in a QuamevikModule with no parameter
 * setting, and drops the wrapper again when the module is removed. Consumers follow
 * QuamevikModuleList.CollectionChanged for per-module detail and OnModuleChanged as a plain change
 * signal.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
	/// <summary>
	/// Mirrors the non-dummy, non-CPU modules of both racks into QuamevikModuleList and raises
	/// OnModuleChanged for every added or removed module.
	/// </summary>
	public class QuamevikHWModuleManager
	{
		public event Action OnModuleChanged;
		/// <summary>
		/// The list is public, so other classes may add entries directly. Removal here matches the
		/// wrapped IModule by reference.
		/// </summary>
		public ObservableCollection<IQuamevikModule> QuamevikModuleList { get; private set; } = new ObservableCollection<IQuamevikModule>();

		/// <summary>
		/// Only rack changes made after construction are mirrored. Modules already on the racks are
		/// not copied in.
		/// </summary>
		public QuamevikHWModuleManager(HWInfo hwInfo, IModuleSetting modelSetting)
		{			
		    modelSetting.MainRack.ModuleList.CollectionChanged += Rack_CollectionChanged;
		    modelSetting.ExtensionRack.ModuleList.CollectionChanged += Rack_CollectionChanged;
		}	
		

        private void Rack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var item in e.NewItems)
					{
						if(item is IModule)
						{
							// Fires before the filter, so dummy and CPU modules also raise it,
							// once per module item.
							OnModuleChanged?.Invoke();
							IModule module = item as IModule;
							if (module.IsDummyModule == false && module.ModuleType != ModuleType.CPU_MODULE)
							{
								IQuamevikModule quamevikModule = new QuamevikModule(module, null);
								QuamevikModuleList.Add(quamevikModule);
							}
						}
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					{
						foreach (var item in e.OldItems)
						{
							if (item is IModule)
							{
								OnModuleChanged?.Invoke();
								IModule module = item as IModule;
								// Only the first wrapper holding this module is removed.
								var toRemoveItem = QuamevikModuleList.FirstOrDefault(x => x.Module == module);
								if (toRemoveItem!=null)
								{
									QuamevikModuleList.Remove(toRemoveItem);
								}							
							}
						}
					} break;
				// Replaced or moved modules leave the list untouched.
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Move:
				// A Reset (rack cleared) is not mirrored, so QuamevikModuleList keeps its entries.
				case NotifyCollectionChangedAction.Reset:
				default:
					break;
			}
        }
    }
}
