/*
 * Holds the whole database as a version string plus one list per table, which DB serializes to and
 * from a single JSON file. Tables link by integer ids: DDF versions by DeviceId; DDF products,
 * version links and user defines by VersionId; user-define links and machine codes by
 * UserDefineId; IODD products by DeviceId. DIA_W_Device rows link through one nullable id per file
 * kind.
 */
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public sealed class DbStructure
    {
        /// <summary>
        /// Every list starts empty. A fresh structure, such as DB's fallback when the file cannot
        /// be used, therefore supports RemoveAll and Clear on each table without null checks.
        /// </summary>
        public DbStructure()
        {
            this.DIA_W_Devices = new List<DIA_W_Device>();
            this.DDF_W_Completes = new List<DDF_W_Complete>();
            this.DDF_W_Devices = new List<DDF_W_Device>();
            this.DDF_W_Products = new List<DDF_W_Product>();
            this.DDF_W_Versions = new List<DDF_W_Version>();
            this.DDF_W_Version_ExternalLink_EDSs = new List<DDF_W_Version_ExternalLink_EDS>();
            this.DDF_W_Version_ExternalLink_ESIs = new List<DDF_W_Version_ExternalLink_ESI>();
            this.DDF_W_UserDefines = new List<DDF_W_UserDefine>();
            this.DDF_W_UserDefine_ExternalLink_EDSs = new List<DDF_W_UserDefine_ExternalLink_EDS>();
            this.DDF_W_UserDefine_ExternalLink_ESIs = new List<DDF_W_UserDefine_ExternalLink_ESI>();
            this.DDF_W_UserDefine_MachineCodes = new List<DDF_W_UserDefine_MachineCode>();
            this.EDS_W_Devices = new List<EDS_W_Device>();
            this.ESI_W_Devices = new List<ESI_W_Device>();
            this.ESI_W_Names = new List<ESI_W_Name>();
            this.IODD_W_Devices = new List<IODD_W_Device>();
            this.IODD_W_Products = new List<IODD_W_Product>();
        }

        /// <summary>
        /// DB.CheckVersionCorrect compares this, as raw text near the top of the saved file, with
        /// ProjectInfo.DATABASE_VERSION.
        /// </summary>
        public string DB_FILE_VERSION { get; set; }

        public List<DIA_W_Device> DIA_W_Devices { get; set; }
        public List<DDF_W_Complete> DDF_W_Completes { get; set; }
        public List<DDF_W_Device> DDF_W_Devices { get; set; }
        public List<DDF_W_Product> DDF_W_Products { get; set; }
        public List<DDF_W_Version> DDF_W_Versions { get; set; }
        public List<DDF_W_Version_ExternalLink_EDS> DDF_W_Version_ExternalLink_EDSs { get; set; }
        public List<DDF_W_Version_ExternalLink_ESI> DDF_W_Version_ExternalLink_ESIs { get; set; }
        public List<DDF_W_UserDefine> DDF_W_UserDefines { get; set; }
        public List<DDF_W_UserDefine_ExternalLink_EDS> DDF_W_UserDefine_ExternalLink_EDSs { get; set; }
        public List<DDF_W_UserDefine_ExternalLink_ESI> DDF_W_UserDefine_ExternalLink_ESIs { get; set; }
        public List<DDF_W_UserDefine_MachineCode> DDF_W_UserDefine_MachineCodes { get; set; }
        public List<EDS_W_Device> EDS_W_Devices { get; set; }
        public List<ESI_W_Device> ESI_W_Devices { get; set; }
        public List<ESI_W_Name> ESI_W_Names { get; set; }
        public List<IODD_W_Device> IODD_W_Devices { get; set; }
        public List<IODD_W_Product> IODD_W_Products { get; set; }
    }
}
