/*
 * Holds one title and its content text, filled from a dictionary entry.
 */
namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public class InfoItem
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public InfoItem()
        {

        }
    }
}
