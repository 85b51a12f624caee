namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// Folder helpers of the suite.
    /// </summary>
    public static class Directory
    {
        public static void CreateDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Creates the folder when it is missing; false when it neither exists nor can be created.
        /// </summary>
        public static bool CheckExistAndCreateDirectory(string path)
        {
            try
            {
                System.IO.Directory.CreateDirectory(path);
            }
            catch (System.Exception)
            {
                return false;
            }
            return System.IO.Directory.Exists(path);
        }
    }
}
