using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Product.FileManager
{
	/// <summary>
	/// One device description file as shown in the three-level tree of category, series and
	/// subseries.
	/// </summary>
	public interface IDeviceInfo
	{
		event PropertyChangedEventHandler PropertyChanged;

		#region Basic Information

		// The whole file path consists of "file path", "file name" and "file extension name".
		string FilePath { get; }

		// The original file name(without extension name)
		string OuterFileName { get; }

		// The file name after Edit File Name
		string FileName { get; }

		// The Name property include the version in EDS or Release Noted in DDF.
		string Name { get; }
		string VendorName { get; }
		bool UserImport { get; set; }

		// Treeview level 1
		string ProductCategory { get; }

		// Treeview level 2
		string ProductSeriesName { get; }

		// Treeview level 3
		string ProductSubseriesName { get; }


		// User can edit thses properties.
		object ExternalImagePath_FrontView { get; set; }

		// User can edit thses properties.
		object ExternalImagePath_SideView { get; set; }

		// Default path(Front View)
		string ImagePath_FrontView { get; set; }

		// Default path(Side View)
		string ImagePath_SideView { get; set; }

		// Determine File Format
		FileFormat FileFormat { get; }

		/// <summary>
		/// true: Can be imported
		/// false: Can't be imported
		/// </summary>
		bool IsSupportedFile { get; }

		// For Treeview Checked Status
		bool? IsSelected { get; set; }

		// For Treeview Check box disabled Status
		bool CanBeSelectedToUninstall { get; }
		#endregion

		string Versions { get; }
		Dictionary<string, string> AttrDict { get; }

		Series Series { get; set; }
		Subseries Subseries { get; set; }

		#region API
		/// <summary>
		/// Set through SetDeviceStatusInfo; the icon path and message go with this status.
		/// </summary>
		DeviceErrorType DeviceStatus { get; }
		string DeviceStatusIconPath { get; }
		string DeviceStatusMessage { get; }


		List<IDeviceInfo> Devices { get; }

		/// <summary>
		/// msg is optional and defaults to null.
		/// </summary>
		void SetDeviceStatusInfo(DeviceErrorType fileStatus, string msg = null);
		void SetDeviceName(string name);
		#endregion
	}

}
