/*
 * Fetches an EtherCAT scan result from the device by acting as both a download function and an
 * upload function. GetScanResult first runs a download whose manifest entry asks for the result,
 * then an upload that should write ScanProcessResult.xml into TargetPath. It judges success by
 * that file existing afterwards. Both steps run on a worker thread that is joined at once, so the
 * caller stays blocked until each finishes.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Quamevik.Function.Communication.Upload;
using PelreLin.DranoVel.Product.Function;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PelreLin.DIAStudio.Quamevik.Function.Communication.Download;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
	internal class QuamevikEtherCATScanning : IQuamevikDownloadFunction, IQuamevikUploadFunction
	{
		public DownloadItem DownloadItem => null;

		/// <summary>
		/// With a checksum of 0 this yields "10,0x0,ScanProcessResult.xml," as the entry sent with
		/// the download request.
		/// </summary>
		public string ManifestText => "10" + "," + "0x" + SCANNING_RESULT_CHECKSUM.ToString() + "," + SCANNING_RESULT_FILENAME + ",";

		public UploadItem UploadItem { get; }

		private const string SCANNING_RESULT_INDEX = "10";
		private const int SCANNING_RESULT_CHECKSUM = 0;
		private readonly string SCANNING_RESULT_FILENAME = "ScanProcessResult.xml";
		private const string SCANNING_RESULT_DECOMPRESSED_FOLDER = "\\Content\\";
		private const string ERROR_TITLE_NAME = "[QuamevikEtherCATScanning]";

		public string TargetPath { get; set; }

		public string FileName => SCANNING_RESULT_FILENAME;
				
		public QuamevikEtherCATScanning(string path) {
			TargetPath = path;
		}

		/// <summary>
		/// Returns true without writing anything, so the download carries only the manifest entry
		/// and no file content.
		/// </summary>
		public bool GenerateDownloadFile(string path)
		{
			return true;
		}

		/// <summary>
		/// Runs the request and then the upload, each blocking until done; success is judged only
		/// by the result file existing afterwards, and any result file from an earlier scan is
		/// removed before the request.
		/// </summary>
		public bool GetScanResult(QuamevikDownloadManager downloadManager, QuamevikUploadManager uploadManager, out string pathAndName)
		{
			pathAndName = string.Empty;
			// Adds a trailing backslash only when missing, so "Scan" and "Scan\" both give
			// "Scan\ScanProcessResult.xml".
			pathAndName = (TargetPath.EndsWith("\\") ? TargetPath : TargetPath + "\\");
			pathAndName = pathAndName + FileName;
			if (File.Exists(pathAndName))
				File.Delete(pathAndName);
			RequestScanningResult(downloadManager);
			GetScanningResult(uploadManager);
			// 扫描结果获取成功判断条件: 文件存在
			return File.Exists(pathAndName);
		}

		private void RequestScanningResult(QuamevikDownloadManager downloadManager)
        {
			// The request is wrapped in a one-item list because the download manager takes a
			// batch. IsBackground keeps the thread from holding the process open, and Join makes
			// the request finish before the upload starts.
			Thread thread = new Thread(() =>
			{
				List<IQuamevikDownloadFunction> list = new List<IQuamevikDownloadFunction>();
				list.Add(this);
				downloadManager.DownloadRequirementToDevice(list);
			});
			thread.IsBackground = true;
			thread.Start();
			thread.Join();
		}

		private void GetScanningResult(QuamevikUploadManager uploadManager)
        {
			// Passes this instance so the upload manager can use its TargetPath and FileName for
			// the result file.
			Thread thread = new Thread(() =>
			{ uploadManager.UploadFeatureFromDevice(this); });
			thread.IsBackground = true;
			thread.Start();
			thread.Join();
		}
	}
}
