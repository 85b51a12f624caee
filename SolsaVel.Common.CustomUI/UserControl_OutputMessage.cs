using System;
using System.IO;
using System.Windows.Forms;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The output pane: shows the log file of the watched directory and tells when it changes.
    /// </summary>
    public class UserControl_OutputMessage : UserControl, ICaption, ISkinChangeable
    {
        private readonly TextBox _text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
        private readonly FileSystemWatcher _watcher = new FileSystemWatcher();
        private readonly string _fileName;
        private string _directory;

        public UserControl_OutputMessage(string directory, string fileName, bool enableRaisingEventsAtOnce)
        {
            _fileName = fileName;
            Controls.Add(_text);
            _watcher.Filter = fileName;
            _watcher.Changed += (s, e) => Reload(true);
            _watcher.Created += (s, e) => Reload(true);
            ChangeMonitorPath(directory);
        }

        /// <summary>Raised when the watched log file changes.</summary>
        public event Action OutputMessageFileChangedNotify;

        public string Caption => "Output";

        public void ChangeMonitorPath(string directory)
        {
            _directory = directory;
            _watcher.EnableRaisingEvents = false;
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
                _watcher.Path = directory;
                _watcher.EnableRaisingEvents = true;
            }
            Reload(false);
        }

        public void ClearMessages()
        {
            string path = FilePath;
            if (path != null && File.Exists(path))
                File.WriteAllText(path, string.Empty);
            SetText(string.Empty);
        }

        public void ChangeSkin()
        {
        }

        public void SetUiState(UiState uiState)
        {
        }

        private string FilePath => string.IsNullOrEmpty(_directory) ? null : Path.Combine(_directory, _fileName);

        private void Reload(bool notify)
        {
            string path = FilePath;
            string text = string.Empty;
            try
            {
                if (path != null && File.Exists(path))
                    using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        text = reader.ReadToEnd();
            }
            catch (IOException)
            {
                return;
            }
            SetText(text);
            if (notify)
                OutputMessageFileChangedNotify?.Invoke();
        }

        private void SetText(string text)
        {
            // A closed pane shows nothing more (Mono's disposed text box throws where .NET's keeps the text).
            if (_text.IsDisposed)
                return;
            if (InvokeRequired && IsHandleCreated)
                BeginInvoke(new Action(() => _text.Text = text));
            else
                _text.Text = text;
        }
    }
}
