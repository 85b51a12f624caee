/*
 * Appends formatted log entries to a text file, one line each, with the writer shared through a
 * single lock. The file is opened lazily on the first write, or by Open. It stays open unless
 * keepFileOpen is false, in which case it is closed after every entry. If maxFileSize is given, an
 * oversized existing file is trimmed once at construction.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace DraneZa.Logger
{
    public class FileLogger : AbstractLogger, IDisposable
    {
        private readonly string _filename;
        private readonly bool _keepFileOpen;
        private readonly object _lock = new object();
        private TextWriter _streamWriter;

        /// <summary>
        /// The size limit is applied only here, so a file can grow past maxFileSize while this
        /// instance keeps writing; zero or a negative value disables trimming.
        /// </summary>
        public FileLogger(string filename, bool keepFileOpen = true, long maxFileSize = 0)
        {
            _filename = filename;
            _keepFileOpen = keepFileOpen;

            if (maxFileSize > 0 && File.Exists(filename))
            {
                CheckMaxFileSize(maxFileSize);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose closes the writer; the finalizer path (disposing false)
            // touches no managed objects.
            if (!disposing) return;

            CloseStream();
        }

        #region ILogger Members

        public override void LogMsg(LogEntry logEntry)
        {
            if (InternalError.PexMode && logEntry == null) return;
            // Debug entries skip the level filter and are always written; every other level must
            // pass ProcessMessage.
            if (logEntry.LogLevel != LogLevel.EDebug && !ProcessMessage(logEntry.LogLevel)) return;

            lock (_lock)
            {
                if (_streamWriter == null)
                {
                    // If the file cannot be opened, the entry is dropped without any error, and
                    // the next call tries to open it again.
                    if (!OpenStream()) return;
                }

                Debug.Assert(_streamWriter != null);

                _streamWriter.WriteLine(logEntry.ToString());
                // Flushing after every line means the text is on disk even if the writer is never
                // closed.
                _streamWriter.Flush();

                if (!_keepFileOpen)
                {
                    CloseStream();
                }
            }
        }

        #endregion

        public bool Open()
        {
            lock (_lock)
            {
                return OpenStream();
            }
        }

        public void Close()
        {
            lock (_lock)
            {
                CloseStream();
            }
        }

        private bool OpenStream()
        {
            try
            {
                // The second argument opens the file in append mode, so earlier entries are kept.
                _streamWriter = new StreamWriter(_filename, true);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void CloseStream()
        {
            if (_streamWriter != null)
                _streamWriter.Close();
            _streamWriter = null;
        }

        private void CheckMaxFileSize(long maxFileSize)
        {
            var fileInfo = new FileInfo(_filename);
            if (fileInfo.Length <= maxFileSize) return;
            // Keeps about 90% of the limit, for example maxFileSize 1000 gives 1000 - 100 = 900
            // bytes kept from the end of the file.
            long newFileSize = maxFileSize - (long) ((maxFileSize/100.0)*10);

            var ms = new MemoryStream();
            using (var outstr = new StreamWriter(ms))
            {
                using (var sr = new StreamReader(File.OpenRead(_filename)))
                {
                    // Jumping to a byte offset usually lands mid-line, so the first line read is
                    // thrown away below and only whole lines are kept.
                    sr.BaseStream.Seek(fileInfo.Length - newFileSize, SeekOrigin.Begin);

                    string line;

                    bool first = true;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (first)
                            first = false;
                        else outstr.WriteLine(line);
                    }
                }
            }

            // Replaces the file with the kept tail. The memory stream still exposes its bytes even
            // though the writer around it was disposed.
            File.WriteAllBytes(_filename, ms.ToArray());
        }
    }
}
