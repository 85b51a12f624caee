/*
 * Wraps user32 and gdi32 calls for client rectangles, coordinate conversion, invalidation and
 * bit-block transfers. Added overloads accept a WPF Window or a GDI+ Graphics and turn it into a
 * window handle or an HDC. Each instance also holds a frame rectangle that starts at 80x48 at the
 * origin and can be resized or moved.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;

    class GraphicRenderingEngine
    {
        [DllImport("user32")]
        public static extern bool GetClientRect(IntPtr hwnd, out RECT lpRect);
        /// <summary>
        /// WindowInteropHelper supplies the Win32 handle behind the WPF window, which the native
        /// call needs.
        /// </summary>
        public static bool GetClientRect(System.Windows.Window window, out RECT lpRect)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            return GetClientRect(hwnd, out lpRect);
        }

        [DllImport("user32", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int ScreenToClient(IntPtr hwnd, ref POINT lppoint);
       /// <summary>
       /// The POINT is changed in place from screen to client coordinates; the native return value
       /// is dropped.
       /// </summary>
       public static void ScreenToClient(System.Windows.Window window, ref POINT lppoint)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            ScreenToClient(hwnd, ref lppoint);
        }

        [DllImport("user32.dll")]
        private static extern bool InvalidateRect(IntPtr hWnd,
                ref System.Drawing.Rectangle rect, bool bErase);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
            int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        public static bool BitBlt(Graphics destGraphic, int nXDest, int nYDest,
            int nWidth, int nHeight, Graphics srcGraphic, int nXSrc, int nYSrc, int dwRop)
        {
            // Both HDCs are held only for the blit and released right after, since neither
            // Graphics can draw while its HDC is out; dwRop goes straight to BitBlt, e.g. SRCCOPY
            // for a plain copy.
            IntPtr hSrcDC = srcGraphic.GetHdc();
            IntPtr hDestDC = destGraphic.GetHdc();

            bool ret = BitBlt(hDestDC, nXDest, nYDest, nWidth, nHeight, hSrcDC, nXSrc, nYSrc, dwRop);

            srcGraphic.ReleaseHdc(hSrcDC);
            destGraphic.ReleaseHdc(hDestDC);
            return ret;
        }

        public static bool InvalidateRect(System.Windows.Window window, ref System.Drawing.Rectangle rect, bool bErase)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            return InvalidateRect(hwnd, ref rect, bErase);
        }
        
        private System.Drawing.RectangleF graphicRect;

        private const int GRID_WIDTH = 16;
        private const int GRAPHICRECT_WIDTH = 80;
        private const int GRAPHICRECT_HEIGHT = 48;

        public GraphicRenderingEngine()
        {
            this.graphicRect = new System.Drawing.RectangleF(0, 0, GRAPHICRECT_WIDTH, GRAPHICRECT_HEIGHT);
        }

        /// <summary>
        /// Changes only the size; the frame's X and Y stay where they are.
        /// </summary>
        public void SetFrameSize(float width, float height)
        {
            graphicRect.Width = width;
            graphicRect.Height = height;
        }

        public RectangleF GetFrame()
        {
            // RectangleF is a struct, so callers get a copy and must use SetFrameSize or
            // OffsetFrame to change the frame.
            return graphicRect;
        }

        /// <summary>
        /// Moves the frame by the two amounts without resizing it, e.g. a frame at (0, 0) offset by
        /// (16, -16) ends at (16, -16).
        /// </summary>
        public void OffsetFrame(float width, float height)
        {
            graphicRect.Offset(width, height);
        }

    }
}
