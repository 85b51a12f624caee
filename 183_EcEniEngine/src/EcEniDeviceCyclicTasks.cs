using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EcEniEngine.EniGenerator;
using DraneZa;

namespace EcEniEngine
{
	/// <summary>
	/// Represents cyclic process communication settings of an EtherCAT device
	/// </summary>
	public class EcEniDeviceCyclicTasks
	{
		#region Sync Units

		/// <summary>
		/// The first sync unit id for user defined sync units
		/// </summary>
		public const int UserDefinedSyncUnitId = 1000;

		/// <summary>
		/// The first sync unit for generated sync units
		/// </summary>
		public const int GeneratedSyncUnitId = 10;

		/// <summary>
		/// Default sync unit name per task
		/// </summary>
		public const string DefaultSyncUnitNamePerTask = "Default";

		#endregion

		/// <summary>
		/// This member is set in the Create() method
		/// </summary>
		private readonly EcEniDevice _device;

		/// <summary>
		/// Gets or sets the master side sync units
		/// </summary>
		public List<MasterSyncUnit> MasterSyncUnits { get; set; }

		/// <summary>
		/// Gets or sets the relations from master to slave sync units
		/// </summary>
		public List<SyncUnitPair> SyncUnitPairs { get; set; }

		#region Init

		/// <summary>
		/// Initializes a new instance
		/// using the Create() method instead
		/// </summary>
		private EcEniDeviceCyclicTasks(EcEniDevice device)
		{
			_device = device;

			MasterSyncUnits = new List<MasterSyncUnit>();
			SyncUnitPairs = new List<SyncUnitPair>();
		}

		/// <summary>
		/// Factory method for EcEniDeviceCyclicTasks
		/// </summary>
		public static EcEniDeviceCyclicTasks Create(EcEniDevice device)
		{
			// The assert result is true on failure; callers must handle a null result instead of
			// an exception.
			if (Logger.InternalError.AssertArgument(device != null, "EcEniDeviceTasks: device is null!"))
				return null;

			var result = new EcEniDeviceCyclicTasks(device);
			return result;
		}

		#endregion

		#region Read / Write

		/// <summary>
		/// Reads all Master Sync Unit and Sync Unit Pair settings from the config device items
		/// </summary>
		public bool Read()
		{
			// Copies the settings list first, so the loop works on a snapshot of the config list.
			var configMsus = new List<EcConfigDeviceMasterSyncUnit>();
			configMsus.AddRange(_device.ConfigDevice.Settings.MasterSyncUnits);

			MasterSyncUnits.Clear();
			for (int i = 0; i < configMsus.Count; i++)
			{
				var ecSettings = configMsus[i];
				var msu = new MasterSyncUnit
				{
					SyncUnitId = ecSettings.SyncUnitId,
					TaskId = ecSettings.TaskId,
					Name = ecSettings.Name,
					UseFixedOffsets = ecSettings.UseFixedOffsets,
					InputOffset = ecSettings.InputOffset,
					OutputOffset = ecSettings.OutputOffset,
				};

				// Matched by reference to the settings object; with no dependency data, the sizes
				// and command offset stay 0.
				var depMsu = _device.ConfigDevice.Dependency != null ?
					_device.ConfigDevice.Dependency.MasterSyncUnits.FirstOrDefault(s => s.Settings == ecSettings) :
					null;
				if (depMsu != null)
				{
					msu.EcMasterSyncUnitObject = depMsu;
					msu.InputSize = depMsu.InputSize;
					msu.OutputSize = depMsu.OutputSize;
					// The command offset is the smallest input offset among the sync unit's
					// commands, e.g. commands at 40 and 24 give 24.
					if (depMsu.Commands.Count > 0)
						msu.CmdOffset = depMsu.Commands.Min(c => c.Command.InputOffs);
				}

				MasterSyncUnits.Add(msu);
			}


			SyncUnitPairs.Clear();
			foreach (var ecSettings in _device.ConfigDevice.Settings.SyncUnitPairs)
			{
				var pair = new SyncUnitPair
				{
					SyncUnit = ecSettings.SyncUnit,
					SlaveAddress = ecSettings.SlaveAddress,
					SlaveSu = ecSettings.SlaveSu,
				};

				SyncUnitPairs.Add(pair);
			}

			return true;
		}

