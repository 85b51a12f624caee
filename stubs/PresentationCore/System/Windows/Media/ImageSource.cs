// Stand-in for WPF's images (PresentationCore), which Mono does not ship: an image is the address
// of its file, so the models that hold one can be built and run; nothing is drawn.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
        /// <summary>Nothing is decoded, so an image has no size.</summary>
        public virtual double Width => 0;

        public virtual double Height => 0;
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
