namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// Hands out the local ids of the graph objects that the ISP parsers create: one count per
    /// parsed network or chart, restarted with ResetIdCount, so ids run 0, 1, 2, ... in the order
    /// the objects are made.
    /// </summary>
    public class LocalIdManager
    {
        private int idCount;

        public void ResetIdCount()
        {
            idCount = 0;
        }

        public int GetLocalId()
        {
            return idCount++;
        }
    }
}
