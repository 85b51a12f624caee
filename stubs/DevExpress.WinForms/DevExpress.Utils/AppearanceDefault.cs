// Stand-in for DevExpress Utils: a set of default colours (fore and back) that an appearance starts from.
using System.Drawing;

namespace DevExpress.Utils
{
    public class AppearanceDefault
    {
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }
}
