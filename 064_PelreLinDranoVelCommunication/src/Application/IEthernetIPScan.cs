namespace PelreLin.DranoVel.Communication.Application
{
	using Communication.Protocol.EthenetIP;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// To scan the IP of Rockwell PLC in order to find PLC
	/// </summary>
	public interface IEthernetIPScan
	{
		/// <summary>
		/// PLC detected event
		/// </summary>
		event Action<IEthernetIPScan, List<EipNode>> OnScanFinished;

		/// <summary>
		/// PLC detecting ends and not find search target
		/// </summary>
		event Action<IEthernetIPScan> OnScanFailed;

		/// <summary>
		/// normal end of PLC detecting
		/// </summary>
		event Action<IEthernetIPScan> OnScanAborted;

		/// <summary>
		/// Gets detect the results.
		/// </summary>
		List<EipNode> ScanResult { get; }

		/// <summary>
		/// 是否正在掃描
		/// </summary>
		bool IsScanRunning { get; }

		/// <summary>
		/// 掃瞄區域網路所有 PLC, 並且詢問有沒有有多少該產品型號: scanProductType
		/// 找到就觸發OnScanFinished event,沒找到就觸發OnScanFailed event.
		/// </summary>
		/// <param name="retryCount">retry count</param>
		/// <param name="timeout">timeout second </param>
		void StartScanEipNode(int retryCount, int timeout);

		/// <summary>
		/// stop EthernetIP PLC detect
		/// </summary>
		void StopScanEipNode();
	}
}
