/*
 * Holds one cached outcome, made of an address string, its BaseType and a boolean result, all
 * given to the constructor and kept in public fields.
 */
namespace PelreLin.DranoVel.Programming.Project.Function
{
    using PelreLin.DranoVel.Tag.Type;

    public class CacheItem
    {
        public string address;
        public BaseType type;
        public bool result;

        public CacheItem(string address, BaseType type, bool result)
        {
            this.address = address;
            this.type = type;
            this.result = result;
        }
    }
}
