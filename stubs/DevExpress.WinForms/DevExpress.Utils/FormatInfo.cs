// Stand-in for DevExpress Utils: how an editor formats its value as display text.
namespace DevExpress.Utils
{
    public class FormatInfo
    {
        public string FormatString { get; set; } = string.Empty;
    }
}
