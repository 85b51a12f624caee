/*
 * Stores a string as a git blob in the repository's object database by writing its UTF-8 bytes
 * through an in-memory stream.
 */
using System.IO;
using System.Text;
using LibGit2Sharp;

namespace LibGit2SharpDLL
{
    public static class OdbHelper
    {
        public static Blob CreateBlob(IRepository repo, string content)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
            {
                return repo.ObjectDatabase.CreateBlob(stream);
            }
        } 
    }
}