		/// <summary>
		/// Writes all Master Sync Unit and Sync Unit Pair settings into the config device items
		/// </summary>
		/// <param name="masterSyncUnits">The list of user defined master sync units</param>
		/// <param name="syncUnitPairs">The list of user defined sync unit pairs</param>
		/// <param name="skipUpdateDependencies">When true, the device dependencies are not updated</param>
		public bool Write(List<MasterSyncUnit> masterSyncUnits, List<SyncUnitPair> syncUnitPairs, bool skipUpdateDependencies = false)
		{
			// The lists passed in become the live lists of this object; later changes to them by
			// the caller show here too.
			MasterSyncUnits = masterSyncUnits;
			SyncUnitPairs = syncUnitPairs;

			// Config lists are cleared and rebuilt, so an empty list removes every stored entry.
			_device.ConfigDevice.Settings.MasterSyncUnits.Clear();
			if (MasterSyncUnits.Count > 0)
			{
				foreach (var msu in MasterSyncUnits)
					_device.ConfigDevice.Settings.MasterSyncUnits.Add(new EcConfigDeviceMasterSyncUnit
					{
						SyncUnitId = msu.SyncUnitId,
						TaskId = msu.TaskId,
						Name = msu.Name,
						UseFixedOffsets = msu.UseFixedOffsets,
						InputOffset = msu.InputOffset,
						OutputOffset = msu.OutputOffset,
					});
			}

			_device.ConfigDevice.Settings.SyncUnitPairs.Clear();
			if (SyncUnitPairs.Count > 0)
			{
				foreach (var pair in SyncUnitPairs)
					_device.ConfigDevice.Settings.SyncUnitPairs.Add(new EcConfigDeviceSyncUnitPair
					{
						SyncUnit = pair.SyncUnit,
						SlaveAddress = pair.SlaveAddress,
						SlaveSu = pair.SlaveSu,
					});
			}

			// Update dependencies if required
			if (!skipUpdateDependencies)
				_device.UpdateDependencies();

			return true;
		}

		#endregion

		#region Convenience Methods

		/// <summary>
		/// Changes (or adds) the task id that controls the slave sync unit
		/// </summary>
		/// <param name="slave">The slave whose task should be changed</param>
		/// <param name="su">Sync unit number, usually 1 - it means PDO task</param>
		/// <param name="taskId">The task id of the master sync unit</param>
		public void ChangeSlaveSu(EcEniSlave slave, int su, uint taskId)
		{
			// At most one pair per slave address and slave sync unit: an existing pair is
			// replaced, not duplicated.
			var existingPair = SyncUnitPairs.FirstOrDefault(p => p.SlaveAddress == slave.Address && p.SlaveSu == su);
			if (existingPair != null)
			{
				SyncUnitPairs.Remove(existingPair);
			}

			var newPair = new SyncUnitPair
			{
				SyncUnit = taskId,
				SlaveAddress = slave.Address,
				SlaveSu = su,
			};

			SyncUnitPairs.Add(newPair);

			// Writes everything back and updates dependencies on each call.
			Write(MasterSyncUnits, SyncUnitPairs);
		}

		/// <summary>
		/// Reads all MSU's as generated by engine
		/// </summary>
		public List<MasterSyncUnit> ReadGeneratedMasterSyncUnits(bool generatedOnly = true)
		{
			var msus = new List<MasterSyncUnit>();

			// Missing dependency data or a missing process image gives an empty
			// list.
			if (_device.ConfigDevice.Dependency == null || _device.ConfigDevice.Dependency.ProcessImage == null)
				return msus;

			var ecMsus = _device.ConfigDevice.Dependency.MasterSyncUnits;
			foreach (var ecMsu in ecMsus)
			{
				// Ids from 1000 upwards are user defined; by default only engine-generated ones
				// are returned.
				if (generatedOnly && ecMsu.Settings.SyncUnitId >= UserDefinedSyncUnitId)
					continue;

				var msu = ConvertMsu(ecMsu);
				msu.InputSize = ecMsu.InputSize;
				msu.OutputSize = ecMsu.OutputSize;
				if (ecMsu.Commands.Count > 0)
					msu.CmdOffset = ecMsu.Commands.Min(c => c.Command.InputOffs);
				msus.Add(msu);
			}


			return msus;
		}

		/// <summary>
		/// Reads all sync unit pairs as generated by engine
		/// </summary>
		public List<SyncUnitPair> ReadGeneratedSyncUnitPairs(bool generatedOnly = true)
		{
			var pairs = new List<SyncUnitPair>();

			if (_device.ConfigDevice.Dependency == null || _device.ConfigDevice.Dependency.ProcessImage == null)
				return pairs;

			var ecPairs = _device.ConfigDevice.Dependency.MasterSyncUnitPairs;
			foreach (var ecPair in ecPairs)
			{
				// Same rule as for master sync units: sync unit ids at or above 1000 count as user
				// defined.
				if (generatedOnly && ecPair.SyncUnit >= UserDefinedSyncUnitId)
					continue;

				var pair = new SyncUnitPair
				{
					SlaveAddress = ecPair.SlaveAddress,
					SlaveSu = ecPair.SlaveSu,
					SyncUnit = ecPair.SyncUnit,
				};

				pairs.Add(pair);
			}

			return pairs;
		}

		/// <summary>
		/// Calculates a free msu id
		/// </summary>
		public ushort GenerateMsuId()
		{
			var genMsus = ReadGeneratedMasterSyncUnits();
			if (genMsus == null)
				return 0;

			// Find max. generated (per engine) msu id
			int id = genMsus.Count > 0 ? genMsus.Max(s => s.SyncUnitId) + 1 : 0;
			// Generated ids never go below 10, so an empty list gives 10.
			if (id < GeneratedSyncUnitId)
				id = GeneratedSyncUnitId;

			// Narrowed to ushort; an id above 65535 would wrap around.
			return (ushort) id;
		}

