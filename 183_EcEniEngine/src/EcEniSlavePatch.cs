using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.EniGenerator;
using DraneZa;

namespace EcEniEngine
{
	/// <summary>
	/// Representing one slave patch with a custom match
	/// </summary>
	public class EcEniSlavePatch
	{
		/// <summary>
		/// Patches are stored in the settings of this slave, not in this object.
		/// </summary>
		private readonly EcEniSlave _slave;

		#region Entries

		/// <summary>
		/// Represents a patch and a custom finder
		/// </summary>
		public class Entry
		{
			/// <summary>
			/// Gets or sets the specific patch
			/// </summary>
			public IPatch Patch { get; set; }

			/// <summary>
			/// Gets or sets the finder to detect where to put the patch
			/// </summary>
			public Finder Finder { get; set; }
		}

		/// <summary>
		/// Represents the patch itself
		/// </summary>
		public interface IPatch
		{
			string GetTransition();
			string GetComment();
			string GetCustomData();

			/// <summary>
			/// The returned object is used directly, without serialization.
			/// </summary>
			object GetObjectData(); // Engine internal type (derived from EcConfigSlaveInitCommand)
		}

		/// <summary>
		/// Base instance of a patch itself
		/// </summary>
		public class BasePatch : IPatch
		{
			/// <summary>
			/// Gets or sets the transition property, if finder should search for specific transition
			/// </summary>
			public List<EcEniSlaveInitCmd.ETransition> Transition { get; set; }

			/// <summary>
			/// Gets or sets the comment, if finder should search for specific comment
			/// </summary>
			public string Comment { get; set; }

			/// <summary>
			/// Gets or sets the custom data required by a custom finder
			/// </summary>
			public string CustomData { get; set; }

			/// <summary>
			/// Store internal object, that will be used directly, to avoid unnecessary serialization
			/// This is initialized by one of the specific constructors in EcEniSlaveSettings class
			/// </summary>
			public object ObjectData { get; set; }

			/// <summary>
			/// Gets the transition, if finder should search for specific transition
			/// </summary>
			public virtual string GetTransition()
			{
				// Converts the list of transitions into the string that the finders compare.
				return EcEniSlaveInitCmd.TransitionToStr(Transition);
			}

			/// <summary>
			/// Gets the comment, if finder should search for specific comment
			/// </summary>
			public virtual string GetComment()
			{
				return Comment;
			}

			/// <summary>
			/// Gets the custom data required by a custom finder
			/// </summary>
			public virtual string GetCustomData()
			{
				return CustomData;
			}

			/// <summary>
			/// Gets the internal object of the command
			/// </summary>
			public virtual object GetObjectData()
			{
				return ObjectData;
			}
		}

		/// <summary>
		/// Base instance of a patch with a predecessor entry
		/// </summary>
		public class BaseAddPatch : BasePatch
		{
			/// <summary>
			/// Gets or sets predecessor transition property, if finder should search for specific transition
			/// </summary>
			public List<EcEniSlaveInitCmd.ETransition> PrevTransition { get; set; }

			/// <summary>
			/// Gets or sets predecessor comment, if finder should search for specific comment
			/// </summary>
			public string PrevComment { get; set; }

			/// <summary>
			/// Gets the predecessor transition, if finder should search for specific transition
			/// </summary>
			public override string GetTransition()
			{
				// Add patches expose their predecessor transition, so finders locate the command
				// to insert after, not the new command itself.
				return EcEniSlaveInitCmd.TransitionToStr(PrevTransition);
			}

			/// <summary>
			/// Gets the predecessor comment, if finder should search for specific comment
			/// </summary>
			public override string GetComment()
			{
				// Likewise the predecessor comment is returned, not the comment of the new
				// command.
				return PrevComment;
			}
		}

		#endregion

		#region Builtin patches

		/// <summary>
		/// Adds a basic init cmd after the finder object
		/// </summary>
		public class AddSlaveInitCmd : BaseAddPatch
		{
			/// <summary>
			/// Gets or sets the basic cmd arguments
			/// </summary>
			public EcEniSlave.ERequiresType RequiresType { get; set; }
			public EcEniSlave.ECommandType Cmd { get; set; }
			public uint? Adp { get; set; }
			public uint? Ado { get; set; }
			public uint Addr { get; set; }
			public uint DataLength { get; set; }
			public byte[] Data { get; set; }
			public uint? Timeout { get; set; }
			public uint? Retries { get; set; }
			public EcEniSlave.EcValidate Validate { get; set; }
			public uint? Cnt { get; set; }
			public bool? BeforeSlave { get; set; }
		}

