/*
 * Plain data holders for the EtherCAT adapter: a scan outcome with a file path and message, a
 * parameter result paired with its ObjectDictionary entry, a device id, and message arguments that
 * add a log source and a network id.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using System;
using System.Windows.Forms;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows;

namespace PelreLin.DranoVel.EtherCATComponentAdapter
{
	public class ScanResult
	{
		public CommuncationResult CommuncationResult { get; set; }
		public string FilePath { get; set; }
		public string Message { get; set; }
	}

	public class ParameterCommunicationResult
	{
		public ObjectDictionary ObjectDictionaryItem { get; set; }
		public CommuncationResult CommuncationResult { get; set; }
	}

	public class DeviceInfo
	{
		public Guid Id { get; set; }
	}

	public class ShowEtherCATDetailMessageArgs : ShowGeneralMessageArgs
	{
		/// <summary>
		/// EtherCATNetworkId starts as Guid.Empty until a caller sets it. LogSource can only be
		/// changed after construction from inside this assembly, and ShowDetailMessageLog uses it
		/// to choose between the EtherCAT item and the plain item.
		/// </summary>
		public ShowEtherCATDetailMessageArgs(ComponentErrorListItemType itemType, string description, LogSource logSource) : base(itemType, description)
		{
			this.LogSource = logSource;
			this.EtherCATNetworkId = Guid.Empty;
		}

		public Guid EtherCATNetworkId { get; set; }

		public LogSource LogSource { get; internal set; }
	}

}
