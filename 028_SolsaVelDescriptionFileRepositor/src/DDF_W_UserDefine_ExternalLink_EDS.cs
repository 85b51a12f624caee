/*
 * Ties a DDF user define, by UserDefineId, to identity values with the same names and types as
 * EDS_W_Device. It is deleted with its user define.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine_ExternalLink_EDS
    {
        public int Id { get; set; }
        public int UserDefineId { get; set; }
        public ushort VendCode { get; set; }
        public ushort ProdType { get; set; }
        public ushort ProdCode { get; set; }
        public byte MajRev { get; set; }
        public byte MinRev { get; set; }
    }
}
