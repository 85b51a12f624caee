// Stand-in for the XML data binding runtime that the CAEX class model is built on: its date-time
// value, which revision entries take.
namespace Dalnezo.Types
{
    public class DateTime
    {
        public System.DateTime Value { get; set; }
    }
}
