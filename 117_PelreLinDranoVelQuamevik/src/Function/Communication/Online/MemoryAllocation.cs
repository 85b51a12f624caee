/*
 * Describes the PLC variable file plc_var.csv both as a download item and as an upload item, and
 * supplies its fixed manifest line, file name and target path.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Quamevik.Function.Communication.Upload;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Online
{
    class MemoryAllocation : IQuamevikDownloadFunction, IQuamevikUploadFunction
    {
        private readonly string MEMORY_ALLOCATION_FILENAME = "plc_var.csv";

        private const string MEMORY_ALLOCATION_INDEX = "8";
        private const int MEMORY_ALLOCATION_CHECKSUM = 0;

        private const string MEMORY_ALLOCATION_DECOMPRESSED_FOLDER = @"\Content\";

        public DownloadItem DownloadItem => null;

        /// <summary>
        /// The manifest line is the index, a "0x"-prefixed checksum, the file name and a trailing
        /// comma: "8,0x0,plc_var.csv,".
        /// </summary>
        public string ManifestText => MEMORY_ALLOCATION_INDEX + "," + "0x" + MEMORY_ALLOCATION_CHECKSUM.ToString() + "," + MEMORY_ALLOCATION_FILENAME + ",";

        public UploadItem UploadItem { get; }

        public string TargetPath { get; set; }

        public string FileName => MEMORY_ALLOCATION_FILENAME;

        public MemoryAllocation(string path)
        {
            // The path given to the constructor is stored as TargetPath and can be changed later
            // through the setter.
            this.TargetPath = path;
        }

        public bool GenerateDownloadFile(string path)
        {
            return true;
        }
    }
}
