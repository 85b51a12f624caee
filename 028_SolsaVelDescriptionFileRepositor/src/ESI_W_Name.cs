/*
 * Name entry for one locale, given by LCID. ESI devices refer to it by Id.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class ESI_W_Name
    {
        public int Id { get; set; }
        public int LCID { get; set; }
        public string Name { get; set; }
    }
}
