using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.Xml.Esi
{
	#region Object Dictionary

	/// <summary>
	/// Represent an Object Dictionary (OD).
	/// </summary>
	public class EcEsiOd
    {
        /// <summary>
        /// List of available objects.
        /// </summary>
		public SortedDictionary<uint, EcEsiOdObject> Objects { get; private set; }

		/// <summary>
		/// Used to report warnings while entries are built; set at construction.
		/// </summary>
		internal EcEsiEngineApp AppInstance { get; set; }

		internal EcEsiConfigSlave Slave { get; private set; }

		internal EcEsiInfoOd OfflineOd { get; private set; }

		internal EcEsiOd(EcEsiEngineApp appInstance, EcEsiConfigSlave slave, EcEsiInfoOd offlineOd)
		{
			Objects = new SortedDictionary<uint, EcEsiOdObject>();
			AppInstance = appInstance;
			Slave = slave;
			OfflineOd = offlineOd;
		}
	}

	/// <summary>
	/// An Object Dictionary Entry consisting of one or more sub-indices.
	/// </summary>
	public class EcEsiOdObject
	{
		internal EcEsiOd Od { get; set; }

        /// <summary>
        /// The index of this object.
        /// </summary>
		public uint Index { get; set; }

        /// <summary>
        /// The name of this object.
        /// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Size of object in bits.<para/>This field is optional.
		/// </summary>
		public uint BitSize { get; set; }

		/// <summary>
		/// Flag, which indicates whether it depends upon the number of modules or not.
		/// </summary>
		public bool DependOnSlot { get; set; }

		/// <summary>
		/// Flag, which indicates whether it depends upon the number of slots (=group of modules of the same type) or not.
		/// </summary>
		public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// List of available entries.
        /// </summary>
        public SortedDictionary<uint, EcEsiOdEntry> Entries { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="EcEsiOdObject"/> class.
		/// </summary>
		/// <param name="od">The Object Dictionary where this object belongs to.</param>
		public EcEsiOdObject(EcEsiOd od)
		{
			Od = od;
			Entries = new SortedDictionary<uint, EcEsiOdEntry>();
		}

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
		{
            // Shows the index in hex with the entry count, e.g. index 4096 named "Type" with 1
            // entry gives "0x1000:Type (1)".
            return string.Format("0x{0:x}:{1} ({2})", Index, Name, Entries.Count);
		}
	}

    /// <summary>
    /// Container for all flags bundled.
    /// </summary>
    public class EcEsiOdFlags
    {
        /// <summary>
        /// RxPdo mapping.
        /// </summary>
        public bool RxPdoMapping { get; set; }

        /// <summary>
        /// TxPdo mapping.
        /// </summary>
        public bool TxPdoMapping { get; set; }

        /// <summary>
        /// PreOp Access.
        /// </summary>
        public EcEsiOdAccessFlags PreOpAccess { get; set; }

        /// <summary>
        /// SafeOp Access.
        /// </summary>
        public EcEsiOdAccessFlags SafeOpAccess { get; set; }

        /// <summary>
        /// Op Access.
        /// </summary>
        public EcEsiOdAccessFlags OpAccess { get; set; }

		/// <summary>
		/// Describes Sdo access rights.
		/// </summary>
		public EcEsiInfoOdSdoAccess? SdoAccess { get; set; }

        /// <summary>
        /// Backup.
        /// </summary>
        public bool? Backup { get; set; }

        /// <summary>
        /// Setting.
        /// </summary>
        public bool? Setting { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Each flag is a fixed-width token so lines align, e.g. "RX -- ( ... )".
            string text = "";

            text += (this.RxPdoMapping) ? "RX " : "-- ";
            text += (this.TxPdoMapping) ? "TX " : "-- ";
            text += "( ";
            text += EcEsiOdAccessFlagsHelper.GetName(this.PreOpAccess) + " ";
            text += EcEsiOdAccessFlagsHelper.GetName(this.SafeOpAccess) + " ";
            text += EcEsiOdAccessFlagsHelper.GetName(this.OpAccess) + " )";

            return text;
        }
    }
	#endregion
}
