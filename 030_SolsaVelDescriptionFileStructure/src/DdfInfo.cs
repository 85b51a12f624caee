/*
 * Top-level container for a DDF description file that pairs the file's path with its basic,
 * product, parameter and user-defined sections.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Define.Enum;


    internal sealed class DdfInfo : IDdfInfo
    {

        /// <summary>
        /// Creates all four sections empty so none of them is null after construction; the path can
        /// only be set here.
        /// </summary>
        public DdfInfo(string filePath)
        {
            this.Basic = new Basic();
            this.Product = new Product();
            this.Parameter = new Parameter();
            this.UserDefine = new UserDefine();

            this.FilePath = filePath;
        }


        public IBasic Basic { get; set; }

        public IProduct Product { get; set; }

        public IParameter Parameter { get; set; }

        public IUserDefine UserDefine { get; set; }

        public FileTypeCode Type
        {
            get { return FileTypeCode.DDF; }
        }

        public string FilePath { get; }
    }
}
