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
    }
}
