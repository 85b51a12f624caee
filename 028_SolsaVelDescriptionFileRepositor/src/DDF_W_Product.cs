/*
 * Product row under a DDF version. VersionId holds DDF_W_Version.Id, and RemoveDdf deletes the row
 * when that version's device is removed.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Product
    {
        public int Id { get; set; }
        public int VersionId { get; set; }
        public string ProdSeries { get; set; }
        public string ProdType { get; set; }
        public string ProdCode { get; set; }
        public string ProdFuncName { get; set; }
        public string ProdDescrName { get; set; }
        public string ProdDescrNameCHT { get; set; }
        public string ProdDescrNameCHS { get; set; }
    }
}
