/*
 * Sends a string with a numeric id to windows of processes matched by name, using the Win32
 * WM_COPYDATA message with an ANSI copy-data structure.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace PelreLin.DranoVel.Programming.Library.Function
{
   /// <summary>
   /// 用于跨进程给库管理发送消息
   /// </summary>
   public static class LibrarySendMessage
   {
      [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi )]
      private struct COPYDATASTRUCT
      {
         public IntPtr dwData;

         public int cData;

         [MarshalAs( UnmanagedType.LPStr )]
         public string lpData;
      }

      [DllImport( "User32.dll" , EntryPoint = "SendMessage" )]
      private static extern int SendMessage( int hwnd , int msg , int wParam , ref COPYDATASTRUCT IParam );
      private const int WM_COPYDATA = 0x004A;

      private const uint WM_COPYDATA2 = 0x004A;

      public static void CshapSendMessage(
                       int nMessgeId ,
                       string strSend ,
                       string processName )
      {
         Process[] processes = Process.GetProcessesByName( processName );
         foreach ( Process proc in processes )
         {
            IntPtr wndHandle = proc.MainWindowHandle;
            COPYDATASTRUCT sendArg;
            sendArg.dwData = (IntPtr)nMessgeId;
            sendArg.lpData = strSend;
            // Byte count in the system default encoding plus one for the terminating null that
            // LPStr marshaling appends; for "abc" that is 3 + 1 = 4.
            sendArg.cData = Encoding.Default.GetBytes( strSend ).Length + 1;
            // A message goes out only when the found process's main window is the current
            // process's own main window; SendMessage blocks until that window has handled it.
            if ( wndHandle == Process.GetCurrentProcess().MainWindowHandle )
            {
               SendMessage( (int)wndHandle , WM_COPYDATA , 0 , ref sendArg );
            }
         }
      }
   }
}