		/// <summary>
		/// Removes a basic init cmd after the finder object
		/// </summary>
		public class RemoveSlaveInitCmd : BasePatch
		{

		}

		/// <summary>
		/// Adds a AoE init cmd after the finder object
		/// </summary>
		public class AddAoeSlaveInitCmd : BaseAddPatch
		{
			/// <summary>
			/// Gets or sets the basic aoe arguments
			/// </summary>
			public bool Fixed { get; set; }
			public byte[] Data { get; set; }
		}

		/// <summary>
		/// Removes a Aoe init cmd
		/// </summary>
		public class RemoveAoeInitCmd : BasePatch
		{

		}

		/// <summary>
		/// Adds a CoE init cmd after the finder object
		/// </summary>
		public class AddCoeSlaveInitCmd : BaseAddPatch
		{
			/// <summary>
			/// The index, if finder should search for specific index
			/// </summary>
			public uint? PrevIndex { get; set; }

			/// <summary>
			/// The sub index, if finder should search for specific sub index
			/// </summary>
			public uint? PrevSubIndex { get; set; }

			/// <summary>
			/// Gets or sets the custom data required by a custom finder
			/// </summary>
			public override string GetCustomData()
			{
				// CustomData holds an index key such as "0x1C12:001" only when both parts are set;
				// otherwise the base value is used.
				return PrevIndex.HasValue && PrevSubIndex.HasValue ? String.Format("0x{0:X4}:{1:D3}", PrevIndex, PrevSubIndex) : base.GetCustomData();
			}

			/// <summary>
			/// Gets or sets the basic coe arguments
			/// </summary>
			public bool Fixed { get; set; }
			public uint Ccs { get; set; }
			public uint Index { get; set; }
			public uint SubIndex { get; set; }
			public bool CompleteAccess { get; set; }
			public byte[] Data { get; set; }
		}

		/// <summary>
		/// Removes a CoE init cmd
		/// </summary>
		public class RemoveCoeInitCmd : BasePatch
		{
			/// <summary>
			/// The index, if finder should search for specific index
			/// </summary>
			public uint? Index { get; set; }

			/// <summary>
			/// The sub index, if finder should search for specific sub index
			/// </summary>
			public uint? SubIndex { get; set; }

			/// <summary>
			/// Gets or sets the custom data required by a custom finder
			/// </summary>
			public override string GetCustomData()
			{
				// Same key format as in AddCoeSlaveInitCmd, so the finder can compare the two.
				return Index.HasValue && SubIndex.HasValue ? String.Format("0x{0:X4}:{1:D3}", Index, SubIndex) : base.GetCustomData();
			}
		}

		/// <summary>
		/// Adds a EoE init cmd after the finder object
		/// </summary>
		public class AddEoeSlaveInitCmd : BaseAddPatch
		{
			/// <summary>
			/// Gets or sets the basic eoe arguments
			/// </summary>
			public bool Fixed { get; set; }
			public EcEniSlaveEoe.EEoeFrameType EoeFrameType { get; set; }
			public byte[] Data { get; set; }
		}

		/// <summary>
		/// Removes a EoE init cmd
		/// </summary>
		public class RemoveEoeInitCmd : BasePatch
		{

		}

		/// <summary>
		/// Adds a SoE init cmd after the finder object
		/// </summary>
		public class AddSoeSlaveInitCmd : BaseAddPatch
		{
			/// <summary>
			/// The idn, if finder should search for specific idn
			/// </summary>
			public uint? PrevIdn { get; set; }

			/// <summary>
			/// The chn, if finder should search for specific chn
			/// </summary>
			public uint? PrevChn { get; set; }

			/// <summary>
			/// Gets or sets the custom data required by a custom finder
			/// </summary>
			public override string GetCustomData()
			{
				// SoE key, e.g. IDN 0x00000020 on channel 1 gives "0x00000020:01".
				return PrevIdn.HasValue && PrevChn.HasValue ? String.Format("0x{0:X8}:{1:D2}", PrevIdn, PrevChn) : base.GetCustomData();
			}

