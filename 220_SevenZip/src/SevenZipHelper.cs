using System;
using System.Diagnostics;
using System.Text;

namespace SevenZip
{
    public class SevenZipHelper
    {
        // Command: 发送命令
        //压缩至 tar：7z a -ttar "d:\aTestZip.tar" "d:\aTestZip\*"  
        //压缩至 zip：7z a -tzip "d:\aTestZip.zip" "d:\aTestZip\*"
        //压缩至 tgz：7z a -ttar "d:\aTestZip.tgz" "d:\aTestZip\*" 
        //解压至 目录：7z x "d:\aTestZip.zip" -aoa -o"d\ZipHere"

        private readonly string zipTool;//压缩工具

        public SevenZipHelper(string sevenZipExePath)
        {
            this.zipTool = sevenZipExePath;
        }


        public void ExecuteCommand(string cmd)
        {
            var proc = new Process();
            proc.StartInfo.FileName = zipTool;
            proc.StartInfo.Arguments = cmd;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.CreateNoWindow = true;

            var errors = new StringBuilder();
            proc.ErrorDataReceived += (sender, e) => { if (e.Data != null) errors.AppendLine(e.Data); };

            proc.Start();
            // Both output streams are redirected, so they must be drained asynchronously;
            // otherwise the tool can block on a full pipe and WaitForExit would never return.
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            // Blocks the caller until the tool exits; a non-zero exit code raises an error with
            // the tool's stderr.
            proc.WaitForExit();
            if (proc.ExitCode != 0)
            {
                throw new InvalidOperationException("7z exited with code " + proc.ExitCode + ": " + errors.ToString());
            }
        }

        /// <summary>
        /// 压缩至tar
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="destinationPathAndFileName"></param>
        public void CompressedToTar(string sourceDirectory, string destinationPathAndFileName)
        {
            // The extension is appended here, so the caller passes the target name without it;
            // "\*" packs the folder's contents rather than the folder itself.
            var cmd = "a -ttar \"" + (destinationPathAndFileName + ".tar\"") + " \"" + (sourceDirectory + "\\*") + "\"";
            ExecuteCommand(cmd);
        }

        /// <summary>
        /// 压缩至zip
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="destinationPathAndFileName"></param>
        public void CompressedToZip(string sourceDirectory, string destinationPathAndFileName)
        {
            var cmd = "a -tzip \"" + (destinationPathAndFileName + ".zip\"") + " \"" + (sourceDirectory + "\\*") + "\"";
            ExecuteCommand(cmd);
        }

        /// <summary>
        /// 压缩至tgz
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="destinationPathAndFileName"></param>
        public void CompressedToTgz(string sourceDirectory, string destinationPathAndFileName)
        {
            // Uses the same -ttar type as CompressedToTar, so only the file extension differs from
            // a plain tar.
            var cmd = "a -ttar \"" + (destinationPathAndFileName + ".tgz\"") + " \"" + (sourceDirectory + "\\*") + "\"";
            ExecuteCommand(cmd);
        }


        /// <summary>
        /// 解压ZIP
        /// </summary>
        /// <param name="SourcePathAndFileName"></param>
        /// <param name="destinationDirectory"></param>
        public void DecompressZip(string SourcePathAndFileName, string destinationDirectory)
        {
            // -aoa overwrites existing files without prompting, since the redirected input means
            // the tool cannot ask; -o must be followed directly by the quoted folder with no
            // space.
            var cmd = "x " + "\"" + SourcePathAndFileName + "\"" + " -aoa -o" + "\"" + destinationDirectory + "\"";
            ExecuteCommand(cmd);
        }

    }
    
}
