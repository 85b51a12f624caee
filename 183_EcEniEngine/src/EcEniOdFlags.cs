using System;
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine
{
	/// <summary>
	/// This class is used to represent the Object Flags within the internal object dictionary EcEniOdData
	/// The purpose is to hold access information and flags to determine if an Object is mappable and/or backupable and/or settings
	/// </summary>
	public class EcEniOdFlags
	{
		/// <summary>
		/// Object can be mapped in RxPdo
		/// </summary>
		public bool RxPdoMapping { get; set; }
		/// <summary>
		/// Object can be mapped in TxPdo
		/// </summary>
		public bool TxPdoMapping { get; set; }

		/// <summary>
		/// This represents the access profile of the object during EtherCAT MailBox PreOp state
		/// </summary>
		public EcEniOdAccessFlags PreOpAccess { get; set; }

		/// <summary>
		/// This represents the access profile of the object during EtherCAT MailBox SafeOp state
		/// </summary>
		public EcEniOdAccessFlags SafeOpAccess { get; set; }

		/// <summary>
		/// This represents the access profile of the object during EtherCAT MailBox Op state
		/// </summary>
		public EcEniOdAccessFlags OpAccess { get; set; }

		/// <summary>
		/// This represents if the object should be backed up in Coe Download List
		/// </summary>
		public Nullable<Boolean> Backup { get; set; }

		/// <summary>
		/// If Specified, this represents Access reflecting this object into Application Layer as 
		/// an Sdo via Mailbox (SDOREAD and/or SDOWRITE). In such case, a representative SDOREAD and/or SDOWRITE
		/// service are to be added to the rerspective PDO Action list and interface the internal Sdo Dictionary
		/// and not the corresponding object.
		/// </summary>
		public Nullable<EcEsiInfoOdSdoAccess> SdoAccess { get; set; }
		/// <summary>
		/// Nullable so that an unspecified flag stays distinguishable from an explicit false; null
		/// means not specified.
		/// </summary>
		public Nullable<Boolean> Setting { get; set; }

		/// <summary>
		/// Output is positional: two 3-character mapping slots, each "-- " when unset, then the
		/// PreOp, SafeOp and Op access names in that fixed order inside parentheses. Backup,
		/// Setting and SdoAccess are never included, so two entries that differ only in those print
		/// identically.
		/// </summary>
		public override string ToString()
		{
			string output = "";

			output += this.RxPdoMapping ? "RX " : "-- ";
			output += this.TxPdoMapping ? "TX " : "-- ";

			output += "( ";
			// The access names come from EcEniOdAccessFlagsHelper.GetName, so the width of this
			// part depends on the names it returns.
			output += EcEniOdAccessFlagsHelper.GetName(this.PreOpAccess) + " ";
			output += EcEniOdAccessFlagsHelper.GetName(this.SafeOpAccess) + " ";
			output += EcEniOdAccessFlagsHelper.GetName(this.OpAccess) + " )";

			return output;
		}
	}
}
