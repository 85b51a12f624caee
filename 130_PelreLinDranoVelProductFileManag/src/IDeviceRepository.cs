using System;

namespace PelreLin.DranoVel.Product.FileManager
{
	/// <summary>
	///     Contains two products repositories, the user and the official one.
	/// </summary>
	public interface IDeviceRepository
	{
		/// <summary>
		///     An event which is triggered when a "reload" method succeeds.
		/// </summary>
		event Action DeviceInfosChanged;

		/// <summary>
		/// Only one IDeviceInfo is exposed, even though the summary names two repositories.
		/// </summary>
		IDeviceInfo DeviceInfos { get; }
	}
}
