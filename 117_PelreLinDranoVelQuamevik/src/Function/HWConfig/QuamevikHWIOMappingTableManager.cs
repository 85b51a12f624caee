/*
 * Keeps PLC global variable names in step with the hardware modules through a VarNameAllocate
 * built over the resource's GlobalVarManager. When modules are removed from
 * QuamevikHWModuleManager.QuamevikModuleList, the names of the module and its axes are released.
 * On DeviceNameChanged, the CPU module and its built-in axis variables are named for the first
 * time or renamed after the new device name. Names are derived from a DDF's corner content, whose
 * VariableList holds parallel lists: entry kind (Item1), variable type (Item2) and instance count
 * (Item3). The resource passed in must have a GlobalVarManager, because the constructor uses it
 * directly.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
	public class QuamevikHWIOMappingTableManager
	{
		/// <summary>
		/// Created once in the constructor. Every allocation, check, rename and removal in this
		/// class goes through it.
		/// </summary>
		private readonly VarNameAllocate varNameAllocate;
		private QuamevikHWModuleManager hwModuleManager;
		private IQuamevikHWConfigResource hwResourece;
		/// <summary>
		/// Names made by AssignVariableName always go to the variable-definition sheet, while
		/// SetPLCVariables takes its sheet from the caller.
		/// </summary>
		private GlobalVarSheetType sheetType = GlobalVarSheetType.VariableDefinition;
		/// <summary>
		/// Infix for built-in axis names. With device name PLC1, the second axis is requested as
		/// PLC1_BuildInAxis_2 before allocation.
		/// </summary>
		private readonly string STR_BuildInAxis = "_BuildInAxis_";

		public QuamevikHWIOMappingTableManager(QuamevikHWModuleManager hwModuleManager, IQuamevikHWConfigResource hwResourece)
		{
			this.hwModuleManager = hwModuleManager;
			this.hwResourece = hwResourece;
			hwResourece.DeviceNameChanged += HwResourece_DeviceNameChanged;
			this.hwModuleManager.QuamevikModuleList.CollectionChanged += QUAMEVIKModuleList_CollectionChanged;

			varNameAllocate = new VarNameAllocate(hwResourece.GlobalVarManager);
		}

        private void QUAMEVIKModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			// Only Remove changes variables. Every action other than Add and Remove, including
			// Reset, is just logged, so the names of modules dropped by a reset stay allocated.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						foreach (var item in e.NewItems)
						{
						}
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					{
						foreach (var item in e.OldItems)
						{
							// Items that are not IQuamevikModule are ignored.
							if (item is IQuamevikModule)
							{
								IQuamevikModule quamevikModule = item as IQuamevikModule;
								RemoveVarNameFlow(quamevikModule.Module);
							}
						}
					}
					break;
				default:
					HWCommonAPI.WriteToLog("QuamevikHWIOMappingTableManager[Var Assign] QUAMEVIKModuleList_CollectionChanged  Action" + e.Action.ToString());
					break;
			}
        } 

        private void HwResourece_DeviceNameChanged(object sender, EventArgs e)
        {
			if(hwModuleManager.QuamevikModuleList.Count > 0)
			{
				// Works on a snapshot of the list. If no CPU entry is present, a device rename
				// changes no variables.
				var cpuModule = hwModuleManager.QuamevikModuleList.ToList().Where(x => x.Module.ModuleType == ModuleType.CPU_MODULE).FirstOrDefault();				
				if (cpuModule != null)
				{
					// An unnamed CPU gets a full first-time assignment. Otherwise the existing
					// name, and then each built-in axis name in order, are renamed after the new
					// device name.
					if (string.IsNullOrEmpty(cpuModule.Module.VarName))
					{
						AssignVariableNameFlow(cpuModule.Module);
					}
					else
					{			
						cpuModule.Module.VarName = varNameAllocate.RenameVarName(hwResourece.DeviceName,cpuModule.Module.VarName);
						if (cpuModule.Module.BuildInAxisVarNames?.Any() ?? false)
						{
							for (int i = 0; i < cpuModule.Module.BuildInAxisVarNames.Count(); i++)
							{
								if (cpuModule.Module.ModuleType == ModuleType.CPU_MODULE)
								{
									var index = cpuModule.Module.BuildInAxisVarNames[i].IndexOf(STR_BuildInAxis);
									// Example: device name PLC2 with i = 0 requests
									// PLC2_BuildInAxis_1. The stored name is whatever
									// RenameVarName returns for that request.
									string newName = hwResourece.DeviceName + STR_BuildInAxis + (i + 1).ToString();
									newName = varNameAllocate.RenameVarName(newName, cpuModule.Module.BuildInAxisVarNames[i]);
									cpuModule.Module.BuildInAxisVarNames[i]=newName;
								}
							}
						}
					}					
				}		
			}
			
        }

		/// <summary>
		/// Does nothing for a module without a device description. CPU modules take their variables
		/// from the DDF corner content; every other module gets one variable per axis of a fixed
		/// driver type.
		/// </summary>
		private void AssignVariableNameFlow(IModule module)
		{
			if (module.DeviceDescription != null)
			{
				CornerContent cornerContent = module.DeviceDescription.GetCornerContent();
				if (module.ModuleType == ModuleType.CPU_MODULE)
				{
					// Item2 and Item3 are indexed with the same i as Item1, so they must be at
					// least as long.
					if (cornerContent != null && cornerContent.VariableList?.Item1?.Any() == true)
					{
						for (int i = 0; i < cornerContent.VariableList.Item1.Count; i++)
						{
							switch (cornerContent.VariableList.Item1[i])
							{
								case TypeByCornerVariable.大變數:
									{
										if (string.IsNullOrEmpty(module.VarName))
										{
											// The base name is the device name, or the product
											// name when the device name is null.
											module.VarName = AssignVariableName(hwResourece.DeviceName??  module.ProductName, cornerContent.VariableList.Item2[i]);
										}
										else
										{
											// An existing name is only checked against the global
											// variables with this type; it is not renamed.
											varNameAllocate.CheckVarNameInGlobalVariable(module.VarName, cornerContent.VariableList.Item2[i]);
										}
									}
									break;
								case TypeByCornerVariable.陣列變數:
									{
										// Array entries are handled only when BuildInAxisVarNames
										// exists, and Item3[i] gives how many axis names are
										// needed.
										if (cornerContent.VariableList.Item3[i] > 0 && module.BuildInAxisVarNames != null)
										{
											for (int j = 0; j < cornerContent.VariableList.Item3[i]; j++)
											{
												string key =(hwResourece.DeviceName??module.ProductName)+ STR_BuildInAxis + (j + 1).ToString();
												// A slot past the end of the list gets a new name
												// appended. Example: Item3 = 3 with one stored name
												// requests names ending _BuildInAxis_2 and
												// _BuildInAxis_3.
												if (module.BuildInAxisVarNames?.Count() <= j || string.IsNullOrEmpty(module.BuildInAxisVarNames[j]))
												{
													key = AssignVariableName(key, cornerContent.VariableList.Item2[i]);
													module.BuildInAxisVarNames.Add(key);
												}
												else
												{
													varNameAllocate.CheckVarNameInGlobalVariable(module.VarName, cornerContent.VariableList.Item2[i]);
												}
											}
										}
									}
									break;
							}
						}
					}
				}
				else
				{
					// Every axis of a non-CPU module has its type set to this driver type,
					// including axes that are already named.
					string defaultAxisVarType = "DL_QUAMEVIK.PhysicalLocalAxisDriver";
					if (module.IsSupportAxis)
					{
						foreach (var axis in module.AxisList)
						{
							axis.VarType = defaultAxisVarType;
							if (string.IsNullOrEmpty(axis.VarName))
							{
								// Axis names start from the product name, not the device name.
								axis.VarName = AssignVariableName(module.ProductName, defaultAxisVarType);
							}
							else
							{
								varNameAllocate.CheckVarNameInGlobalVariable(axis.VarName, defaultAxisVarType);
							}
						}
					}
				}	
			}
            
        }

		/// <summary>
		/// Releases the module name and each named axis name. Built-in axis names are not released
		/// here.
		/// </summary>
		private void RemoveVarNameFlow(IModule module)
		{
			if (!string.IsNullOrEmpty(module.VarName))
			{
				varNameAllocate.RemoveVarName(module.VarName);
			}
			if (module.IsSupportAxis)
			{
				foreach (var axis in module.AxisList)
				{
					if (!string.IsNullOrEmpty(axis.VarName))
					{
						varNameAllocate.RemoveVarName(axis.VarName);
					}
				}
			}
		}

		/// <summary>
		/// Returns the Name of the allocated Variable. A null or empty base is returned unchanged
		/// without any allocation, and a null Variable yields null.
		/// </summary>
		private string AssignVariableName(string varName, string varType)
		{
			if (!string.IsNullOrEmpty(varName))
			{
				varName = varNameAllocate?.GetVarName(varName, varType, sheetType)?.Name;
			}
			return varName;
		}

		public string RenameVariable(string newName, string oldName)
		{
			return varNameAllocate.RenameVarName(newName, oldName);
		}

		/// <summary>
		/// Looks up the DDF for qipCode and allocates Item3[i] variables per corner entry, all with
		/// the same prefix, keeping only non-null results. Example: counts 2 and 0 give two
		/// variables. If anything throws, the method returns null when the failure happens before
		/// the list exists, or the list as filled so far when it happens after.
		/// </summary>
		public List<Variable> SetPLCVariables(string qipCode, string varNamePrefix, GlobalVarSheetType varSheetType)
		{
			List<Variable> resultVars = null;
			try
			{
				PelreLin.DranoVel.Product.DescriptionFile.DdfManager.TryGetDdfFilePath(qipCode, out string ddfPath, out _);
				CornerContent cornerContent = new DeviceDescription(ddfPath)?.GetCornerContent();
				resultVars = new List<Variable>();
				if (cornerContent != null)
				{
					if (cornerContent.VariableList?.Item1?.Any() == true)
					{
						for (int i = 0; i < cornerContent.VariableList.Item1.Count; i++)
						{
							if (cornerContent.VariableList.Item3[i] > 0)
							{
								for (int j = 0; j < cornerContent.VariableList.Item3[i]; j++)
								{
									Variable variable = varNameAllocate.GetVarName(varNamePrefix, cornerContent.VariableList.Item2[i], varSheetType);
									if (variable != null)
									{
										resultVars.Add(variable);
									}
								}
							}
						}

					}
				}

			}
			catch (Exception ex)
			{

			}
			return resultVars;
		}
	}
}
