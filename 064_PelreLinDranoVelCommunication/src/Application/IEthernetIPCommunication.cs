namespace PelreLin.DranoVel.Communication.Application
{
	using Communication.Protocol.CIP;

	/// <summary>
	/// Interface of EIP communication
	/// </summary>
	public interface IEthernetIPCommunication
	{
		/// <summary>
		/// Gets a value indicating whether this instance is connected.
		/// </summary>
		/// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
		bool IsConnected { get; }

		/// <summary>
		/// Gets the remote ip.
		/// </summary>
		/// <value>The remote ip.</value>
		string RemoteIP { get; }

		/// <summary>
		/// Reloads the with new ip.
		/// </summary>
		/// <param name="newIp">The new ip.</param>
		void ReloadWithNewIp(string newIp);

		/// <summary>
		/// Res the connect with new ip.
		/// </summary>
		/// <param name="newIp">The new ip.</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool ReConnectWithNewIp(string newIp);

		/// <summary>
		/// Connects the rockwell plc.
		/// </summary>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool Connect();

		/// <summary>
		/// Disconnects the rockwell plc.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Identity the PLC.
		/// </summary>
		/// <param name="identityItem">出參, 收回的 PLC 資訊</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetIdentityObject(out CipIdentityItem identityItem);

		/// <summary>
		/// 讀取 PLC 的 Network IP 模式
		/// </summary>
		/// <param name="ipMode">IP 模式</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetIPMode(out CipIPModeType ipMode, byte port = 1);

		/// <summary>
		/// 讀取 PLC 的 Network IP 設定
		/// </summary>
		/// <param name="ip">IP</param>
		/// <param name="mask">Mask</param>
		/// <param name="gateway">Gateway</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetInterfaceConfig(out string ip, out string mask, out string gateway, byte port = 1);

		/// <summary>
		/// 讀取 PLC 的 Hostname
		/// </summary>
		/// <param name="hostName">主機名稱</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetHostName(out string hostName, byte port = 1);

		/// <summary>
		/// 讀取目前 網卡連線速度
		/// </summary>
		/// <param name="speed">網速</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetInterfaceSpeed(out string speed, byte port = 1);

		/// <summary>
		/// 讀取目前 網卡連線狀態
		/// </summary>
		/// <param name="linkStatus">出參, 讀回狀態.</param>
		/// <param name="duplex">出參, 讀回狀態.</param>
		/// <param name="negotitaionStatus">出參, 讀回狀態.</param>
		/// <param name="hardwareFault">出參, 讀回狀態.</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetInterfaceFlag(out LinkStatusType linkStatus, out Duplex duplex, out NegotitaionStatus negotitaionStatus, out HardwareFault hardwareFault, byte port = 1);

		/// <summary>
		/// 設定 PLC 的 Network IP (SET Static 模式)
		/// </summary>
		/// <param name="ip">IP</param>
		/// <param name="mask">Mask</param>
		/// <param name="gateway">Gateway</param>
		/// <param name="hostName">主機名稱</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool SetIPSettingStatic(string ip, string mask, string gateway, string hostName, byte port = 1);

		/// <summary>
		/// 設定 PLC 的 Network IP (SET DHCP/BOOTP 模式)
		/// </summary>
		/// <param name="ipMode">IP 模式</param>
		/// <param name="port">Port是 通訊卡的插槽位置訊息, 所以針對一片PLC, 隨手設1就好了, 但若你要指定設NORGCTCPManager卡,則設2</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool SetIPSettingDynamic(CipIPModeType ipMode, byte port = 1);

		/// <summary>
		/// 使用 PLC 的 CIP API 透過 CipNetLink 讀取 EDS File內容
		/// </summary>
		/// <param name="linkPath">CipNetLink (透過 CIP API, 告知要讀值的 EDS 位址)</param>
		/// <param name="result"> 整個 EDS File 的內容</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool GetEdsParameter(byte[] linkPath, out byte[] result);

		/// <summary>
		/// 使用 PLC 的 CIP API 透過 CipNetLink 設定 EDS File內容
		/// </summary>
		/// <param name="linkPath">CipNetLink (透過 CIP API, 告知要設值的 EDS 位址)</param>
		/// <param name="data">要寫進去的 EDS 內容</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise..</returns>
		bool SetEdsParameter(byte[] linkPath, byte[] data);
	}
}
