using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    /// Members the network's other files call and that no file held: the user's confirmations, the
    /// file cache of the compressed project and its decompression.
    /// </summary>
    public partial class Network
    {
        private bool AskYesNo(string message)
        {
            // Without a message box service the change goes ahead without asking.
            return MessageBoxService == null || MessageBoxService.ShowDialog(message, SolsaVel.Language.Common.Confirm,
                MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button1) == MyDialogResult.Yes;
        }

        /// <summary>Asks before the listed slaves are removed; false when the user declines.</summary>
        protected virtual bool ConfirmRemoveSlaves(List<NodeInfo_ECAT_DeviceBase> slaves)
        {
            return AskYesNo("Remove " + string.Join(", ", slaves.Select(x => x.Information.DeviceName)) + "?");
        }

        /// <summary>Asks before the slaves that leave a non-fixed group are deleted.</summary>
        protected virtual bool AskToContinueDeleteDevice()
        {
            return AskYesNo("The devices that are not in the group will be deleted. Continue?");
        }

        /// <summary>Asks before the displaced slave is moved behind the inserted one.</summary>
        protected virtual MyDialogResult AskUserInsertAndResponeFalseIsInsertSuccess()
        {
            return AskYesNo("The device behind the insertion point will be connected behind the new device. Continue?") ? MyDialogResult.Yes : MyDialogResult.No;
        }

        /// <summary>Asks before the slaves behind the insertion point are removed; false when declined.</summary>
        protected virtual bool AskUserRemoveAndResponeFalseIsRemoveSuccess(List<NodeInfo_ECAT_DeviceBase> slaves)
        {
            return ConfirmRemoveSlaves(slaves);
        }

        /// <summary>
        /// Removing a non-fixed group breaks its chain: asks before its members go; false when the
        /// user declines and the group stays.
        /// </summary>
        protected virtual bool CheckIsBreakAndMoveToRest(NodeInfo_ECAT_DeviceBase groupMaster, List<NodeInfo_ECAT_DeviceBase> groupMembers)
        {
            return ConfirmRemoveSlaves(groupMembers);
        }

        /// <summary>The cache of the compressed project: one file per entry.</summary>
        protected static void SetCacheValue(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        protected static void SetCacheValue(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        protected static bool TryGetCacheValue(string path, out string text)
        {
            text = File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
            return text != null;
        }

        protected static bool TryGetCacheValue(string path, out byte[] bytes)
        {
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
            return bytes != null;
        }

        /// <summary>
        /// Undoes GetCompressedProjectNetwork (LZMA, then the zip of metadata and project); on
        /// success implementResult applies the project to this network.
        /// </summary>
        private MyResult GetDecompressedBytes(byte[] projectBytes, bool useAlternativeLzma, out Func<MyResult> implementResult)
        {
            implementResult = null;
            byte[] content;
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(folder);
                var source = Path.Combine(folder, Path.GetRandomFileName());
                var dest = Path.Combine(folder, Path.GetRandomFileName());
                File.WriteAllBytes(source, projectBytes);
                if (!ThirdPartyExeUtil.DecompressWithLzma(source, dest, useAlternativeLzma))
                {
                    return MyResult.Failure(Language.Message.ECAT_DecompressProjectFailed);
                }
                content = File.ReadAllBytes(dest);
            }
            catch (Exception ex)
            {
                return MyResult.Failure(string.Format(Language.Message.ECAT_DecompressProjectFailed_Format, ex.Message));
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (Exception) { }
            }

            if (!ZipUtility.TryUnZip(content, out var files)
                || !files.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metadata)
                || !files.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var project))
            {
                return MyResult.Failure(Language.Message.ECAT_DecompressProjectFailed);
            }
            var version = Regex.Match(Encoding.UTF8.GetString(metadata), "\"PROJECT_FILE_VERSION\": ?\"([0-9a-fA-F]+?)\"");
            var network = ProjectEcatNetwork.LoadProjectEcatNetwork(version.Success ? version.Groups[1].Value : ProjectStructure.PROJECT_FILE_VERSION, Encoding.UTF8.GetString(project));
            if (!network.Result)
            {
                return MyResult.Failure(string.Format(Language.Message.ECAT_DecompressProjectFailed_Format, network.ErrorMessage));
            }
            implementResult = () => ImplementEcatProject(network.ReturnValue, true);
            return MyResult.OK();
        }
    }
}
