/*
 * Buffers log entries in memory and writes caller-supplied JSON text to timestamped files under
 * DirectoryRootPath/DirectoryName. Subclasses record entries through AddLogMessage, and
 * GetModuleLogMessage hands back the collected entries and empties the buffer, so each entry is
 * returned once. SaveLogMessage first prunes the folder to the MaxLogFiles most recently written
 * files, then appends the text to a file on a background task and reports failures only to debug
 * output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PelreLin.CYVORA.Communication
{
    public class ModuleLogBase
    {
        /// <summary>
        /// Grows until GetModuleLogMessage drains it.
        /// </summary>
        private List<LogStruct> moduleLogMessage = new List<LogStruct>();

        public string DirectoryName = "LogFiles";

        /// <summary>
        /// Captured when the object is created, so a later change of the process working directory
        /// does not move the log folder.
        /// </summary>
        public string DirectoryRootPath = Environment.CurrentDirectory;

        public string FileName = "Log";
        public int MaxLogFiles = 50;

        /// <summary>
        /// Sorts the folder's files newest first by LastWriteTime and deletes everything after the
        /// first MaxLogFiles. With 52 files and the default of 50, the 2 oldest go. Because this
        /// runs before the new file is written, the folder can then hold 51. Failures only go to
        /// debug output.
        /// </summary>
        private void DeleteOldestLogFile()
        {
            try
            {
                var CustomDir = new DirectoryInfo(GetDocumentPath());
                var Files = from FI in CustomDir.GetFiles() orderby FI.LastWriteTime descending select FI;

                var Delfiles = Files.Skip(MaxLogFiles);

                foreach (var fl in Delfiles)
                {
                    fl.Delete();
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("DeleteOldestLogFile Fail");
                Debug.WriteLine(e.Message);
            }
        }

        private string GetLogPath()
        {
            // The file name has a timestamp to the second, and File.AppendText appends to an
            // existing file. Two saves within the same second therefore land in one file.
            return GetDocumentPath() + "/" + FileName + DateTime.Now.ToString("yyyy''MM''dd'_'HH''mm''ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + ".json";
        }

        private string GetDocumentPath()
        {
            // Joined with "/", and the folder is created on demand, so every path lookup also
            // ensures the directory exists.
            string documentsPath = DirectoryRootPath + "/" + DirectoryName;

            if (!Directory.Exists(documentsPath))
            {
                Directory.CreateDirectory(documentsPath);
            }

            return documentsPath;
        }

        public void StartLogger()
        {
        }

        public void EndLogger()
        {
        }

        #region

        // 紀錄Log 訊息
        protected void AddLogMessage(DateTime Start, DateTime End, LogType LogType, string Status, string Info = "", IEnumerable<byte> Data = null)
        {
            // Replaces a null Data with an empty list so stored entries never carry null data.
            if (Data is null)
            {
                Data = new List<byte>();
            }

            var info = new LogStruct()
            {
                Start = Start,
                End = End,
                LogType = LogType,
                Status = Status,
                Info = Info,
                Data = Data
            };

            moduleLogMessage.Add(info);
        }

        // 取出Log 檔訊息
        public List<LogStruct> GetModuleLogMessage()
        {
            // Copies the entries before clearing, so the caller keeps its list while the buffer
            // starts empty for new messages.
            var log = moduleLogMessage.ToList();
            moduleLogMessage.Clear();
            return log;
        }

        // 存Log到指定路徑
        public void SaveLogMessage(string JSONcontents)
        {
            // Runs synchronously on the caller's thread, before the write is queued.
            DeleteOldestLogFile();

            // 背景執行
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // GetLogPath is evaluated when the task runs, so the timestamp reflects the
                    // write time rather than the time of the call.
                    using (StreamWriter sw = File.AppendText(GetLogPath()))
                    {
                        sw.Write(JSONcontents);
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine("Access File Error:" + GetLogPath());
                    Debug.WriteLine(e.Message);
                }
            });
        }

        #endregion Custom
    }
}
