/*
 * Sends a text message to another desktop window through a user32 SendMessage call. Each
 * SendMessage(string) call resolves the stored window title to a handle. It tries the exact title
 * first, then scans running processes, and returns quietly when no window is found. The text gets
 * the sending module's file name appended after '%' and is copied to unmanaged UTF-16 memory. A
 * MessageDataStruct that points to that memory is passed by reference, using the message number
 * held in MessageType.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace PelreLin.DIAStudio.IPC {
    public class MessageHandleSender {
        /// <summary>
        /// DIAStudio, 指令   
        /// </summary>
        public enum InformationType {
            Exception,      // Exception             0
            Information,    // Normal CHANGE_CONTENT 1
            Test,           // Custom COLLECT_IMAGE  2
            Warning,
        }
        /// <summary>
        /// For "Start" sent from App.exe, the receiver gets "Start%App.exe".
        /// </summary>
        public const char SPILT_CHAR = '%';

        /// <summary>
        /// 8/7/2009, Copy from software/COMMON/RS232/main.h
        ///
        /// #define WM_DATACOPY         WM_USER+10
        /// #define MESSAGE_WINDOW_TITLE "Message Manager"
        /// </summary>
        public const int WM_DATACOPY = 74;

        public const int WM_USER = 0x0400;
        public const int WM_APP = 0x8000;

        public const string MESSAGE_WINDOW_TITLE = "Message Manager";

        //程式名稱
        private string windowTitle;

        //程式的ID編號
        private IntPtr windowUid;

        //ptr data
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        //發送訊息
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hwnd, uint wMsg, int wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern long SendMessage(IntPtr hWnd, uint uiMessageType, uint wParam, ref MessageDataStruct lParam);

        //發送訊息, 取得程式名字
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        private uint g_uiMessageType = WM_DATACOPY;

        public uint MessageType {
            get {
                return g_uiMessageType;
            }
            set {
                g_uiMessageType = value;
            }
        }

        public MessageHandleSender(string windowTitle = MESSAGE_WINDOW_TITLE) {
            this.windowTitle = windowTitle;
        }

        //發送字串
        public void SendMessage(string message) {
            // All exceptions are swallowed, so a failed lookup or send gives the caller no signal.
            try {
                // Both calls run the full lookup, so the process scan can happen twice for one
                // message.
                if (IsWindowExists(windowTitle)) {
                    SetTargetWindow(windowTitle);
                } else {
                    return;
                }

                //append the applcation name
                message += SPILT_CHAR + Process.GetCurrentProcess().MainModule.ModuleName;

                //建立記憶體區塊方式傳送字串
                IntPtr ptrMessage = Marshal.StringToHGlobalUni(message);

                //Send the string to MessageManager
                MessageDataStruct myData = new MessageDataStruct();
                myData.Header = IntPtr.Zero;
                // Byte count of the UTF-16 text without its terminating null: "Start%App.exe" has
                // 13 chars, giving 26.
                myData.TotalLength = message.Length * 2;
                myData.Message = ptrMessage;
                
                long iReturnVal = SendMessage(windowUid, MessageType, 0,
                                             ref myData);

                int retryCount = 0;

                // retryCount++ runs only while the result is zero, so up to five more sends
                // follow, with sleeps of 1, 2, 3, 4 and 5 ms: at most six sends and 15 ms of sleep
                // in all.
                while (iReturnVal == 0 && retryCount++ < 5) {
                    iReturnVal = SendMessage(windowUid, MessageType, 0,
                                             ref myData);

                    Thread.Sleep(retryCount);
                }

                // Freed only after the last send; SendMessage does not return until the target's
                // window procedure has handled the message.
                Marshal.FreeHGlobal(ptrMessage);
            } catch {
                //ignore
            }
        }

        //設定發送DataCopy資訊
        public void SetTargetWindow(int windowUid) {
            // SendMessage(string) resolves the handle again from the title, so a value set here is
            // replaced on the next send.
            this.windowUid = new IntPtr(windowUid);
        }

        //用程式名稱設定DataCopy來源
        public void SetTargetWindow(string windowTitle) {
            this.windowUid = GetWindowID(windowTitle);
        }

        public bool IsWindowExists(string windowTitle) {
            return IntPtr.Zero != this.GetWindowID(windowTitle);
        }

        //取得程式ID編號
        private IntPtr GetWindowID(string windowTitle) {
            var target = FindWindow(null, windowTitle);

            if (target == IntPtr.Zero) {
                target = FindWindowID(windowTitle);
            }

            return target;
        }

        //遍歷找出來源編號
        public static IntPtr FindWindowID(string strTitle) {
            IntPtr hWeb = IntPtr.Zero;
            Process[] fooProcesses = Process.GetProcesses();

            foreach (Process fooProcess in fooProcesses) {
                if (fooProcess.MainWindowTitle.Contains(strTitle)) {
                    hWeb = FindWindow(null, fooProcess.MainWindowTitle);
                    break;
                }
            }

            return hWeb;
        }
    }

    /// <summary>
    /// Fields are marshalled in declaration order: Header, TotalLength in bytes, then the pointer
    /// to the unmanaged text.
    /// </summary>
    public struct MessageDataStruct {
        public IntPtr Header {
            get; set;
        }
        public Int32 TotalLength {
            get; set;
        }
        public IntPtr Message {
            get; set;
        }
    }
}