		/// <summary>
		/// Returns the list of slaves, that are sending their PDO data with SyncUnits
		/// </summary>
		public static List<EcEniSlave> GetSlavesOfMasterSyncUnits(EcEniDevice device, MasterSyncUnit msu)
		{
			if (Logger.InternalError.AssertArgument(device != null, "EcEniDeviceCyclicTasks.GetSlavesOfMasterSyncUnits: device is null!"))
				return null;

			if (Logger.InternalError.AssertArgument(msu != null, "EcEniDeviceCyclicTasks.GetSlavesOfMasterSyncUnits: msu is null!"))
				return null;

			// Units without engine data or a sync unit group have no slaves, so the result is
			// empty, not null.
			if (msu.EcMasterSyncUnit == null || msu.EcMasterSyncUnit.SyncUnitGroup == null)
				return new List<EcEniSlave>();

			return device
				.Slaves
				.Where(slave => msu.EcMasterSyncUnit.SyncUnitGroup.Slaves.Any(s => s == slave.SlaveConfig))
				.ToList();
		}

		#endregion

		#region Helper Methods

		internal static MasterSyncUnit ConvertMsu(EcConfigDeviceMasterSyncUnit masterSyncUnit)
		{
			var result = new MasterSyncUnit
			{
				SyncUnitId = masterSyncUnit.SyncUnitId,
				TaskId = masterSyncUnit.TaskId,
				Name = masterSyncUnit.Name,
				UseFixedOffsets = masterSyncUnit.UseFixedOffsets,
				InputOffset = masterSyncUnit.InputOffset,
				OutputOffset = masterSyncUnit.OutputOffset,
			};

			return result;
		}

		internal static MasterSyncUnit ConvertMsu(EcDependencyMasterSyncUnit masterSyncUnit)
		{
			var result = new MasterSyncUnit
			{
				EcMasterSyncUnitObject = masterSyncUnit,
				SyncUnitId = masterSyncUnit.Settings.SyncUnitId,
				TaskId = masterSyncUnit.Settings.TaskId,
				Name = masterSyncUnit.Settings.Name,
				UseFixedOffsets = masterSyncUnit.Settings.UseFixedOffsets,
				InputOffset = masterSyncUnit.Settings.InputOffset,
				OutputOffset = masterSyncUnit.Settings.OutputOffset,
			};

			return result;
		}

		#endregion

		#region Classes

		/// <summary>
		/// Represents a master sync unit (user defined settings)
		/// </summary>
		public class MasterSyncUnit
		{
			/// <summary>
			/// Gets or sets the sync unit id
			/// </summary>
			public ushort SyncUnitId { get; set; }

			/// <summary>
			/// Gets or sets the task id of the sync unit (aka cycle id)
			/// </summary>
			public string TaskId { get; set; }

			/// <summary>
			/// Gets or sets the name of the sync unit
			/// </summary>
			public string Name { get; set; }

			/// <summary>
			/// Should the sync unit use fixed offsets for input and output data
			/// </summary>
			public bool UseFixedOffsets { get; set; }

			/// <summary>
			/// Gets or sets the input offset, if sync unit uses fixed offsets
			/// </summary>
			public uint InputOffset { get; set; }

			/// <summary>
			/// Gets or sets the output offset, if sync unit uses fixed offsets
			/// </summary>
			public uint OutputOffset { get; set; }

			/// <summary>
			/// Gets or sets the input size of this sync unit (result from engine)
			/// </summary>
			public uint InputSize { get; set; }

			/// <summary>
			/// Gets or sets the output size of this sync unit (result from engine)
			/// </summary>
			public uint OutputSize { get; set; }

			/// <summary>
			/// Gets or sets the offset of the DC commands (result from engine)
			/// </summary>
			public uint CmdOffset { get; set; }

			/// <summary>
			/// Gets or sets ENI internal sync unit object
			/// </summary>
			public object EcMasterSyncUnitObject { get; set; }

			/// <summary>
			/// The cast throws if the object holds a value of some other type.
			/// </summary>
			internal EcDependencyMasterSyncUnit EcMasterSyncUnit { get { return (EcDependencyMasterSyncUnit)EcMasterSyncUnitObject; } }
		}

		/// <summary>
		/// Represents a master to slave task pair
		/// </summary>
		public class SyncUnitPair
		{
			/// <summary>
			/// Task id that controls the slave sync unit
			/// </summary>
			public uint SyncUnit { get; set; }

			/// <summary>
			/// Address of the slave
			/// </summary>
			public uint SlaveAddress { get; set; }

			/// <summary>
			/// Number of slave sync unit
			/// </summary>
			public int SlaveSu { get; set; }
		}

		#endregion
	}
}
