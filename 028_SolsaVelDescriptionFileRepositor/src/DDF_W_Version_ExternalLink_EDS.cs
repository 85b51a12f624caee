/*
 * Joins a DDF version (VersionId) to an EDS id. RemoveDdf deletes it with that version.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Version_ExternalLink_EDS
    {
        public int Id { get; set; }
        public int VersionId { get; set; }
        public int EdsId { get; set; }
    }
}
