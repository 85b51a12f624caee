/*
 * EDS device record. DIA_W_Device.EdsDeviceId holds its Id, and RemoveEds deletes the row, which
 * has no child tables.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class EDS_W_Device
    {
        public int Id { get; set; }
        public ushort VendCode { get; set; }
        public ushort ProdType { get; set; }
        public ushort ProdCode { get; set; }
        public byte MajRev { get; set; }
        public byte MinRev { get; set; }
        public string ProdName { get; set; }
        public string VendName { get; set; }
        public string ProdTypeStr { get; set; }
        public string FolderName { get; set; }
        public string FileName { get; set; }
        public int Lock { get; set; }
        public bool IsNetworkModule { get; set; }
        /// <summary>
        /// Starts as an empty string instead of null for rows built in code.
        /// </summary>
        public string IconContents { get; set; } = string.Empty;
    }
}
