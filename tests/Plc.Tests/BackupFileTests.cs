using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Plc.Function.DownloadBackupFile;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The "download backup file" node of an AS controller ("DownloadBackupFile"): a parameter
    /// backup file is written to the controller, which is stopped for it and set running again.
    /// </summary>
    public class BackupFileTests
    {
        private static Task<(string Code, string Device, ResultStatus Status)> Download(OnlineAs online, DownloadParameterBackupFileRequest request)
        {
            var node = (PlcDownloadBackupFile)online.Plc.FunctionNode[PlcDownloadBackupFile.NODE_NAME];
            var finished = new TaskCompletionSource<(string, string, ResultStatus)>();
            node.OnFinishDownloadParamBackupFile += (code, device, status) => finished.TrySetResult((code, device, status));
            node.DownloadBackupFile(new ObservableCollection<DownloadParameterBackupFileRequest> { request });
            return finished.Task;
        }

        [Fact]
        public void TheBackupFileIsWrittenToARunningController()
        {
            using (var online = new OnlineAs())
            {
                online.Controller.State = 1;
                var request = new DownloadParameterBackupFileRequest
                {
                    DeviceName = "Target 1", AllParameters = "0A0B0C0D0E", IP = "192.168.1.5", Station = 2, Version = "1.2",
                };
                var finished = Download(online, request);

                Assert.True(finished.Wait(10000));
                Assert.Equal(("", "Target 1", ResultStatus.Success), finished.Result);
                var file = online.Controller.BackupFile;
                Assert.Equal(new byte[] { 0x0A, 0x0B, 0x0C, 0x0D, 0x0E }, file.Skip(file.Length - 5));
                Assert.Equal(new byte[] { 192, 168, 1, 5, 2, 0, 0, 0 }, file.Skip(6).Take(8));
                Assert.Equal(1, online.Controller.State);
            }
        }

        [Fact]
        public void AFileOfThreePacketsIsWrittenWithoutGaps()
        {
            using (var online = new OnlineAs())
            {
                // 450 bytes go in packets of 200, 200 and 50.
                var parameters = Enumerable.Range(0, 450).Select(i => (byte)i).ToArray();
                var request = new DownloadParameterBackupFileRequest
                {
                    DeviceName = "Target 1", AllParameters = string.Concat(parameters.Select(b => b.ToString("X2"))), IP = "192.168.1.5", Station = 2, Version = "1.2",
                };
                var finished = Download(online, request);

                Assert.True(finished.Wait(10000));
                Assert.Equal(("", "Target 1", ResultStatus.Success), finished.Result);
                var file = online.Controller.BackupFile;
                Assert.Equal(parameters, file.Skip(file.Length - 450));
                Assert.Equal(new byte[] { 192, 168, 1, 5, 2, 0, 0, 0 }, file.Skip(6).Take(8));
            }
        }
    }
}
