/*
 * Attached to a DDF version by VersionId. Its Id groups the EDS, ESI and machine-code link rows.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine
    {
        public int Id { get; set; }
        public int VersionId { get; set; }
    }
}
