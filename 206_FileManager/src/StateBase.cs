using SolsaVel.Common.Utility.Extension;

namespace FileManager
{
    /// <summary>
    /// 狀態鏈 (State flow)
    /// </summary>
    public abstract class StateBase
    {
        /// <summary>
        /// 狀態 - Backward
        /// </summary>
        public abstract void PreviousAction();

        /// <summary>
        /// 狀態 - Forward
        /// </summary>
        public abstract void NextAction();

        /// <summary>
        /// 當前狀態
        /// </summary>
        public StateMode Mode { get; set; }

        /// <summary>
        /// FileManagerForm
        /// </summary>
        internal FileManagerForm Form { get; set; }

        /// <summary>
        /// 任務
        /// </summary>
        protected System.Threading.Tasks.Task Task { get; set; }


        /// <summary>
        /// A single source per state instance; each new state gets its own, so cancelling one never
        /// affects the next.
        /// </summary>
        protected System.Threading.CancellationTokenSource CancellationTokenSource { get; set; } = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// 取消任務
        /// </summary>
        public void Cancel()
        {
            // Cancel only has an effect once a task has been started. It does not stop a job that
            // is already running; it only stops NextAction from moving on to the next state.
            if (Task != null)
            {
                CancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Enables the back-to-menu button for every state; derived constructors that need it off
        /// must disable it afterwards.
        /// </summary>
        internal StateBase(FileManagerForm form)
        {
            Form = form;
            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = true; });
        }

        /// <summary>
        /// 狀態 -
        /// </summary>
        public enum StateMode
        {
            /// <summary>
            /// 歡迎頁
            /// </summary>
            Welcome,

            /// <summary>
            /// 選擇檔案類型頁
            /// </summary>
            ChooseFileType,

            /// <summary>
            /// 選擇檔案夾/檔案
            /// </summary>
            BrowseFile,

            /// <summary>
            /// 讀取檔案資訊
            /// </summary>
            ReadingInstallInfo,

            /// <summary>
            /// 讀取檔案資訊
            /// </summary>
            ReadingUninstallInfo,

            /// <summary>
            /// 選擇安裝檔案
            /// </summary>
            InstallList,

            /// <summary>
            /// 安裝中
            /// </summary>
            InstallingFile,

            /// <summary>
            /// 選擇卸載檔案
            /// </summary>
            UninstallList,

            /// <summary>
            /// 卸載中
            /// </summary>
            UninstallingFile,

            /// <summary>
            /// 任務完成
            /// </summary>
            TaskComplete
        }
    }
}