			/// <summary>
			/// Gets or sets the basic soe arguments
			/// </summary>
			public bool Fixed { get; set; }
			public uint Chn { get; set; }
			public bool Disabled { get; set; }
			public uint Idn { get; set; }
			public byte[] Data { get; set; }
			public EcEniSlaveSoe.EcSoeOpCode OpCode { get; set; }
			public EcEniSlaveSoe.EcSoeElementFlags Elements { get; set; }
			public uint Attribute { get; set; }
		}

		/// <summary>
		/// Removes a SoE init cmd
		/// </summary>
		public class RemoveSoeInitCmd : BasePatch
		{
			/// <summary>
			/// The idn, if finder should search for specific idn
			/// </summary>
			public uint? Idn { get; set; }

			/// <summary>
			/// The chn, if finder should search for specific chn
			/// </summary>
			public uint? Chn { get; set; }

			/// <summary>
			/// Gets or sets the custom data required by a custom finder
			/// </summary>
			public override string GetCustomData()
			{
				return Idn.HasValue && Chn.HasValue ? String.Format("0x{0:X8}:{1:D2}", Idn, Chn) : base.GetCustomData();
			}
		}

		#endregion

		/// <summary>
		/// A finder returns the entry after which the patch applies, or null when there is no
		/// match.
		/// </summary>
		public delegate IPatch Finder(IEnumerable<IPatch> entries, IPatch search);

		/// <summary>
		/// Creates an instance of the class
		/// </summary>
		public EcEniSlavePatch(EcEniSlave slave)
		{
			// Unlike the other checks here, a null slave throws instead of returning.
			if (Logger.InternalError.AssertArgument(slave != null, "EcEniSlavePatch: slave is null!"))
				throw new ArgumentNullException("slave");

			_slave = slave;
		}

		#region Patch finders

		/// <summary>
		/// Determines whether the patch is first (IsFirst)
		/// </summary>
		private static bool IsFirst(IPatch p)
		{
			// A patch with neither transition nor comment targets the start of the list.
			return p.GetTransition() == null && p.GetComment() == null;
		}

		/// <summary>
		/// Determines whether the patches are similar (IsSimilar)
		/// </summary>
		private static bool IsSimilar(IPatch p1, IPatch p2)
		{
			// Fields that are null on either side are not compared; two patches with no fields set
			// count as similar.
			if (p1 == null || p2 == null)
				return false;

			if (p1.GetComment() != null && p2.GetComment() != null)
			{
				// Comparisons are ordinal and case-sensitive.
				if (!p1.GetComment().Equals(p2.GetComment()))
					return false;
			}

			if (p1.GetTransition() != null && p2.GetTransition() != null)
			{
				if (!p1.GetTransition().Equals(p2.GetTransition()))
					return false;
			}

			if (p1.GetCustomData() != null && p2.GetCustomData() != null)
			{
				if (!p1.GetCustomData().Equals(p2.GetCustomData()))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Default method finding patches
		/// </summary>
		public static IPatch DefaultFinder(IEnumerable<IPatch> entries, IPatch search)
		{
			if (Logger.InternalError.AssertListArgument(entries, "EcEniSlavePatch.DefaultFinder(): entries is null!"))
				return null;

			if (Logger.InternalError.AssertArgument(search != null, "EcEniSlavePatch.DefaultFinder(): search is null!"))
				return null;

			// Simple to cover most cases
			return IsFirst(search) ? null : entries.FirstOrDefault(e => IsSimilar(e, search));
		}

		#endregion

		#region Add

		/// <summary>
		/// Adds the patch to the list of all patches
		/// </summary>
		public void Add(IPatch patch, bool skipUpdateDependencies = false)
		{
			// A null finder is stored; whoever applies the patch decides what to use then.
			Add(patch, null, skipUpdateDependencies);
		}

		/// <summary>
		/// Adds the patch to the list of all patches
		/// </summary>
		public void Add(IPatch patch, Finder finder, bool skipUpdateDependencies = false)
		{
			if (Logger.InternalError.AssertArgument(patch != null, "EcEniSlavePatch.Add(): patch is null!"))
				return;

			// Patches are appended with no duplicate check, so adding the same patch twice stores
			// it twice.
			_slave.SlaveConfig.Settings.Patches.Add(new Entry { Patch = patch, Finder = finder });

			// Dependencies are updated after every add unless skipped, so callers adding many
			// patches can skip until the last.
			if (!skipUpdateDependencies)
				_slave.Device.UpdateDependencies();
		}

		#endregion
	}
}
