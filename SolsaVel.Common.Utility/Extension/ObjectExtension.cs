namespace SolsaVel.Common.Utility.Extension
{
    public static class ObjectExtension
    {
        /// <summary>
        /// The object as the given type (a cast: throws when it is not one).
        /// </summary>
        public static T CastTo<T>(this object obj)
        {
            return (T)obj;
        }
    }
}
