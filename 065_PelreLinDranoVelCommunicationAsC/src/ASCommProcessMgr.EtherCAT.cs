using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// The EtherCAT configuration of the controller's EtherCAT master, as 123's PlcEtherCAT asks for it with an
    /// ECATProject (the folder of proj.ecatproj and eni.lzma, the master's cycle time). The controller keeps it as two
    /// programs, each behind a 32-byte header, as the AS series' own EtherCAT transfer writes them (021
    /// AsSeriesBusinessLogic.DownloadEcatFile, 203/039 EtherCATCommunication_AS.DownloadProject): the project as
    /// program 0x0402 (1026; header: length, name "ECATPROJ_HW4", checksums), the ENI as 0x0400 (1024; header:
    /// length, cycle time, checksums). They go down by this manager's download steps (ASCommProcessMgr.Motion.cs),
    /// after the system data (4229) as its program download begins. The online compare reads the ENI back and
    /// compares it with the one the host would download (language key COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH).
    /// </summary>
    public partial class ASCommProcessMgr
    {
        private const short EcatEniProgramType = 0x0400, EcatProjectProgramType = 0x0402;
        private const int EcatHeaderLength = 32;
        private const string EcatProjectName = "ECATPROJ_HW4";

        public override event Action<string, ResultStatus> OnFinishDownloadECATProjectEvent;
        public override event Action<string, ResultStatus> OnFinishUploadECATProjectEvent;
        public override event Action<string, ResultStatus> OnFinishECATOnlineCompare;

        public override void ExeDownloadECATProject(object setting)
        {
            var project = (ECATProject)setting;
            RunEcat(() => OnFinishDownloadECATProjectEvent, () =>
            {
                var ui = File.ReadAllBytes(Path.Combine(project.GenerateFileDirectory, "proj.ecatproj"));
                var eni = File.ReadAllBytes(Path.Combine(project.GenerateFileDirectory, "eni.lzma"));
                if (!asCommunication.Send4229Func(SlaveID, out var system) || !SystemData.Unpack4229(system))
                {
                    throw new InvalidDataException("0200.0007");
                }
                DownloadPrograms((byte)SlaveID, "", "", new IProgramBuffer[]
                {
                    new ProgramBuffer(EcatProjectProgramType, EcatHeader(ui, Encoding.ASCII.GetBytes(EcatProjectName))),
                    new ProgramBuffer(EcatEniProgramType, EniProgram(project, eni)),
                }, SystemData, null, default);
                return true;
            });
        }

        public override void ExeUploadECATProject(object setting)
        {
            var project = (ECATProject)setting;
            RunEcat(() => OnFinishUploadECATProjectEvent, () =>
            {
                var ui = ReadProgram((byte)SlaveID, EcatProjectProgramType, EcatHeaderLength, EcatLength);
                if (Encoding.ASCII.GetString(ui, 8, 18).TrimEnd('\0') != EcatProjectName)
                {
                    throw new InvalidDataException("0200.0007");
                }
                // The cycle time is kept only in the ENI's header (bytes 8-9).
                var eniHeader = ReadProgram((byte)SlaveID, EcatEniProgramType, EcatHeaderLength, h => 0);
                File.WriteAllBytes(Path.Combine(project.GenerateFileDirectory, "proj.ecatproj"), ui.Skip(EcatHeaderLength).ToArray());
                project.SyncCycleTime = (ushort)(eniHeader[8] << 8 | eniHeader[9]);
                return true;
            });
        }

        public override void ExeECATOnlineCompare(object setting)
        {
            var project = (ECATProject)setting;
            RunEcat(() => OnFinishECATOnlineCompare, () =>
            {
                var eni = File.ReadAllBytes(Path.Combine(project.GenerateFileDirectory, "eni.lzma"));
                return ReadProgram((byte)SlaveID, EcatEniProgramType, EcatHeaderLength, EcatLength).SequenceEqual(EniProgram(project, eni));
            });
        }

        /// <summary>Runs the transfer off the caller's thread and reports its end: a false result as the ENI mismatch,
        /// a refusal or a failed step by its message (the codes of this manager's steps).</summary>
        private void RunEcat(Func<Action<string, ResultStatus>> finished, Func<bool> transfer)
        {
            Task.Run(() =>
            {
                string message = string.Empty;
                var status = ResultStatus.Success;
                try
                {
                    if (!transfer())
                    {
                        message = "COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH";
                        status = ResultStatus.Failure;
                    }
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    status = ResultStatus.Failure;
                }
                finished()?.Invoke(message, status);
            });
        }

        /// <summary>The ENI behind its header, which carries the master's cycle time.</summary>
        private static byte[] EniProgram(ECATProject project, byte[] eni) => EcatHeader(eni, new[] { (byte)(project.SyncCycleTime >> 8), (byte)project.SyncCycleTime });

        private static long EcatLength(byte[] header) => header.Take(8).Aggregate(0L, (length, b) => length << 8 | b);

        /// <summary>The 32-byte header and the data: length (8, big-endian), the fields (18: the project's name, or the
        /// ENI's cycle time and zeros), header checksum (2) and data checksum (4), each the two's complement of the
        /// byte sum before it.</summary>
        private static byte[] EcatHeader(byte[] data, byte[] fields)
        {
            var program = new byte[EcatHeaderLength + data.Length];
            for (int i = 0; i < 8; i++)
            {
                program[i] = (byte)((long)data.Length >> (56 - 8 * i));
            }
            Array.Copy(fields, 0, program, 8, Math.Min(fields.Length, 18));
            var headerChecksum = (ushort)(~program.Take(26).Aggregate(0u, (sum, b) => sum + b) + 1);
            var dataChecksum = ~data.Aggregate(0u, (sum, b) => sum + b) + 1;
            program[26] = (byte)(headerChecksum >> 8);
            program[27] = (byte)headerChecksum;
            for (int i = 0; i < 4; i++)
            {
                program[28 + i] = (byte)(dataChecksum >> (24 - 8 * i));
            }
            Array.Copy(data, 0, program, EcatHeaderLength, data.Length);
            return program;
        }
    }
}
