// Stand-in for WPF's image encoders (PresentationCore), which Mono does not ship: an image cannot be
// encoded, so Save fails and the callers that convert WPF images to WinForms ones get none.
using System.Collections.Generic;
using System.IO;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapFrame : BitmapSource
    {
        public static BitmapFrame Create(BitmapSource source) => new SourceFrame(source);

        private sealed class SourceFrame : BitmapFrame
        {
            public SourceFrame(BitmapSource source)
            {
                Source = source;
            }

            public BitmapSource Source { get; }
        }
    }

    public abstract class BitmapEncoder
    {
        public IList<BitmapFrame> Frames { get; } = new List<BitmapFrame>();

        public virtual void Save(Stream stream)
        {
            throw new NotSupportedException("WPF images are not decoded under Mono.");
        }
    }

    public sealed class PngBitmapEncoder : BitmapEncoder
    {
    }
}
