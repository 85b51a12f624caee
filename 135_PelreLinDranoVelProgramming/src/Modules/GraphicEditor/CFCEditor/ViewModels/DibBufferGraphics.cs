/*
 * Provides GDI+ drawing onto an off-screen 24-bit DIB section. The constructor and Resize build
 * the same chain: a memory DC, a DIB section selected into it, and a Graphics that wraps that DC
 * with speed-oriented settings. Both also record the size. Dispose tears the chain down starting
 * with the Graphics, while the finalizer releases only the GDI handles through ReleaseGdi.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;

    class DibBufferGraphics : IDisposable
    {
        /// <summary>
        /// The memory DC and the DIB section belong to this object and are deleted in Resize and
        /// ReleaseGdi; IntPtr.Zero marks a handle that is already released.
        /// </summary>
        private IntPtr hMemDC;
        private IntPtr hMemBmp;
        private Graphics m_pGraphics;

        static uint BI_RGB = 0;
        static uint DIB_RGB_COLORS = 0;
        DibBufferGraphics.BITMAPINFO m_header;

        /// <summary>
        /// Matches the Win32 BITMAPINFO layout: the 40-byte header fields followed by a colour
        /// table marshalled as a fixed block of 256 entries. A 24-bit BI_RGB bitmap takes no
        /// colours from that table.
        /// </summary>
        public struct BITMAPINFO
        {
            public UInt32 biSize;
            public Int32 biWidth;
            public Int32 biHeight;
            public Int16 biPlanes;
            public Int16 biBitCount;
            public UInt32 biCompression;
            public UInt32 biSizeImage;
            public Int32 biXPelsPerMeter;
            public Int32 biYPelsPerMeter;
            public UInt32 biClrUsed;
            public UInt32 biClrImportant;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 256)]    // 256
            public UInt32[] cols;
        }

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll")]
        public static extern int BitBlt(IntPtr hdcDst, int xDst, int yDst,
            int w, int h, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO bmi,
            uint Usage, out IntPtr bits, IntPtr hSection, uint dwOffset);

        /// <summary>
        /// Called with no arguments, builds a 1x1 buffer; Resize later replaces it with one of the
        /// needed size.
        /// </summary>
        public DibBufferGraphics(int width = 1, int height = 1)
        {
            // biSize 40 covers only the header part, not the colour table. A positive biHeight
            // makes the DIB bottom-up, and biSizeImage 0 is allowed for uncompressed BI_RGB
            // bitmaps.
            m_header.biSize = 40;
            m_header.biWidth = width;
            m_header.biHeight = height;
            m_header.biPlanes = 1;
            m_header.biBitCount = 24;
            m_header.biCompression = BI_RGB;
            m_header.biSizeImage = 0;
            m_header.biXPelsPerMeter = 120;
            m_header.biYPelsPerMeter = 120;
            m_header.biClrUsed = 0;
            m_header.biClrImportant = 0;

            IntPtr bit;
            // A memory DC created against IntPtr.Zero is compatible with the screen. The DIB
            // section must be selected into it before Graphics.FromHdc so that drawing lands in
            // the bitmap.
            hMemDC = CreateCompatibleDC(IntPtr.Zero); ;
            hMemBmp = CreateDIBSection(hMemDC, ref m_header, DIB_RGB_COLORS, out bit, IntPtr.Zero, 0);
            SelectObject(hMemDC, hMemBmp);
            m_pGraphics = Graphics.FromHdc(hMemDC);

            // Antialiasing is off, with SourceOver blending and high-speed compositing; Resize
            // reapplies these four settings because a new Graphics starts with defaults.
            m_pGraphics.SmoothingMode = SmoothingMode.None;
            m_pGraphics.CompositingMode = CompositingMode.SourceOver;
            m_pGraphics.CompositingQuality = CompositingQuality.HighSpeed;
            m_pGraphics.InterpolationMode = InterpolationMode.High;

            this.width = width;
            this.height = height;
        }

        private int width = 1;
        public int GetWidth()
        {
            return width;
        }

        private int height = 1;
        public int GetHeight()
        {
            return height;
        }

        public void Resize(int width, int height)
        {
            // The Graphics is disposed first because it wraps hMemDC. Only then are the DC and
            // the bitmap deleted.
            m_pGraphics.Dispose();
            m_pGraphics = null;
            DeleteDC(hMemDC);
            DeleteObject(hMemBmp);

            IntPtr bit;
            // Only the width, height and image size change; the other header fields keep their
            // constructor values.
            m_header.biWidth = width;
            m_header.biHeight = height;
            m_header.biSizeImage = 0;
            hMemDC = CreateCompatibleDC(IntPtr.Zero);
            hMemBmp = CreateDIBSection(hMemDC, ref m_header, DIB_RGB_COLORS, out bit, IntPtr.Zero, 0);
            SelectObject(hMemDC, hMemBmp);
            m_pGraphics = Graphics.FromHdc(hMemDC);

            m_pGraphics.SmoothingMode = SmoothingMode.None;
            m_pGraphics.CompositingMode = CompositingMode.SourceOver;
            m_pGraphics.CompositingQuality = CompositingQuality.HighSpeed;
            m_pGraphics.InterpolationMode = InterpolationMode.High;

            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Returns the HDC of the wrapped Graphics; until ReleaseHdc is called on that Graphics,
        /// GDI+ drawing on it fails, so callers must pair the two calls.
        /// </summary>
        public IntPtr GetHdc()
        {
            return m_pGraphics.GetHdc();
        }

        public Graphics Graphics
        {
            get
            {
                return m_pGraphics;
            }
        }

        /// <summary>
        /// Disposes the Graphics before deleting the DC it wraps, the same order Resize uses;
        /// SuppressFinalize keeps the finalizer from running ReleaseGdi again.
        /// </summary>
        public void Dispose()
        {
            if (m_pGraphics != null)
            {
                m_pGraphics.Dispose();
                m_pGraphics = null;
            }
            ReleaseGdi();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Touches only the raw handles and not m_pGraphics, since a finalizer cannot rely on other
        /// managed objects still being alive.
        /// </summary>
        ~DibBufferGraphics()
        {
            ReleaseGdi();
        }

        private void ReleaseGdi()
        {
            // Each handle is zeroed after deletion, so repeated calls delete nothing twice.
            if (hMemDC != IntPtr.Zero)
            {
                DeleteDC(hMemDC);
                hMemDC = IntPtr.Zero;
            }
            if (hMemBmp != IntPtr.Zero)
            {
                DeleteObject(hMemBmp);
                hMemBmp = IntPtr.Zero;
            }
        }
    }
}
