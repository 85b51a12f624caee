/*
 * Root of the DDF tables. DDF_W_Version, DDF_W_Complete and DIA_W_Device.DdfDeviceId hold this Id,
 * and RemoveDdf deletes them together.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Device
    {
        public int Id { get; set; }
        public string ProdClass { get; set; }
        public string ProdType { get; set; }
        public string ProdCode { get; set; }
        public string FolderName { get; set; }
        public string FileName { get; set; }
        public string IconName { get; set; }
        public int Lock { get; set; }
    }
}
